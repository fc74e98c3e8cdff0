/*
 * Integer division that rounds any nonzero remainder away from zero, with long and int overloads.
 */
using System;

namespace BraraVik
{
    public class MathHelper
    {
        /// <summary>
        /// (整除)进一法
        /// </summary>
        /// <param name="dividend">被除数</param>
        /// <param name="divisor">除数</param>
        /// <returns>结果</returns>
        public static long IntoAmethod(long dividend, long divisor)
        {
            long remainder;
            // DivRem truncates toward zero and the remainder takes the dividend's sign: 7/2 gives
            // 3 r 1, so 4; -7/2 gives -3 r -1, so -4; 6/2 stays 3. A zero divisor throws
            // DivideByZeroException.
            long quotient = Math.DivRem(dividend, divisor, out remainder);
            if (dividend > 0 && remainder > 0)
                quotient++;
            else if (dividend < 0 && remainder < 0)
                quotient--;

            return quotient;
        }
        public static int IntoAmethod(int dividend, int divisor)
        {
            int remainder;
            // Same steps as the long overload, e.g. 10/3 gives 3 r 1, so 4.
            int quotient = Math.DivRem(dividend, divisor, out remainder);
            if (dividend > 0 && remainder > 0)
                quotient++;
            else if (dividend < 0 && remainder < 0)
                quotient--;

            return quotient;
        }
    }
}
