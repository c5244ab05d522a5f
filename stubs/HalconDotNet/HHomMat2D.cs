// Stand-in for the commercial HALCON imaging library: a 2D affine matrix on (row, column).
using System;

namespace HalconDotNet
{
    [Serializable]
    public class HHomMat2D
    {
        // row' = m[0] row + m[1] col + m[2]; col' = m[3] row + m[4] col + m[5]
        private double[] m = { 1, 0, 0, 0, 1, 0 };

        public void HomMat2dIdentity() { m = new double[] { 1, 0, 0, 0, 1, 0 }; }

        /// <summary>The step (a b tx; d e ty) applied after this matrix.</summary>
        private HHomMat2D Then(double a, double b, double tx, double d, double e, double ty)
        {
            return new HHomMat2D
            {
                m = new[] { a * m[0] + b * m[3], a * m[1] + b * m[4], a * m[2] + b * m[5] + tx,
                            d * m[0] + e * m[3], d * m[1] + e * m[4], d * m[2] + e * m[5] + ty }
            };
        }

        public HHomMat2D HomMat2dTranslate(double tx, double ty) { return Then(1, 0, tx, 0, 1, ty); }

        /// <summary>Turns by phi about (px, py), counter-clockwise on screen for a positive phi.</summary>
        public HHomMat2D HomMat2dRotate(double phi, double px, double py)
        {
            double cos = Math.Cos(phi), sin = Math.Sin(phi);
            return Then(cos, -sin, px - cos * px + sin * py, sin, cos, py - sin * px - cos * py);
        }

        /// <summary>Maps the pixels; each output pixel takes the nearest input pixel, 0 outside.</summary>
        public HImage AffineTransImage(HImage image, string interpolation, string adaptImageSize)
        {
            double det = m[0] * m[4] - m[1] * m[3];
            byte[] output = new byte[image.Width * image.Height];
            for (int r = 0; r < image.Height; r++)
                for (int c = 0; c < image.Width; c++)
                {
                    double dr = r - m[2], dc = c - m[5];
                    int r0 = (int)Math.Round((m[4] * dr - m[1] * dc) / det);
                    int c0 = (int)Math.Round((m[0] * dc - m[3] * dr) / det);
                    if (r0 >= 0 && r0 < image.Height && c0 >= 0 && c0 < image.Width)
                        output[r * image.Width + c] = image.Data[r0 * image.Width + c0];
                }
            return new HImage(image.Width, image.Height, output);
        }
    }
}
