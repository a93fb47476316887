/*
 * Timer duration as separate day, hour, minute and second fields.
 */
using System;

namespace Acme.Timer
{
    [Serializable]
    public class TimeDHMS
    {
        public int Days;
        public int Hours;
        public int Minutes;
        public int Seconds;
    }
}
