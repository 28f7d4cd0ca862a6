using UnityEngine;

/// <summary>
/// Easing between two values; t runs from 0 to 1 and is clamped.
/// </summary>
public class Mathfx
{
    public static float Lerp(float from, float to, float t)
    {
        return from + (to - from) * Mathf.Clamp01(t);
    }

    /// <summary>
    /// Boing: overshoots `to`, swings back and settles on it at t = 1.
    /// </summary>
    public static float Berp(float from, float to, float t)
    {
        t = Mathf.Clamp01(t);
        t = (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + (1.2f * (1f - t)));
        return from + (to - from) * t;
    }

    /// <summary>
    /// Sine ease-out: fast at first, slowing into `to`.
    /// </summary>
    public static float Sinerp(float from, float to, float t)
    {
        return Lerp(from, to, Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI * 0.5f));
    }
}
