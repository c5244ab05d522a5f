/*
 * A read-only text box that appends each message as its own line and colours only that message's
 * text. M_instance holds the most recently built box, so other code can write to it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenviNo
{
    /// <summary>
    /// 输出窗口
    /// </summary>
    internal class UI_Out : RichTextBox
    {
        internal static UI_Out M_instance;

        public UI_Out()
        {
            M_instance = this;
            ReadOnly = true;
        }

        internal void Output(string text, Color color)
        {
            int start = TextLength;
            AppendText(text + Environment.NewLine);
            Select(start, text.Length);
            SelectionColor = color;
        }

        internal void OutputMsg(string text, Color color)
        {
            Output(text, color);
        }
    }
}
