/*
 * Keeps the process-wide list of registered ToolStripPanels, places new toolbars into the panel
 * docked on a given side, and saves or restores each named toolbar's position as a small XML
 * string. Saving writes one toolstrip element per named toolbar, with its left, its top and its
 * parent panel's Dock, under a toolstrips root. Restoring reads that XML back and moves the
 * toolbars in passes over one list: unjoin them all, join each to the panel with the matching
 * dock, then reset any location the panel changed. Panels must be registered before any add, save
 * or restore, since all three work only on registered panels.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

namespace ObdaRa.Coach.Utils
{
    /// <summary>
    /// Single shared instance, created by the static constructor; the private constructor blocks
    /// any other.
    /// </summary>
    class ToolbarHelper
    {
        private List<ToolStripPanel> toolStripPanels;
        private static ToolbarHelper instance;

        private const string xmlEltToolstripsRoot = "toolstrips";
        private const string xmlEltToolstrip = "toolstrip";
        private const string xmlAttName = "name";
        private const string xmlAttLocX = "x";
        private const string xmlAttLocY = "y";
        private const string xmlAttDock = "dock";

        static ToolbarHelper()
        {
            instance = new ToolbarHelper();
        }
        
        private ToolbarHelper()
        {
            this.toolStripPanels = new List<ToolStripPanel>();
        }

        public static ToolbarHelper Instance
        {
            get { return instance; }
        }

        public void RegisterToolStripPanel(ToolStripPanel panel)
        {
            // Duplicates are not checked, so a panel registered twice has its toolbars listed
            // twice by AllToolBars.
            this.toolStripPanels.Add(panel);
        }

        public void AddSymbolToolbar(ToolStrip toolStrip)
        {
            AddToolbar(toolStrip, DockStyle.Right);
        }

        public void AddLineToolbar(ToolStrip toolStrip)
        {
            AddToolbar(toolStrip, DockStyle.Bottom);
        }

        /// <summary>
        /// With no panels registered, the toolbar is not placed. Otherwise it goes to the first
        /// panel whose Dock matches, or to the first registered panel, with the panel's current
        /// control count passed as the row index.
        /// </summary>
        private void AddToolbar(ToolStrip toolStrip, DockStyle dock)
        {
            if (this.toolStripPanels.Count == 0)
            {
                return;
            }

            ToolStripPanel panel = toolStripPanels.Find(delegate(ToolStripPanel p) { return (p.Dock == dock); });
            if (panel == null)
            {
                panel = toolStripPanels[0];
            }

            panel.Join(toolStrip, panel.Controls.Count);
        }


        /// <summary>
        /// Empty until InitDefaultToolbarLayout has run.
        /// </summary>
        private string defaultToolbarLayout = string.Empty;

        public string DefaultToolbarLayout
        {
            get { return this.defaultToolbarLayout; }
        }

        private string lastSymbolToolbarLayout = string.Empty;

        public string LastSymbolToolbarLayout
        {
            get { return this.lastSymbolToolbarLayout; }
            // Null is stored as empty, which RestoreToolbarLayout treats as nothing saved.
            set { this.lastSymbolToolbarLayout = (value == null ? string.Empty : value); }
        }

        /// <summary>
        /// Call this once all toolbars are placed, so the string records the starting arrangement.
        /// </summary>
        public void InitDefaultToolbarLayout()
        {
            this.defaultToolbarLayout = this.SaveToolbarLayout();
        }

        public string SaveToolbarLayout()
        {
            return this.SaveToolbarLayout(this.AllToolBars);
        }

        public string SaveToolbarLayout(IEnumerable<ToolStrip> toolbars)
        {
            // The document is created only at the first named toolbar, so when no toolbar has a
            // name the result is an empty string rather than an empty root element.
            XmlDocument doc = null;
            XmlElement rootElt = null;

            foreach (ToolStrip toolStrip in toolbars)
            {
                string name = toolStrip.Name;
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                if (doc == null)
                {
                    doc = new XmlDocument();
                    rootElt = doc.CreateElement(ToolbarHelper.xmlEltToolstripsRoot);
                    doc.AppendChild(rootElt);
                }

                XmlElement elt = doc.CreateElement(ToolbarHelper.xmlEltToolstrip);
                elt.SetAttribute(ToolbarHelper.xmlAttName, name);
                elt.SetAttribute(ToolbarHelper.xmlAttLocX, XmlConvert.ToString(toolStrip.Left));
                elt.SetAttribute(ToolbarHelper.xmlAttLocY, XmlConvert.ToString(toolStrip.Top));

                Control panel = toolStrip.Parent;
                if (panel != null)
                {
                    // A toolbar with no parent gets no dock attribute, and on restore such an
                    // entry keeps its current position.
                    elt.SetAttribute(ToolbarHelper.xmlAttDock, panel.Dock.ToString());
                }

                rootElt.AppendChild(elt);
            }

            if (doc == null)
            {
                return string.Empty;
            }

            return doc.OuterXml;
        }

        public void RestoreToolbarLayout(string option)
        {
            if (string.IsNullOrEmpty(option))
            {
                // no position saved, let standard position stay
                return;
            }

            this.RestoreToolbarLayout(this.AllToolBars, option);
        }

        public void RestoreToolbarLayout(IEnumerable<ToolStrip> toolbars, string option)
        {
            if (string.IsNullOrEmpty(option))
            {
                return;
            }

            // Malformed XML or any failure in a pass is swallowed, leaving toolbars wherever that
            // pass left them.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(option);

                XmlElement root = xmlDoc.DocumentElement;
                if (root == null || root.Name != ToolbarHelper.xmlEltToolstripsRoot)
                {
                    return;
                }

                List<ToolStripPositionData> positions = new List<ToolStripPositionData>();

                // first fill list of positions for the to-be-moved toolbars
                // note that this is initialized with the current toolbar positions
                // (not their original position), this is used as a fallback

                foreach (ToolStrip toolStrip in toolbars)
                {
                    // Starts from the toolbar's current place and dock; these are overwritten only
                    // when the XML holds a complete entry for its name.
                    ToolStripPositionData position = new ToolStripPositionData(toolStrip, root);
                    // Toolbars whose dock has no registered panel are left out of every later
                    // pass.
                    ToolStripPanel panel = this.toolStripPanels.Find(delegate(ToolStripPanel p) { return (p.Dock == position.Dock); });
                    if (panel != null)
                    {
                        positions.Add(position);
                    }
                }

                // second, orphan the toolbars.
                // this is mandatory because unjoining and joining a toolbar
                // (which we do in one go per toolbar) destroys the location
                // of any toolbar previously joined.
                // other tool bars that are joined in another panel have their
                // position set to 0, 0
                positions.ForEach(delegate(ToolStripPositionData p) { p.UnjoinToolStrip(); });

                // third, join to panels
                foreach (ToolStripPositionData position in positions)
                {
                    ToolStripPanel panel = this.toolStripPanels.Find(delegate(ToolStripPanel p) { return ( p.Dock == position.Dock );});
                    if (panel != null)
                    {
                        position.JoinToolStrip(panel);
                    }
                }

                // lastly, correct the position of all toolbars that have been
                // restored to a different position, also the JoinToolStrip()
                // fallback.
                positions.ForEach(delegate(ToolStripPositionData p) { p.CorrectPosition(); });
            }
            catch {}
        }

        /// <summary>
        /// One toolbar together with the x, y and dock it should be restored to.
        /// </summary>
        private class ToolStripPositionData
        {
            private ToolStrip toolstrip;
            int x;
            int y;
            private DockStyle dockStyle;

            public ToolStripPositionData(ToolStrip toolstrip)
            {
                this.InitFromToolStrip(toolstrip);
            }

            public ToolStripPositionData(ToolStrip toolstrip, XmlElement rootElt)
            {
                this.InitFromToolStrip(toolstrip);

                string name = toolstrip.Name;
                if (string.IsNullOrEmpty(name))
                {
                    return;
                }

                string xpath;
                // Selects the toolstrip child whose name attribute equals the toolbar's name; if
                // names repeat, the first match is used.
                xpath = string.Format("{0}[@{1}='{2}']", ToolbarHelper.xmlEltToolstrip, ToolbarHelper.xmlAttName, name);
                XmlElement elt = rootElt.SelectSingleNode(xpath) as XmlElement;
                if (elt == null)
                {
                    return;
                }

                string x = elt.GetAttribute(ToolbarHelper.xmlAttLocX);
                string y = elt.GetAttribute(ToolbarHelper.xmlAttLocY);
                string dock = elt.GetAttribute(ToolbarHelper.xmlAttDock);

                // An entry missing any of the three attributes keeps the current values.
                if (string.IsNullOrEmpty(x) || string.IsNullOrEmpty(y) || string.IsNullOrEmpty(dock))
                {
                    return;
                }

                try
                {
                    // Values are assigned in order, so if y fails to parse, x is already taken
                    // from the XML while y and dock stay current; dock must match a DockStyle name
                    // exactly as Dock.ToString wrote it.
                    this.x = XmlConvert.ToInt32(x);
                    this.y = XmlConvert.ToInt32(y);
                    this.dockStyle = (DockStyle)Enum.Parse(typeof(DockStyle), dock);
                }
                catch { }
            }

            private void InitFromToolStrip(ToolStrip toolstrip)
            {
                this.toolstrip = toolstrip;
                this.x = toolstrip.Left;
                this.y = toolstrip.Top;
                // None when the toolbar has no parent panel.
                this.dockStyle = DockStyle.None;

                Control panel = toolstrip.Parent;
                if (panel != null)
                {
                    this.dockStyle = panel.Dock;
                }
            }

            public DockStyle Dock
            {
                get { return this.dockStyle; }
            }

            public void UnjoinToolStrip()
            {
                this.toolstrip.Parent = null;
            }

            public void JoinToolStrip(ToolStripPanel panel)
            {
                // The panel may place the toolbar elsewhere than asked, which CorrectPosition then
                // undoes.
                panel.Join(this.toolstrip, this.x, this.y);
            }

            private bool MustCorrectPosition
            {
                get
                {
                    return (this.toolstrip.Location != new Point(this.x, this.y));
                }
            }

            public void CorrectPosition()
            {
                // Location is set only when it differs from the target; the coordinates are
                // relative to the panel.
                if (this.MustCorrectPosition)
                {
                    this.toolstrip.Location = new Point(this.x, this.y);
                }
            }
        }

        /// <summary>
        /// Lazily yields the ToolStrip children of each registered panel in registration order,
        /// skipping other controls; RestoreToolbarLayout finishes this walk into its list before
        /// unjoining, so no panel's Controls change mid-walk.
        /// </summary>
        private IEnumerable<ToolStrip> AllToolBars
        {
            get
            {
                foreach (ToolStripPanel panel in this.toolStripPanels)
                {
                    foreach (Control control in panel.Controls)
                    {
                        if (control is ToolStrip)
                        {
                            yield return (ToolStrip)control;
                        }
                    }
                }
            }
        }
    }
}
