// Stand-in for the commercial HALCON imaging library: 8-bit gray images only, with just the
// members that the program calls.
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace HalconDotNet
{
    public class HImage
    {
        internal int Width, Height;
        internal byte[] Data;
        private GCHandle pinned;

        public HImage() { }

        public HImage(HImage image)
        {
            Width = image.Width; Height = image.Height; Data = image.Data;
        }

        internal HImage(int width, int height, byte[] data)
        {
            Width = width; Height = height; Data = data;
        }

        /// <summary>Reads an image file as a gray image.</summary>
        public HImage(string fileName)
        {
            using (Bitmap bitmap = new Bitmap(fileName))
            {
                Width = bitmap.Width; Height = bitmap.Height; Data = new byte[Width * Height];
                for (int r = 0; r < Height; r++)
                    for (int c = 0; c < Width; c++)
                    {
                        Color color = bitmap.GetPixel(c, r);
                        Data[r * Width + c] = (byte)((color.R * 299 + color.G * 587 + color.B * 114) / 1000);
                    }
            }
        }

        public bool IsInitialized() { return Data != null; }

        public void GetImageSize(out int width, out int height) { width = Width; height = Height; }

        public string GetImageType() { return "byte"; }

        /// <summary>Pointer to the row-major pixels, kept valid while the image lives.</summary>
        public IntPtr GetImagePointer1(out string type, out int width, out int height)
        {
            type = GetImageType(); width = Width; height = Height;
            if (!pinned.IsAllocated) pinned = GCHandle.Alloc(Data, GCHandleType.Pinned);
            return pinned.AddrOfPinnedObject();
        }

        ~HImage()
        {
            if (pinned.IsAllocated) pinned.Free();
        }
    }
}
