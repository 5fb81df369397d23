using System;
using System.Threading;

namespace MeterView
{
    /// <summary>
    /// Simple thread-safe counter for testing.
    /// </summary>
    public class Counter
    {
        private volatile int _count = 0;

        /// <summary>
        /// Simple constructor
        /// </summary>
        public Counter()
        {
            this._count = 0;
        }

        /// <summary>
        /// Constructor allowing an init value other than 0.
        /// </summary>
        /// <param name="i"></param>
        public Counter(int i)
        {
            this._count = i;
        }

        /// <summary>
        /// Reset counter to 0
        /// </summary>
        public void Reset() { this._count = 0; }

        /// <summary>
        /// The same instance is changed and returned, so c++ and ++c both leave c holding the new
        /// count, e.g. 4 becomes 5 either way. The change is atomic, so no thread's step is lost.
        /// </summary>
        public static Counter operator ++(Counter c)
        {
            Interlocked.Increment(ref c._count);
            return c;
        }

        public static Counter operator --(Counter c)
        {
            Interlocked.Decrement(ref c._count);
            return c;
        }
        /// <summary>
        /// The right side is unboxed to int, so anything but a boxed int, such as a long, throws
        /// InvalidCastException.
        /// </summary>
        public static bool operator >(Counter c, Object o)
        {
            int d = (int)o;
            if (c._count > d) return true;
            return false;
        }
        public static bool operator <(Counter c, Object o)
        {
            int d = (int)o;
            if (c._count < d) return true;
            return false;
        }

        /// <summary>
        /// Implicit typecast from type to int
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static implicit operator int(Counter value)
        {
            return value._count; // implicit cast means it doesn't need to be specified.
        }

        /// <summary>
        /// Implicit typecast from int to type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static implicit operator Counter(int value)
        {
            // Always gives a new instance, so changing it never affects another counter.
            return new Counter(value);
        }
    }
}
