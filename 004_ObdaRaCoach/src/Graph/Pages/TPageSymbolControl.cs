/*
 * Fills a drop-down tree with every active symbol, grouped as sport, library collection, library
 * and symbol, and writes the symbol the user commits to the selected symbol items. GetProperty
 * loads the items' current symbol into dataHandler. Its handler OnUpdateSymbol records that
 * symbol, or shows a mixed-value cue banner, and InitialSelectSymbol then selects the matching
 * node, adding it to the tree when it is not among the active libraries. A committed user choice
 * goes back into dataHandler and SetProperty applies it. The no-change verb marks the value mixed
 * and restores the first selection. The lockSymChange counter is raised around every programmatic
 * selection so those changes are not taken as user edits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using ObdaRa.Coach.Graph.KontextMenu.PageControls;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Sports;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Controls;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Graph.Pages
{
    public class TPageSymbolControl : TPageControl
    {
        private ComboBoxTree comboBoxSym;
        private ImageList imageListSym;
        private IContainer components;
        /// <summary>
        /// Nesting counter raised and lowered in pairs; while it is above zero,
        /// comboBoxSym_SelectionChangeCommitted ignores the event.
        /// </summary>
        private int lockSymChange;
        /// <summary>
        /// Symbol shared by all loaded items, or null when the values are mixed or none was loaded;
        /// InitialSelectSymbol looks up its node.
        /// </summary>
        private Symbol initialSelSym;
        /// <summary>
        /// Node selected when the page was initialized, or null; VerbNoChange returns the combo to
        /// it.
        /// </summary>
        private TreeNode initialSelNode;
        private ToolTip toolTip;
        private PictureBoxEx pictureBoxSymbol;
        /// <summary>
        /// Cue banner from the designer, kept so OnUpdateSymbol can restore it after showing the
        /// mixed-value banner.
        /// </summary>
        private string orgCueBanner = string.Empty;

        public TPageSymbolControl()
        {
            InitializeComponent();
            Init();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns imageListSym and toolTip, so disposing it releases both.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ResourceManager resources = new ResourceManager(typeof(TPageSymbolControl));
            this.comboBoxSym = new ComboBoxTree();
            this.imageListSym = new ImageList(this.components);
            this.toolTip = new ToolTip(this.components);
            this.pictureBoxSymbol = new PictureBoxEx();
            this.SuspendLayout();
            // 
            // comboBoxSym
            // 
            this.comboBoxSym.AccessibleDescription = resources.GetString("comboBoxSym.AccessibleDescription");
            this.comboBoxSym.AccessibleName = resources.GetString("comboBoxSym.AccessibleName");
            this.comboBoxSym.Anchor = (AnchorStyles)resources.GetObject("comboBoxSym.Anchor");
            this.comboBoxSym.AutoScroll = (bool)resources.GetObject("comboBoxSym.AutoScroll");
            this.comboBoxSym.AutoScrollMargin = (Size)resources.GetObject("comboBoxSym.AutoScrollMargin");
            this.comboBoxSym.AutoScrollMinSize = (Size)resources.GetObject("comboBoxSym.AutoScrollMinSize");
            this.comboBoxSym.BackgroundImage = (Image)resources.GetObject("comboBoxSym.BackgroundImage");
            this.comboBoxSym.CueBanner = resources.GetString("comboBoxSym.CueBanner");
            this.comboBoxSym.Dock = (DockStyle)resources.GetObject("comboBoxSym.Dock");
            this.comboBoxSym.DropDownHeight = 0;
            this.comboBoxSym.Enabled = (bool)resources.GetObject("comboBoxSym.Enabled");
            this.comboBoxSym.Font = (Font)resources.GetObject("comboBoxSym.Font");
            this.comboBoxSym.ImeMode = (ImeMode)resources.GetObject("comboBoxSym.ImeMode");
            this.comboBoxSym.LabelTextClose = resources.GetString("comboBoxSym.LabelTextClose");
            this.comboBoxSym.Location = (Point)resources.GetObject("comboBoxSym.Location");
            this.comboBoxSym.Name = "comboBoxSym";
            this.comboBoxSym.RightToLeft = (RightToLeft)resources.GetObject("comboBoxSym.RightToLeft");
            this.comboBoxSym.SettingNameDropDownSize = "CategoriesDropDownSize";
            this.comboBoxSym.Size = (Size)resources.GetObject("comboBoxSym.Size");
            this.comboBoxSym.TabIndex = (int)resources.GetObject("comboBoxSym.TabIndex");
            this.toolTip.SetToolTip(this.comboBoxSym, resources.GetString("comboBoxSym.ToolTip"));
            this.comboBoxSym.TreeViewImageList = this.imageListSym;
            this.comboBoxSym.Visible = (bool)resources.GetObject("comboBoxSym.Visible");
            this.comboBoxSym.SelectionChangeCommitted += new EventHandler(this.comboBoxSym_SelectionChangeCommitted);
            this.comboBoxSym.BeforeSelectionChangeCommitted += new CancelEventHandler(this.comboBoxSym_BeforeSelectionChangeCommitted);
            // 
            // imageListSym
            // 
            this.imageListSym.ImageSize = (Size)resources.GetObject("imageListSym.ImageSize");
            this.imageListSym.ImageStream = (ImageListStreamer)resources.GetObject("imageListSym.ImageStream");
            this.imageListSym.TransparentColor = Color.Transparent;
            // 
            // pictureBoxSymbol
            // 
            this.pictureBoxSymbol.AccessibleDescription = resources.GetString("pictureBoxSymbol.AccessibleDescription");
            this.pictureBoxSymbol.AccessibleName = resources.GetString("pictureBoxSymbol.AccessibleName");
            this.pictureBoxSymbol.Anchor = (AnchorStyles)resources.GetObject("pictureBoxSymbol.Anchor");
            this.pictureBoxSymbol.Angle = 0;
            this.pictureBoxSymbol.AutoScroll = (bool)resources.GetObject("pictureBoxSymbol.AutoScroll");
            this.pictureBoxSymbol.AutoScrollMargin = (Size)resources.GetObject("pictureBoxSymbol.AutoScrollMargin");
            this.pictureBoxSymbol.AutoScrollMinSize = (Size)resources.GetObject("pictureBoxSymbol.AutoScrollMinSize");
            this.pictureBoxSymbol.BackgroundImage = (Image)resources.GetObject("pictureBoxSymbol.BackgroundImage");
            this.pictureBoxSymbol.Dock = (DockStyle)resources.GetObject("pictureBoxSymbol.Dock");
            this.pictureBoxSymbol.Enabled = (bool)resources.GetObject("pictureBoxSymbol.Enabled");
            this.pictureBoxSymbol.Font = (Font)resources.GetObject("pictureBoxSymbol.Font");
            this.pictureBoxSymbol.Image = null;
            this.pictureBoxSymbol.ImageAttributes = null;
            this.pictureBoxSymbol.ImageSize = new Size(0, 0);
            this.pictureBoxSymbol.ImeMode = (ImeMode)resources.GetObject("pictureBoxSymbol.ImeMode");
            this.pictureBoxSymbol.Location = (Point)resources.GetObject("pictureBoxSymbol.Location");
            this.pictureBoxSymbol.Name = "pictureBoxSymbol";
            this.pictureBoxSymbol.RightToLeft = (RightToLeft)resources.GetObject("pictureBoxSymbol.RightToLeft");
            this.pictureBoxSymbol.Size = (Size)resources.GetObject("pictureBoxSymbol.Size");
            this.pictureBoxSymbol.TabIndex = (int)resources.GetObject("pictureBoxSymbol.TabIndex");
            this.pictureBoxSymbol.Text = resources.GetString("pictureBoxSymbol.Text");
            this.toolTip.SetToolTip(this.pictureBoxSymbol, resources.GetString("pictureBoxSymbol.ToolTip"));
            this.pictureBoxSymbol.Visible = (bool)resources.GetObject("pictureBoxSymbol.Visible");
            // 
            // TPageSymbolControl
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = (bool)resources.GetObject("$this.AutoScroll");
            this.AutoScrollMargin = (Size)resources.GetObject("$this.AutoScrollMargin");
            this.AutoScrollMinSize = (Size)resources.GetObject("$this.AutoScrollMinSize");
            this.BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
            this.Controls.Add(this.pictureBoxSymbol);
            this.Controls.Add(this.comboBoxSym);
            this.Enabled = (bool)resources.GetObject("$this.Enabled");
            this.Font = (Font)resources.GetObject("$this.Font");
            this.ImeMode = (ImeMode)resources.GetObject("$this.ImeMode");
            this.Location = (Point)resources.GetObject("$this.Location");
            this.Name = "TPageSymbolControl";
            this.RightToLeft = (RightToLeft)resources.GetObject("$this.RightToLeft");
            this.Size = (Size)resources.GetObject("$this.Size");
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
        }

        private void Init()
        {
            comboBoxSym.Settings = CoachOpt.GetSettings(CoachOpt.Layout);
            orgCueBanner = comboBoxSym.CueBanner;
            // Adds a "no change" entry to the combo that runs VerbNoChange.
            comboBoxSym.AddVerb(ResMgr.GetString("UI_PageSymbol_VerbNoChange"), new EventHandler(VerbNoChange));
            // AddSymbol passes this color to Symbol.GetIcon, and the image list uses it as its
            // transparent key, replacing the designer's Color.Transparent.
            imageListSym.TransparentColor = Color.FromArgb(253, 254, 255);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Every exception is caught and reported without being rethrown, so busy.Dispose is
            // reached unless ReportError itself throws.
            BusyClass busy = new BusyClass();
            try
            {
                // FillSymbolTree clears all nodes, so the initial selection has to be made after
                // it; OnUpdateSymbol leaves this step to OnLoad when it runs before the handle
                // exists.
                FillSymbolTree();
                InitialSelectSymbol();
            }
            catch (Exception ex)
            {
                ObdaRa.Shared.Tools.ErrorHandling.ErrorHandler.ReportError(ex);
            }
            busy.Dispose();
        }

        private void FillSymbolTree()
        {
            // Locked so that clearing and rebuilding the nodes is not committed as a user choice.
            lockSymChange++;
            TreeViewExt treeView = comboBoxSym.TreeView;
            treeView.Nodes.Clear();
            foreach (SymbolLibCollection symLibColl in SymbolManager.Instance.DbSymCollPool.ActiveSymLibColl)
            {
                AddSymLibColl(symLibColl);
            }
            // Only top-level sport nodes are expanded; collections and libraries stay collapsed.
            foreach (TreeNode node in treeView.Nodes)
            {
                node.Expand();
            }
            lockSymChange--;
        }

        private void AddSymLibColl(SymbolLibCollection symLibColl)
        {
            // Collections of the same sport share one sport node; libraries and symbols are
            // appended in the order the collection lists them.
            SportTreeNode sportNode = GetSportNode(symLibColl.Sport);
            SymLibCollNode collNode = new SymLibCollNode(symLibColl);
            SortedInsertSymLibCollNode(sportNode, collNode);
            foreach (SymbolLib symLib in symLibColl.ActiveSymLibs)
            {
                SymbolLibNode libNode = new SymbolLibNode(symLib);
                collNode.Nodes.Add(libNode);
                foreach (Symbol sym in symLib.ActiveSymbols)
                {
                    AddSymbol(libNode, sym);
                }
            }
        }

        private void SortedInsertSymLibCollNode(SportTreeNode sportNode, SymLibCollNode collNode)
        {
            // Defaults to appending, otherwise inserts before the first sibling whose text sorts
            // after the new one. For example, with siblings "Alpha" and "Gamma" and a new "Beta",
            // "Alpha" compares lower and "Gamma" higher, so the index is 1. The cast in the loop
            // requires every child of a sport node to be a SymLibCollNode.
            int index = sportNode.Nodes.Count;
            foreach (SymLibCollNode node in sportNode.Nodes)
            {
                if (node != collNode && string.Compare(collNode.Text, node.Text) < 0)
                {
                    index = node.Index;
                    break;
                }
            }
            sportNode.Nodes.Insert(index, collNode);
        }

        private SportTreeNode GetSportNode(Sport sport)
        {
            // Always puts a node for an empty sport at index 0 and sorts the others by text among
            // the non-empty ones. For example, with nodes [empty, "Hockey", "Tennis"] and a new
            // "Soccer", the empty node is skipped, "Hockey" compares lower and "Tennis" higher, so
            // the index is 2.
            SportTreeNode sportNode = FindSportNode(sport);
            if (sportNode == null)
            {
                sportNode = new SportTreeNode(sport);
                int index = 0;
                if (!sport.IsEmpty)
                {
                    index = comboBoxSym.TreeView.Nodes.Count;
                    foreach (SportTreeNode node in comboBoxSym.TreeView.Nodes)
                    {
                        if (!((Sport)node.Tag).IsEmpty && string.Compare(sportNode.Text, node.Text) < 0)
                        {
                            index = node.Index;
                            break;
                        }
                    }
                }
                comboBoxSym.TreeView.Nodes.Insert(index, sportNode);
            }
            return sportNode;
        }

        private SportTreeNode FindSportNode(Sport sport)
        {
            foreach (SportTreeNode node in comboBoxSym.TreeView.Nodes)
            {
                // Compares with Equals against the Sport stored in each node's Tag.
                if (sport.Equals(node.Tag))
                {
                    return node;
                }
            }
            return null;
        }

        private SymbolNode AddSymbol(SymbolLibNode libNode, Symbol sym)
        {
            SymbolNode symNode = new SymbolNode(sym);
            Bitmap icon = sym.GetIcon(imageListSym.ImageSize, imageListSym.TransparentColor);
            if (icon != null)
            {
                // Appended icon's index is the last one in the list; a symbol without an icon
                // keeps the node's default image index.
                imageListSym.Images.Add(icon);
                int imageIndex = imageListSym.Images.Count - 1;
                symNode.ImageIndex = symNode.SelectedImageIndex = imageIndex;
            }
            libNode.Nodes.Add(symNode);
            return symNode;
        }

        /// <summary>
        /// Returns the existing node, or builds any missing sport, collection and library nodes so
        /// that a symbol from an inactive library can still be shown. Returns null when the symbol,
        /// its library or its collection is null. New library and symbol nodes are appended, not
        /// sorted.
        /// </summary>
        private SymbolNode GetSymbolNode(Symbol sym)
        {
            if (sym == null)
            {
                return null;
            }
            SymbolNode symNode = FindSymbolNode(sym);
            if (symNode != null)
            {
                return symNode;
            }
            SymbolLib symLib = sym.SymbolLib;
            if (symLib == null)
            {
                return null;
            }
            SymbolLibCollection symLibColl = symLib.SymLibColl;
            if (symLibColl == null)
            {
                return null;
            }
            SportTreeNode sportNode = GetSportNode(symLibColl.Sport);
            SymLibCollNode collNode = FindCollNode(sportNode, symLibColl);
            if (collNode == null)
            {
                collNode = new SymLibCollNode(symLibColl);
                SortedInsertSymLibCollNode(sportNode, collNode);
            }
            SymbolLibNode libNode = FindLibNode(collNode, symLib);
            if (libNode == null)
            {
                libNode = new SymbolLibNode(symLib);
                collNode.Nodes.Add(libNode);
            }
            return AddSymbol(libNode, sym);
        }

        private SymLibCollNode FindCollNode(SportTreeNode sportNode, SymbolLibCollection symLibColl)
        {
            // Collections are matched with MatchesFileName rather than by reference, so a
            // different instance for the same file reuses the existing node.
            foreach (SymLibCollNode node in sportNode.Nodes)
            {
                SymbolLibCollection nodeColl = (SymbolLibCollection)node.Tag;
                if (nodeColl.MatchesFileName(symLibColl))
                {
                    return node;
                }
            }
            return null;
        }

        private SymbolLibNode FindLibNode(SymLibCollNode collNode, SymbolLib symLib)
        {
            // Libraries are matched by Name only, within the given collection node.
            foreach (SymbolLibNode node in collNode.Nodes)
            {
                SymbolLib nodeLib = (SymbolLib)node.Tag;
                if (nodeLib.Name == symLib.Name)
                {
                    return node;
                }
            }
            return null;
        }

        private SymbolNode FindSymbolNode(Symbol sym)
        {
            // Walks all four levels and returns the first node whose Symbol equals sym; the casts
            // require that exact sport, collection, library, symbol nesting.
            foreach (SportTreeNode sportNode in comboBoxSym.TreeView.Nodes)
            {
                foreach (SymLibCollNode collNode in sportNode.Nodes)
                {
                    foreach (SymbolLibNode libNode in collNode.Nodes)
                    {
                        foreach (SymbolNode symNode in libNode.Nodes)
                        {
                            Symbol nodeSym = (Symbol)symNode.Tag;
                            if (nodeSym.Equals(sym))
                            {
                                return symNode;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public override bool SetProperty(GraphItem item)
        {
            // Writes only when the page value was modified, so untouched items keep their own
            // symbols; returns true for every item type.
            if (item is GraphItemSymbol && dataHandler.IsModified(Props.Symbol))
            {
                Symbol sym = dataHandler.Get(Props.Symbol).GetValue() as Symbol;
                ((GraphItemSymbol)item).SetSymbol(sym);
            }
            return true;
        }

        public override bool GetProperty(GraphItem item)
        {
            if (!(item is GraphItemSymbol))
            {
                return false;
            }
            // Modified is reset after loading so that initialization does not count as a change.
            dataHandler.InitValue(Props.Symbol, ((GraphItemSymbol)item).Symbol);
            InitListeners();
            dataHandler.CallWithoutNotify();
            Modified = false;
            return true;
        }

        private void InitListeners()
        {
            // GetProperty runs once per selected item, and this flag keeps OnUpdateSymbol from
            // being registered more than once.
            if (!initalizedUIUpdateHandler)
            {
                dataHandler.AddHandler(Props.Symbol, new MultiHandlerItem.ValueHandler(OnUpdateSymbol));
                initalizedUIUpdateHandler = true;
            }
        }

        private void OnUpdateSymbol(MultiHandlerItem data)
        {
            if (data == null)
            {
                return;
            }
            initialSelSym = null;
            // With mixed values, initialSelSym stays null, so the combo shows no selection and the
            // mixed banner.
            if (data.IsMixed())
            {
                comboBoxSym.CueBanner = ResMgr.GetString("UI_PageSymbol_SymCueBannerMixed");
            }
            else
            {
                comboBoxSym.CueBanner = orgCueBanner;
                initialSelSym = data.GetValue() as Symbol;
            }
            // Before the handle exists, OnLoad performs the selection after filling the tree.
            if (this.IsHandleCreated)
            {
                InitialSelectSymbol();
            }
        }

        private void InitialSelectSymbol()
        {
            // initialSelNode stays null when there is no symbol or GetSymbolNode finds none, which
            // clears the combo's selection.
            lockSymChange++;
            initialSelNode = null;
            if (initialSelSym != null)
            {
                SymbolNode symNode = GetSymbolNode(initialSelSym);
                if (symNode != null)
                {
                    initialSelNode = symNode;
                }
            }
            comboBoxSym.SelectedNode = initialSelNode;
            UpdateSymbolImage();
            lockSymChange--;
        }

        private void comboBoxSym_BeforeSelectionChangeCommitted(object sender, CancelEventArgs e)
        {
            TreeNode selNode = comboBoxSym.TreeView.SelectedNode;
            // Cancels the commit when the highlighted node is a sport, collection or library node;
            // a null node is allowed through.
            if (selNode != null && !(selNode is SymbolNode))
            {
                e.Cancel = true;
            }
        }

        private void comboBoxSym_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Ignores programmatic changes; a null selection leaves the value unchanged but still
            // clears the preview.
            if (lockSymChange == 0)
            {
                Symbol sym = GetSelectedSymbol();
                if (sym != null)
                {
                    dataHandler.SetValue(Props.Symbol, sym);
                    SetModified();
                }
                UpdateSymbolImage();
            }
        }

        private Symbol GetSelectedSymbol()
        {
            SymbolNode symNode = comboBoxSym.SelectedNode as SymbolNode;
            if (symNode == null)
            {
                return null;
            }
            return (Symbol)symNode.Tag;
        }

        private void VerbNoChange(object sender, EventArgs e)
        {
            // Closes the drop-down and marks the value mixed. It then reverts the combo to the
            // initial node under the lock, so the revert is not committed as a new symbol.
            comboBoxSym.CloseUp(false);
            dataHandler.SetMixed(Props.Symbol);
            lockSymChange++;
            comboBoxSym.SelectedNode = initialSelNode;
            lockSymChange--;
            UpdateSymbolImage();
        }

        private void UpdateSymbolImage()
        {
            // These defaults clear the preview when no symbol node is selected; otherwise the
            // image, color substitution attributes, rotation and flips come from the symbol.
            Image image = null;
            ImageAttributes imageAttributes = null;
            int angle = 0;
            bool flipHorz = false;
            bool flipVert = false;
            Symbol sym = GetSelectedSymbol();
            if (sym != null)
            {
                image = sym.GetImage();
                ColorSubstitution colorSubstitution = sym.ColorSubstitution;
                if (colorSubstitution != null)
                {
                    imageAttributes = colorSubstitution.GetImageAttributes();
                }
                angle = sym.Angle;
                flipHorz = sym.FlipHorz;
                flipVert = sym.FlipVert;
            }
            pictureBoxSymbol.Image = image;
            pictureBoxSymbol.ImageAttributes = imageAttributes;
            // The preview receives the symbol's angle negated.
            pictureBoxSymbol.Angle = -angle;
            pictureBoxSymbol.FlipHorz = flipHorz;
            pictureBoxSymbol.FlipVert = flipVert;
        }

        /// <summary>
        /// Key for the single value this page tracks in dataHandler.
        /// </summary>
        private enum Props
        {
            Symbol = 0,
        }
    }
}
