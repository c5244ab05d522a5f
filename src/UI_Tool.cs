/*
 * Main window with a tree of jobs, the selected job's module list, a message pane, and buttons to
 * add an affine-image module, run, save and open. SelectedJob finds the job by the selected node's
 * text, so job names must be unique and a node must be selected. Double-clicking a module opens it
 * in the shared settings window. Closing the window calls Clearmemory on every module.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace ZenviNo
{
    /// <summary>
    /// 主窗口
    /// </summary>
    internal class UI_Tool : Form
    {
        /// <summary>
        /// Set in the constructor; modules and link boxes reach the selected job through this
        /// field.
        /// </summary>
        internal static UI_Tool M_instance;

        internal TreeView jobView = new TreeView { Dock = DockStyle.Left };
        internal ListBox moduleList = new ListBox { Dock = DockStyle.Left };
        internal UI_Out output = new UI_Out { Dock = DockStyle.Fill };
        internal Button addButton, runButton, saveButton, openButton;
        private FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };

        public UI_Tool()
        {
            M_instance = this;
            Text = "ZenviNo";
            Size = new Size(700, 450);
            addButton = AddButton("添加仿射图像", (s, e) => AddAffineImage());
            runButton = AddButton("运行流程", (s, e) => SelectedJob.Run());
            saveButton = AddButton("保存", (s, e) =>
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                    if (dialog.ShowDialog() == DialogResult.OK) SaveProject(dialog.FileName);
            });
            openButton = AddButton("打开", (s, e) =>
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                    if (dialog.ShowDialog() == DialogResult.OK) OpenProject(dialog.FileName);
            });
            Controls.Add(output);
            Controls.Add(moduleList);
            Controls.Add(jobView);
            Controls.Add(buttons);
            // Nodes are built once from Cthread.Jobs, so Program.Start must fill that list first.
            // The first node is selected because SelectedJob depends on a selection.
            foreach (Cthread job in Cthread.Jobs) jobView.Nodes.Add(job.jobName);
            jobView.SelectedNode = jobView.Nodes[0];
            // This handler is attached after the first selection is made. The module list
            // therefore fills only when the selection changes, a module is added, or a project is
            // opened.
            jobView.AfterSelect += (s, e) => ShowModules();
            moduleList.DoubleClick += (s, e) =>
            {
                if (moduleList.SelectedIndex >= 0)
                    UI_AffineImage.Get().ShowModule((AffineImage)SelectedJob.Modules[moduleList.SelectedIndex]);
            };
            FormClosed += (s, e) =>
            {
                foreach (Cthread job in Cthread.Jobs)
                    foreach (ToolBase tool in job.Modules) tool.Clearmemory();
            };
        }

        internal Cthread SelectedJob
        {
            get { return Cthread.FindJobByName(jobView.SelectedNode.Text); }
        }

        private Button AddButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            buttons.Controls.Add(button);
            return button;
        }

        private void ShowModules()
        {
            moduleList.Items.Clear();
            foreach (ToolBase tool in SelectedJob.Modules) moduleList.Items.Add(tool.ModuleParam.ModuleName);
        }

        /// <summary>
        /// 设置窗口要先于模块存在
        /// </summary>
        private void AddAffineImage()
        {
            UI_AffineImage window = UI_AffineImage.Get();
            Cthread job = SelectedJob;
            AffineImage tool = new AffineImage();
            tool.ModuleParam = new ModuleParam
            {
                ModuleName = "仿射图像" + (job.Modules.Count + 1),
                ProjectID = Cthread.Jobs.IndexOf(job),
                tooltype = "仿射图像"
            };
            job.Modules.Add(tool);
            ShowModules();
            window.ShowModule(tool);
        }

        /// <summary>
        /// 按流程名保存各流程的模块
        /// </summary>
        internal void SaveProject(string fileName)
        {
            Dictionary<string, List<ToolBase>> project = new Dictionary<string, List<ToolBase>>();
            // The module lists themselves are serialized, so every module type and all its fields
            // must be serializable.
            foreach (Cthread job in Cthread.Jobs) project[job.jobName] = job.Modules;
            using (FileStream stream = File.Create(fileName)) new BinaryFormatter().Serialize(stream, project);
        }

        internal void OpenProject(string fileName)
        {
            Dictionary<string, List<ToolBase>> project;
            using (FileStream stream = File.OpenRead(fileName))
                project = (Dictionary<string, List<ToolBase>>)new BinaryFormatter().Deserialize(stream);
            foreach (KeyValuePair<string, List<ToolBase>> saved in project)
            {
                // A saved job with no open job of the same name is skipped. A matching job has its
                // module list replaced by the saved one.
                Cthread job = Cthread.FindJobByName(saved.Key);
                if (job != null) job.Modules = saved.Value;
            }
            ShowModules();
        }
    }
}
