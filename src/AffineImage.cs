/*
 * Rotates and shifts an input image with a HALCON 2D affine matrix as one module of a job, and
 * passes the result on as an image output. GetImage resolves each configured link against the
 * owning job's outputs. These are the image, an optional reference pose given as an XYU list or a
 * single XYU, and six numbers for a source x, y and angle and a target x, y and angle. Unlinked
 * numbers keep their stored values and are echoed into the settings panel. ExeModule calls
 * GetImage, builds the matrix, transforms the image, records a result entry in the job's result
 * dictionary and publishes the image and a run-status flag. Link names and numbers are serialized,
 * while images, the job reference and the output wrapper are not and are rebuilt at run time or
 * after loading.
 */
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

namespace ZenviNo
{
    /// <summary>
    /// 输入模块自定义属性
    /// </summary>
    [Serializable]
    [Category("模块列表")]
    [DisplayName("仿射图像")]
    public class AffineImage : ToolBase
    {
        /// <summary>
        /// Not serialized; GetImage fetches the owning job through GetJob when this is null, so a
        /// freshly loaded module finds its job again before reading any link.
        /// </summary>
        [NonSerialized]
        private Cthread unitCell;
        [NonSerialized]
        internal HImage inputImage, hOutImage;
        [NonSerialized]
        internal HImageEX  outputHImageEX;
        HHomMat2D HHomMat2D=new HHomMat2D();
        /// <summary>
        /// One result object and one list are reused across runs; ExeModule clears the list and
        /// adds the same object again before storing it under the module name.
        /// </summary>
        CommonResult commonResult = new CommonResult();
        List<CommonResult> ResultsList = new List<CommonResult>();


        /// <summary>
        /// Link names chosen in the panel: Linkstring is the input image, Linkstring0 a reference
        /// pose, and Linkstring1 to Linkstring6 feed pointx, pointy, pointangle, pointtx, pointty
        /// and pointtangle in that order; a null name means the stored number is used instead.
        /// </summary>
        internal string Linkstring = null, Linkstring0 = null, Linkstring1 = null, Linkstring2 = null, Linkstring3 = null, Linkstring4 = null, Linkstring5 = null , Linkstring6 = null ;

        /// <summary>
        /// Raw values last fetched for each link, kept only as the source of the casts into the
        /// typed fields.
        /// </summary>
        [NonSerialized]
        private object sender=new object() , sender0=new object(), sender1 = new object(), sender2 = new object(), sender3 = new object(), sender4 = new object(), sender5 = new object(), sender6 = new object();

        /// <summary>
        /// Source pose (pointx, pointy, pointangle) and target pose (pointtx, pointty,
        /// pointtangle); these are serialized, so typed-in values survive saving when no link
        /// overrides them.
        /// </summary>
        internal double pointx = 0, pointy = 0,pointangle=0,pointtx=0,pointty=0,pointtangle=0;

        /// <summary>
        /// Input image width and height, refreshed whenever the image link resolves to a non-null
        /// image; the reference-pose branch of ExeModule uses them to find the image centre.
        /// </summary>
        int Wimg = 0, Himg = 0;
        /// <summary>
        /// Reference poses read from Linkstring0; ExeModule uses only element 0.
        /// </summary>
        internal List<XYU> L_result0 = new List<XYU>(); 


        internal XYU L_result1 = new XYU();

        /// <summary>
        /// Holds the first reference pose's X, Y and U, copied field by field so this same instance
        /// is kept.
        /// </summary>
        internal XYU point1 = new XYU();
        /// <summary>
        /// 构造函数
        /// </summary> 
        public AffineImage()
        {
            // The image link defaults to the image offered by the job selected in the job tree,
            // and the panel's link box is set to match.
            Linkstring = Cthread.FindJobByName(UI_Tool.M_instance.jobView.SelectedNode.Text).GetoneImage();
            UI_AffineImage.Instance.linkControls1.Text = Linkstring;
            GetImage();
        }

