using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Line;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Options
{
    public partial class FormOptionsLineEdit
    {
        private int m_activeHandle = -1;
        private bool enablePreviewEdit = true;

        // ================================================================================
        // Constructor / Destructor
        // ================================================================================

        private FormOptionsLineEdit()
        {
            InitializeComponent();
        }

        public FormOptionsLineEdit(IEnumerable otherLineNames)
        {
            InitializeComponent();

            this.otherLineNames = otherLineNames;
            // init editLine with an strainght line 
            editLine = new Line.Line();
            editLine.IsActive = true;
            string name = ResMgr.GetString("UI_LineLib_NewLine");
            NameMgr.CheckDupName(ref name, false, this.otherLineNames, true);
            editLine.Name = name;

            Line.Line line = Helpers.CreateLine(LnType.Straight, 2, PreviewRectangle);
            line.ArrangeStartEndPoints(PreviewRectangle);
            editLine.AddChildLine(line);

            Init();
        }

        public FormOptionsLineEdit(Line.Line line, IEnumerable otherLineNames)
        {
            InitializeComponent();

            if (line.LineLib == null)
            {
                // local line
                this.editLine = line;
            }
            else
            {
                // line from lib.
                // must copy to local otherwise the lib is edited
                this.editLine = (Line.Line)line.Clone();
            }


            this.editLine = Helpers.FitLineToRect(editLine, PreviewRectangle, true);
            this.otherLineNames = otherLineNames;

            Init();
        }

        private void Init()
        {
            lockNotify++;

            InitComboBoxes();
            InitDebugOutput();

            textBox1.Text = editLine.Name;
            UpdateDialog();
            SelectLine();

            lockNotify--;
        }

        // ================================================================================
        // 
        // ================================================================================

        private void InitComboBoxes()
        {
            comboBoxEndDeco.Typ = ComboBoxLine.BoxTyp.EndDeco;
            comboBoxStartDeco.Typ = ComboBoxLine.BoxTyp.StartDeco;
            comboBoxWidth.Typ = ComboBoxLine.BoxTyp.Width;
            comboBoxStyle.Typ = ComboBoxLine.BoxTyp.Style;
        }

        // ================================================================================
        // Properties
        // ================================================================================

        public Line.Line EditLine { get { return editLine; } }

        private Rectangle PreviewRectangle
        {
            get
            {
                Rectangle rect = this.pictureBox1.ClientRectangle;
                rect.Inflate(-2, -2);
                return rect;
            }
        }

        private static void CreateNodes(Line.Line line, ref TreeNode node)
        {
            TreeNode newNode = node;
            if (line.HasChildLines == false && line.Coord.Count >= 2)
            {
                string tag = "";
                switch (line.Type.Type)
                {
                    case LnType.Straight:
                        tag = ResMgr.GetString("UI_LineLib_NodeLineTypeStraight", line.Coord.Count);
                        break;

                    case LnType.Curve:
                        tag = ResMgr.GetString("UI_LineLib_NodeLineTypeCurve", line.Coord.Count);
                        break;
                }

                TreeNode newSubNode = new TreeNode();
                newSubNode.Text = tag;
                newSubNode.Tag = line;
                newNode.Nodes.Add(newSubNode);
            }
            else
                foreach (Line.Line child in line.Children)
                    if (child != null)
                        FormOptionsLineEdit.CreateNodes(child, ref newNode);
        }

        private void UpdateNodes()
        {
            UpdateNodes(treeView1.Nodes[0]);
        }

        private void UpdateNodes(TreeNode node)
        {
            if (node == null) return;
            Line.Line line = node.Tag as Line.Line;
            if (line == null) return;

            TreeNode newNode = node;
            if (line.HasChildLines == false)
            {
                switch (line.Type.Type)
                {
                    case LnType.Straight:
                        newNode.Text = ResMgr.GetString("UI_LineLib_NodeLineTypeStraight", line.Coord.Count);
                        break;

                    case LnType.Curve:
                        newNode.Text = ResMgr.GetString("UI_LineLib_NodeLineTypeCurve", line.Coord.Count);
                        break;

                    default:
                        return;
                }
            }
            else
            {
                node.Text = ResMgr.GetString("UI_LineLib_NodeLine", line.Coord.Count);
                foreach (TreeNode child in node.Nodes)
                    UpdateNodes(child);
            }
        }

        /// <summary>
        /// Get the 'Line' of the selected treeviewnode or null if there is no selected node
        /// </summary>
        private Line.Line SelectedLine
        {
            get
            {
                TreeNode selectedNode = treeView1.SelectedNode;
                if (selectedNode == null)
                    return null;
                Line.Line line = selectedNode.Tag as Line.Line;
                return line;
            }
        }

        private void SelectLastLine()
        {
            if (HasNodes() == false) return;

            TreeView treeView = this.treeView1;
            TreeNode parentNode = treeView.Nodes[treeView.Nodes.Count - 1];
            int count = parentNode.Nodes.Count;

            if (count <= 0) return;
            treeView.SelectedNode = parentNode.Nodes[count - 1];
        }

        private bool HasNodes()
        {
            return treeView1.Nodes.Count > 0;
        }

        private void SelectLine()
        {
            if (HasNodes() == false) return;
            treeView1.SelectedNode = treeView1.Nodes[0];
        }

        // Number of sublines in line
        private int CountOfSublines
        {
            get
            {
                if (HasNodes() == false) return 0;

                TreeView treeView = this.treeView1;
                TreeNode parentNode = treeView.Nodes[treeView.Nodes.Count - 1];
                int count = parentNode.Nodes.Count;

                return count;
            }
        }

        private TreeNode SelectedNode { get { return treeView1.SelectedNode; } }
        private TreeNode ParentNode
        {
            get
            {
                if (HasNodes() == false) return null;
                return treeView1.Nodes[0];
            }
        }


        private void UpdateDialog()
        {
            // Remember previously selected item 
            int selIndex = -1;
            TreeNode selNode = treeView1.SelectedNode;
            if (selNode != null)
                if (selNode.Parent != null)
                    selIndex = selNode.Index;

            treeView1.BeginUpdate();
            treeView1.Nodes.Clear();

            TreeNode root = CreateTreeNodeForLine(this.editLine);

            treeView1.Nodes.Add(root);
            CreateNodes(editLine, ref root);
            treeView1.ExpandAll();

            if (treeView1.Nodes.Count > 0 && treeView1.Nodes[0].Nodes.Count > 0 && selIndex != -1 && selIndex <= treeView1.Nodes[0].Nodes.Count - 1)
            {
                // when editline was changed select same sub TreeNode if existing
                treeView1.SelectedNode = treeView1.Nodes[0].Nodes[selIndex];
            }

            UpdatePreview();
            treeView1.EndUpdate();
        }

        private TreeNode CreateTreeNodeForLine(Line.Line line)
        {
            TreeNode root = new TreeNode();
            root.Text = ResMgr.GetString("UI_LineLib_NodeLine", line.Coord.Count);
            root.Tag = line;
            return root;
        }

        private void UpdatePreview()
        {
            if (pictureBox1.Image == null)
            {
                Size fsize = pictureBox1.ClientRectangle.Size;
                Size csize = new Size((int)fsize.Width, (int)fsize.Height);
                // not !!! must be same format as screen...
                pictureBox1.Image = new Bitmap(csize.Width, csize.Height);
            }
            Graphics gr = Graphics.FromImage(pictureBox1.Image);
            try
            {
                gr.Clear(Color.White);
                gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // hack
                editLine.ignoreViewContext = true;

                editLine.OnDraw(gr);
                if (enablePreviewEdit && checkBoxEditHandles.Checked)
                {
                    editLine.DrawHandles(gr, false);
                }
            }
            finally
            {
                gr.Dispose();
            }

            pictureBox1.Refresh();
        }


        // ================================================================================
        // Events/Handlers
        // ================================================================================

        // --------------------------------------------------
        // Job Buttons
        // --------------------------------------------------

        private void OnActionButton_AddSubLine_Click(object sender, EventArgs e)
        {
            Rectangle bounds = this.PreviewRectangle;

            editLine.AddChildLine(Helpers.CreateLine(LnType.Straight, 2, bounds));
            editLine.ArrangePointsRegular(bounds);
            UpdateDialog();

            UpdateNodes();
            int noSubNodes = treeView1.Nodes.Count;
            if (noSubNodes > 0)
            {
                TreeNode parentNode = treeView1.Nodes[0];
                if (parentNode != null)
                {
                    int count = parentNode.Nodes.Count;
                    TreeNode lastNode = parentNode.Nodes[count - 1];
                    treeView1.SelectedNode = lastNode;
                }
            }
        }

        private void OnActionButton_DeleteSubline_Click(object sender, EventArgs e)
        {
            if (this.CountOfSublines <= 1)
            {
                // last subline : change line type
                bool doSwap = MsgBox.ShowRes("Messages_LineLib_DeleteMinLinePart", MessageBoxButtons.YesNo)
                  == DialogResult.Yes;

                if (doSwap)
                    SwapLineType();
            }
            else
            {
                // delete subline
                Line.Line line = this.SelectedLine;
                editLine.RemoveChildLine(editLine, line);
                editLine.ArrangePointsRegular(PreviewRectangle);
            }

            // update dialog
            UpdateDialog();

            // select last subline
            SelectLastLine();
        }

        // ------------------------------------------------------------------------------
        // Change line type Curve/Straight
        // ------------------------------------------------------------------------------

        private void SwapLineType(Line.Line line)
        {
            if (line == null) return;
            line.SwapType();
        }

        private void SwapLineType()
        {
            SwapLineType(this.SelectedLine);
        }

        // ------------------------------------------------------------------------------

        private void OnUpdateListViews_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lockNotify != 0) return;

            Line.Line line = this.SelectedLine;

            if (line == null) return;

            line.EndDeco = (comboBoxEndDeco.SelectedItem as ComboBoxLineItem).Line.EndDeco;
            line.StartDeco = (comboBoxStartDeco.SelectedItem as ComboBoxLineItem).Line.StartDeco;
            line.Style = (comboBoxStyle.SelectedItem as ComboBoxLineItem).Line.Style;
            line.Width = (comboBoxWidth.SelectedItem as ComboBoxLineItem).Line.Width;
            line.Color = colorbutton.Color;

            UpdatePreview();
        }

        // ------------------------------------------------------------------------------
        // 
        // ------------------------------------------------------------------------------

        private void OnUpdateNumericUpDownPoints_ValueChanged(object sender, EventArgs e)
        {
            if (lockNotify != 0) return;

            Line.Line line = this.SelectedLine;

            if (line == null) return;

            int oldPts = line.Coord.Count;
            int newPts = Decimal.ToInt32(numericUpDownPoints.Value);

            if (newPts < 2) return;
            if (oldPts == newPts) return;

            if (newPts > oldPts)
            {
                if (random == null)
                    random = new Random();

                Rectangle r = this.PreviewRectangle;
                int lastY = line.Coord.LastPoint.Y;

                for (int i = newPts - oldPts; i > 0; i--)
                {
                    int tMin = r.Top;
                    int tMax = r.Bottom;

                    int middle = r.Height / 2;

                    if (lastY <= middle)
                        tMin = middle;		// move new in upper part
                    else
                        tMax = middle;		// move new in lower part

                    int newY = random.Next(tMin, tMax);

                    line.Coord.AddPoint(new Point(0, newY));
                    lastY = newY;
                }
            }

            if (newPts < oldPts)
            {
                for (int i = oldPts - newPts; i > 0; i--)
                {
                    line.Coord.RemoveLastPoint();
                }
            }

            editLine.ArrangePointsRegular(this.PreviewRectangle);

            OnUpdateListViews_SelectedIndexChanged(sender, e);

            UpdateNodes(this.ParentNode);
        }

        // ------------------------------------------------------------------------------

        private void OnUpdateFormPanelLineEdit_Resize(object sender, EventArgs e)
        {
            Image oldImage = pictureBox1.Image;
            pictureBox1.Image = null;
            if (oldImage != null)
                oldImage.Dispose();
            UpdatePreview();
        }

        // ------------------------------------------------------------------------------

        private void OnActionTreeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {

            if (lockNotify != 0)
                return;

            lockNotify++;

            TreeNode selNode = this.SelectedNode;

            tabPage1.Text = ResMgr.GetString("UI_LineLib_StatusProperties", selNode.Text);

            if (selNode != null)
            {
                bool isRoot = selNode.Parent == null;

                // activate Property page via data tab
                this.tabControl1.TabPages.Clear();
                this.tabControl1.TabPages.Add(tabControl1.SelectedTab = isRoot ? tabPage2 : tabPage1);

                buttonLineDown.Enabled = !isRoot;
                buttonLineUp.Enabled = !isRoot;
                if (isRoot)
                {
                    lockNotify--;
                    return;
                }
            }


            Line.Line line = this.SelectedLine;
            numericUpDownPoints.Enabled = line != null;

            // set control values from selected item
            if (line != null)
            {
                switch (line.Type.Type)
                {
                    case LnType.Straight:
                        UIHelpers.SetNumericUpDown(numericUpDownPoints, 2, 10, line.Coord.Count);
                        break;

                    case LnType.Curve:
                        UIHelpers.SetNumericUpDown(numericUpDownPoints, 3, 10, line.Coord.Count);
                        break;
                }

                comboBoxStartDeco.SelectItem(line);
                comboBoxEndDeco.SelectItem(line);
                comboBoxStyle.SelectItem(line);
                comboBoxWidth.SelectItem(line);
                colorbutton.Color = line.Color;
                this.colorbutton.Refresh();
            }
            else
            {
                UIHelpers.SetNumericUpDown(numericUpDownPoints, 0, 1, 0);
            }

            lockNotify--;
        }

        // ------------------------------------------------------------------------------

        private void OnTreeView1_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }

        // ------------------------------------------------------------------------------

        private void OnActionTreeView1_MouseDown(object sender, MouseEventArgs e)
        {
            this.treeView1.GetChildAtPoint(this.treeView1.PointToClient(new Point(e.X, e.Y)));
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private void UpdateDebugOutput()
        {
            if (debugOutput == false) return;
            if (editLine.Coord.Count > 0)
            {
                XmlDocument doc = new XmlDocument();
                XmlNode node = editLine.GetXMLNode(doc);
                richTextBox1.Text = node.OuterXml;
                doc = null;
            }
            else
                richTextBox1.Text = String.Empty;
        }

        // ------------------------------------------------------------------------------

        private void InitDebugOutput()
        {
            richTextBox1.Visible = this.debugOutput;
        }

        private void OnActionButton1_Click(object sender, EventArgs e)
        {
            SwapLineType();
            UpdateDialog();
        }


        // ------------------------------------------------------------------------------

        private void OnActionButtonSwapDeco_Click(object sender, EventArgs e)
        {
            SwapDeco();
            UpdateDialog();
        }
        private void SwapDeco()
        {
            Line.Line line = this.SelectedLine;
            if (line != null)
                line.SwapDeco();
        }

        // ------------------------------------------------------------------------------

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            if (editLine != null)
            {
                int hit = this.editLine.HitTest(new Point(e.X, e.Y));
                m_activeHandle = hit - 1;
            }
        }

        // ------------------------------------------------------------------------------

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (!enablePreviewEdit) return;
            if (checkBoxEditHandles.Checked == false) return;
            if (e.Button == MouseButtons.Left)
            {
                if (m_activeHandle >= 0)
                {
                    Rectangle r = pictureBox1.ClientRectangle;
                    Point p = MathHelpers.LimitPointToBound(r, new Point(e.X, e.Y));
                    editLine.SetHandle(m_activeHandle, p);
                    UpdatePreview();
                }
            }
        }

        // ------------------------------------------------------------------------------

        private void checkBoxEditHandles_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        // ------------------------------------------------------------------------------

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (lockNotify == 0)
                this.ValidateName(false);
        }

        private bool ValidateName(bool showMsg)
        {
            string newName = textBox1.Text.Trim();
            string msgString = String.Empty;

            if (newName.Length == 0)
                msgString = ResMgr.GetString("UI_LineLib_EditLineEnterName");
            else
                foreach (string name in this.otherLineNames)
                    if (name == newName)
                    {
                        msgString = ResMgr.GetString("UI_LineLib_EditLineUniqueName");
                        break;
                    }

            errorProvider1.SetError(textBox1, msgString);

            if (msgString.Length != 0)
            {
                if (showMsg)
                {
                    textBox1.SelectAll();
                    textBox1.Focus();
                    MsgBox.Show(msgString);
                }
                return false;
            }
            else
                editLine.Name = newName;

            return true;
        }

        private void buttonLineUp_Click(object sender, EventArgs e)
        {
            Line.Line line = this.SelectedLine;
            editLine.MoveChildUp(line);
            editLine.ArrangePointsRegular(this.PreviewRectangle);
            UpdateDialog();
            SelectedTreeViewItem(line);
        }

        private void buttonLineDown_Click(object sender, EventArgs e)
        {
            Line.Line line = this.SelectedLine;
            editLine.MoveChildDown(line);
            editLine.ArrangePointsRegular(this.PreviewRectangle);
            UpdateDialog();
            SelectedTreeViewItem(line);
        }

        private void SelectedTreeViewItem(object lineTag)
        {
            UIHelpers.TreeViewSetSelectedItem(this.treeView1, lineTag);
        }

        // ------------------------------------------------------------------------------

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (ValidateName(true))
            {
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
