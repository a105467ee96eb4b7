/*
 * Holds a named, ordered set of lines together with its active flag, sport and preview button
 * size, and converts it to and from a linelib XML element. Lines keep a back reference to the
 * library that holds them, set by AddLine, AddLineLib, Clone and the XML constructor. Clone
 * rebuilds a library through the copy constructor, which takes only the settings, and then adds a
 * clone of each line.
 */
using System;
using System.Collections;
using System.Xml;

using ObdaRa.Coach.Sports;

namespace ObdaRa.Coach.Line
{
    public class LineLib : ICloneable
    {
        #region Properties

        /// <summary>
        /// Bounds applied to both preview button dimensions by CorrectButtonSize.
        /// </summary>
        const int minButtonSize = 18;
        const int maxButtonSize = 128;

        private LineLibColl m_lineLibColl;
        public int ButtonWidth
        {
            get
            {
                return buttonWidth;
            }
            set
            {
                buttonWidth = CorrectButtonSize(value);
            }
        }
        public int ButtonHeight
        {
            get
            {
                return buttonHeight;
            }
            set
            {
                buttonHeight = CorrectButtonSize(value);
            }
        }

        private int CorrectButtonSize(int size)
        {
            // Clamps into 18..128: 5 becomes 18, 200 becomes 128, 48 stays 48.
            return size < minButtonSize ? minButtonSize : (size > maxButtonSize ? maxButtonSize : size);
        }

        #endregion

