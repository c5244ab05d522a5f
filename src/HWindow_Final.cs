/*
 * Shows an image in a zoomed picture box by copying its pixels one at a time into a gray Bitmap.
 */
using HalconDotNet;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZenviNo
{
    /// <summary>
    /// 图像显示
    /// </summary>
    internal class HWindow_Final : PictureBox
    {
        public HWindow_Final()
        {
            SizeMode = PictureBoxSizeMode.Zoom;
        }

        internal void HobjectToHimage(HImage image)
        {
            // The box is cleared first, so a null image leaves it empty.
            Image = null;
            if (image == null) return;
            string type;
            int width, height;
            IntPtr pixels = image.GetImagePointer1(out type, out width, out height);
            Bitmap bitmap = new Bitmap(width, height);
            for (int r = 0; r < height; r++)
                for (int c = 0; c < width; c++)
                {
                    // Each pixel is one byte at offset r*width+c, so the memory is read as 8-bit
                    // gray in row-major order with no row padding; for example, row 6, column 12
                    // of a 20-wide image is offset 132.
                    byte gray = Marshal.ReadByte(pixels, r * width + c);
                    bitmap.SetPixel(c, r, Color.FromArgb(gray, gray, gray));
                }
            Image = bitmap;
        }
    }
}
