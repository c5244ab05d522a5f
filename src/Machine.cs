/*
 * Holds the interface language, read once from the language app setting with simplified Chinese as
 * the default. Also maps English output names inside a link to their Chinese names.
 */
using System;
using System.Configuration;

namespace ZenviNo
{
    internal static class Machine
    {
        /// <summary>
        /// 界面语言，读自配置文件
        /// </summary>
        internal static Language language = (Language)Enum.Parse(typeof(Language),
            ConfigurationManager.AppSettings["language"] ?? Language.Chinese_Simplified.ToString());

        /// <summary>
        /// 把链接中英文的输出名换成记录时的名字
        /// </summary>
        internal static string TranslationStr(string link)
        {
            return link.Replace(".Image", ".图像").Replace(".Run status", ".模块运行状态");
        }
    }
}
