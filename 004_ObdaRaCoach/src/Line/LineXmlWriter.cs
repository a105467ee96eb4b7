/*
 * Turns an in-memory list of Line objects into an XML file whose root is a coachline element.
 * Write builds an XmlDocument, asks GetLineXml for one line element per entry of Lines, and
 * streams the document to disk. GetLineXml recurses through child lines, so nesting in the file
 * mirrors the parent-child tree, and only leaf lines carry geometry. The list accessors edit the
 * same ArrayList that Write later walks.
 */
using System;
using System.Collections;
using System.Xml;

namespace ObdaRa.Coach.Line
{
	public class LineXmlWriter
	{
		private ArrayList m_lines;

		/// <summary>
		/// Keeps the caller's list by reference, so later changes to that list are seen by Write.
		/// </summary>
		public LineXmlWriter(ArrayList lines)
		{
			m_lines = lines;
		}

		public LineXmlWriter()
		{
			m_lines = new ArrayList();
		}

		public void Write(string strFile)
		{
			XmlTextWriter txtWriter = null;
			try
			{
				// A null encoding makes XmlTextWriter write UTF-8; any exception, such as one from
				// an unwritable path, is passed on to the caller after the writer is closed.
				txtWriter = new XmlTextWriter(strFile, null);
				XmlDocument xmlBaseDoc = new XmlDocument();
				XmlNode eleCoachLine = xmlBaseDoc.CreateElement("coachline");

				// Each entry is cast to Line, so an entry of another type throws and ends Write.
				foreach(Line l in Lines)
				{
					eleCoachLine.AppendChild(GetLineXml(l, xmlBaseDoc));
				}
				
				xmlBaseDoc.AppendChild(eleCoachLine);
				xmlBaseDoc.WriteTo(txtWriter);
			}
			finally
			{
				if(txtWriter != null)
				{
					txtWriter.Close();
				}
			}
		}

		/// <summary>
		/// Builds the element for one line and, recursively, for its children. Every line gets a
		/// properties element with one attribute per PropSpec, named after the enum member name of
		/// lnProps and holding value.ToString(). A three-level tree yields line elements nested
		/// three deep.
		/// </summary>
		public XmlNode GetLineXml(Line line, XmlDocument xmlBaseDoc)
		{	
			XmlNode eleLine = xmlBaseDoc.CreateElement("line");

			PropSpec[] prop = line.Props.PropValueList;
			XmlNode eleProps = xmlBaseDoc.CreateElement("properties");
			for(int i = 0; i < prop.Length; i++)
			{
				Type t = prop[i].lnProps.GetType();
				XmlAttribute attr = xmlBaseDoc.CreateAttribute(Enum.GetName(t, prop[i].lnProps));
				attr.Value = prop[i].value.ToString();
				eleProps.Attributes.Append(attr);
			}
			eleLine.AppendChild(eleProps);
	
			// Children are written before any leaf data, so a group line holds only properties and
			// nested line elements.
			for(int i = 0; i < line.CountChildLines(); i++)
			{
				Line childLine = line.GetChildLine(i);
				XmlNode eleChild = GetLineXml(childLine, xmlBaseDoc);
				eleLine.AppendChild(eleChild);
			}

			// Only leaf lines store type, style, both decorations and points, which is the shape
			// LineXmlReader reads back.
			if(line.CountChildLines() == 0)
			{
				XmlAttribute attrType = xmlBaseDoc.CreateAttribute("type");
				attrType.Value = line.Type.Type.ToString();
				eleLine.Attributes.Append(attrType);

				XmlAttribute attrStyle = xmlBaseDoc.CreateAttribute("style");
				attrStyle.Value = line.Style.Style.ToString();
				eleLine.Attributes.Append(attrStyle);
                
				XmlNode eleDeco1 = xmlBaseDoc.CreateElement("deco");

				XmlAttribute attrPos = xmlBaseDoc.CreateAttribute("position");
				XmlAttribute attrStyle1 = xmlBaseDoc.CreateAttribute("style");

				// Each deco element records its own position, so the reader can assign it to
				// StartDeco or EndDeco whatever the element order.
				attrPos.Value = line.StartDeco.DecoPos.ToString();
				attrStyle1.Value = line.StartDeco.Deco.ToString();

				eleDeco1.Attributes.Append(attrPos);
				eleDeco1.Attributes.Append(attrStyle1);			
				eleLine.AppendChild(eleDeco1);

				XmlNode eleDeco2 = xmlBaseDoc.CreateElement("deco");

				attrPos = xmlBaseDoc.CreateAttribute("position");
				attrStyle1 = xmlBaseDoc.CreateAttribute("style");

				attrPos.Value = line.EndDeco.DecoPos.ToString();
				attrStyle1.Value = line.EndDeco.Deco.ToString();
                
				eleDeco2.Attributes.Append(attrPos);
				eleDeco2.Attributes.Append(attrStyle1);			
				eleLine.AppendChild(eleDeco2);

				LineCoord coords = line.Coord;
				XmlNode eleCoords = xmlBaseDoc.CreateElement("coords");

				XmlNode elePoint;

				XmlAttribute attrX, attrY;

				// Points are written in PointArray order, one point element each, and the reader
				// appends them back in document order.
				foreach(System.Drawing.Point p in coords.PointArray)
				{
					elePoint = xmlBaseDoc.CreateElement("point");
					attrX = xmlBaseDoc.CreateAttribute("x");
					attrX.Value = p.X.ToString();
					attrY = xmlBaseDoc.CreateAttribute("y");
					attrY.Value = p.Y.ToString();
					elePoint.Attributes.Append(attrX);
					elePoint.Attributes.Append(attrY);
					eleCoords.AppendChild(elePoint);
				}

				eleLine.AppendChild(eleCoords);
			}
			return eleLine;
		}

		public ArrayList Lines
		{
			get { return m_lines; }
			set { m_lines = value; }
		}

		public Line GetLine(int i)
		{
			return (Line)Lines[i];
		}

		public void SetLine(int index, Line line)
		{
			if(index >= 0 && index < Lines.Count && line != null)
			{
				Lines[index] = line;
			}
		}

		public void AddLine(Line line)
		{
			Lines.Add(line);
		}

		public void RemoveLine(Line line)
		{
			Lines.Remove(line);
		}
	}
}
