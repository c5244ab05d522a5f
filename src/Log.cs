/*
 * Appends the current time and the exception's full text to error.log in the application base
 * directory.
 */
using System;
using System.IO;

namespace ZenviNo
{
    /// <summary>
    /// 错误日志
    /// </summary>
    internal static class Log
    {
        internal static void SaveError(Exception ex)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error.log"),
                DateTime.Now + " " + ex + Environment.NewLine);
        }
    }
}
