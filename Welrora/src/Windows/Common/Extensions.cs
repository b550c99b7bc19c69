/*
 * Adds an affine-matrix inversion for WPF Matrix values and a string search with a chosen
 * comparison.
 */
using System;
using System.Windows.Media;

namespace Welrora.Windows.Common
{
    static class Extensions
    {
        public static bool Invert(this System.Windows.Media.Matrix m, out System.Windows.Media.Matrix outputMatrix)
        {
            var det = m.M11 * m.M22 - m.M12 * m.M21;
            if (det == 0)
            {
                outputMatrix = m;
                return false;
            }
            // Matrix is a struct, so m is a local copy and temp keeps the original values as they
            // are overwritten; scale 2 with offset (4,6) inverts to scale 0.5 with offset (-2,-3).
            var temp = m;
            m.M11 = temp.M22 / det;
            m.M12 = -1 * temp.M12 / det;
            m.M21 = -1 * temp.M21 / det;
            m.M22 = temp.M11 / det;
            m.OffsetX = (temp.OffsetY * temp.M21 - temp.OffsetX * temp.M22) / det;
            m.OffsetY = (temp.OffsetX * temp.M12 - temp.OffsetY * temp.M11) / det;
            outputMatrix = m;
            return true;
        }
        public static bool Contains(this string s, string value, StringComparison comparison)
        {
            return s.IndexOf(value, comparison) >= 0;
        }
    }
}