        #region Methods

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
            }
        }

        public void Clear()
        {
            m_lines.Clear();
        }

        public IList Lines
        {
            get
            {
                // Every constructor sets the list, so this branch is only a guard; callers can add
                // to the returned list directly, which skips AddLine and its owner link.
                if (m_lines == null)
                {
                    m_lines = new ArrayList();
                }
                return m_lines;
            }
        }

        public int Count
        {
            get
            {
                if (m_lines == null)
                {
                    return 0;
                }
                return m_lines.Count;
            }
        }


        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        public Sport Sport
        {
            get
            {
                return sport;
            }
            set
            {
                // Null is stored as Sport.Empty so the field is never null and IsEmpty checks stay
                // valid.
                sport = (value != null ? value : Sport.Empty);
            }
        }

        public LineLibColl LineLibColl
        {
            get
            {
                return m_lineLibColl;
            }
            set
            {
                m_lineLibColl = value;
            }
        }

        #endregion

        #region Contructors

        public LineLib()
        {
            m_lines = new ArrayList();
        }

        /// <summary>
        /// Copies only the settings; the new library starts with no lines, which Clone then fills.
        /// </summary>
        public LineLib(LineLib lineLib)
        {
            m_lines = new ArrayList();
            this.m_name = lineLib.m_name;
            this.isActive = lineLib.isActive;
            this.sport = lineLib.sport;
            this.buttonWidth = lineLib.buttonWidth;
            this.buttonHeight = lineLib.buttonHeight;
        }

        public LineLib(XmlNode xNode)
        {
            // Unknown attributes are ignored and missing ones keep the field defaults, such as the
            // 48x24 preview size. Width and height pass through the clamping setters, so
            // previewwidth="300" loads as 128.
            foreach (XmlAttribute xAttr in xNode.Attributes)
            {
                switch (xAttr.Name)
                {
                    case "name":
                        this.Name = xAttr.Value;
                        break;
                    case "active":
                        // Lowercased first because XmlConvert.ToBoolean accepts only lowercase
                        // true/false (or 1/0), so "True" would otherwise throw FormatException.
                        this.IsActive = XmlConvert.ToBoolean(xAttr.Value.ToLower());
                        break;
                    case "previewwidth":
                        this.ButtonWidth = XmlConvert.ToInt32(xAttr.Value);
                        break;
                    case "previewheight":
                        this.ButtonHeight = XmlConvert.ToInt32(xAttr.Value);
                        break;
                    case "sport":
                        this.sport = new Sport(xAttr.Value);
                        break;
                }
            }

            m_lines = new ArrayList();

            // Every child node becomes a Line, whatever its element name, and is linked back to
            // this library.
            foreach (XmlNode xNodeChild in xNode.ChildNodes)
            {
                Line aLine = new Line(xNodeChild);
                aLine.LineLib = this;

                m_lines.Add(aLine);
            }
        }

        #endregion

        #region Definitions

        private string m_name = string.Empty;
        private Sport sport = Sport.Empty;

        private int buttonWidth = 48;
        private int buttonHeight = 24;
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            LineLib lLib = new LineLib(this);

            foreach (Line line in m_lines)
            {
                lLib.AddLine((Line)line.Clone());
            }

            return lLib;
        }

        #endregion

        #region Methods
        public void AddLine(Line line)
        {
            line.LineLib = this;
            m_lines.Add(line);
        }

        /// <summary>
        /// The lines are shared, not copied: they stay in lLib's list too but now point to this
        /// library as owner. A null argument does nothing.
        /// </summary>
        public void AddLineLib(LineLib lLib)
        {
            if (lLib != null)
            {
                foreach (Line line in lLib.Lines)
                {
                    line.LineLib = this;
                    m_lines.Add(line);
                }
            }
        }

        public bool Contains(Line line)
        {
            if (m_lines == null)
            {
                return false;
            }
            return m_lines.Contains(line);
        }

        /// <summary>
        /// Matches by Name with case-sensitive ordinal string equality, not by reference as
        /// Contains does.
        /// </summary>
        public bool ContainsName(Line line)
        {
            if (m_lines == null)
            {
                return false;
            }
            if (line == null)
            {
                return false;
            }
            foreach (Line l in m_lines)
            {
                if (l != null)
                {
                    if (l.Name.Equals(line.Name))
                        return true;
                }
            }
            return false;
        }

        public void Remove(Line line)
        {
            if (m_lines == null)
            {
                return;
            }
            m_lines.Remove(line);
        }

        public XmlNode GetXMLNode(XmlDocument xmlDoc)
        {
            XmlElement xLib = xmlDoc.CreateElement("linelib");

            xLib.SetAttribute("name", m_name);
            xLib.SetAttribute("active", XmlConvert.ToString(IsActive));
            xLib.SetAttribute("previewwidth", XmlConvert.ToString(this.ButtonWidth));
            xLib.SetAttribute("previewheight", XmlConvert.ToString(this.ButtonHeight));

            // An empty sport writes no attribute; reading such an element back leaves the sport as
            // Sport.Empty.
            if (!sport.IsEmpty)
            {
                xLib.SetAttribute("sport", sport.Code);
            }

            foreach (Line line in m_lines)
            {
                xLib.AppendChild(line.GetXMLNode(xmlDoc));
            }

            // Returns a deep copy of the built element; the copy belongs to xmlDoc but is not
            // attached anywhere, so the caller appends it where needed.
            return xLib.CloneNode(true);
        }

        public void SetLine(int index, Line line)
        {
            // Out-of-range indices are ignored; unlike AddLine, the stored line's owner reference
            // is not updated.
            if (0 <= index && index < m_lines.Count)
            {
                m_lines[index] = line;
            }
        }

        public Line this[int i]
        {
            get
            {
                // The getter does not check the range, so a bad index throws
                // ArgumentOutOfRangeException, while the setter ignores it.
                return m_lines[i] as Line;
            }
            set
            {
                if (i >= 0 && i < m_lines.Count)
                {
                    m_lines[i] = value;
                }
            }
        }

        public int IndexOf(Line line)
        {
            return m_lines.IndexOf(line);
        }

        public ArrayList GetLineNames()
        {
            ArrayList lNames = new ArrayList();

            foreach (Line line in this.Lines)
            {
                lNames.Add(line.Name);
            }

            return lNames;
        }

        public Hashtable GetLineNamesAsHash()
        {
            // Names become keys with null values; a duplicate name is kept once.
            Hashtable lineNames = new Hashtable();

            foreach (Line line in this.Lines)
            {
                string lName = line.Name;
                if (!lineNames.Contains(lName))
                {
                    lineNames.Add(lName, null);
                }
            }

            return lineNames;
        }

        #endregion

        #region Members variables

        private bool isActive;
        /// <summary>
        /// Holds Line objects; every constructor creates it, so it is not null after construction.
        /// </summary>
        private ArrayList m_lines;

        #endregion

    }
}
