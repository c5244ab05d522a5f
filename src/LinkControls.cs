/*
 * A combo box for one input of a module's settings window. Each time the box is entered, its list
 * is refilled with the links of the selected job whose outputs have the box's data type.
 */
using System;
using System.Windows.Forms;

namespace ZenviNo
{
    /// <summary>
    /// 链接框：进入时列出选中流程里同类型的输出，数值框也可直接输入数字
    /// </summary>
    internal class LinkControls : ComboBox
    {
        internal DataType DataType;

        public LinkControls(DataType dataType)
        {
            DataType = dataType;
            Width = 200;
        }

        protected override void OnEnter(EventArgs e)
        {
            Items.Clear();
            foreach (string link in UI_Tool.M_instance.SelectedJob.LinksOf(DataType))
                Items.Add(link);
            base.OnEnter(e);
        }
    }
}
