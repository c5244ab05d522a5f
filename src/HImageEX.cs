/*
 * Wraps an HImage together with a Format tag. Instance builds one from an existing image through
 * the base copy constructor.
 */
using HalconDotNet;

namespace ZenviNo
{
    /// <summary>
    /// 带格式的图像
    /// </summary>
    public class HImageEX : HImage
    {
        public Format Format;

        public HImageEX() { }

        private HImageEX(HImage image) : base(image) { }

        public static HImageEX Instance(HImage image)
        {
            return new HImageEX(image);
        }
    }
}
