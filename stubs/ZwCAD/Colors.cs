// Stand-in for the CAD API's ZwSoft.ZwCAD.Colors namespace (ACI colours).
using System;

namespace ZwSoft.ZwCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByColor = 194, ByAci = 195, ByPen = 196, Foreground = 197, None = 200 }

    public class Color
    {
        private Color(ColorMethod m, short n) { ColorMethod = m; ColorIndex = n; }
        public ColorMethod ColorMethod { get; }
        /// <summary>The index given to FromColorIndex, whatever the method.</summary>
        public short ColorIndex { get; }
        public bool IsByLayer => ColorIndex == 256;
        public bool IsByBlock => ColorIndex == 0;
        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex) => new Color(colorMethod, colorIndex);
        /// <summary>The RGB of ACI ColorIndex.</summary>
        public System.Drawing.Color ColorValue => AciToRgb(ColorIndex);
        public override string ToString() => ColorIndex == 256 ? "BYLAYER" : ColorIndex == 0 ? "BYBLOCK" : ColorIndex.ToString();

        private static readonly int[] arrBase = { 0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
        private static readonly int[] arrGray = { 51, 80, 105, 130, 190, 255 };
        private static readonly double[] arrValue = { 1.0, 0.8, 0.6, 0.5, 0.3 };

        public static System.Drawing.Color AciToRgb(int n)
        {
            if (n <= 0 || n >= 256) return System.Drawing.Color.FromArgb(255, 255, 255);
            if (n < 10) return System.Drawing.Color.FromArgb(arrBase[n] | unchecked((int)0xFF000000));
            if (n >= 250) return System.Drawing.Color.FromArgb(arrGray[n - 250], arrGray[n - 250], arrGray[n - 250]);
            // 10..249: hue in 15 degree steps per ten; even = full colour, odd = half saturation; brightness by pairs.
            double h = (n / 10 - 1) * 15.0, s = n % 2 == 0 ? 1.0 : 0.5, v = arrValue[(n % 10) / 2];
            double c = v * s, x = c * (1 - Math.Abs(h / 60 % 2 - 1)), m = v - c, r, g, b;
            if (h < 60) { r = c; g = x; b = 0; } else if (h < 120) { r = x; g = c; b = 0; } else if (h < 180) { r = 0; g = c; b = x; }
            else if (h < 240) { r = 0; g = x; b = c; } else if (h < 300) { r = x; g = 0; b = c; } else { r = c; g = 0; b = x; }
            return System.Drawing.Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
        }
    }
}
