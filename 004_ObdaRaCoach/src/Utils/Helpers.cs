/*
 * Provides static helpers with no shared state: clamping and unit conversion, intersection and
 * union of ArrayList and List<T>, building and fitting Line objects for previews, filling a
 * ComboBox and a TreeView, Win32 clipboard and redraw calls, and file and folder deletion. The
 * cross-calls are few. The transparency converters and the decimal and MinMaxStruct overloads
 * clamp the way Between does. The multi-list intersections fold through SchnittMenge.
 * PopulateTreeViewFromXML starts the recursion of XMLAddNode, and UpdatePointsForPreview recurses
 * into child lines. Several list methods return null instead of an empty list, so callers must
 * check for null.
 */
namespace ObdaRa.Coach.Utils
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Xml;
    using ObdaRa.Coach.Frame;
    using ObdaRa.Coach.Line;

    public class Helpers
    {
        /// <summary>
        /// Flag bits for the RedrawWindow import, combined with bitwise OR; RedrawWindow(Form) uses
        /// INVALIDATE, ALLCHILDREN and FRAME.
        /// </summary>
        public const uint RDW_INVALIDATE = 1;
        public const uint RDW_INTERNALPAINT = 2;
        public const uint RDW_ERASE = 4;
        public const uint RDW_VALIDATE = 8;
        public const uint RDW_NOINTERNALPAINT = 0x10;
        public const uint RDW_NOERASE = 0x20;
        public const uint RDW_NOCHILDREN = 0x40;
        public const uint RDW_ALLCHILDREN = 0x80;
        public const uint RDW_UPDATENOW = 0x100;
        public const uint RDW_ERASENOW = 0x200;
        public const uint RDW_FRAME = 0x400;
        public const uint RDW_NOFRAME = 0x800;

        /// <summary>
        /// Win32 GetFocus returns the focused window handle for the calling thread's message queue,
        /// or zero; only GetFocusedControl uses it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetFocus();

        /// <summary>
        /// The four clipboard imports are used only by PutEnhMetafileOnClipboard, which opens the
        /// clipboard, empties it, sets one item and closes it again.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll")]
        private static extern bool EmptyClipboard();

        [DllImport("user32.dll")]
        private static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);

        [DllImport("user32.dll")]
        private static extern bool CloseClipboard();

        /// <summary>
        /// With a null file name CopyEnhMetaFile makes an in-memory copy and returns its handle;
        /// PutEnhMetafileOnClipboard pairs it with DeleteEnhMetaFile so the clipboard gets a handle
        /// of its own.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr hNULL);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteEnhMetaFile(IntPtr hemf);

        [DllImport("user32.dll")]
        public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);

        public static bool IsMono
        {
            get
            {
                // The Mono.Runtime type exists only when running on Mono, so a non-null lookup
                // means Mono; the lookup is repeated on every read.
                Type t = Type.GetType("Mono.Runtime");
                return (t != null);
            }
        }

        #region ConvertTransparency

        /// <summary>
        /// Inverts and rescales 0–255 to 0–100. 255 gives 0, 0 gives 100, and 128 gives 100 -
        /// round(50.2) = 50; the clamp catches rounding at the ends.
        /// </summary>
        public static int ConvertTransparencyByteToPercent(byte value)
        {
            return Between(100 - (int)Math.Round(value / 2.55f), 0, 100);
        }

        /// <summary>
        /// Reverse mapping: 0 gives 255, 100 gives 0, and 40 gives round(60 × 2.55) = 153. Percent
        /// values above 100 give a negative product that is clamped to 0.
        /// </summary>
        public static byte ConvertTransparencyPercentToByte(int value)
        {
            return (byte)Between((int)Math.Round((100 - value) * 2.55f), 0, 255);
        }

        #endregion

        #region ArrayList Funktionen

        /// <summary>
        /// Splits on commas only, with no trimming, so "a, b" gives "a" and " b"; consecutive
        /// commas give empty entries.
        /// </summary>
        public static ArrayList CreateArrayListFromSplitText(string s1)
        {
            ArrayList newList = new ArrayList();
            string[] parts = s1.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                newList.Add(parts[i]);
            }

            return newList;
        }

        /// <summary>
        /// Folds the intersection over all inner ArrayLists: the first two are intersected, then
        /// each further list is intersected with the running result, and the order of the result
        /// follows that later list. Fewer than two lists returns null. SchnittMenge returns null
        /// for a null argument or an empty result, so one empty step or one element that is not an
        /// ArrayList makes the final result null. Example: {1,2,3}, {2,3,4}, {3,5} gives {2,3},
        /// then {3}.
        /// </summary>
        public static ArrayList SchnittMengeOfArrayList(ArrayList listWhole)
        {
            if (listWhole.Count < 2)
            {
                return null;
            }

            ArrayList list = Helpers.SchnittMenge(listWhole[0] as ArrayList, listWhole[1] as ArrayList);

            for (int i = 2; i < listWhole.Count; i++)
            {
                list = Helpers.SchnittMenge(listWhole[i] as ArrayList, list);
            }

            return list;
        }

        /// <summary>
        /// Generic counterpart of SchnittMengeOfArrayList with the same rules: null for fewer than
        /// two lists, and null as soon as one step is empty or one inner list is null.
        /// </summary>
        public static List<T> SchnittMengeOfList<T>(List<List<T>> list)
        {
            if (list.Count < 2)
            {
                return null;
            }

            List<T> outList = Helpers.SchnittMenge<T>(list[0], list[1]);

            for (int i = 2; i < list.Count; i++)
            {
                outList = Helpers.SchnittMenge<T>(list[i], outList);
            }

            return outList;
        }

        // Vereinigte Menge
        public static ArrayList VereinigteMenge(ArrayList a1, ArrayList a2)
        {
            // Builds the union in order: all of a1, its own duplicates included, then each a2 item
            // not already present by Equals. A null argument, or two empty lists, returns null.
            // Example: {1,1,2} and {2,3} gives {1,1,2,3}. Contains scans the list, so the cost
            // grows with the product of the two sizes.
            if (a1 == null || a2 == null)
            {
                return null;
            }

            ArrayList output = new ArrayList(a1.Count + a2.Count);

            // Fugen alle Items aus A1 ein.
            output.AddRange(a1);

            // Fügen alle Items aus A2 ein, die noch nicht in A1 vorhanden sind.
            foreach (object item in a2)
            {
                if (!(output.Contains(item)))
                {
                    output.Add(item);
                }
            }

            if (output.Count == 0)
            {
                return null;
            }
            else
            {
                return output;
            }
        }

        // Schnittmenge
        public static ArrayList SchnittMenge(ArrayList a1, ArrayList a2)
        {
            // The result keeps a1's order and repeats a1's duplicates that also occur in a2, so
            // {1,2,2,3} with {2,3,4} gives {2,2,3}. Matching uses Equals through Contains. A null
            // argument or no common item returns null, which the multi-list intersections rely on.
            if (a1 == null || a2 == null)
            {
                return null;
            }

            ArrayList output = new ArrayList(a1.Count + a2.Count);

            foreach (object item in a1)
            {
                if (a2.Contains(item))
                {
                    output.Add(item);
                }
            }
            foreach (object item in a2)
            {
                if (a1.Contains(item))
                {
                    // Nur einmal in der Liste aufnehmen.
                    if (!(output.Contains(item)))
                    {
                        output.Add(item);
                    }
                }
            }

            if (output.Count == 0)
            {
                return null;
            }
            else
            {
                return output;
            }
        }

        // Schnittmenge
        public static List<T> SchnittMenge<T>(List<T> a1, List<T> a2)
        {
            // Same rules as the ArrayList version. List<T>.Contains uses the default equality
            // comparer for T, so a reference type that does not override Equals matches only the
            // same instance.
            if (a1 == null || a2 == null)
            {
                return null;
            }

            List<T> output = new List<T>(a1.Count + a2.Count);

            foreach (T item in a1)
            {
                if (a2.Contains(item))
                {
                    output.Add(item);
                }
            }
            foreach (T item in a2)
            {
                if (a1.Contains(item))
                {
                    // Nur once in die Liste aufnehemn
                    if (!(output.Contains(item)))
                    {
                        output.Add(item);
                    }
                }
            }

            if (output.Count == 0)
            {
                return null;
            }
            else
            {
                return output;
            }
        }

        #endregion

        /// <summary>
        /// Adds strings from minimum up to maximum - 1 (maximum itself is left out) and selects the
        /// entry at selected - minimum. Example: 1, 5, 3 gives "1" to "4" with index 2. A selected
        /// value outside that range is not selected by this method. Reversed bounds are swapped
        /// first, and a null box is ignored.
        /// </summary>
        public static void FillCombobox(ComboBox cmbbox, int minimum, int maximum, int selected)
        {
            if (cmbbox == null)
            {
                return;
            }

            if (minimum > maximum)
            {
                swapInt(ref minimum, ref maximum);
            }

            // BeginUpdate and EndUpdate hold off repainting while the items are replaced.
            cmbbox.BeginUpdate();
            cmbbox.Items.Clear();
            int sel = -1;

            for (int i = minimum; i < maximum; i++)
            {
                cmbbox.Items.Add(i.ToString());
                if (i == selected)
                {
                    sel = i - minimum;
                }
            }

            if (sel != -1)
            {
                cmbbox.SelectedIndex = sel;
            }

            cmbbox.EndUpdate();
        }

        /// <summary>
        /// Tauscht die Werte in der übergebenen Referenz :-)
        /// </summary>
        public static void swapInt(ref int x, ref int y)
        {
            // XOR swap without a temporary: x=5, y=3 gives x=6, then y=3^6=5, then x=6^5=3.
            x = x ^ y;
            y = y ^ x;
            x = x ^ y;
        }

        /// <summary>
        /// Creates a line of the given type whose points coordinates all sit at (0,0), for callers
        /// that place them afterwards; points of zero or less adds no coordinates.
        /// </summary>
        public static Line createLine(LnType type, int points)
        {
            Line l = new Line();
            for (int i = 0; i < points; i++)
            {
                l.Coord.AddPoint(new Point(0, 0));
            }
            l.Type.Type = type;
            return l;
        }

        /// <summary>
        /// Builds a sample line inside picbounds. Every point starts on the vertical middle, except
        /// for LnType.Curve. There points alternate amplitudew above the middle for even i and
        /// below it for odd i, and the last point goes back to the middle. Example: top 0 and
        /// height 100 give middle 50, amplitudew 50 - 20 = 30, and four curve points at y 20, 80,
        /// 20, 50. All x values are 0 until ArrangePointsRegular(picbounds) is called.
        /// </summary>
        public static Line CreateLine(LnType type, int points, Rectangle picbounds)
        {
            int mittelwert = picbounds.Height / 2 + picbounds.Top;
            int ypos = mittelwert;
            int amplitudew = picbounds.Height / 2 - picbounds.Height / 5;
            int signum = 1;

            Line l = new Line();

            for (int i = 0; i < points; i++)
            {
                if (type == LnType.Curve)
                {
                    signum = (i % 2 == 0) ? -1 : 1;
                    ypos = signum * amplitudew + mittelwert;
                    if (i == points - 1)
                    {
                        ypos = mittelwert;
                    }
                    if (i == points - 1)
                    {
                        ypos = mittelwert;
                    }

                }
                l.Coord.AddPoint(new Point(0, ypos));

            }
            l.Type.Type = type;
            l.ArrangePointsRegular(picbounds);
            return l;
        }

        /// <summary>
        /// Places the points dx = Width / points apart from the left edge, truncated, all at y 0.
        /// Example: width 100 and 3 points give x at Left, Left+33 and Left+66, so the last point
        /// stops short of the right edge.
        /// </summary>
        public static Line OLDcreateLine(LnType type, int points, Rectangle bounds)
        {
            Line l = new Line();
            int dx = (int)((float)bounds.Width / (float)(points));
            int sp = bounds.Left;
            for (int i = 0; i < points; i++)
            {
                l.Coord.AddPoint(new Point(dx * i + sp, 0));
            }
            l.Type.Type = type;
            return l;
        }

        /// <summary>
        /// Adds the attributes and values of a XmlNode to a TreeNode and recursiv all childnodes.
        /// Needs to be called with the root-element "doc.DocumentElement"
        /// </summary>
        /// <param name="inXmlNode"></param>
        /// <param name="inTreeNode"></param>
        public static void XMLAddNode(XmlNode inXmlNode, TreeNode inTreeNode)
        {
            // A leaf XML node overwrites the text of the tree node made for it. An element without
            // children therefore shows its outer XML instead of its name and attributes, and a
            // text node shows its trimmed text.
            if (inXmlNode.HasChildNodes)
            {
                // the current node has child nodes, so add this as root node and
                // recursively call this method.
                //
                XmlNodeList nodeList = inXmlNode.ChildNodes;
                XmlNode xmlNode;
                TreeNode tNode;
                for (int i = 0; i <= nodeList.Count - 1; i++)
                {
                    xmlNode = inXmlNode.ChildNodes[i];
                    // Add attributes.
                    string attr = "";
                    if (xmlNode.Attributes != null)
                    {
                        foreach (XmlAttribute xa in xmlNode.Attributes)
                        {
                            // Each attribute adds name="value" followed by a space, for example
                            // id="3" w="5" . Nodes without an attribute collection, such as text
                            // nodes, add nothing.
                            attr += string.Format("{0}=\"{1}\" ", xa.Name, xa.Value);

                        }
                    }
                    string NodeText = xmlNode.Name + " " + attr;
                    inTreeNode.Nodes.Add(new TreeNode(NodeText));
                    // Fetching the new node by index i works only if inTreeNode had no children
                    // before the loop; otherwise the subtree would be attached to the wrong node.
                    tNode = inTreeNode.Nodes[i];
                    XMLAddNode(xmlNode, tNode);
                }
            }
            else
            {
                // no children, so add the outer xml (trimming off whitespace)
                inTreeNode.Text = inXmlNode.OuterXml.Trim();
            }
        }

        /// <summary>
        /// Rebuilds the view from scratch: a root tree node named after the document element, the
        /// recursion through XMLAddNode, then every node expanded. A null view or document is
        /// ignored.
        /// </summary>
        public static void PopulateTreeViewFromXML(TreeView treeView1, XmlDocument xmldoc)
        {
            if (treeView1 == null) { return; }
            if (xmldoc == null) { return; }

            treeView1.Nodes.Clear();
            treeView1.Nodes.Add(new TreeNode(xmldoc.DocumentElement.Name));
            TreeNode tNode = new TreeNode();
            tNode = treeView1.Nodes[0];
            XMLAddNode(xmldoc.DocumentElement, tNode);
            treeView1.ExpandAll();
        }

        /// <summary>
        /// Limits a value between a minimum and a maximum value
        /// </summary>
        /// <param name="x">Value to limit</param>
        /// <param name="min">Minimum value</param>
        /// <param name="max">Maximum value</param>
        /// <returns>Limited value</returns>
        public static int Between(int x, int min, int max)
        {
            // Reversed bounds (min > max) turn clamping off and return x unchanged. Otherwise
            // Between(150, 0, 100) gives 100 and Between(-5, 0, 100) gives 0.
            if (min > max)
            {
                return x;
            }
            int erg = x;
            if (x < min)
            {
                erg = min;
            }
            if (x > max)
            {
                erg = max;
            }
            return erg;
        }

        /// <summary>
        /// Clamps to a MinMaxStruct's range with the same rules; a null minmax throws when its
        /// members are read.
        /// </summary>
        public static int Between(int x, MinMaxStruct minmax)
        {
            return Between(x, minmax.Minimum, minmax.Maximum);
        }

        public static int Between(int x, decimal min, decimal max)
        {
            // decimal.ToInt32 truncates toward zero, so a min of 0.9 becomes 0 and a max of 9.9
            // becomes 9. It throws OverflowException outside the int range. After the conversion
            // the clamp matches the int overload.
            int oMin = decimal.ToInt32(min);
            int oMax = decimal.ToInt32(max);

            if (oMin > oMax)
            {
                return x;
            }
            int erg = x;
            if (x < oMin)
            {
                erg = oMin;
            }
            if (x > oMax)
            {
                erg = oMax;
            }
            return erg;
        }

        public static int MathPotenz(int x, int a)
        {
            // Raises x to the power a in double and caps the result at int.MaxValue before the
            // cast. 2, 10 gives 1024 and 10, 10 gives 2147483647. A negative a gives a fraction
            // that truncates to 0, for example 2, -1 gives 0.
            return (int)System.Math.Min(Math.Pow(x, a), int.MaxValue);
        }

        /// <summary>
        /// Mutable minimum and maximum pair with no check that Minimum ≤ Maximum; Between returns
        /// the value unchanged when they are reversed.
        /// </summary>
        public class MinMaxStruct
        {
            private int _minimum;
            private int _maximum = 1;

            public MinMaxStruct(int _minimum, int _maximum)
            {
                this._minimum = _minimum;
                this._maximum = _maximum;
            }

            public int Minimum
            {
                get
                {
                    return this._minimum;
                }
                set
                {
                    this._minimum = value;
                }
            }

            public int Maximum
            {
                get
                {
                    return this._maximum;
                }
                set
                {
                    this._maximum = value;
                }
            }
        }

        /// <summary>
        /// Works on the object returned by line.Clone() and returns it. The steps are
        /// NormalizeAngle, NormalizeBounds, scaling to bounds.Width, then scaling to bounds.Height,
        /// with NormalizeBounds after each scale, and optionally CenterVertical on bounds.Height.
        /// Only the width and height of bounds are used, never its position. A null line returns
        /// null.
        /// </summary>
        public static Line FitLineToRect(Line line, Rectangle bounds, bool centerVertical)
        {
            if (line == null)
            {
                return null;
            }

            Line cpy = (Line)line.Clone();


            cpy.NormalizeAngle();

            cpy.NormalizeBounds();

            cpy.ScaleToWidth(bounds.Width, true);
            cpy.NormalizeBounds();

            cpy.ScaleToHeight(bounds.Height, true);
            cpy.NormalizeBounds();

            if (centerVertical)
            {
                cpy.CenterVertical(bounds.Height);
            }

            return cpy;
        }

        /// <summary>
        /// Builds a new line that previews line inside bounds, taking its look but not its
        /// geometry. A line with no children and at least two coordinates gets points by type;
        /// every other line takes the child branch. Every line produced, nested ones included, is a
        /// fresh Line with ignoreViewContext set.
        /// </summary>
        public static Line UpdatePointsForPreview(Line line, Rectangle bounds)
        {
            if (line == null)
            {
                return null;
            }

            Line pline = new Line();
            pline.ignoreViewContext = true;
            if ((line.HasChildLines == false) && (line.Coord.Count >= 2))
            {
                // bounds.Height >> 1 halves the height, so mid is the vertical center of bounds.
                int mid = bounds.Top + (bounds.Height >> 1);

                // Only Straight and Curve add points. Other types give a line with no coordinates
                // that still takes the decorations, style, color and width below.
                switch (line.Type.Type)
                {
                    case LnType.Straight:
                        pline.Coord.AddPoint(new Point(bounds.Left, mid));
                        pline.Coord.AddPoint(new Point(bounds.Right, mid));
                        pline.Type.Type = LnType.Straight;
                        break;
                    case LnType.Curve:
                        {
                            // Keeps the source point count. Both ends sit on mid at the left and
                            // right edges. The cnt - 1 inner points zigzag y_dist = Width / cnt
                            // apart, odd indices at the top and even ones two pixels above the
                            // bottom. Example: 4 points in (0,0,90,40) give cnt 3, y_dist 30 and
                            // the points (0,20), (30,0), (60,38), (90,20).
                            int cnt = line.Coord.Count - 1;
                            int y_dist = bounds.Width / cnt;
                            int start = 0;
                            pline.Coord.AddPoint(new Point(bounds.Left, mid));
                            start++;
                            for (int i = start; i < cnt; i++)
                            {
                                int y3 = (i % 2 == 1) ? bounds.Top : bounds.Bottom - 2;
                                pline.Coord.AddPoint(new Point(bounds.Left + (y_dist * i), y3));
                            }
                            pline.Coord.AddPoint(new Point(bounds.Right, mid));
                            pline.Type.Type = LnType.Curve;
                        }
                        break;
                }

                pline.StartDeco.Deco = line.StartDeco.Deco;
                pline.EndDeco.Deco = line.EndDeco.Deco;
                pline.Style = line.Style;
                pline.Color = line.Color;
                pline.Width = line.Width;

            }
            else
            {
                // Each child gets an equal slice of the width, truncated: 100 wide with 3 children
                // gives slices 33 wide at 0, 33 and 66. A child that is not a Line keeps its slice
                // but adds nothing. With a child count of zero, an empty line is returned. The
                // parent's style and decorations are not copied here.
                int count = line.Children.Count;
                if (count > 0)
                {
                    int width = bounds.Width / count;
                    for (int i = 0; i < count; i++)
                    {
                        Line lx = line.Children[i] as Line;
                        if (lx != null)
                        {
                            int newLeft = width * i + bounds.Left;
                            Rectangle child_bounds = new Rectangle(newLeft, bounds.Top, width, bounds.Height);
                            Line lNew = UpdatePointsForPreview(lx, child_bounds);
                            pline.AddChildLine(lNew);
                        }
                    }
                }
            }

            return pline;
        }

        /// <summary>
        /// Calculates the distance between two points.
        /// </summary>
        /// <param name="p1">Point 1</param>
        /// <param name="p2">Point 2</param>
        /// <returns>Distance between point 1 and point 2</returns>
        public static double DistanceBetweenPoints(Point p1, Point p2)
        {
            // The differences are squared in double, so large coordinates do not overflow the
            // squares; (0,0) to (3,4) gives 5.
            double x = p2.X - p1.X;
            double y = p2.Y - p1.Y;

            return Math.Sqrt((x * x) + (y * y));
        }

        public static int Rad2Grad(float rad)
        {
            // Truncates toward zero instead of rounding: 1 radian is about 57.3 degrees and
            // returns 57.
            return (int)(rad * 180.0f / Math.PI);
        }

        /// <summary>
        /// Calculates a radian value from a given degree (grad) value.
        /// </summary>
        /// <param name="grad">Degree</param>
        /// <returns>Radian value</returns>
        public static double Grad2Rad(int grad)
        {
            // 180 gives π; both overloads compute in double.
            return (grad * Math.PI) / 180.0;
        }

        public static double Grad2Rad(float grad)
        {
            return (grad * Math.PI) / 180.0;
        }

        /// <summary>
        /// Left and top come from the smaller coordinates, but the width is the straight-line
        /// distance, truncated, not the x extent, and the height is 2 × hoehe starting hoehe above
        /// the upper point. Example: (0,10) and (30,50) with hoehe 5 give distance 50 and
        /// Rectangle(0, 5, 50, 10). For two points at the same y, the rectangle reaches hoehe above
        /// and below them.
        /// </summary>
        public static Rectangle GetMiddleRect(Point p1, Point p2, int hoehe)
        {
            double dist = DistanceBetweenPoints(p1, p2);
            return new Rectangle(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y) - hoehe, (int)dist, hoehe * 2);
        }

        public static Control GetFocusedControl()
        {
            Control focusedControl = null;

            if (Helpers.IsMono)
            {
                // Mono has no user32: go down from the active form through the child that contains
                // the focus until the control that has it.
                focusedControl = Form.ActiveForm;
                while (focusedControl != null && !focusedControl.Focused)
                {
                    Control next = null;
                    foreach (Control child in focusedControl.Controls)
                    {
                        if (child.ContainsFocus)
                        {
                            next = child;
                            break;
                        }
                    }
                    focusedControl = next;
                }
                return focusedControl;
            }

            // To get hold of the focused control:
            IntPtr focusedHandle = GetFocus();
            if (focusedHandle != IntPtr.Zero)
            {
                // Note that if the focused Control is not a .Net control, then this will return null.
                focusedControl = Control.FromHandle(focusedHandle);
            }

            return focusedControl;
        }

        public static bool RemoveFile(string filename)
        {
            bool success = false;
            // The read-only attribute is cleared first because File.Delete refuses read-only
            // files. Any exception is swallowed and reported as false, and so is a file that does
            // not exist.
            if (System.IO.File.Exists(filename))
            {
                try
                {
                    FileAttributes attrs = File.GetAttributes(filename);
                    attrs = attrs & ~FileAttributes.ReadOnly;
                    File.SetAttributes(filename, attrs);
                    File.Delete(filename);
                    success = true;
                }
                catch { }
            }

            return success;
        }

        /// <summary>
        /// Löscht rekursiv ein Verzeichnis mit allen Unterverzeichnissen
        /// </summary>
        /// <param name="directory">Zu löschendes Verzeichnis</param>
        /// <returns>Erfolg</returns>
        public static bool RemoveDirectory(string directory, bool recursiv)
        {
            bool success = false;
            // Walks the subdirectories depth-first before deleting directory itself with
            // Directory.Delete(directory, true), which also removes the remaining files.
            // Exceptions from GetDirectories or Delete, such as for a missing directory, are not
            // caught and reach the caller.
            foreach (string subdir in Directory.GetDirectories(directory))
            {
                Helpers.RemoveDirectory(subdir, recursiv);
            }

            Directory.Delete(directory, true);
            success = true;

            return success;
        }

        /// <summary>
        /// Places an enhanced metafile (*.emf) on the clipboard
        /// </summary>
        /// <param name="hWnd">Window handle</param>
        /// <param name="mf">Metafile to copy</param>
        /// <returns>Success</returns>
        public static bool PutEnhMetafileOnClipboard(IntPtr hWnd, Metafile mf)
        {
            bool success = false;

            IntPtr hEMF, hEMF2;

            // The handle from GetHenhmetafile is copied because the clipboard takes over the
            // handle passed to SetClipboardData. Success means SetClipboardData returned that
            // copied handle.
            hEMF = mf.GetHenhmetafile();
            if (!hEMF.Equals(new IntPtr(0)))
            {
                hEMF2 = CopyEnhMetaFile(hEMF, new IntPtr(0));
                if (!hEMF2.Equals(new IntPtr(0)))
                {
                    if (OpenClipboard(hWnd))
                    {
                        if (EmptyClipboard())
                        {
                            IntPtr hRes = SetClipboardData(14 /*CF_ENHMETAFILE*/, hEMF2);
                            success = hRes.Equals(hEMF2);
                        }
                        CloseClipboard();
                    }
                    if (!success)
                    {
                        DeleteEnhMetaFile(hEMF2);
                    }
                }
                // Frees the handle taken from mf whether or not the clipboard step worked.
                DeleteEnhMetaFile(hEMF);
            }

            return success;
        }

        /// <summary>
        /// Copies a StringDictionary, so it can be used in a foreach-loop (when needed)
        /// </summary>
        /// <param name="dict">StringDictionary to copy</param>
        /// <returns>Copy of StringDictionary</returns>
        public static StringDictionary CopyStringDictonary(StringDictionary dict)
        {
            StringDictionary newDict = new StringDictionary();
            // StringDictionary stores its keys in lower case, so the copy also has lower-case
            // keys.
            foreach (DictionaryEntry entry in dict)
            {
                if (entry.Key != null)
                {
                    newDict[entry.Key.ToString()] = (string)entry.Value;
                }
            }
            return newDict;
        }

        public static void RedrawWindow(Form form)
        {
            if (form == null) return;

            // On Mono the user32 call is replaced by Form.Refresh. Otherwise the window, all child
            // windows and the non-client frame are invalidated. Without RDW_UPDATENOW the repaint
            // waits for the next WM_PAINT instead of happening inside this call. A null form is
            // ignored.
            if (Helpers.IsMono)
            {
                form.Refresh();
                return;
            }

            RedrawWindow(form.Handle, IntPtr.Zero, IntPtr.Zero, RDW_INVALIDATE | RDW_ALLCHILDREN | RDW_FRAME);
        }

        /// <summary>
        /// Mono's Process.Start does not hand a document or an address to its program, so on Mono
        /// they go to xdg-open (Debian's xdg-utils), which starts the program the desktop has for
        /// them. xdg-open is not waited for: a local file or folder that does not exist is refused
        /// here with the Win32Exception Process.Start throws for it, and addresses (http:, mailto:
        /// and the like) go to xdg-open unchecked. The target is quoted for Mono's splitting of
        /// the argument line.
        /// </summary>
        public static void XdgOpen(string target)
        {
            Uri uri;
            if (!Uri.TryCreate(target, UriKind.Absolute, out uri) || uri.IsFile)
            {
                string path = uri == null ? target : uri.LocalPath;
                if (!File.Exists(path) && !Directory.Exists(path))
                    throw new System.ComponentModel.Win32Exception(2); // ERROR_FILE_NOT_FOUND
            }
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo("xdg-open", "\"" + target.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
            startInfo.UseShellExecute = false;
            System.Diagnostics.Process.Start(startInfo);
        }
    }
}
