/*
 * Base class for job modules. It keeps each module's parameters and Runtool flag, and records the
 * module's outputs on the job that holds it, with the module name as prefix.
 */
using System;

namespace ZenviNo
{
    /// <summary>
    /// 模块基类
    /// </summary>
    [Serializable]
    public abstract class ToolBase
    {
        public ModuleParam ModuleParam = new ModuleParam();
        /// <summary>
        /// 由设置窗口运行时为 true
        /// </summary>
        public bool Runtool;

        /// <summary>
        /// 找到含有本模块的流程；还未添加的模块属于选中的流程
        /// </summary>
        internal Cthread GetJob()
        {
            return Cthread.Jobs.Find(job => job.Modules.Contains(this))
                ?? UI_Tool.M_instance.SelectedJob;
        }

        /// <summary>
        /// 在流程上以 “模块名.输出名” 记录输出
        /// </summary>
        internal void AddOutPutParam(string name, string type, object value)
        {
            // For example, module 仿射图像1 with output name 图像 gives the link 仿射图像1.图像.
            GetJob().AddOutPut(ModuleParam.ModuleName + "." + name, type, value);
        }

        public abstract bool ExeModule();

        public abstract bool Clearmemory();
    }
}
