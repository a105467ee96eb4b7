/*
 * Declares the dialog's shared state and builds its controls, wiring each control's events to the
 * handlers in the other half of the class. The constructors call this before reading the preview
 * box or the tree. Every combo box starts with Typ Style here, and Init later gives each its own
 * Typ.
 */
using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Line;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Tools;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace ObdaRa.Coach.Options
{
	public partial class FormOptionsLineEdit : Form
	{
		/// <summary>
		/// Nonzero while code fills controls itself, so the change handlers return early instead of
		/// writing values back into the line. Init and AfterSelect raise it and lower it again.
		/// </summary>
		private int lockNotify;
		/// <summary>
		/// Decides whether the XML box is shown and filled.
		/// </summary>
		private bool debugOutput;
		/// <summary>
		/// Created on the first point-count increase, then reused to pick heights for added points.
		/// </summary>
		private System.Random random;
		/// <summary>
		/// The line being edited; a library line is cloned first so edits don't reach the library.
		/// </summary>
		private ObdaRa.Coach.Line.Line editLine;
		/// <summary>
		/// The new name must differ from each of these, checked on every name change and on OK.
		/// </summary>
		private System.Collections.IEnumerable otherLineNames;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.Button button_DeleteSubline;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button buttonSwapType;
		private System.Windows.Forms.Button buttonSwapDeco;
		private System.Windows.Forms.CheckBox checkBoxEditHandles;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Button buttonLineUp;
		private System.Windows.Forms.Button buttonLineDown;
		private System.Windows.Forms.ImageList imageList1;
		private ObdaRa.Coach.Controls.NumericUpDownWithInputHandler numericUpDownPoints;
		private ObdaRa.Coach.Controls.HeaderGroupBox groupBoxPreview;
		private System.Windows.Forms.PictureBox pictureBox1;
		private ObdaRa.Coach.Controls.HeaderGroupBox groupBox1;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonAddSubLine;
		private ObdaRa.Coach.Controls.HeaderGroupBox groupBox2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private ObdaRa.Coach.Controls.HeaderGroupBox groupBox3;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private ObdaRa.Coach.Controls.ColorButton colorbutton;
		private ObdaRa.Coach.Line.ComboBoxLine comboBoxStyle;
		private ObdaRa.Coach.Line.ComboBoxLine comboBoxStartDeco;
		private ObdaRa.Coach.Line.ComboBoxLine comboBoxWidth;
		private ObdaRa.Coach.Line.ComboBoxLine comboBoxEndDeco;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
                        components = new System.ComponentModel.Container();
                        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptionsLineEdit));
                        groupBoxPreview = new ObdaRa.Coach.Controls.HeaderGroupBox();
                        pictureBox1 = new System.Windows.Forms.PictureBox();
                        groupBox1 = new ObdaRa.Coach.Controls.HeaderGroupBox();
                        buttonSwapType = new System.Windows.Forms.Button();
                        treeView1 = new System.Windows.Forms.TreeView();
                        buttonAddSubLine = new System.Windows.Forms.Button();
                        button_DeleteSubline = new System.Windows.Forms.Button();
                        buttonLineDown = new System.Windows.Forms.Button();
                        imageList1 = new System.Windows.Forms.ImageList(components);
                        buttonLineUp = new System.Windows.Forms.Button();
                        buttonOK = new System.Windows.Forms.Button();
                        buttonCancel = new System.Windows.Forms.Button();
                        groupBox3 = new ObdaRa.Coach.Controls.HeaderGroupBox();
                        buttonSwapDeco = new System.Windows.Forms.Button();
                        comboBoxEndDeco = new ObdaRa.Coach.Line.ComboBoxLine();
                        comboBoxStartDeco = new ObdaRa.Coach.Line.ComboBoxLine();
                        label3 = new System.Windows.Forms.Label();
                        label4 = new System.Windows.Forms.Label();
                        groupBox2 = new ObdaRa.Coach.Controls.HeaderGroupBox();
                        comboBoxWidth = new ObdaRa.Coach.Line.ComboBoxLine();
                        colorbutton = new ObdaRa.Coach.Controls.ColorButton();
                        label6 = new System.Windows.Forms.Label();
                        numericUpDownPoints = new ObdaRa.Coach.Controls.NumericUpDownWithInputHandler();
                        label5 = new System.Windows.Forms.Label();
                        label2 = new System.Windows.Forms.Label();
                        label1 = new System.Windows.Forms.Label();
                        comboBoxStyle = new ObdaRa.Coach.Line.ComboBoxLine();
                        textBox1 = new System.Windows.Forms.TextBox();
                        label8 = new System.Windows.Forms.Label();
                        richTextBox1 = new System.Windows.Forms.RichTextBox();
                        checkBoxEditHandles = new System.Windows.Forms.CheckBox();
                        errorProvider1 = new System.Windows.Forms.ErrorProvider(components);
                        tabControl1 = new System.Windows.Forms.TabControl();
                        tabPage1 = new System.Windows.Forms.TabPage();
                        tabPage2 = new System.Windows.Forms.TabPage();
                        groupBoxPreview.SuspendLayout();
                        ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
                        groupBox1.SuspendLayout();
                        groupBox3.SuspendLayout();
                        groupBox2.SuspendLayout();
                        ((System.ComponentModel.ISupportInitialize)(numericUpDownPoints)).BeginInit();
                        ((System.ComponentModel.ISupportInitialize)(errorProvider1)).BeginInit();
                        tabControl1.SuspendLayout();
                        tabPage1.SuspendLayout();
                        tabPage2.SuspendLayout();
                        SuspendLayout();
                        // 
                        // groupBoxPreview
                        // 
                        resources.ApplyResources(groupBoxPreview, "groupBoxPreview");
                        groupBoxPreview.Controls.Add(pictureBox1);
                        errorProvider1.SetError(groupBoxPreview, resources.GetString("groupBoxPreview.Error"));
                        groupBoxPreview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                        errorProvider1.SetIconAlignment(groupBoxPreview, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBoxPreview.IconAlignment"))));
                        errorProvider1.SetIconPadding(groupBoxPreview, ((int)(resources.GetObject("groupBoxPreview.IconPadding"))));
                        groupBoxPreview.Name = "groupBoxPreview";
                        groupBoxPreview.TabStop = false;
                        // 
                        // pictureBox1
                        // 
                        resources.ApplyResources(pictureBox1, "pictureBox1");
                        pictureBox1.BackColor = System.Drawing.Color.White;
                        errorProvider1.SetError(pictureBox1, resources.GetString("pictureBox1.Error"));
                        errorProvider1.SetIconAlignment(pictureBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("pictureBox1.IconAlignment"))));
                        errorProvider1.SetIconPadding(pictureBox1, ((int)(resources.GetObject("pictureBox1.IconPadding"))));
                        pictureBox1.Name = "pictureBox1";
                        pictureBox1.TabStop = false;
                        pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
                        pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
                        // 
                        // groupBox1
                        // 
                        resources.ApplyResources(groupBox1, "groupBox1");
                        groupBox1.Controls.Add(buttonSwapType);
                        groupBox1.Controls.Add(treeView1);
                        groupBox1.Controls.Add(buttonAddSubLine);
                        groupBox1.Controls.Add(button_DeleteSubline);
                        groupBox1.Controls.Add(buttonLineDown);
                        groupBox1.Controls.Add(buttonLineUp);
                        errorProvider1.SetError(groupBox1, resources.GetString("groupBox1.Error"));
                        groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                        errorProvider1.SetIconAlignment(groupBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBox1.IconAlignment"))));
                        errorProvider1.SetIconPadding(groupBox1, ((int)(resources.GetObject("groupBox1.IconPadding"))));
                        groupBox1.Name = "groupBox1";
                        groupBox1.TabStop = false;
                        // 
                        // buttonSwapType
                        // 
                        resources.ApplyResources(buttonSwapType, "buttonSwapType");
                        errorProvider1.SetError(buttonSwapType, resources.GetString("buttonSwapType.Error"));
                        errorProvider1.SetIconAlignment(buttonSwapType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonSwapType.IconAlignment"))));
                        errorProvider1.SetIconPadding(buttonSwapType, ((int)(resources.GetObject("buttonSwapType.IconPadding"))));
                        buttonSwapType.Name = "buttonSwapType";
                        buttonSwapType.Click += new System.EventHandler(this.OnActionButton1_Click);
                        // 
                        // treeView1
                        // 
                        treeView1.AllowDrop = true;
                        resources.ApplyResources(treeView1, "treeView1");
                        errorProvider1.SetError(treeView1, resources.GetString("treeView1.Error"));
                        treeView1.HideSelection = false;
                        errorProvider1.SetIconAlignment(treeView1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("treeView1.IconAlignment"))));
                        errorProvider1.SetIconPadding(treeView1, ((int)(resources.GetObject("treeView1.IconPadding"))));
                        treeView1.ItemHeight = 16;
                        treeView1.Name = "treeView1";
                        treeView1.ShowPlusMinus = false;
                        treeView1.ShowRootLines = false;
                        treeView1.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnTreeView1_BeforeCollapse);
                        treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnActionTreeView1_AfterSelect);
                        treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnActionTreeView1_MouseDown);
                        // 
                        // buttonAddSubLine
                        // 
                        resources.ApplyResources(buttonAddSubLine, "buttonAddSubLine");
                        errorProvider1.SetError(buttonAddSubLine, resources.GetString("buttonAddSubLine.Error"));
                        errorProvider1.SetIconAlignment(buttonAddSubLine, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonAddSubLine.IconAlignment"))));
                        errorProvider1.SetIconPadding(buttonAddSubLine, ((int)(resources.GetObject("buttonAddSubLine.IconPadding"))));
                        buttonAddSubLine.Name = "buttonAddSubLine";
                        buttonAddSubLine.Click += new System.EventHandler(this.OnActionButton_AddSubLine_Click);
                        // 
                        // button_DeleteSubline
                        // 
                        resources.ApplyResources(button_DeleteSubline, "button_DeleteSubline");
                        errorProvider1.SetError(button_DeleteSubline, resources.GetString("button_DeleteSubline.Error"));
                        errorProvider1.SetIconAlignment(button_DeleteSubline, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("button_DeleteSubline.IconAlignment"))));
                        errorProvider1.SetIconPadding(button_DeleteSubline, ((int)(resources.GetObject("button_DeleteSubline.IconPadding"))));
                        button_DeleteSubline.Name = "button_DeleteSubline";
                        button_DeleteSubline.Click += new System.EventHandler(this.OnActionButton_DeleteSubline_Click);
                        // 
                        // buttonLineDown
                        // 
                        resources.ApplyResources(buttonLineDown, "buttonLineDown");
                        errorProvider1.SetError(buttonLineDown, resources.GetString("buttonLineDown.Error"));
                        errorProvider1.SetIconAlignment(buttonLineDown, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonLineDown.IconAlignment"))));
                        errorProvider1.SetIconPadding(buttonLineDown, ((int)(resources.GetObject("buttonLineDown.IconPadding"))));
                        buttonLineDown.ImageList = imageList1;
                        buttonLineDown.Name = "buttonLineDown";
                        buttonLineDown.Click += new System.EventHandler(this.buttonLineDown_Click);
                        // 
                        // imageList1
                        // 
                        imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
                        imageList1.TransparentColor = System.Drawing.Color.Transparent;
                        imageList1.Images.SetKeyName(0, "");
                        imageList1.Images.SetKeyName(1, "");
                        // 
                        // buttonLineUp
                        // 
                        resources.ApplyResources(buttonLineUp, "buttonLineUp");
                        errorProvider1.SetError(buttonLineUp, resources.GetString("buttonLineUp.Error"));
                        errorProvider1.SetIconAlignment(buttonLineUp, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonLineUp.IconAlignment"))));
                        errorProvider1.SetIconPadding(buttonLineUp, ((int)(resources.GetObject("buttonLineUp.IconPadding"))));
                        buttonLineUp.ImageList = imageList1;
                        buttonLineUp.Name = "buttonLineUp";
                        buttonLineUp.Click += new System.EventHandler(this.buttonLineUp_Click);
                        // 
                        // buttonOK
                        // 
                        resources.ApplyResources(buttonOK, "buttonOK");
                        errorProvider1.SetError(buttonOK, resources.GetString("buttonOK.Error"));
                        errorProvider1.SetIconAlignment(buttonOK, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonOK.IconAlignment"))));
                        errorProvider1.SetIconPadding(buttonOK, ((int)(resources.GetObject("buttonOK.IconPadding"))));
                        buttonOK.Name = "buttonOK";
                        buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
                        // 
                        // buttonCancel
                        // 
                        resources.ApplyResources(buttonCancel, "buttonCancel");
                        buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        errorProvider1.SetError(buttonCancel, resources.GetString("buttonCancel.Error"));
                        errorProvider1.SetIconAlignment(buttonCancel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonCancel.IconAlignment"))));
                        errorProvider1.SetIconPadding(buttonCancel, ((int)(resources.GetObject("buttonCancel.IconPadding"))));
                        buttonCancel.Name = "buttonCancel";
                        // 
                        // groupBox3
                        // 
                        resources.ApplyResources(groupBox3, "groupBox3");
                        groupBox3.Controls.Add(buttonSwapDeco);
                        groupBox3.Controls.Add(comboBoxEndDeco);
                        groupBox3.Controls.Add(comboBoxStartDeco);
                        groupBox3.Controls.Add(label3);
                        groupBox3.Controls.Add(label4);
                        errorProvider1.SetError(groupBox3, resources.GetString("groupBox3.Error"));
                        errorProvider1.SetIconAlignment(groupBox3, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBox3.IconAlignment"))));
                        errorProvider1.SetIconPadding(groupBox3, ((int)(resources.GetObject("groupBox3.IconPadding"))));
                        groupBox3.Name = "groupBox3";
                        groupBox3.TabStop = false;
                        // 
                        // buttonSwapDeco
                        // 
                        resources.ApplyResources(buttonSwapDeco, "buttonSwapDeco");
                        errorProvider1.SetError(buttonSwapDeco, resources.GetString("buttonSwapDeco.Error"));
                        errorProvider1.SetIconAlignment(buttonSwapDeco, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonSwapDeco.IconAlignment"))));
                        errorProvider1.SetIconPadding(buttonSwapDeco, ((int)(resources.GetObject("buttonSwapDeco.IconPadding"))));
                        buttonSwapDeco.Name = "buttonSwapDeco";
                        buttonSwapDeco.Click += new System.EventHandler(this.OnActionButtonSwapDeco_Click);
                        // 
                        // comboBoxEndDeco
                        // 
                        resources.ApplyResources(comboBoxEndDeco, "comboBoxEndDeco");
                        comboBoxEndDeco.AllowCommons = false;
                        comboBoxEndDeco.CommonString = "";
                        comboBoxEndDeco.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
                        comboBoxEndDeco.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                        errorProvider1.SetError(comboBoxEndDeco, resources.GetString("comboBoxEndDeco.Error"));
                        errorProvider1.SetIconAlignment(comboBoxEndDeco, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBoxEndDeco.IconAlignment"))));
                        errorProvider1.SetIconPadding(comboBoxEndDeco, ((int)(resources.GetObject("comboBoxEndDeco.IconPadding"))));
                        comboBoxEndDeco.Name = "comboBoxEndDeco";
                        comboBoxEndDeco.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.Style;
                        comboBoxEndDeco.SelectedIndexChanged += new System.EventHandler(this.OnUpdateListViews_SelectedIndexChanged);
                        // 
                        // comboBoxStartDeco
                        // 
                        resources.ApplyResources(comboBoxStartDeco, "comboBoxStartDeco");
                        comboBoxStartDeco.AllowCommons = false;
                        comboBoxStartDeco.CommonString = "";
                        comboBoxStartDeco.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
                        comboBoxStartDeco.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                        errorProvider1.SetError(comboBoxStartDeco, resources.GetString("comboBoxStartDeco.Error"));
                        errorProvider1.SetIconAlignment(comboBoxStartDeco, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBoxStartDeco.IconAlignment"))));
                        errorProvider1.SetIconPadding(comboBoxStartDeco, ((int)(resources.GetObject("comboBoxStartDeco.IconPadding"))));
                        comboBoxStartDeco.Name = "comboBoxStartDeco";
                        comboBoxStartDeco.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.Style;
                        comboBoxStartDeco.SelectedIndexChanged += new System.EventHandler(this.OnUpdateListViews_SelectedIndexChanged);
                        // 
                        // label3
                        // 
                        resources.ApplyResources(label3, "label3");
                        label3.BackColor = System.Drawing.Color.Transparent;
                        errorProvider1.SetError(label3, resources.GetString("label3.Error"));
                        errorProvider1.SetIconAlignment(label3, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label3.IconAlignment"))));
                        errorProvider1.SetIconPadding(label3, ((int)(resources.GetObject("label3.IconPadding"))));
                        label3.Name = "label3";
                        // 
                        // label4
                        // 
                        resources.ApplyResources(label4, "label4");
                        label4.BackColor = System.Drawing.Color.Transparent;
                        errorProvider1.SetError(label4, resources.GetString("label4.Error"));
                        errorProvider1.SetIconAlignment(label4, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label4.IconAlignment"))));
                        errorProvider1.SetIconPadding(label4, ((int)(resources.GetObject("label4.IconPadding"))));
                        label4.Name = "label4";
                        // 
                        // groupBox2
                        // 
                        resources.ApplyResources(groupBox2, "groupBox2");
                        groupBox2.Controls.Add(comboBoxWidth);
                        groupBox2.Controls.Add(colorbutton);
                        groupBox2.Controls.Add(label6);
                        groupBox2.Controls.Add(numericUpDownPoints);
                        groupBox2.Controls.Add(label5);
                        groupBox2.Controls.Add(label2);
                        groupBox2.Controls.Add(label1);
                        groupBox2.Controls.Add(comboBoxStyle);
                        errorProvider1.SetError(groupBox2, resources.GetString("groupBox2.Error"));
                        errorProvider1.SetIconAlignment(groupBox2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBox2.IconAlignment"))));
                        errorProvider1.SetIconPadding(groupBox2, ((int)(resources.GetObject("groupBox2.IconPadding"))));
                        groupBox2.Name = "groupBox2";
                        groupBox2.TabStop = false;
                        // 
                        // comboBoxWidth
                        // 
                        resources.ApplyResources(comboBoxWidth, "comboBoxWidth");
                        comboBoxWidth.AllowCommons = false;
                        comboBoxWidth.CommonString = "";
                        comboBoxWidth.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
                        comboBoxWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                        errorProvider1.SetError(comboBoxWidth, resources.GetString("comboBoxWidth.Error"));
                        errorProvider1.SetIconAlignment(comboBoxWidth, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBoxWidth.IconAlignment"))));
                        errorProvider1.SetIconPadding(comboBoxWidth, ((int)(resources.GetObject("comboBoxWidth.IconPadding"))));
                        comboBoxWidth.Name = "comboBoxWidth";
                        comboBoxWidth.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.Style;
                        comboBoxWidth.SelectedIndexChanged += new System.EventHandler(this.OnUpdateListViews_SelectedIndexChanged);
                        // 
                        // colorbutton
                        // 
                        resources.ApplyResources(colorbutton, "colorbutton");
                        colorbutton.Automatic = "";
                        colorbutton.Color = System.Drawing.Color.Transparent;
                        colorbutton.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Normal;
                        errorProvider1.SetError(colorbutton, resources.GetString("colorbutton.Error"));
                        errorProvider1.SetIconAlignment(colorbutton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("colorbutton.IconAlignment"))));
                        errorProvider1.SetIconPadding(colorbutton, ((int)(resources.GetObject("colorbutton.IconPadding"))));
                        colorbutton.Name = "colorbutton";
                        colorbutton.Changed += new System.EventHandler(this.OnUpdateListViews_SelectedIndexChanged);
                        // 
                        // label6
                        // 
                        resources.ApplyResources(label6, "label6");
                        label6.BackColor = System.Drawing.Color.Transparent;
                        errorProvider1.SetError(label6, resources.GetString("label6.Error"));
                        errorProvider1.SetIconAlignment(label6, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label6.IconAlignment"))));
                        errorProvider1.SetIconPadding(label6, ((int)(resources.GetObject("label6.IconPadding"))));
                        label6.Name = "label6";
                        // 
                        // numericUpDownPoints
                        // 
                        resources.ApplyResources(numericUpDownPoints, "numericUpDownPoints");
                        errorProvider1.SetError(numericUpDownPoints, resources.GetString("numericUpDownPoints.Error"));
                        errorProvider1.SetIconAlignment(numericUpDownPoints, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("numericUpDownPoints.IconAlignment"))));
                        errorProvider1.SetIconPadding(numericUpDownPoints, ((int)(resources.GetObject("numericUpDownPoints.IconPadding"))));
                        numericUpDownPoints.Name = "numericUpDownPoints";
                        numericUpDownPoints.ValueChanged += new System.EventHandler(this.OnUpdateNumericUpDownPoints_ValueChanged);
                        // 
                        // label5
                        // 
                        resources.ApplyResources(label5, "label5");
                        label5.BackColor = System.Drawing.Color.Transparent;
                        errorProvider1.SetError(label5, resources.GetString("label5.Error"));
                        errorProvider1.SetIconAlignment(label5, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label5.IconAlignment"))));
                        errorProvider1.SetIconPadding(label5, ((int)(resources.GetObject("label5.IconPadding"))));
                        label5.Name = "label5";
                        // 
                        // label2
                        // 
                        resources.ApplyResources(label2, "label2");
                        label2.BackColor = System.Drawing.Color.Transparent;
                        errorProvider1.SetError(label2, resources.GetString("label2.Error"));
                        errorProvider1.SetIconAlignment(label2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label2.IconAlignment"))));
                        errorProvider1.SetIconPadding(label2, ((int)(resources.GetObject("label2.IconPadding"))));
                        label2.Name = "label2";
                        // 
                        // label1
                        // 
                        resources.ApplyResources(label1, "label1");
                        label1.BackColor = System.Drawing.Color.Transparent;
                        errorProvider1.SetError(label1, resources.GetString("label1.Error"));
                        errorProvider1.SetIconAlignment(label1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label1.IconAlignment"))));
                        errorProvider1.SetIconPadding(label1, ((int)(resources.GetObject("label1.IconPadding"))));
                        label1.Name = "label1";
                        // 
                        // comboBoxStyle
                        // 
                        resources.ApplyResources(comboBoxStyle, "comboBoxStyle");
                        comboBoxStyle.AllowCommons = false;
                        comboBoxStyle.CommonString = "";
                        comboBoxStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
                        comboBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                        errorProvider1.SetError(comboBoxStyle, resources.GetString("comboBoxStyle.Error"));
                        errorProvider1.SetIconAlignment(comboBoxStyle, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBoxStyle.IconAlignment"))));
                        errorProvider1.SetIconPadding(comboBoxStyle, ((int)(resources.GetObject("comboBoxStyle.IconPadding"))));
                        comboBoxStyle.Name = "comboBoxStyle";
                        comboBoxStyle.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.Style;
                        comboBoxStyle.SelectedIndexChanged += new System.EventHandler(this.OnUpdateListViews_SelectedIndexChanged);
                        // 
                        // textBox1
                        // 
                        resources.ApplyResources(textBox1, "textBox1");
                        errorProvider1.SetError(textBox1, resources.GetString("textBox1.Error"));
                        errorProvider1.SetIconAlignment(textBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox1.IconAlignment"))));
                        errorProvider1.SetIconPadding(textBox1, ((int)(resources.GetObject("textBox1.IconPadding"))));
                        textBox1.Name = "textBox1";
                        textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
                        // 
                        // label8
                        // 
                        resources.ApplyResources(label8, "label8");
                        errorProvider1.SetError(label8, resources.GetString("label8.Error"));
                        errorProvider1.SetIconAlignment(label8, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label8.IconAlignment"))));
                        errorProvider1.SetIconPadding(label8, ((int)(resources.GetObject("label8.IconPadding"))));
                        label8.Name = "label8";
                        // 
                        // richTextBox1
                        // 
                        resources.ApplyResources(richTextBox1, "richTextBox1");
                        errorProvider1.SetError(richTextBox1, resources.GetString("richTextBox1.Error"));
                        errorProvider1.SetIconAlignment(richTextBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("richTextBox1.IconAlignment"))));
                        errorProvider1.SetIconPadding(richTextBox1, ((int)(resources.GetObject("richTextBox1.IconPadding"))));
                        richTextBox1.Name = "richTextBox1";
                        // 
                        // checkBoxEditHandles
                        // 
                        resources.ApplyResources(checkBoxEditHandles, "checkBoxEditHandles");
                        checkBoxEditHandles.BackColor = System.Drawing.Color.Transparent;
                        errorProvider1.SetError(checkBoxEditHandles, resources.GetString("checkBoxEditHandles.Error"));
                        errorProvider1.SetIconAlignment(checkBoxEditHandles, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("checkBoxEditHandles.IconAlignment"))));
                        errorProvider1.SetIconPadding(checkBoxEditHandles, ((int)(resources.GetObject("checkBoxEditHandles.IconPadding"))));
                        checkBoxEditHandles.Name = "checkBoxEditHandles";
                        checkBoxEditHandles.UseVisualStyleBackColor = false;
                        checkBoxEditHandles.CheckedChanged += new System.EventHandler(this.checkBoxEditHandles_CheckedChanged);
                        // 
                        // errorProvider1
                        // 
                        errorProvider1.ContainerControl = this;
                        resources.ApplyResources(errorProvider1, "errorProvider1");
                        // 
                        // tabControl1
                        // 
                        resources.ApplyResources(tabControl1, "tabControl1");
                        tabControl1.Controls.Add(tabPage1);
                        tabControl1.Controls.Add(tabPage2);
                        errorProvider1.SetError(tabControl1, resources.GetString("tabControl1.Error"));
                        errorProvider1.SetIconAlignment(tabControl1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tabControl1.IconAlignment"))));
                        errorProvider1.SetIconPadding(tabControl1, ((int)(resources.GetObject("tabControl1.IconPadding"))));
                        tabControl1.Name = "tabControl1";
                        tabControl1.SelectedIndex = 0;
                        // 
                        // tabPage1
                        // 
                        tabPage1.Controls.Add(groupBox3);
                        tabPage1.Controls.Add(groupBox2);
                        resources.ApplyResources(tabPage1, "tabPage1");
                        tabPage1.Name = "tabPage1";
                        tabPage1.UseVisualStyleBackColor = true;
                        // 
                        // tabPage2
                        // 
                        tabPage2.Controls.Add(textBox1);
                        tabPage2.Controls.Add(label8);
                        tabPage2.Controls.Add(richTextBox1);
                        resources.ApplyResources(tabPage2, "tabPage2");
                        tabPage2.Name = "tabPage2";
                        tabPage2.UseVisualStyleBackColor = true;
                        // 
                        // FormOptionsLineEdit
                        // 
                        AcceptButton = buttonOK;
                        resources.ApplyResources(this, "$this");
                        CancelButton = buttonCancel;
                        Controls.Add(tabControl1);
                        Controls.Add(checkBoxEditHandles);
                        Controls.Add(buttonCancel);
                        Controls.Add(buttonOK);
                        Controls.Add(groupBox1);
                        Controls.Add(groupBoxPreview);
                        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                        MaximizeBox = false;
                        MinimizeBox = false;
                        Name = "FormOptionsLineEdit";
                        ShowInTaskbar = false;
                        Resize += new System.EventHandler(this.OnUpdateFormPanelLineEdit_Resize);
                        groupBoxPreview.ResumeLayout(false);
                        ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
                        groupBox1.ResumeLayout(false);
                        groupBox3.ResumeLayout(false);
                        groupBox2.ResumeLayout(false);
                        ((System.ComponentModel.ISupportInitialize)(numericUpDownPoints)).EndInit();
                        ((System.ComponentModel.ISupportInitialize)(errorProvider1)).EndInit();
                        tabControl1.ResumeLayout(false);
                        tabPage1.ResumeLayout(false);
                        tabPage2.ResumeLayout(false);
                        tabPage2.PerformLayout();
                        ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				// Also frees imageList1 and errorProvider1, which were created with this
				// container.
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
