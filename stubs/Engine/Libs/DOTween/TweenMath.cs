// Stand-in for DOTween's easing and value plugins (DG.Tweening), not available here: the ease curves the game names
// and the arithmetic each tweened value type needs (interpolate, add, subtract, distance for speed-based tweens).
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class EaseMath
    {
        /// <summary>
        /// The Back curves always use this overshoot, which is DOTween's default. DOTween's SetEase
        /// can pass another overshoot, or an amplitude and period for elastic curves, which this
        /// stub has no way to set.
        /// </summary>
        private const float BackS = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 2) / 2f;
                case Ease.OutCubic: return 1f - (float)Math.Pow(1f - t, 3);
                case Ease.InBack: return (BackS + 1f) * t * t * t - BackS * t * t;
                case Ease.OutBack:
                {
                    float u = t - 1f;
                    return 1f + (BackS + 1f) * u * u * u + BackS * u * u;
                }
                case Ease.InOutBack:
                {
                    float s = BackS * 1.525f;
                    return t < 0.5f
                        ? (float)(Math.Pow(2 * t, 2) * ((s + 1) * 2 * t - s)) / 2f
                        : (float)(Math.Pow(2 * t - 2, 2) * ((s + 1) * (t * 2 - 2) + s) + 2) / 2f;
                }
                case Ease.OutElastic:
                {
                    const double c = 2 * Math.PI / 3;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * c) + 1);
                }
                default: return t;
            }
        }
    }

    /// <summary>Arithmetic for one tweened value type.</summary>
    internal sealed class TweenMath<T>
    {
        internal Func<T, T, float, T> Lerp;
        internal Func<T, T, T> Add;
        internal Func<T, T, T> Sub;
        internal Func<T, T, float> Distance;
        internal Func<object, T> Convert;
    }

    internal static class Maths
    {
        internal static readonly TweenMath<float> Float = new TweenMath<float>
        {
            Lerp = (a, b, t) => a + (b - a) * t,
            Add = (a, b) => a + b,
            Sub = (a, b) => a - b,
            Distance = (a, b) => Math.Abs(b - a),
            Convert = o => System.Convert.ToSingle(o),
        };

        internal static readonly TweenMath<Vector2> Vec2 = new TweenMath<Vector2>
        {
            Lerp = (a, b, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t),
            Add = (a, b) => new Vector2(a.x + b.x, a.y + b.y),
            Sub = (a, b) => new Vector2(a.x - b.x, a.y - b.y),
            Distance = (a, b) => Len(b.x - a.x, b.y - a.y, 0f),
            Convert = o => o is Vector3 v3 ? new Vector2(v3.x, v3.y) : (Vector2)o,
        };

        internal static readonly TweenMath<Vector3> Vec3 = new TweenMath<Vector3>
        {
            Lerp = (a, b, t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t),
            Add = (a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z),
            Sub = (a, b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z),
            Distance = (a, b) => Len(b.x - a.x, b.y - a.y, b.z - a.z),
            Convert = o => o is Vector2 v2 ? new Vector3(v2.x, v2.y, 0f) : (Vector3)o,
        };

        /// <summary>Euler angles in degrees, turning each axis the short way round (RotateMode.Fast).</summary>
        internal static readonly TweenMath<Vector3> Euler = new TweenMath<Vector3>
        {
            Lerp = (a, b, t) => new Vector3(a.x + DeltaAngle(a.x, b.x) * t, a.y + DeltaAngle(a.y, b.y) * t,
                                            a.z + DeltaAngle(a.z, b.z) * t),
            Add = (a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z),
            Sub = (a, b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z),
            Distance = (a, b) => Len(DeltaAngle(a.x, b.x), DeltaAngle(a.y, b.y), DeltaAngle(a.z, b.z)),
            Convert = o => o is Quaternion q ? QuaternionToEuler(q) : (Vector3)o,
        };

        internal static readonly TweenMath<Color> Colour = new TweenMath<Color>
        {
            Lerp = (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
            Add = (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
            Sub = (a, b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a),
            Distance = (a, b) => (float)Math.Sqrt((b.r - a.r) * (b.r - a.r) + (b.g - a.g) * (b.g - a.g) +
                                                  (b.b - a.b) * (b.b - a.b) + (b.a - a.a) * (b.a - a.a)),
            Convert = o => (Color)o,
        };

        private static float Len(float x, float y, float z) => (float)Math.Sqrt(x * x + y * y + z * z);

        internal static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>Euler angles (degrees, Z then X then Y order) of a rotation.</summary>
        internal static Vector3 QuaternionToEuler(Quaternion q)
        {
            double x = q.x, y = q.y, z = q.z, w = q.w;
            double sinX = 2 * (w * x - y * z);
            double ex = Math.Abs(sinX) >= 1 ? Math.CopySign(Math.PI / 2, sinX) : Math.Asin(sinX);
            double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
            double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
            const double r2d = 180.0 / Math.PI;
            return new Vector3(Wrap((float)(ex * r2d)), Wrap((float)(ey * r2d)), Wrap((float)(ez * r2d)));
        }

        private static float Wrap(float a) => a < 0f ? a + 360f : a;

        /// <summary>Punch: oscillates around the start by the punch vector, dying out to the start at the end.</summary>
        internal static Vector3 Punch(Vector3 start, Vector3 punch, float t, int vibrato, float elasticity)
        {
            if (t >= 1f) return start;
            float f = (float)Math.Sin(t * Math.PI * Math.Max(1, vibrato)) * (1f - t);
            if (f < 0f) f *= Math.Clamp(elasticity, 0f, 1f);
            return new Vector3(start.x + punch.x * f, start.y + punch.y * f, start.z + punch.z * f);
        }
    }
}