        /// <summary>
        /// Resolves every configured link into the module's fields, logging and returning false on
        /// the first failure. ExeModule calls it before each run. Links are read in a fixed order,
        /// so a failure leaves later fields at their previous values.
        /// </summary>
        internal bool GetImage()
        {
            try
            {

                if (unitCell == null)
                {
                    unitCell = GetJob();
                }



                if (Linkstring != null)
                {
                    // The translated name is stored back into the field, so later runs look up the
                    // translated text; the data type comes from the matching panel link box, so
                    // the panel instance must exist.
                    Linkstring = Machine.TranslationStr(Linkstring);
                    DataType DataType1 = UI_AffineImage.Instance.linkControls1.DataType;
                    sender = unitCell.GetOutPutParamByName(Linkstring, DataType1);
                    // A direct cast: a non-image value throws and lands in the outer catch, which
                    // returns false.
                    inputImage = (HImage)sender;
                    if (null != inputImage)  inputImage.GetImageSize(out Wimg, out Himg);

                }
              


                if (Linkstring0 != null)
                {
                    Linkstring0 = Machine.TranslationStr(Linkstring0);
                    DataType DataType1 = UI_AffineImage.Instance.linkControls8.DataType;
                    sender0 = unitCell.GetOutPutParamByName(Linkstring0, DataType1);
                    if (sender0 == null)
                    {
                        switch (Machine.language)
                        {
                            case Language.English:
                                UI_Out.M_instance.Output("No Link module", Color.Red);
                                break;
                            case Language.Chinese_Simplified:
                                UI_Out.M_instance.Output("链接模块不存在", Color.Red);
                                break;
                        }
                        // Clear the dead link so the box shows it as unlinked and later runs do
                        // not resolve it again; this run fails.
                        Linkstring0 = null;
                        UI_AffineImage.Instance.linkControls8.Text = "";
                        return false;
                    }
                    else
                    {
                        try
                        {
                            // A list is taken as it is; if the value is a single XYU this cast
                            // throws and the catch wraps it into a one-item list. An empty list
                            // leaves point1 unchanged.
                            L_result0 = (List<XYU>)sender0;
                            if (L_result0.Count > 0)
                            {
                                point1.Point.X = L_result0[0].Point.X; point1.Point.Y = L_result0[0].Point.Y; point1.U = L_result0[0].U;
                            }
                        }
                        catch
                        {
                            // A value that is neither a list nor an XYU makes this cast throw too,
                            // and the outer catch returns false.
                            L_result1 = (XYU)sender0;
                            L_result0 = new List<XYU>();
                            L_result0.Add(L_result1);
                            point1.Point.X = L_result1.Point.X; point1.Point.Y = L_result1.Point.Y; point1.U = L_result1.U;
                        }
                    }

                }


                if (Linkstring1 != null)
                {
                    Linkstring1 = Machine.TranslationStr(Linkstring1);
                    DataType DataType1 = UI_AffineImage.Instance.linkControls2.DataType;
                    sender1 = unitCell.GetOutPutParamByName(Linkstring1, DataType1);
                    pointx = Convert.ToDouble(sender1);

                }
                else
                    UI_AffineImage.Instance.linkControls2.Text = pointx.ToString();

                if (Linkstring2 != null)
                {
                    Linkstring2 = Machine.TranslationStr(Linkstring2);
                    DataType DataType1 = UI_AffineImage.Instance.linkControls3.DataType;
                    sender2 = unitCell.GetOutPutParamByName(Linkstring2, DataType1);
                    pointy = Convert.ToDouble(sender2);

                }
                else
                    UI_AffineImage.Instance.linkControls3.Text = pointy.ToString();

                if (Linkstring3 != null)
                {
                    Linkstring3 = Machine.TranslationStr(Linkstring3);
                    DataType DataType1 = UI_AffineImage.Instance.linkControls4.DataType;
                    sender3 = unitCell.GetOutPutParamByName(Linkstring3, DataType1);
                    pointangle = Convert.ToDouble(sender3);

                }
                else
                    UI_AffineImage.Instance.linkControls4.Text = pointangle.ToString();


                if (Linkstring4 != null)
                {
                    Linkstring4 = Machine.TranslationStr(Linkstring4);
                    DataType DataType1 = UI_AffineImage.Instance.linkControls5.DataType;
                    sender4 = unitCell.GetOutPutParamByName(Linkstring4, DataType1);
                    pointtx = Convert.ToDouble(sender4);

                }
                else
                {
                    UI_AffineImage.Instance.linkControls5.Text = pointtx.ToString();
                }
                    




                if (Linkstring5 != null)
                {
                    Linkstring5 = Machine.TranslationStr(Linkstring5);
                    DataType DataType1 = UI_AffineImage.Instance.linkControls6.DataType;
                    sender5 = unitCell.GetOutPutParamByName(Linkstring5, DataType1);
                    pointty = Convert.ToDouble(sender5);

                }
                else
                    UI_AffineImage.Instance.linkControls6.Text = pointty.ToString();

                if (Linkstring6 != null)
                {
                    Linkstring6 = Machine.TranslationStr(Linkstring6);
                    DataType DataType1 = UI_AffineImage.Instance.linkControls7.DataType;
                    sender6 = unitCell.GetOutPutParamByName(Linkstring6, DataType1);
                    pointtangle = Convert.ToDouble(sender6);

                }
                else
                    UI_AffineImage.Instance.linkControls7.Text = pointtangle.ToString();


                // The input image is drawn only when the panel is open and this module belongs to
                // the job selected in the tree, so running another job does not redraw the panel.
                if (UI_AffineImage.Instance.Visible)
                {
                    if (unitCell.jobName == Cthread.FindJobByName(UI_Tool.M_instance.jobView.SelectedNode.Text).jobName)
                    {
                        UI_AffineImage.Instance.hWindow_Final1.HobjectToHimage(inputImage);
                    }
                }
              
                return true;
            }catch(Exception ex)
            {
                Log.SaveError(ex);

                // Only English and Simplified Chinese produce a message; with any other language
                // setting the error is only logged.
                switch (Machine.language)
                {
                    case Language.English:
                        UI_Out.M_instance.Output("Fail to get data", Color.Red);
                        break;
                    case Language.Chinese_Simplified:
                        UI_Out.M_instance.Output("获取对象失败", Color.Red);
                        break;
                }
                return false;
            }
        }


