/*
 * Declares the two data modes, text and hex, as an enum.
 */
namespace MeterView
{
  public enum DataMode
  {
    Text,
    Hex,
  }
}
