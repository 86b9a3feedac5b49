/*
 * Maps a linear progress value, normally 0 to 1, through ease-in, ease-out or ease-in-out curves:
 * step, linear, sine, and powers 2 to 5. Ease picks ease-in for positive acceleration and ease-out
 * for negative, then blends the curve with the linear value by the size of acceleration. An
 * acceleration of 0 gives linear motion and ±1 gives the full curve. Unknown EasingType values
 * throw NotImplementedException.
 */
namespace TorsaRen.utils
{
    using System;

    public static class SGEasing
    {
        public static float Ease(double linearStep, float acceleration, EasingType type)
        {
            float easedValue = acceleration > 0 ? EaseIn(linearStep, type) :
                               acceleration < 0 ? EaseOut(linearStep, type) :
                                                 (float)linearStep;

            // Example with linearStep 0.5, acceleration 0.5 and Quadratic: EaseIn gives 0.25, and
            // Lerp(0.5, 0.25, 0.5) gives 0.375. A magnitude above 1 extrapolates past the curve.
            return MathHelper.Lerp(linearStep, easedValue, Math.Abs(acceleration));
        }

        public static float EaseIn(double linearStep, EasingType type)
        {
            switch (type)
            {
                case EasingType.Step:
                    // Step jumps from 0 to 1 at 0.5 in all three modes.
                    return linearStep < 0.5 ? 0 : 1;

                case EasingType.Linear:
                    return (float)linearStep;

                case EasingType.Sine:
                    return SGEasing.Sine.EaseIn(linearStep);

                case EasingType.Quadratic:
                    return SGEasing.Power.EaseIn(linearStep, 2);

                case EasingType.Cubic:
                    return SGEasing.Power.EaseIn(linearStep, 3);

                case EasingType.Quartic:
                    return SGEasing.Power.EaseIn(linearStep, 4);

                case EasingType.Quintic:
                    return SGEasing.Power.EaseIn(linearStep, 5);

                default:
                    throw new NotImplementedException();
            }
        }

        public static float EaseOut(double linearStep, EasingType type)
        {
            switch (type)
            {
                case EasingType.Step:
                    return linearStep < 0.5 ? 0 : 1;

                case EasingType.Linear:
                    return (float)linearStep;

                case EasingType.Sine:
                    return SGEasing.Sine.EaseOut(linearStep);

                case EasingType.Quadratic:
                    return SGEasing.Power.EaseOut(linearStep, 2);

                case EasingType.Cubic:
                    return SGEasing.Power.EaseOut(linearStep, 3);

                case EasingType.Quartic:
                    return SGEasing.Power.EaseOut(linearStep, 4);

                case EasingType.Quintic:
                    return SGEasing.Power.EaseOut(linearStep, 5);
                default:
                    throw new NotImplementedException();
            }
        }

        public static float EaseInOut(double linearStep, EasingType easeInType, EasingType easeOutType) 
        {
            // Below 0.5 this uses the first half of easeInType's in-out curve, otherwise the
            // second half of easeOutType's. Every type except Step gives 0.5 at 0.5, so the halves
            // join smoothly.
            return linearStep < 0.5 ? EaseInOut(linearStep, easeInType) : EaseInOut(linearStep, easeOutType);
        }

        public static float EaseInOut(double linearStep, EasingType type)
        {
            switch (type)
            {
                case EasingType.Step:
                    return linearStep < 0.5 ? 0 : 1;

                case EasingType.Linear:
                    return (float)linearStep;

                case EasingType.Sine:
                    return SGEasing.Sine.EaseInOut(linearStep);

                case EasingType.Quadratic:
                    return SGEasing.Power.EaseInOut(linearStep, 2);

                case EasingType.Cubic:
                    return SGEasing.Power.EaseInOut(linearStep, 3);

                case EasingType.Quartic:
                    return SGEasing.Power.EaseInOut(linearStep, 4);

                case EasingType.Quintic:
                    return SGEasing.Power.EaseInOut(linearStep, 5);

                default:
                    throw new NotImplementedException();
            }
        }

        private static class Sine
        {
            public static float EaseIn(double s)
            {
                // sin(s·π/2 − π/2) + 1 runs from 0 at s=0 to 1 at s=1 with a flat start.
                return (float)Math.Sin(s * MathHelper.HalfPi - MathHelper.HalfPi) + 1f;
            }

            public static float EaseOut(double s)
            {
                // A quarter sine wave: steep at the start, flat at s=1.
                return (float)Math.Sin(s * MathHelper.HalfPi);
            }

            public static float EaseInOut(double s)
            {
                // A half cosine from 0 to 1. For example, s=0.25 gives (sin(−π/4)+1)·0.5 ≈ 0.146.
                return (float)(Math.Sin(s * MathHelper.Pi - MathHelper.HalfPi) + 1) * 0.5f;
            }
        }

        private static class Power
        {
            public static float EaseIn(double s, int power)
            {
                return (float)Math.Pow(s, power);
            }

            public static float EaseOut(double s, int power)
            {
                // For both parities this equals 1 − (1−s)^p. For example, p=2 and s=0.5 give
                // −((−0.5)²−1) = 0.75.
                int sign = power % 2 == 0 ? -1 : 1;
                return (float)(sign * (Math.Pow(s - 1, power) + sign));

            }

            public static float EaseInOut(double s, int power)
            {
                // Doubling s splits the range into halves. The first half gives 0.5·s^p, so linear
                // 0.25 with p=2 gives 0.125.
                s *= 2;
                if (s < 1)
                {
                    return EaseIn(s, power) * 0.5f;
                }

                // The second half equals 1 − 0.5·(2−s)^p. For example, linear 0.75 with p=3 gives
                // s=1.5 and 1 − 0.5·0.125 = 0.9375.
                int sign = power % 2 == 0 ? -1 : 1;
                return (float)(sign * 0.5 * (Math.Pow(s - 2, power) + sign * 2));
            }
        }
    }
}
