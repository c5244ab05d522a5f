/*
 * Builds the single job 流程1 from the command line and records the image and points as its outputs,
 * so modules can link to them. Then returns the main window to be shown.
 */
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ZenviNo
{
    internal static class Program
    {
        /// <summary>
        /// ZenviNo IMAGE [ROW,COL,ANGLE ...]
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.Run(Start(args));
        }

        /// <summary>
        /// 建立流程1，记下前面步骤会给出的图像和点，打开主窗口
        /// </summary>
        internal static UI_Tool Start(string[] args)
        {
            Cthread job = new Cthread { jobName = "流程1" };
            Cthread.Jobs = new List<Cthread> { job };
            if (args.Length > 0)
            {
                try
                {
                    // A file that cannot be read is only logged, and the job is left without a
                    // 输入.图像 output.
                    job.AddOutPut("输入.图像", DataType.HImageEX.ToString(), HImageEX.Instance(new HImage(args[0])));
                }
                catch (Exception ex)
                {
                    Log.SaveError(ex);
                }
            }
            List<XYU> points = new List<XYU>();
            for (int i = 1; i < args.Length; i++)
            {
                // Each later argument is row,column,angle, with '.' as the decimal mark in any
                // culture; for example, "6,12,0" gives point (6, 12) with angle 0, stored as
                // 输入.点1.
                double[] values = Array.ConvertAll(args[i].Split(','), value => double.Parse(value, CultureInfo.InvariantCulture));
                XYU point = new XYU { Point = new PointF((float)values[0], (float)values[1]), U = values[2] };
                points.Add(point);
                job.AddOutPut("输入.点" + i, DataType.XYU.ToString(), point);
            }
            // The list is recorded even when it is empty, so 输入.点集 exists after every start.
            job.AddOutPut("输入.点集", DataType.XYU.ToString(), points);
            return new UI_Tool();
        }
    }
}
