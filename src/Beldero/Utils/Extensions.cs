using UnityEngine;

namespace Beldero.Utils
{
    public static class ColorExt
    {
        /// <summary>
        /// True when every channel matches up to float rounding, so colours computed along
        /// different paths still compare equal.
        /// </summary>
        public static bool SameAs(this Color a, Color b)
        {
            return Mathf.Approximately(a.r, b.r) && Mathf.Approximately(a.g, b.g)
                && Mathf.Approximately(a.b, b.b) && Mathf.Approximately(a.a, b.a);
        }
    }

    public static class RectExt
    {
        /// <summary>
        /// The smallest rect that holds both.
        /// </summary>
        public static Rect Encapsulate(this Rect rect, Rect other)
        {
            float x = Mathf.Min(rect.xMin, other.xMin), y = Mathf.Min(rect.yMin, other.yMin);
            return new Rect(x, y, Mathf.Max(rect.xMax, other.xMax) - x, Mathf.Max(rect.yMax, other.yMax) - y);
        }
    }
}
