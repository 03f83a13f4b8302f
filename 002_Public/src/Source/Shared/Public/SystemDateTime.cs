/*
 * Clock used in place of DateTime.Now. Code in the same assembly can swap the delegate, for
 * example to fix the time.
 */
using System;

namespace Shared.Public
{
    public static class SystemDateTime
    {
        public static DateTime Now
        {
            get { return _getNow(); }
        }

        internal static void ChangeRealisationOfSystemDateTimeNow(Func<DateTime> func)
        {
            _getNow = func;
        }

        private static Func<DateTime> _getNow = () => DateTime.Now;
    }
}
