/*
 * Adjusts a color's hue, lightness, saturation and alpha by signed factors. TuneHLS converts RGB
 * to integer hue in degrees and lightness and saturation in percent, moves each component toward
 * its maximum or toward zero, then converts back to RGB.
 */
using DevExpress.Xpf.Core.Native;
using System;
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling.Common
{
    internal class HLSColorTuner
    {
        internal static Color TuneHLS(Color c, double hFactor, double lFactor, double sFactor, double aFactor) {
            int h;
            int l;
            int s;
            int a;
            ToHLS(c, out h, out l, out s, out a);
            h = TuneCoef(h, 360, hFactor);
            l = TuneCoef(l, 100, lFactor);
            s = TuneCoef(s, 100, sFactor);
            a = TuneCoef(a, 255, aFactor);
            return FromHLS(h, l, s, a);
        }
        /// <summary>
        /// A positive factor moves x toward max by that fraction, a negative one toward zero, and
        /// factors are clamped to plus or minus 1. With x = 40 and max = 100, factor 0.5 gives 40 +
        /// 30 = 70, and -0.5 gives 40 - 20 = 20; factor 0 leaves x unchanged.
        /// </summary>
        static int TuneCoef(int x, int max, double factor) {
            if(factor > 0) {
                factor = Math.Min(1, factor);
                return x + (int)((max - x) * factor);
            }
            else {
                factor = Math.Max(-1, factor);
                return x + (int)((x) * factor);
            }
        }
        static void ToHLS(Color c, out int h, out int l, out int s, out int a) {
            var r = c.R / 255.0;
            var g = c.G / 255.0;
            var b = c.B / 255.0;

            var max = Math.Max(r, Math.Max(g, b));
            var min = Math.Min(r, Math.Min(g, b));
            // Gray colors have no hue, so hue is 0. Pure red (255, 0, 0) takes the next branch: h
            // = 0, l = 50, s = 100.
            if (max.AreClose(min)) {
                h = 0;
            }
            else if (max.AreClose(r) && g.GreaterThanOrClose(b)) {
                h = Convert.ToInt32(60 * (g - b) / (max - min));
            }
            else if (max.AreClose(r) && g.LessThan(b)) { 
                h = Convert.ToInt32(60 * (g - b) / (max - min) + 360);
            }
            else if (max.AreClose(g)) { 
                h = Convert.ToInt32(60 * (b - r) / (max - min) + 120);
            }
            else if (max.AreClose(b)) {
                h = Convert.ToInt32(60 * (r - g) / (max - min) + 240);
            }
            else {
                h = 0;
            }
            l = Convert.ToByte((max + min) * 50);
            // Saturation is chroma divided by 1 - |2L - 1| with L as a fraction, scaled to
            // percent, and 0 for grays.
            s = max.AreClose(min) ? 0 : Convert.ToByte((max - min) / (1 - Math.Abs(1 - (max + min))) * 100);
            a = c.A;
        }
        static Color FromHLS(int h, int l, int s, int a) {
            var color = new Color();
            var q = s / 100.0;
            var l2 = l / 100.0;
            // p is the upper bound and p2 the lower bound for the channel curve; at l = 50 and s =
            // 100 they are 1 and 0.
            var p = l2.LessThan(0.5) ? l2 * (1 + q) : l2 + q - (l2 * q);
            var p2 = 2 * l2 - p;
            var h2 = h / 360.0;
            color.R = Convert.ToByte((HLSColorCalc(h2 + (1.0 / 3.0), p2, p)) * 255);
            color.G = Convert.ToByte((HLSColorCalc(h2, p2, p)) * 255);
            color.B = Convert.ToByte((HLSColorCalc(h2 - (1.0 / 3.0), p2, p)) * 255);
            color.A = Convert.ToByte(a);
            return color;
        }
        /// <summary>
        /// Wraps c into 0..1, then rises from p to q, holds at q, falls back, and stays at p. For
        /// pure red it gives 1 for R and 0 for G and B.
        /// </summary>
        static double HLSColorCalc(double c, double p, double q) {
            if (c.LessThan(0)) c += 1;
            if (c.GreaterThan(1)) c -= 1;
            if (c.LessThan(1.0 / 6.0)) return p + ((q - p) * 6 * c);
            if (c.LessThan(0.5)) return q;
            if (c.GreaterThanOrClose(0.5) && c.LessThan(2.0 / 3.0)) return p + ((q - p) * ((2.0 / 3.0) - c) * 6);
            return p;
        }
    }
}
