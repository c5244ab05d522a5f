/*
 * A job keeps an ordered list of modules and a table of outputs. Each output is keyed by its link
 * text and stored with a type name. The static Jobs list is what FindJobByName, ToolBase.GetJob
 * and the main window search. Run executes the modules in list order, clearing each one's Runtool
 * flag first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenviNo
{
    /// <summary>
    /// 流程
    /// </summary>
    internal class Cthread
    {
        internal static List<Cthread> Jobs = new List<Cthread>();

        internal string jobName;
        internal List<ToolBase> Modules = new List<ToolBase>();
        /// <summary>
        /// 链接 → (类型, 值)
        /// </summary>
        internal Dictionary<string, Tuple<string, object>> OutPuts = new Dictionary<string, Tuple<string, object>>();
        internal Dictionary<string, List<CommonResult>> ResultsDic = new Dictionary<string, List<CommonResult>>();

        internal static Cthread FindJobByName(string name)
        {
            return Jobs.Find(job => job.jobName == name);
        }

        internal void AddOutPut(string link, string type, object value)
        {
            // Writing a link that already exists overwrites the earlier entry, so a rerun replaces
            // a module's outputs instead of adding more.
            OutPuts[link] = Tuple.Create(type, value);
        }

        internal IEnumerable<string> LinksOf(DataType dataType)
        {
            return OutPuts.Where(output => output.Value.Item1 == dataType.ToString()).Select(output => output.Key);
        }

        internal object GetOutPutParamByName(string link, DataType dataType)
        {
            Tuple<string, object> output;
            // Returns null both when the link is absent and when the link holds a value of a
            // different type.
            return OutPuts.TryGetValue(link, out output) && output.Item1 == dataType.ToString() ? output.Item2 : null;
        }

        /// <summary>
        /// 第一个图像输出的链接
        /// </summary>
        internal string GetoneImage()
        {
            return LinksOf(DataType.HImageEX).FirstOrDefault();
        }

        /// <summary>
        /// 按顺序运行流程的模块
        /// </summary>
        internal void Run()
        {
            foreach (ToolBase tool in Modules)
            {
                tool.Runtool = false;
                tool.ExeModule();
            }
        }
    }
}
