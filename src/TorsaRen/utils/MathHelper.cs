namespace TorsaRen.utils
{
    using System;

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float HalfPi = Pi * 0.5f;

        /// <summary>
        /// Простая линейная интерполяция
        /// </summary>
        /// <param name="from">Значение, с которого осуществляется переход</param>
        /// <param name="to">Значение, к которому осуществляется переход</param>
        /// <param name="step">Линейная интерполяция, от 0 до 1, от from до to</param>
        /// <returns>Результат вычислений</returns>
        public static float Lerp(double from, double to, double step)
        {
            // Step is not clamped, so values outside 0..1 extrapolate: from 2, to 4, step 1.5
            // gives 5. Computed in double, returned as float.
            return (float)((to - from) * step + from);
        }
    }
}
