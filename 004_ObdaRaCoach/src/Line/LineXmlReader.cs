/*
 * Loads lines saved in the coachline XML format back into Line objects. Read parses the file,
 * finds the first coachline element and turns each of its child nodes into a Line through
 * ReadXmlNode, which recurses into nested line elements. The result is kept in Lines, which is
 * replaced on every call and set to null after a failed read.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing;

namespace ObdaRa.Coach.Line
{
	public class LineXmlReader
	{
		private ArrayList m_lines;

		public LineXmlReader()
		{
		}

		public bool Read(string strFile)
		{
			try
			{
				XmlDocument xmlBaseDoc = new XmlDocument();
				xmlBaseDoc.Load(strFile);

				// If no coachline element exists this yields null, the loop throws, and the catch
				// turns that into a false result.
				XmlNode eleCoachLine = xmlBaseDoc.SelectSingleNode("//coachline");

				m_lines = new ArrayList();
				foreach(XmlNode childNode in eleCoachLine.ChildNodes)
				{
					Lines.Add(ReadXmlNode(childNode));
				}
				return true;
			}
			catch(Exception)
			{
				m_lines = null;
			}
			return false;
		}

		/// <summary>
		/// Attributes give type and style, parsed case-insensitively into their enums; child
		/// elements supply decorations, points and nested lines, in document order.
		/// </summary>
		private Line ReadXmlNode(XmlNode xNode)
		{
			Line newLine = new Line();
			foreach(XmlAttribute xAttr in xNode.Attributes)
			{
				switch(xAttr.Name)
				{
					case "type":
						Type typeLnType = typeof(LnType);
						string strTypeVal = xAttr.Value;
						newLine.Type = new LineType((LnType)Enum.Parse(typeLnType, strTypeVal, true));
						break;
					case "style":
						Type typeLnStyle = typeof(LnStyle);
						string strStyleVal = xAttr.Value;
						newLine.Style = new LineStyle((LnStyle)Enum.Parse(typeLnStyle, strStyleVal, true));
						break;
				}
			}

			foreach(XmlNode xChild in xNode.ChildNodes)
			{
				switch(xChild.Name)
				{
					case "properties":
						foreach(XmlAttribute xAttr in xChild.Attributes)
						{
							switch(xAttr.Name)
							{
								case "":
									break;
							}
						}
						break;
					case "deco":
						LineDeco deco = new LineDeco();
						foreach(XmlAttribute xAttr in xChild.Attributes)
						{
							switch(xAttr.Name)
							{
								case "position":
									// Position matching is case-sensitive against the enum names
									// the writer emits; any other value leaves DecoPos as LineDeco
									// set it.
									switch(xAttr.Value)
									{
										case "Start":
											deco.DecoPos = LnDecoPos.Start;
											break;
										case "End":
											deco.DecoPos = LnDecoPos.End;
											break;
									}
									break;
								case "style":
									Type type = typeof(LnDeco);
									deco.Deco = (LnDeco)Enum.Parse(type, xAttr.Value, true);
									break;
							}
						}

						// Any deco whose position is not Start becomes the end decoration; a
						// second deco for the same end replaces the first.
						if(deco.DecoPos == LnDecoPos.Start)
							newLine.StartDeco =  deco;
						else	
							newLine.EndDeco = deco;
						break;
					case "coords":
						foreach(XmlNode xNodeCoord in xChild.ChildNodes)
						{
							// A missing x or y attribute leaves that coordinate at 0; non-numeric
							// text makes int.Parse throw, which fails the whole Read.
							Point p = new Point(0,0);
							foreach(XmlAttribute xAttr in xNodeCoord.Attributes)
							{
								switch(xAttr.Name)
								{
									case "x":
										p.X = int.Parse(xAttr.Value);
										break;
									case "y":
										p.Y = int.Parse(xAttr.Value);
										break;
								}
							}
							newLine.Coord.AddPoint(p);
						}
						break;
					case "line":
						newLine.AddChildLine(ReadXmlNode(xChild));
						break;
				}
			}
			return newLine;
		}

		public ArrayList Lines
		{
			get { return m_lines; }
		}
    }
}
