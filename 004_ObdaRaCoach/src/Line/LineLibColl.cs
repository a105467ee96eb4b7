/*
 * Holds the line libraries loaded from one XML file and decides which of them the active sport
 * exposes. LoadLineLibsFromFile builds the collection from coachline/linelib elements, and
 * SaveToFile writes them back under the same root. The sport-dependent views and
 * ClearEditableLineLibs share one rule: a library counts when it has no sport or has the active
 * sport. Every library added gets a back-reference to this collection.
 */
using System;
using System.Collections;
using System.Xml;

// This set of classes is responsible for parsing and mainting the
// XML line libraries.

namespace ObdaRa.Coach.Line
{
	public class LineLibColl
	{
        private ArrayList m_lineLibs;

		public LineLibColl()
		{
            m_lineLibs = new ArrayList();
		}

        /// <summary>
        /// Only linelib elements directly under a coachline root are read, so an empty document
        /// yields an empty collection.
        /// </summary>
        private LineLibColl (XmlDocument xmlDoc)
        {
            m_lineLibs = new ArrayList ();

            foreach (XmlNode libNode in xmlDoc.SelectNodes ("/coachline/linelib"))
            {
                LineLib lib = new LineLib (libNode);
                m_lineLibs.Add (lib);
                lib.LineLibColl = this;
            }
        }

        public static LineLibColl LoadLineLibsFromFile (string fileName)
        {
            XmlDocument xmlDoc = new XmlDocument ();

            // A missing file is not an error: the empty document produces a collection with no
            // libraries.
            if (System.IO.File.Exists (fileName))
            {
                xmlDoc.Load (fileName);
            }

            return new LineLibColl (xmlDoc);
        }

        public void SaveToFile (string fileName)
        {
            XmlDocument xmlDoc = new XmlDocument ();

            xmlDoc.AppendChild (xmlDoc.CreateXmlDeclaration ("1.0", null, null));
            XmlElement rootNode = xmlDoc.CreateElement ("coachline");

            foreach (LineLib lib in m_lineLibs)
            {
		        rootNode.AppendChild(lib.GetXMLNode(xmlDoc));
	        }

            xmlDoc.AppendChild (rootNode);
            xmlDoc.Save (fileName);
        }

        private class LineLibSportFilter : ObdaRa.Shared.Tools.Collections.IEnumerationFilter
        {
            private ObdaRa.Coach.Sports.Sport sport;

            public LineLibSportFilter (ObdaRa.Coach.Sports.Sport sport)
            {
                this.sport = sport;
            }

            /// <summary>
            /// Libraries without a sport match every sport.
            /// </summary>
            public bool FilterEnumeratedItem (object item)
            {
                ObdaRa.Coach.Sports.Sport s = ((LineLib) item).Sport;
                return s.IsEmpty || s.Equals (sport);
            }
        }

        public System.Collections.IEnumerable EditableLineLibs
        {
            get
            {
                ObdaRa.Coach.Sports.Sport sport = ObdaRa.Coach.Sports.SportsManager.Instance.ActiveSport;

                // With no active sport every library is editable and the list is returned
                // unfiltered.
                if (!sport.IsEmpty)
                {
                    return new ObdaRa.Shared.Tools.Collections.FilteredEnumerable (m_lineLibs,
                                                    new LineLibSportFilter (sport));
                }
                else
                {
                    return m_lineLibs;
                }
            }
        }

        private class ActiveLineLibFilter : ObdaRa.Shared.Tools.Collections.IEnumerationFilter
        {
            public bool FilterEnumeratedItem (object item)
            {
                return ((LineLib) item).IsActive;
            }
        }

        public System.Collections.IEnumerable ActiveLineLibs
        {
            get
            {
                // Applies IsActive on top of the sport filter, so a library is listed only when
                // both tests pass.
                return new ObdaRa.Shared.Tools.Collections.FilteredEnumerable (EditableLineLibs, new ActiveLineLibFilter ());
            }
        }

        public void ClearEditableLineLibs ()
        {
            ObdaRa.Coach.Sports.Sport sport = ObdaRa.Coach.Sports.SportsManager.Instance.ActiveSport;

            if (sport.IsEmpty)
            {
                m_lineLibs.Clear ();
            }
            else
            {
                // Walks backwards so RemoveAt does not shift entries still to be visited; it
                // removes the libraries that pass the same test as LineLibSportFilter.
                for (int i = m_lineLibs.Count - 1; i >= 0; i--)
                {
                    ObdaRa.Coach.Sports.Sport s = ((LineLib) m_lineLibs[i]).Sport;

                    if (s.IsEmpty || s.Equals (sport))
                    {
                        m_lineLibs.RemoveAt (i);
                    }
                }
            }
        }

        public void AddLineLib (LineLib linelib)
        {
            m_lineLibs.Add (linelib);
            linelib.LineLibColl = this;
        }

        public bool HasLineLibs
        {
            get
            {
                return m_lineLibs.Count > 0;
            }
        }

        /// <summary>
        /// Marks each sport-bound library active exactly when its sport equals the given one, and
        /// reports whether any flag changed; libraries without a sport keep their state. Example: A
        /// (sport X, active), B (sport Y, inactive), C (no sport); configuring Y makes A inactive
        /// and B active, leaves C alone, and returns true.
        /// </summary>
        public bool ConfigureLineLibsForSport (ObdaRa.Coach.Sports.Sport sport)
        {
            // An empty sport changes nothing and returns false.
            if (sport.IsEmpty)
            {
                return false;
            }
            else
            {
                bool bChanged = false;

                foreach (LineLib ll in m_lineLibs)
                {
                    ObdaRa.Coach.Sports.Sport s = ll.Sport;
                    if (!s.IsEmpty)
                    {
                        bool bActive = sport.Equals (s);

                        if (bActive != ll.IsActive)
                        {
                            ll.IsActive = bActive;
                            bChanged = true;
                        }
                    }
                }

                return bChanged;
            }
        }
    }
}
