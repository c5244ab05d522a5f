/*
 * Settings window for an affine-image module, with eight link boxes, a run button and an image
 * view. ShowModule loads a module's links into the boxes, or its numbers where no link is set. Run
 * writes the boxes back and executes the module with Runtool set. The window is kept in Instance
 * and hidden instead of closed, so the same window is reused.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZenviNo
{
    /// <summary>
    /// 仿射图像设置窗口
    /// </summary>
    internal class UI_AffineImage : Form
    {
        internal static UI_AffineImage Instance;

        /// <summary>
        /// On screen the boxes run image, point, then six numbers; the field numbers do not follow
        /// this order, and linkControls8 is the point box.
        /// </summary>
        internal LinkControls linkControls1 = new LinkControls(DataType.HImageEX), linkControls8 = new LinkControls(DataType.XYU),
            linkControls2 = new LinkControls(DataType.Double), linkControls3 = new LinkControls(DataType.Double),
            linkControls4 = new LinkControls(DataType.Double), linkControls5 = new LinkControls(DataType.Double),
            linkControls6 = new LinkControls(DataType.Double), linkControls7 = new LinkControls(DataType.Double);
        internal HWindow_Final hWindow_Final1 = new HWindow_Final { Dock = DockStyle.Fill };
        internal Button runButton = new Button { Text = "运行" };
        private AffineImage tool;

        public UI_AffineImage()
        {
            Instance = this;
            Text = "仿射图像";
            Size = new Size(800, 450);
            TableLayoutPanel boxes = new TableLayoutPanel { Dock = DockStyle.Left, ColumnCount = 2, AutoSize = true };
            string[] names = { "图像", "点", "X", "Y", "角度", "目标X", "目标Y", "目标角度" };
            // names and links must keep the same length and order, because index i pairs each
            // label with its box.
            LinkControls[] links = { linkControls1, linkControls8, linkControls2, linkControls3, linkControls4, linkControls5, linkControls6, linkControls7 };
            for (int i = 0; i < links.Length; i++)
            {
                boxes.Controls.Add(new Label { Text = names[i], AutoSize = true });
                boxes.Controls.Add(links[i]);
            }
            boxes.Controls.Add(runButton);
            runButton.Click += (s, e) => Run();
            Controls.Add(hWindow_Final1);
            Controls.Add(boxes);
            FormClosing += (s, e) =>
            {
                // Only a close by the user is turned into a hide; other close reasons, such as the
                // application exiting, proceed normally.
                if (e.CloseReason != CloseReason.UserClosing) return;
                e.Cancel = true;
                Hide();
            };
        }

        internal static UI_AffineImage Get()
        {
            return Instance ?? new UI_AffineImage();
        }

        /// <summary>
        /// 显示模块的链接和数值
        /// </summary>
        internal void ShowModule(AffineImage tool)
        {
            this.tool = tool;
            linkControls1.Text = tool.Linkstring;
            linkControls8.Text = tool.Linkstring0;
            // A stored link takes priority; if there is none, the box shows the module's number
            // for that input.
            linkControls2.Text = tool.Linkstring1 ?? tool.pointx.ToString();
            linkControls3.Text = tool.Linkstring2 ?? tool.pointy.ToString();
            linkControls4.Text = tool.Linkstring3 ?? tool.pointangle.ToString();
            linkControls5.Text = tool.Linkstring4 ?? tool.pointtx.ToString();
            linkControls6.Text = tool.Linkstring5 ?? tool.pointty.ToString();
            linkControls7.Text = tool.Linkstring6 ?? tool.pointtangle.ToString();
            Show();
        }

        /// <summary>
        /// 把各框交给模块并运行
        /// </summary>
        private void Run()
        {
            // This overload turns an empty box into null, so clearing the image or point box
            // removes that link.
            tool.Linkstring = Link(linkControls1);
            tool.Linkstring0 = Link(linkControls8);
            // In a number box, text that parses is stored as the number and clears the link; for
            // example, typing 6 sets pointx to 6 and Linkstring1 to null, while 输入.点1 stays a
            // link.
            tool.Linkstring1 = Link(linkControls2, ref tool.pointx);
            tool.Linkstring2 = Link(linkControls3, ref tool.pointy);
            tool.Linkstring3 = Link(linkControls4, ref tool.pointangle);
            tool.Linkstring4 = Link(linkControls5, ref tool.pointtx);
            tool.Linkstring5 = Link(linkControls6, ref tool.pointty);
            tool.Linkstring6 = Link(linkControls7, ref tool.pointtangle);
            tool.Runtool = true;
            tool.ExeModule();
        }

        private static string Link(LinkControls box)
        {
            return box.Text == "" ? null : box.Text;
        }

        /// <summary>
        /// 数字存入 value，不链接
        /// </summary>
        private static string Link(LinkControls box, ref double value)
        {
            double number;
            // An empty box fails to parse and becomes no link, leaving the stored number
            // unchanged. Typed numbers are parsed with the current culture.
            if (!double.TryParse(box.Text, out number)) return Link(box);
            value = number;
            return null;
        }
    }
}
