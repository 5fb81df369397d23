/*
 * Declares a class whose only member is RaiseMe, an event with a timer-elapsed handler.
 */
using System.Timers;

namespace MeterView
{
  class InvokeFromMe
  {

    public event ElapsedEventHandler RaiseMe;

  }
}