        /// <summary>
        /// 内存释放
        /// </summary>
        /// <returns></returns>
        public override bool Clearmemory()
        {
            try
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /// <summary>
        /// 模块运行
        /// </summary>
        /// <returns></returns>
        public override bool ExeModule()
        {
            try
            {
                // GetImage reads UI_AffineImage.Instance throughout, so a missing panel stops the
                // run before any link is read.
                if (UI_AffineImage.Instance == null)
                {
                    UI_Out.M_instance.OutputMsg("未实例，需要重新配置参数", Color.Red);
                    return false;
                }

                if (!GetImage())
                {
                    switch (Machine.language)
                    {
                        case Language.English:
                            UI_Out.M_instance.Output("Fail to get data", Color.Red);
                            break;
                        case Language.Chinese_Simplified:
                            UI_Out.M_instance.Output("获取对象失败", Color.Red);
                            break;
                    }
                    return false;
                }
                // A link that resolves to null does not make GetImage fail, so a missing image is
                // caught here.
                if (inputImage == null)
                {
                    switch (Machine.language)
                    {
                        case Language.English:
                            UI_Out.M_instance.Output("Image Error", Color.Red);
                            break;
                        case Language.Chinese_Simplified:
                            UI_Out.M_instance.Output("输入图像有误", Color.Red);
                            break;
                    }
                    return false;
                }
                if (inputImage != null && inputImage.IsInitialized())
                {
                    // Angles are folded into [0, 2π) before use: -0.5 becomes 2π - 0.5 ≈ 5.783;
                    // inputs below -2π stay negative because C# % keeps the sign.
                    pointangle += Math.PI * 2;
                    pointangle %= Math.PI * 2;

                    pointtangle += Math.PI * 2;
                    pointtangle %= Math.PI * 2;

                    //放射变换矩阵复位
                    HHomMat2D  = new HHomMat2D();
                    // Reset to identity each run so translations and rotations do not pile onto
                    // the previous run's matrix.
                    HHomMat2D.HomMat2dIdentity();

                    //计算仿射矩阵
                    if (Linkstring0 != null&&L_result0.Count>0)
                    {
                        // With a linked reference pose, the first point is moved to the origin, so
                        // the rotation by -pointangle turns the image about that point. The point
                        // is then moved to (Himg/2, Wimg/2). For a 640×480 image and angle 0, a
                        // point at (100, 200) ends up at (240, 320).
                        HHomMat2D = HHomMat2D.HomMat2dTranslate(-L_result0[0].Point.X, -L_result0[0].Point.Y);
                        HHomMat2D = HHomMat2D.HomMat2dRotate(-pointangle,0, 0);
                        HHomMat2D = HHomMat2D.HomMat2dTranslate(Himg / 2d, Wimg / 2);
                    }
                    else
                    {
                        // Otherwise (pointx, pointy) is moved to the origin, the image is rotated
                        // about it by -pointangle and then moved to (pointtx, pointty); with
                        // pointx=100, pointy=50, angle 0, pointtx=20 and pointty=30, every pixel
                        // shifts by (-80, -20).
                        HHomMat2D = HHomMat2D.HomMat2dTranslate(-pointx, -pointy);
                        HHomMat2D = HHomMat2D.HomMat2dRotate(-pointangle, 0, 0);
                        HHomMat2D = HHomMat2D.HomMat2dTranslate(pointtx, pointty);
                    }

                    //执行仿射变换
                    hOutImage = HHomMat2D.AffineTransImage(inputImage, "constant", "false");
                    if (UI_AffineImage.Instance.Visible)
                    {
                        UI_AffineImage.Instance.hWindow_Final1.HobjectToHimage(hOutImage);
                    }
                    // These null checks cover fields that deserialization may leave null; after
                    // each run the list holds just this one result, and it replaces any entry
                    // already stored under the module name.
                    if (commonResult == null)
                        commonResult = new CommonResult();
                    if (ResultsList == null)
                        ResultsList = new List<CommonResult>();
                    if (ResultsList.Count > 0)
                        ResultsList.Clear();
                    commonResult.ProjectId = this.ModuleParam.ProjectID;
                    commonResult.Tooltype = this.ModuleParam.tooltype;
                    ResultsList.Add(commonResult);
                    unitCell.ResultsDic[this.ModuleParam.ModuleName] = ResultsList;
                    ////返回输出变量 
                    if (outputHImageEX == null)
                        outputHImageEX = new HImageEX();
                    outputHImageEX = HImageEX.Instance(hOutImage);
                    // Byte images are tagged as gray; every other pixel type gets the default
                    // format.
                    if ((string)hOutImage.GetImageType() != "byte")
                    {
                        outputHImageEX.Format = Format.Default;
                    }
                    else
                    {
                        outputHImageEX.Format = Format.Gray;
                    }
                    if (Runtool)
                    {
                        if (UI_AffineImage.Instance.Visible) UI_AffineImage.Instance.hWindow_Final1.HobjectToHimage(outputHImageEX);
                    }
                    // Stored through AddOutPutParam under the name 图像 with the HImageEX type
                    // string; this is only reached when the input image was initialized.
                    this.AddOutPutParam("图像", DataType.HImageEX.ToString(), outputHImageEX);
                }

                this.AddOutPutParam("模块运行状态", DataType.Bool.ToString(), true);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception while building or transforming marks the run as failed in the
                // outputs before it is logged.
                this.AddOutPutParam("模块运行状态", DataType.Bool.ToString(), false);
                Log.SaveError(ex);
                return false;
            }
        }

        /// <summary>
        /// After loading, reference fields the stream did not fill are recreated, and the
        /// non-serialized output wrapper is always replaced with an empty one; images, the job
        /// reference and the sender objects stay null until GetImage or ExeModule sets them.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            if (point1 == null) point1 = new XYU();
            if (L_result1==null)
                L_result1 = new XYU();
            if (L_result0 == null)
                L_result0 = new List<XYU>();
            outputHImageEX = new HImageEX();


        }
    }
}
