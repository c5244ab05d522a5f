/*
 * Shared data: output type tags, a point with an angle, a module's result record, and the
 * parameters that name a module and its job.
 */
using System;
using System.Drawing;

namespace ZenviNo
{
    /// <summary>
    /// 输出数据类型
    /// </summary>
    public enum DataType { HImageEX, Bool, XYU, Double }

    public enum Language { English, Chinese_Simplified }

    /// <summary>
    /// 图像格式
    /// </summary>
    public enum Format { Default, Gray }

    /// <summary>
    /// 点与角度
    /// </summary>
    [Serializable]
    public class XYU
    {
        public PointF Point;
        public double U;
    }

    [Serializable]
    public class CommonResult
    {
        public int ProjectId;
        public string Tooltype;
    }

    /// <summary>
    /// 模块参数
    /// </summary>
    [Serializable]
    public class ModuleParam
    {
        public string ModuleName;
        public int ProjectID;
        public string tooltype;
    }
}
