  /*
   * Shows a hierarchy of graph items as a tree and lets the user inspect the object behind any
   * node in a property grid. Setting RootItem rebuilds the tree through InitView. InitView walks
   * the root's children recursively with FillTreeNode, then appends nodes for the active view's
   * canvas, the view itself and its document animation. Every node's Tag holds the object it
   * stands for. Selecting a node hands that Tag to the property grid and, for graph items, draws
   * the item's icon. GetInstance hands out one shared form, which is released again when that form
   * closes.
   */
  using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Graph;

namespace ObdaRa.Coach.Frame
{
  public class FormOverviewObjects : Form
  {
    private Panel panel1;
    private Button button1;
    private Button buttonCancel;
    private Button buttonOK;
    private Splitter splitter1;
    private Panel panel2;
    private PropertyGrid propertyGrid1;
    private PictureBox pictureBoxItem;
    private TreeView treeViewObjects;
    /// <summary>
    /// Source of the tree. While it is null, InitView leaves the tree untouched.
    /// </summary>
    private GraphItem m_rootItem = null;
    /// <summary>
    /// Shared form handed out by GetInstance. OnClosed clears it, so a closed form is not returned
    /// again.
    /// </summary>
    private static FormOverviewObjects  form = null;
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
    }
    private static  System.Windows.Forms.Form CreateTextViewForm(ArrayList textlines)
    {
      TextBox tb =new TextBox();
      tb.Lines = textlines.ToArray(typeof(string)) as string [];
      tb.Dock= DockStyle.Fill;
      Form f= new Form();
      f.Controls.Add(tb);
      return f;
    }


    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOverviewObjects));
      this.panel1 = new System.Windows.Forms.Panel();
      this.pictureBoxItem = new System.Windows.Forms.PictureBox();
      this.button1 = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonOK = new System.Windows.Forms.Button();
      this.treeViewObjects = new System.Windows.Forms.TreeView();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this.panel2 = new System.Windows.Forms.Panel();
      this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
      this.panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxItem)).BeginInit();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Controls.Add(this.pictureBoxItem);
      this.panel1.Controls.Add(this.button1);
      this.panel1.Controls.Add(this.buttonCancel);
      this.panel1.Controls.Add(this.buttonOK);
      this.panel1.Controls.Add(this.treeViewObjects);
      this.panel1.Name = "panel1";
      // 
      // pictureBoxItem
      // 
      resources.ApplyResources(this.pictureBoxItem, "pictureBoxItem");
      this.pictureBoxItem.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pictureBoxItem.Name = "pictureBoxItem";
      this.pictureBoxItem.TabStop = false;
      // 
      // button1
      // 
      resources.ApplyResources(this.button1, "button1");
      this.button1.Name = "button1";
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.Name = "buttonOK";
      // 
      // treeViewObjects
      // 
      resources.ApplyResources(this.treeViewObjects, "treeViewObjects");
      this.treeViewObjects.AllowDrop = true;
      this.treeViewObjects.Name = "treeViewObjects";
      this.treeViewObjects.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewObjects_AfterSelect);
      // 
      // splitter1
      // 
      resources.ApplyResources(this.splitter1, "splitter1");
      this.splitter1.Name = "splitter1";
      this.splitter1.TabStop = false;
      // 
      // panel2
      // 
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Controls.Add(this.propertyGrid1);
      this.panel2.Name = "panel2";
      // 
      // propertyGrid1
      // 
      resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
      this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
      this.propertyGrid1.Name = "propertyGrid1";
      // 
      // FormOverviewObjects
      // 
      this.AcceptButton = this.buttonOK;
      resources.ApplyResources(this, "$this");
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.splitter1);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.panel2);
      this.Name = "FormOverviewObjects";
      this.Load += new System.EventHandler(this.FormOverviewObjects_Load);
      this.panel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxItem)).EndInit();
      this.panel2.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    public FormOverviewObjects(GraphItem rootitem)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // Assigning through the property runs InitView now, and the Load event runs it again. The
      // Clear at the start of InitView keeps the second pass from duplicating nodes.
      RootItem = rootitem;
    }
    private void FormOverviewObjects_Load(object sender, EventArgs e)
    {
      InitView();
    }
    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed (e);

      // Only the shared form resets the static field, so closing a separately constructed form
      // leaves GetInstance's form in place.
      if (form == this)
        form = null;
    }
    private void InitView()
    {
      if (RootItem != null)
      {
        // übersichtsbaum anzeigen
        treeViewObjects.Nodes.Clear();
        // The root itself gets no node. Each of its direct children becomes a top-level node
        // carrying its own subtree.
        foreach (GraphItem item in RootItem.Children)
        {
          TreeNode node= new TreeNode();
          FillTreeNode(ref node,item);
          treeViewObjects.Nodes.Add(node);
        }
        // These extra nodes assume AppData.ViewAct is set whenever a root is present. The document
        // animation is added only when both the document and its animation exist.
        AddObjectForInspection(AppData.ViewAct.Canvas);
        AddObjectForInspection(AppData.ViewAct);
        if (AppData.ViewAct.Doc != null && AppData.ViewAct.Doc.Animation != null)
          AddObjectForInspection(AppData.ViewAct.Doc.Animation);
        
      }
    }
    private void AddObjectForInspection(object control)
    {
      TreeNode node = new TreeNode();
      node.Text = control.ToString();
      node.Tag = control;
      treeViewObjects.Nodes.Add(node);
    }
    /// <summary>
    /// Child items are added before the animation and line nodes, so an item's sub-items always
    /// come first under its node.
    /// </summary>
    private void FillTreeNode(ref TreeNode node, GraphItem item)
    {
      node.Text = item.ToString();
      node.Tag = item;
      foreach (GraphItem child in item.Children)
      {
        TreeNode childNode = new TreeNode();
        FillTreeNode(ref childNode, child);
        node.Nodes.Add(childNode);
      }

      if (item.Animation != null)
      {
        TreeNode nodeAnim = node.Nodes.Add(item.Animation.ToString());
        nodeAnim.Tag = item.Animation;
        // Each sequence becomes a leaf under the animation node, tagged with the sequence so it
        // can be inspected.
        foreach (ObdaRa.Coach.Animation.AnimationSequence seq in item.Animation.Sequences)
        {
          nodeAnim.Nodes.Add(seq.ToString()).Tag=seq;
        }
      }

      // Line items also expose their GraphLine and, beneath it, the line's Coord, each as its own
      // inspectable node.
      if (item is ObdaRa.Coach.Graph.GraphItemLine)
      {
         TreeNode nodeLine = node.Nodes.Add(((GraphItemLine)item).GraphLine.ToString());
         nodeLine.Tag = ((GraphItemLine)item).GraphLine;
        nodeLine.Nodes.Add(((GraphItemLine)item).GraphLine.Coord.ToString()).Tag = ((GraphItemLine)item).GraphLine.Coord;
      } 

    }
    private void treeViewObjects_DragDrop(object sender, DragEventArgs e)
    {
    }
    

    private void treeViewObjects_ItemDrag(object sender, ItemDragEventArgs e)
    {

    }
    private void treeViewObjects_MouseDown(object sender, MouseEventArgs e)
    {
      TreeNode node = treeViewObjects.SelectedNode;
      if (node == null)
        return ;

      switch (e.Button)
      {
        case MouseButtons.Right:
          GraphItem item = node.Tag as GraphItem;
          if (item != null)
          {
            item.ShowContextMenu(this, new Point(e.X,e.Y),false);
          }
          break;

      }
    }
    private void treeViewObjects_AfterSelect(object sender, TreeViewEventArgs e)
    {
      TreeNode node = treeViewObjects.SelectedNode;
      if (node == null)
        return ;

      object selObj  =  node.Tag;
      // A node without a Tag leaves the grid showing the previously selected object.
      if (selObj != null)
      {
        this.propertyGrid1.SelectedObject = selObj;
      }
      // Selections that are not graph items clear the preview, so no stale icon remains.
      if (selObj is GraphItem)
      {
        pictureBoxItem.Image =((GraphItem)selObj).GetIcon(pictureBoxItem.Width,pictureBoxItem.Height);
      }
      else
      {
        pictureBoxItem.Image = null;
      }

    }


 
    public GraphItem RootItem
    {
      get
      {
        return m_rootItem;
      }
      set
      {
        m_rootItem = value;
        InitView();
      }
    }
    /// <summary>
    /// Creates the shared form lazily with no root, so its tree stays empty until RootItem is
    /// assigned.
    /// </summary>
    public static FormOverviewObjects GetInstance()
    {
      if (form == null)
        form =new  FormOverviewObjects(null );
      return form;
    }
  }
}
