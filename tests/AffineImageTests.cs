/*
 * Drives the program end to end through its windows. Each test starts it with a generated image
 * and point arguments, adds a module with the add button, fills the settings boxes and presses
 * run. It then checks the white pixels of the 仿射图像1.图像 output, the other outputs and the messages.
 * Every start replaces the static job, so tests must run one at a time.
 */
using HalconDotNet;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;
using ZenviNo;

// The program keeps its jobs and windows in static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AffineImageTests
{
    // A 20 x 20 black image with white pixels at (row 6, col 12) and (row 6, col 15).
    private static UI_Tool Start(params string[] points)
    {
        // Each call rewrites the same temp file, which is another reason the tests cannot run in
        // parallel.
        string file = Path.Combine(Path.GetTempPath(), "affine-test.png");
        using (Bitmap bitmap = new Bitmap(20, 20))
        {
            using (Graphics graphics = Graphics.FromImage(bitmap)) graphics.Clear(Color.Black);
            // SetPixel takes x before y, so (12, 6) is column 12, row 6.
            bitmap.SetPixel(12, 6, Color.White);
            bitmap.SetPixel(15, 6, Color.White);
            bitmap.Save(file);
        }
        return Show(new[] { file }.Concat(points).ToArray());
    }

    // As Main's Application.Run does.
    private static UI_Tool Show(string[] args)
    {
        UI_Tool window = Program.Start(args);
        window.Show();
        return window;
    }

    /// <summary>
    /// The job is looked up by name each time, so it follows the newest start.
    /// </summary>
    private static Cthread Job { get { return Cthread.FindJobByName("流程1"); } }

    private static AffineImage AddModule(UI_Tool window)
    {
        window.addButton.PerformClick();
        return (AffineImage)Job.Modules.Last();
    }

    private static void RunWith(string point, string x, string y, string angle, string tx, string ty)
    {
        UI_AffineImage boxes = UI_AffineImage.Instance;
        // The image box keeps the value set when the module was added. An empty text means no link
        // for the point box and keeps the module's stored number for the other boxes.
        boxes.linkControls8.Text = point;
        boxes.linkControls2.Text = x;
        boxes.linkControls3.Text = y;
        boxes.linkControls4.Text = angle;
        boxes.linkControls5.Text = tx;
        boxes.linkControls6.Text = ty;
        boxes.runButton.PerformClick();
    }

    private static HImageEX Output()
    {
        return (HImageEX)Job.GetOutPutParamByName("仿射图像1.图像", DataType.HImageEX);
    }

    private static byte[] Pixels(HImage image)
    {
        string type;
        int width, height;
        IntPtr pointer = image.GetImagePointer1(out type, out width, out height);
        byte[] pixels = new byte[width * height];
        Marshal.Copy(pointer, pixels, 0, pixels.Length);
        return pixels;
    }

    private static int[] WhitePixels(HImage image)
    {
        byte[] pixels = Pixels(image);
        // Indices are row*20+column; for example, row 6, column 12 is 132.
        return Enumerable.Range(0, pixels.Length).Where(i => pixels[i] == 255).ToArray();
    }

    [Fact]
    public void AddingTheModuleLinksAndLoadsTheJobImage()
    {
        AffineImage tool = AddModule(Start());
        Assert.Equal("输入.图像", UI_AffineImage.Instance.linkControls1.Text);
        Assert.Equal(new[] { 6 * 20 + 12, 6 * 20 + 15 }, WhitePixels(tool.inputImage));
    }

    [Fact]
    public void RunMovesTheLinkedPointToTheCentreAndTurnsByTheAngle()
    {
        AffineImage tool = AddModule(Start("6,12,0"));
        RunWith("输入.点集", "", "", "1.5707963", "", "");
        // The point lands on the centre (10, 10); the pixel 3 columns to its right turns 90°
        // clockwise on screen to 3 rows below.
        Assert.Equal(new[] { 10 * 20 + 10, 13 * 20 + 10 }, WhitePixels(Output()));
        Assert.Equal(Format.Gray, Output().Format);
        Assert.Equal(true, Job.GetOutPutParamByName("仿射图像1.模块运行状态", DataType.Bool));
        Assert.Equal("仿射图像", Job.ResultsDic["仿射图像1"].Single().Tooltype);
    }

    [Fact]
    public void AnEmptyPointListUsesTheTypedPointAngleAndTarget()
    {
        AddModule(Start());
        // No points were given, so 输入.点集 is empty and the typed point (6, 12), angle and target
        // (10, 10) are used. The pixel at column 15, three columns to the right, ends up at row 7,
        // column 10.
        RunWith("输入.点集", "6", "12", "-1.5707963", "10", "10");
        Assert.Equal(new[] { 7 * 20 + 10, 10 * 20 + 10 }, WhitePixels(Output()));
        // No point linked at all.
        RunWith("", "6", "15", "-1.5707963", "10", "10");
        // Now (6, 15) is the reference point, so it lands on the centre. Column 12, three to its
        // left, lands three rows below at (13, 10).
        Assert.Equal(new[] { 10 * 20 + 10, 13 * 20 + 10 }, WhitePixels(Output()));
    }

    [Fact]
    public void ADeadPointLinkOrAMissingImageFailsTheRun()
    {
        AffineImage tool = AddModule(Start());
        // A link to an output that does not exist fails the run with the message asserted below,
        // clears the point link in both module and box, and records no image.
        RunWith("输入.无", "", "", "", "", "");
        Assert.Contains("链接模块不存在\n获取对象失败", UI_Out.M_instance.Text);
        Assert.Null(tool.Linkstring0);
        Assert.Equal("", UI_AffineImage.Instance.linkControls8.Text);
        Assert.Null(Output());

        // With no arguments the new job has no 输入.图像, so the run reports 输入图像有误.
        AddModule(Show(new string[0]));
        RunWith("输入.点集", "", "", "", "", "");
        Assert.Contains("输入图像有误", UI_Out.M_instance.Text);
    }

    [Fact]
    public void AnOpenedProjectRunsAsItWasSaved()
    {
        UI_Tool window = Start("6,12,0");
        AddModule(window);
        RunWith("输入.点集", "", "", "0.5", "", "");
        byte[] before = Pixels(Output());
        string file = Path.Combine(Path.GetTempPath(), "affine-test.project");
        window.SaveProject(file);

        // Starting again builds a fresh 流程1 with the same point, so the opened module finds the
        // links it was saved with.
        window = Start("6,12,0");
        window.OpenProject(file);
        Assert.Equal("仿射图像1", window.moduleList.Items[0]);
        window.runButton.PerformClick();
        // A run from the job's run button must reproduce the pixels from the run in the settings
        // window.
        Assert.Equal(before, Pixels(Output()));
    }
}
