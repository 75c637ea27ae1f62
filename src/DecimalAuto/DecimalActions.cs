/*
 * Drops digits past two decimal places, truncating toward zero.
 */
using System;

namespace DecimalAuto
{
    public static class DecimalActions
    {
        public static decimal TwoDecimalsWithoutRound(this decimal value)
        {
            // Example: -1.239 gives -1.23.
            return Math.Truncate(value * 100) / 100;
        }
    }
}
