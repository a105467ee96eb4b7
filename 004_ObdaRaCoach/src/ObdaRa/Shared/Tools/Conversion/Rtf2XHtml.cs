/*
 * Turns an RTF string into an XmlDocument built from div, span, ul, li and a elements, rooted
 * either in html and body or in a div whose class is rtf. ParseRtf first replaces hex escapes with
 * characters and drops line breaks. It then walks the text token by token, keeping a stack of
 * format-token lists that mirrors the RTF groups. The font and colour tables fill hashFonts and
 * hashColors, which AddTextInFormat reads to build the CSS for each text run. Paragraph, alignment
 * and list keywords are turned into block elements by SingleRtfFormatToXml, which moves nodeBase,
 * the node that later text is appended under.
 */
namespace ObdaRa.Shared.Tools.Conversion
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Drawing;
	using System.Xml;
	using System.Security;
	using System.Text.RegularExpressions;

	/// <summary>
	/// This calls is used to convert a RTF document/line to a XHTML representation.
	/// </summary>
	public class Rtf2XHtml
	{
		#region private members ******************************
		/// <summary>
		/// This is the string that have to be parsed and is currently separated from
		/// other stuff (the real classes will become more intelligent later, but currently
		/// it is just a quick and dirty implementation for some test purposes).
		/// </summary>
		private string		strRtf;

		/// <summary>
		/// The XML document that represents the XHTML content.
		/// </summary>
		private XmlDocument	xmlDoc;

		/// <summary>
		/// This list is between the escape tokens within the RTF String and the numbers
		/// within the RTF String (indexes into a table).
		/// </summary>
		private Hashtable	hashColors;

		/// <summary>
		/// A simple list with the index to fonttable and their real name.
		/// </summary>
		private Hashtable	hashFonts;

		/// <summary>
		/// Converting Table from RTF- to CSS-Keywords, to avoid to much switch-case statements
		/// </summary>
		private Hashtable	hashConvTab;

		/// <summary>
		/// Flag that determines if the output should be a stand-alone document (means
		/// with html and body tags).
		/// </summary>
		private bool		standalone;

		/// <summary>
		/// The root node where to append new nodes.
		/// </summary>
		private XmlNode		nodeRoot;

		/// <summary>
		/// The base node pointer where to append new nodes.
		/// </summary>
		private XmlNode		nodeBase;

		/// <summary>
		/// The current state when handling nested content.
		/// </summary>
		private XHtmlState  curState;
		/// <summary>
		/// Format-stack depth at which the current list was opened; in list mode only a \pard seen
		/// at a smaller depth ends the list.
		/// </summary>
		private int         iCurStateLevel;

		#endregion


		#region public methods ******************************

		/// <summary>
		/// The empty constructor.
		/// </summary>
		public Rtf2XHtml()
		{
			CommonConstructor();
		}

		/// <summary>
		/// A constructor that takes the RTF string to parse.
		/// </summary>
		/// <param name="strRtf">The RTF string to parse.</param>
		public Rtf2XHtml(string strRtf)
		{
			// Tables are initialised first, then the text is stored and converted at once, so the
			// result is ready when the constructor returns.
			CommonConstructor();
			
			this.strRtf		= strRtf;

			Convert();
		}
		/// <summary>
		/// A constructor that takes the RTF string to parse and the flag that determines if
		/// a stand alone document has to be produced.
		/// </summary>
		/// <param name="strRtf">The RTF string to parse.</param>
		/// <param name="standalone">The flag that determines if the output should be a stand-alone document.</param>
		public Rtf2XHtml(string strRtf, bool standalone)
		{
			CommonConstructor();
			
			this.strRtf			= strRtf;
			// The flag must be set before Convert, because InitConv picks the html/body or div
			// wrapper only when it creates the document.
			this.standalone		= standalone;

			Convert();
		}

		/// <summary>
		/// Returns or sets if a stand alone document/fragment should be returned.
		/// Note: When changing it means that a fragment of the XHtml document won't be valid 
		///       and is empty.
		/// </summary>
		public bool Standalone
		{
			get { return standalone; }
			set 
			{ 
				// Discarding the document makes the next conversion build a new one with the
				// matching wrapper; until Rtf is set again, XHtmlString returns an empty string
				// and XHtmlNode returns null.
				if ( standalone != value )
				{
					standalone = value;
					xmlDoc = null; 
				}
			}
		}

		/// <summary>
		/// Sets the RTF string and converts it to XHtml.
		/// </summary>
		public string Rtf
		{
			set
			{
				// Each assignment reruns the whole conversion.
				strRtf			= value;

				Convert();
			}
		}

		/// <summary>
		/// Returns the resulted XHtml document as a simple string.
		/// </summary>
		public string XHtmlString
		{
			get
			{
				return GetXHtml();
			}
		}

		/// <summary>
		/// Returns the XHTML document as a XmlNode.
		/// </summary>
		public XmlNode XHtmlNode
		{
			get
			{
				if ( xmlDoc == null )
				{
					return null;
				}

				// A deep clone is returned, so edits made by the caller do not reach the internal
				// document.
				return xmlDoc.DocumentElement.CloneNode(true);
			}
		}

		/// <summary>
		/// The IsEmpty property returns true if the parsed RTF didn't contain
		/// any visible text.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// Also true before any conversion; nodeRoot is the body or wrapper div, so only
				// converted content counts.
				return ( (nodeRoot == null) || (!nodeRoot.HasChildNodes) ) ;
			}
		}

		/// <summary>
		/// This overwrites the default to return the XHTML representation.
		/// </summary>
		/// <returns>The XHTML representation.</returns>
		public override string ToString()
		{
			return GetXHtml();
		}
		#endregion

		#region private methods ******************************

		/// <summary>
		/// Initializes the members shared by all constructors.
		/// </summary>
		private void CommonConstructor()
		{
			hashColors		= new Hashtable();
			hashFonts		= new Hashtable();
			hashConvTab		= CreateConvTable();
			xmlDoc			= null;
			standalone		= false;
			nodeRoot		= null;
			nodeBase		= null;
			curState		= XHtmlState.None;
		}

		/// <summary>
		/// Creates the conversion table from RTF keywords to XHTML elements and CSS styles.
		/// </summary>
		/// <returns>The conversion table.</returns>
		private Hashtable CreateConvTable()
		{
			// Maps each RTF keyword to the element it becomes and, for span keywords, to the CSS
			// fragment added to the run's style; {0} is filled from the colour table, the font
			// table or a halved size, depending on the parameter type.
			Hashtable hashTab = new Hashtable();

			hashTab.Add("b",		new ConvertInfo("span", "font-weight:bold;"));
			hashTab.Add("i",		new ConvertInfo("span", "font-style:italic;"));
			hashTab.Add("ul",		new ConvertInfo("span", "text-decoration:underline;"));
			hashTab.Add("strike",	new ConvertInfo("span", "text-decoration:line-through;"));
			hashTab.Add("generator",	new ConvertInfo("comment"));
			hashTab.Add("f",		new ConvertInfo("span", "font-family:{0};", XHtmlState.None, ParameterType.IdxFontTab));
			hashTab.Add("cf",		new ConvertInfo("span", "color:{0};", XHtmlState.None, ParameterType.IdxColorTab));
			hashTab.Add("highlight",	new ConvertInfo("span", "background-color:{0};", XHtmlState.None, ParameterType.IdxColorTab));
			hashTab.Add("fs",		new ConvertInfo("span", "font-size:{0}pt;", XHtmlState.None, ParameterType.Set2Half));
			// par opens a new paragraph div. pard is a Closing entry whose element name div serves
			// as a root prefix to strip. ulnone is Closing with the root ul, so it strips both ul
			// and ulnone entries and ends underlining.
			hashTab.Add("par",		new ConvertInfo("div"));
			hashTab.Add("ulnone",	new ConvertInfo("ul", XHtmlState.Closing));
			hashTab.Add("pard",		new ConvertInfo("div", XHtmlState.Closing));
			hashTab.Add("ql",		new ConvertInfo("div"));
			hashTab.Add("qr",		new ConvertInfo("div", "text-align:right"));
			hashTab.Add("qc",		new ConvertInfo("div", "text-align:center"));
			hashTab.Add("qj",		new ConvertInfo("div", "text-align:justify"));

			// Alignment keywords reuse the last div element and are closed by pard.
			((ConvertInfo)hashTab["ql"]).TakeLastDivForStyle = true;
			((ConvertInfo)hashTab["qr"]).TakeLastDivForStyle = true;
			((ConvertInfo)hashTab["qc"]).TakeLastDivForStyle = true;
			((ConvertInfo)hashTab["qj"]).TakeLastDivForStyle = true;
			((ConvertInfo)hashTab["ql"]).PardClosingToken = true;
			((ConvertInfo)hashTab["qr"]).PardClosingToken = true;
			((ConvertInfo)hashTab["qc"]).PardClosingToken = true;
			((ConvertInfo)hashTab["qj"]).PardClosingToken = true;

			// pntext is the only List-state entry; it starts a ul and adds an li for each list
			// item.
			hashTab.Add("pntext",	new ConvertInfo("ul", string.Empty, XHtmlState.List, ParameterType.None));

			return hashTab;
		}

		private string GetXHtml()
		{
			// Check if document exists and return the value.
			if ( xmlDoc == null )
			{
				// Empty before any conversion and after Standalone has changed.
				return string.Empty;
			}
			return xmlDoc.OuterXml;
		}

		/// <summary>
		/// This is the main parsing function.
		/// </summary>
		private void Convert()
		{
			// First convert the RTF into XHTML
			ParseRtf();
		}

		/// <summary>
		/// This function converts the RTF string into a XML document.
		/// </summary>
		private void ParseRtf()
		{
			// Initiliaze a new document
			InitConv();

			// False means reading headers
			bool inFontTbl = false;

			// The current text format.
			bool addAsNewFormat = true;

			// find position of specified RTF header that defines a color/font.
			int iHeaderPos = 0;

			// The current font.
			int currentFont = 0;

			// The format stack
			Stack formatStack = new Stack();

			// The outermost format list starts with font index 0, so runs outside any group use
			// font-table entry 0 when that entry exists.
			ArrayList list = new ArrayList ();
			list.Add ("f 0");
			formatStack.Push (list);

			string strTokenNew;

			// Create a new working copy of the rtf string builder
			StringBuilder tempRTFString = new StringBuilder (strRtf);

			// special unicode symbol:  " = \"A8
			// Search for " --> \'A8
			int IndexOfEscape	= 0;
			// oldIndex holds the previous escape position; iUnicodeCounter counts the replacements
			// already made in the builder.
			int oldIndex		= 0;
			int iUnicodeCounter = 0;
			// The scan runs over the unchanged strRtf; searching from IndexOfEscape + 1 moves past
			// each escape already found.
			while ( (IndexOfEscape = strRtf.IndexOf("\\'", IndexOfEscape + 1)) >= 0 )
			{
				// skip \pntxta and \pntxta to avoid converting back to UNICODE
				// (since it was just recently introduced)

				if ( strRtf.IndexOf("\\pntext",oldIndex, IndexOfEscape - oldIndex) < 0  )
				{
					// Both hex digits must lie inside the string; int.Parse throws a
					// FormatException if they are not hex.
					if ( (IndexOfEscape + 3) < strRtf.Length )
					{

						string str2Char = strRtf.Substring(IndexOfEscape + 2,2);
						int iConvChar = int.Parse(str2Char,System.Globalization.NumberStyles.HexNumber);
						
						// Each replacement removes four characters and inserts one, so positions
						// in the builder trail those in strRtf by three for every earlier
						// replacement. Example: a second escape found at 40 in strRtf sits at 37
						// in the builder.
						tempRTFString.Remove (IndexOfEscape - iUnicodeCounter * 3, 4);
						tempRTFString.Insert(IndexOfEscape - iUnicodeCounter * 3, (char) iConvChar);
						
						// update escape counter by 3, since we convert from 6 characters
						// to 3 unicode characters (besides where the numbers are positioned in the string).
						iUnicodeCounter++;

					}
				}
				// Escapes that have a \pntext between them and the previous escape stay
				// unconverted; the main loop later reads them as ' tokens and drops them.
				oldIndex = IndexOfEscape;
			}

			// Replace '\r' characters.
			tempRTFString.Replace("\r",string.Empty);	// remove any '\r' character or just ignore with the escape token handling in the main loop?
			// Replace '\n' characters.
			tempRTFString.Replace('\n',' ');			// remove any '\n' character or just ignore with the escape token handling in the main loop?
			

			// Duplicate it into the original (since we don't want to distract the main loop.
			strRtf = tempRTFString.ToString();

			
			// Find new token
			strTokenNew = "";
			
			// The return value that states the current parsing position.
			int iParsePos = 0;

			// Store next escape token position.
			int iNextEscapeTokenPos = 0;

			// Buffer that holds escape tokens
			string[] escapeTokens = new string[3];
			// Text runs end at a backslash or a brace. A control word also ends at a space or a
			// semicolon, which is why endTokens has two more entries.
			escapeTokens[0] = @"\";
			escapeTokens[1] = "{";
			escapeTokens[2] = "}";

			string[] endTokens = new string[5];
			endTokens[0] = @"\";
			endTokens[1] = " ";
			endTokens[2] = "{";
			endTokens[3] = "}";
			endTokens[4] = ";";

			// Each pass handles the text before the next backslash or brace and then that token.
			// The loop stops when no such character remains, so text after the last one is not
			// emitted.
			while ( (iParsePos < strRtf.Length) && ((iNextEscapeTokenPos = FindInString(strRtf,escapeTokens,iParsePos)) >= 0) )
			{
				// Append the content that doesn't have format tokens in front
				string strTxt = strRtf.Substring(iParsePos,iNextEscapeTokenPos - iParsePos);

				// Now ignore empty lines (and single white spaces too).
				if ( (strTxt.Length > 0) && (strTxt != " ") )
				{
					// Only add text if not in color of font tables
					if (inFontTbl == false)
					{
						// Append the text element, if not only whitespace, to the document.
						AddTextInFormat( xmlDoc.CreateTextNode(strTxt), (ArrayList)formatStack.Peek(), addAsNewFormat );
						// Once text is placed, later runs descend into the trailing div chain
						// instead of creating block elements, until \pard or a converted keyword
						// sets the flag again.
						addAsNewFormat = false;
					}
					else
					{
					// We're in font def. Save just the font-alias and advance to the next token
						string	strFont = strTxt.Replace(";",string.Empty).Trim();
						// Font-table text such as Arial; is stored trimmed and without the
						// semicolon under the index of the last \f seen, replacing any earlier
						// name for that index.
						if (hashFonts[currentFont] != null)
						{
							hashFonts.Remove (currentFont);
						}
						hashFonts.Add(currentFont,strFont);
					}
				}

				// Advance parsing position to text position.
				iParsePos = iNextEscapeTokenPos;

				// Reset currently parsed token.
				strTokenNew = string.Empty;

				if ( strRtf[iNextEscapeTokenPos] == '{' )
				{
					// Found open group, start pushing format elements on the stack

					ArrayList l = new ArrayList ((ArrayList)formatStack.Peek ());
					// Entering a group copies the enclosing group's formats, so changes made
					// inside it disappear when the matching brace pops the copy.
					formatStack.Push (l);
				}
				else if ( strRtf[iNextEscapeTokenPos] == '}' )
				{
					// Close element, pop from the stack
					formatStack.Pop ();

					if ( formatStack.Count < 1 )
					{
						// An unmatched closing brace would empty the stack; an empty list is
						// pushed so that Peek keeps working, though the initial font entry is
						// lost.
						formatStack.Push (new ArrayList());
					}

					// The font table ends when a closing brace brings the depth below the depth
					// recorded at \fonttbl.
					if ( (inFontTbl == true) && ( formatStack.Count < iHeaderPos) )
					{
						// Done parsing of header section
						inFontTbl = false;
					}
				}
				// Found escape character, try to interpret rtf element.
				else if ( strRtf[iNextEscapeTokenPos] == '\\' )
				{
					// Extract RTF specific token.
					iNextEscapeTokenPos = ExtractTokenFromRtf(ref strTokenNew, iParsePos + 1, endTokens);

					// Interpret escape token while ignoring special characters (this is not by plan,
					// we should maybe log these characters (hexadecimal) somewhere, with their index
					// within the plain text.
					if ( GetRtfKeyword(strTokenNew) == "'" )
					{
						// Ignore any special characters
					}
					// While parsing the font table only the font index is of interest.
					else if ( inFontTbl == true )
					{
						if (GetRtfKeyword(strTokenNew) == "f")
						{
							// Inside the font table only \fN matters; its number becomes the key
							// for the name read as the next text run.
							currentFont = GetRtfValue(strTokenNew);
						}
					}
					else if ( GetRtfKeyword(strTokenNew) == "fonttbl" )
					{
						// RTF headers are about to follow
						inFontTbl = true;
						// The recorded depth is that of the group holding \fonttbl, so closing
						// that group ends table mode. Because \fonttbl is caught here, the
						// header-table branch below only ever receives \colortbl.
						iHeaderPos = formatStack.Count;
					}
					else if ( IsHeaderTableBegin(strTokenNew) )
					{
						// Perform header table and skip it.
						iNextEscapeTokenPos = PerformHeaderTable(strTokenNew, iNextEscapeTokenPos);
					}
					else if ( ! SingleRtfFormatToXml(strTokenNew, formatStack.Count, (ArrayList)formatStack.Peek()) )
					{
						// RTF token not converted into an element, keep it as format.
						ArrayList curList = (ArrayList) formatStack.Peek ();

						// First look if we have already the element in it, then
						// simply remove it, instead of adding a new tag.
						RemoveKeywordFromList(curList, GetRtfKeyword(strTokenNew));

						// For pard this yields the roots div, ql, qr, qc and qj, and for ulnone it
						// yields ul. Every list entry starting with one of these roots is removed;
						// for example, the root ul removes both ul and ulnone.
						ArrayList arCloseGroups = null;
						bool bGroupClosedToken = IsGroupClosingToken( strTokenNew , out arCloseGroups, false);
						for (int i=0; i<arCloseGroups.Count; i++)
						{
							RemoveKeywordWithRootFromList(curList, ((string)arCloseGroups[i]));
						}
						
						// Closing forms such as b 0 are not stored. The earlier removal has
						// already dropped b, so \b0 after \b leaves neither entry and the next run
						// is not bold.
						if ( (!bGroupClosedToken) && ( ! IsClosingToken(strTokenNew) ) )
						{
							curList.Add( strTokenNew );
						}
						else
						{
							// This is just a simple closing token
							// ==> next time if text is found, we need a new node/element.
							if (strTokenNew == "pard")
							{
								// After \pard the next text run builds new block elements instead
								// of reusing the trailing ones.
								addAsNewFormat = true;
							}
						}
						
					}
					else
					{
						// RTF token converted into an element, close the groups it ends.
						ArrayList arCloseGroups = null;
						ArrayList curList = (ArrayList) formatStack.Peek ();
						// ignoreSelf keeps the keyword's own root out of the list, so only a \pard
						// that ended a list strips the alignment entries here.
						IsGroupClosingToken(strTokenNew, out arCloseGroups, true);
						for (int i=0; i<arCloseGroups.Count; i++)
						{
							RemoveKeywordWithRootFromList(curList, ((string)arCloseGroups[i]));
						}
						// The keyword changed the block structure, so the next run must build new
						// elements.
						addAsNewFormat = true;
					}
					// ExtractTokenFromRtf returns the first position after the token, and the step
					// below adds one for the single-character brace cases, so this decrement
					// cancels it. Example: for \fs24 Hi the token ends at H, and iParsePos lands
					// on H.
					iNextEscapeTokenPos--;
				}

				// Continue behind the handled token.
				iParsePos = iNextEscapeTokenPos + 1;
			}

			// A trailing paragraph div left empty is removed before Normalize adjusts the first
			// child of the root.
			RemoveLastDiv(false);
			Normalize();
		}

		private void InitConv()
		{
			// Each conversion starts a new document and list state, so a repeated conversion
			// replaces the earlier output.
			xmlDoc		= null;
			curState	= XHtmlState.None;
			if ( xmlDoc == null )
			{
				// Create new xml document
				xmlDoc = new XmlDocument();

				// Determine if initial document should be created.
				if ( standalone )
				{
					// Create new HTML document (with html and body).
					XmlNode nodeHtml = xmlDoc.AppendChild( xmlDoc.CreateElement("html") );
					nodeRoot = nodeHtml.AppendChild( xmlDoc.CreateElement("body") );
				}
				else
				{
					// Fragment mode wraps the output in a div whose class attribute is rtf.
					XmlElement	nodeDiv		= xmlDoc.CreateElement("div");
					xmlDoc.AppendChild(nodeDiv);
					nodeDiv.SetAttribute("class","rtf");
					nodeRoot = nodeDiv;
				}
			}

			// Reset working node to document root.
			nodeBase = nodeRoot;

			// The tables are cleared because colour and font indexes are only valid for the RTF
			// that defines them.
			hashColors.Clear();
			hashFonts.Clear();
		}

		/// <summary>
		/// Drops nodeBase when it is a div below the root and has no text, or whenever bAlways is
		/// set, and moves nodeBase up to the parent. A div holding only a br has empty InnerText
		/// and counts as empty.
		/// </summary>
		private void RemoveLastDiv (bool bAlways)
		{
			if (nodeBase != nodeRoot && nodeBase.Name == "div")
			{
				if ((nodeBase.InnerText.Length == 0) || bAlways)
				{
					XmlNode nodeP = nodeBase.ParentNode;

					if (nodeP != null)
					{
						nodeP.RemoveChild(nodeBase);
						nodeBase = nodeP;
					}
				}
			}
		}

		private void CompactSingleNode ()
		{
			if (nodeRoot.ChildNodes.Count != 1)
			{
				return;
			}

			XmlNode nodeChild = nodeRoot.FirstChild;
			if (nodeChild.Attributes.Count == 0 && nodeChild.Name == "div")
			{
				foreach (XmlNode node in nodeChild.ChildNodes)
				{
					nodeRoot.AppendChild(node);
				}
				nodeRoot.RemoveChild(nodeChild);
			}
		}
		
		private void Normalize ()
		{
			// Sort out either paragraphs crooked into other tags or mixed paragraph tags.
			if (nodeRoot.ChildNodes.Count == 0)
			{
				return;
			}

			// Only the first child of the root is examined; a leading paragraph div without
			// attributes gets an extra div containing a br inserted before it.
			if (nodeRoot.FirstChild.Name == "div")
			{
				if (nodeRoot.FirstChild.Attributes.Count == 0)
				{
					XmlElement element = xmlDoc.CreateElement("div");
					element.AppendChild(xmlDoc.CreateElement("br"));
					nodeRoot.InsertBefore(element, nodeRoot.FirstChild);
				}
			}
			else if (nodeRoot.FirstChild.Name == "span")
			{
				// When the root starts with a bare span, every direct span child of the root,
				// wherever it sits, is moved in order into one new div placed first.
				XmlElement	element		= xmlDoc.CreateElement("div");
				XmlNodeList	children	= nodeRoot.SelectNodes("span");
				ArrayList	spans		= new ArrayList();
				foreach (XmlNode node in children)
				{
					spans.Add(node);
				}
				
				foreach (XmlNode node in spans)
				{
					nodeRoot.RemoveChild(node);
					element.AppendChild(node);
				}

				nodeRoot.InsertBefore(element, nodeRoot.FirstChild);
			}
		}


		/// <summary>
		/// A simple RTF scanner that extracts the next token within the RTF-string
		/// starting at iParsePos.
		/// </summary>
		/// <param name="strToken">The resulted rtf format token.</param>
		/// <param name="iParsePos">The parsing start position.</param>
		/// <param name="strEndTokens">A list of tokens that end the rtf token (must contain the first elements).</param>
		/// <returns>The next parsing position within the string.</returns>
		private int ExtractTokenFromRtf(ref string strToken, int iParsePos, string[] strEndTokens)
		{
			// strToken is appended to, so the caller must clear it first. The result is either a
			// keyword alone or a keyword, a space and a number: \fs24 gives fs 24, and \par gives
			// par.
			bool bFoundDigit = false;

			// Special handling for \' tokens.
			// Will take the ' right away and skip the value and additonally
			// pushes this position infront, so the parsing will find this
			// position as the next one, because this will allow to easy evaluate it)
			// Unfortunatly this might not store all positions of characters, that weren't
			// converted correctly by RTF (maybe this should be logged somehow ....).
			if ( strRtf.Length > (iParsePos + 3) )
			{
				// For \'hh the token becomes an apostrophe, a space and the two hex digits, so its
				// keyword is the apostrophe alone; the returned position is just past the digits,
				// with no trailing space skipped.
				if ( strRtf[iParsePos] == '\'' )
				{
					strToken = strRtf.Substring(iParsePos, 3);
					strToken = strToken.Insert(1," ");
					return iParsePos+3; 
				}
			}


			// Search if there's any number within the token
			int	iTokenEnd	= FindInString(strRtf, strEndTokens ,iParsePos);
			// Without a terminator the token runs to the end of the string.
			if ( iTokenEnd < 0 )
			{
				iTokenEnd = strRtf.Length;
			}

			// The keyword ends at the first digit before the terminator. A minus sign is not a
			// digit, so \li-360 yields the keyword li- and the value 360.
			for ( int i=iParsePos ; (bFoundDigit == false) && (i<iTokenEnd) ; i++ )
			{
				if ( Char.IsDigit(strRtf, i) )
				{
					bFoundDigit = true;
					iTokenEnd = i;
				}
			}
			
			// Split first token
			strToken += strRtf.Substring(iParsePos,iTokenEnd - iParsePos);

			// Try to extract number value.
			if ( bFoundDigit )
			{
				iParsePos = iTokenEnd;
				// The number covers all the digits that follow, regardless of the terminator found
				// earlier.
				for ( ; iTokenEnd < strRtf.Length ; iTokenEnd ++ )
				{
					if ( Char.IsDigit(strRtf,iTokenEnd) == false )
					{
						break;
					}
				}
				strToken = strToken + " ";
				strToken += strRtf.Substring(iParsePos, iTokenEnd - iParsePos);			// extract value
			}

			// Remove any underlying ' ' and '\n' characters directly behind the
			// token.
			if ( iTokenEnd < strRtf.Length )
			{
				// One delimiting space after a control word belongs to the word and is skipped; a
				// semicolon or a brace is not consumed.
				if ( (strRtf[iTokenEnd] == ' ') || (strRtf[iTokenEnd] == '\n') )
				{
					iTokenEnd ++;
				}
			}
			return iTokenEnd;
		}

		/// <summary>
		/// Returns the base node where to append new nodes from the RTF string.
		/// </summary>
		/// <returns>The root XHTML node.</returns>
		private XmlNode GetBaseXHtmlNode()
		{
			return nodeRoot;
		}

		/// <summary>
		/// Returns the current base node.
		/// </summary>
		/// <returns>The current base node from XHTML.</returns>
		private XmlNode GetBaseNode()
		{
			return nodeBase;
		}

		/// <summary>
		/// THis function takes a piece of text and it's parsing history (stack), to
		/// simulate a XHtml tree structure out of the xml document.
		/// The algorithms works as follows: 
		/// 1. Start with the outer items and search for consecutive nodes that should
		///    be under the given parsing history
		/// 2. Create new nodes on demand, when the history has changed. The closing items
		///    are skipped
		/// 3. Insert the new node as the base node and remember it.
		/// 4. If additonal common runs are found, down the history will reuse the base
		///    nodes.
		/// </summary>
		/// <param name="xmlText">A xml element that contains the text as inner text</param>
		/// <param name="listFormat">The current format parsing history stack.</param>
		/// <param name="groupClosed">Flag that determines if a group, is closed. This is
		/// 						  used to add additional elements to represent the current
		/// 						  context (so, that there also exist elements in between,
		/// 						  not only at the end. If false, it will just reuse existing
		/// 						  elements from the string.</param>
		private void AddTextInFormat(XmlNode xmlText, ArrayList listFormat, bool groupClosed)
		{
			// Start with the base node
			XmlNode		currentNode		= GetBaseNode();

			// A possible span element, that contains certain styles
			string			strSpanCSS		= string.Empty;

			// remembers if node was created (or the node value changed).
			int				iNewNodeCount	= 0;

			// First eval the format list, to see which additonal format
			// to use
			for ( int i=0 ; i<listFormat.Count ; i++ )
			{
				string	strRTFFormat	= (string)listFormat[i];
				string	strKeyword		= GetRtfKeyword(strRTFFormat);
				// iValue is -1 for keywords without a number, such as b. fs 24 later becomes
				// font-size:12pt, and because the halving is integer division, fs 23 gives 11pt. A
				// span keyword with a number but no parameter type, such as b 1, adds nothing.
				int		iValue			= GetRtfValue(strRTFFormat);

				// Get conversion info.
				ConvertInfo convInfo = ((ConvertInfo)hashConvTab[strKeyword]);
				// Keywords without a conversion entry are removed from the list itself, which is
				// the top of the format stack, so later runs skip them; i steps back to stay on
				// the next entry.
				if ( convInfo == null )
				{
					// Just delete this, since it's some informarion that isn't
					// of interest for us and will cause a failure in the next
					// loop. (This is not performed on keywords that only tag
					// containing formats).
					listFormat.RemoveAt(i);
					i--;
					continue;
				}
				

				// Eval the keyword of the current format and it's parameters.
				if ( convInfo.strKeyword == "span" )
				{
					// A span element has no direct parameters, it's just a
					// substitution for other parameters (e.g. color, bold, ....)
					if ( iValue < 0 )
					{
						// Simply adding this to the possible span element
						// because it's just bold or italics ....
						strSpanCSS = strSpanCSS + convInfo.strCSSStyle;
					}
					else
					{
						// Colour indexes become hex CSS. Each field is padded with spaces to width
						// two and the spaces are turned into zeros, so (10, 255, 0) gives #0AFF00.
						// Indexes missing from the table, such as cf 0, add nothing.
						if ( convInfo.paramType == ParameterType.IdxColorTab )
						{
							object	colObj	= hashColors[ iValue ];
							if ( colObj != null )
							{
								Color		col		= (Color)colObj;
								string		strVal	= String.Format("#{0,2:X}{1,2:X}{2,2:X}",col.R,col.G,col.B).Replace(' ','0');
								strSpanCSS = strSpanCSS + string.Format(convInfo.strCSSStyle , strVal);
							}
						}
						else if ( convInfo.paramType == ParameterType.IdxFontTab )
						{
							// A font index missing from the font table adds no font-family.
							object	strFont	= (string)hashFonts[ iValue ];
							if ( strFont != null )
							{
								strSpanCSS = strSpanCSS + string.Format(convInfo.strCSSStyle , (string)strFont);
							}
						}
						else if ( convInfo.paramType == ParameterType.Set2Half )
						{
							// the RTF document measures in points, but these points are
							// half-points, e.g. RTF 18 is 9-Point Font.
							strSpanCSS = strSpanCSS + string.Format(convInfo.strCSSStyle , ( (int) ( ( iValue / 2) + 0.5 ) ).ToString() );
						}
					}
				}
				// Create a new tag if the parent group is closed.
				else if ( groupClosed )
				{
					// Create from found conversion info.
					XmlElement element = xmlDoc.CreateElement( convInfo.strKeyword );
					if ( convInfo.HasCSSStyle )
					{
						string		strValue;
						
						// A number in the token fills the {0} placeholder of the style; otherwise
						// the style is used as it is.
						if ( iValue >= 0 )
						{
							strValue = String.Format(convInfo.strCSSStyle, iValue);
						}
						else
						{
							strValue = convInfo.strCSSStyle;
						}
						element.SetAttribute("style",strValue);
					}

					// Append to current node and set new current node.
					currentNode = currentNode.AppendChild(element);
					// Counting the created elements lets a plain run skip the extra span below.
					iNewNodeCount++;
				}
				// Go into existing element if not just created ...
				else
				{
					XmlNode nodeLast;
					// Without a closed group, the text descends through the trailing chain of div
					// children, so it joins the latest paragraph.
					for (nodeLast=currentNode.LastChild;nodeLast!=null && nodeLast.Name=="div";nodeLast=nodeLast.LastChild)
					{
						currentNode = nodeLast;
					}
				}
			}

			// If we haven't created any tags or have an empty span element, create new
			// span element.
			if ( (iNewNodeCount == 0) || (strSpanCSS.Length > 0) )
			{
				// A span is added when nothing else was created or when span styles were
				// collected; a run whose formats only created block elements gets no span.
				string		strElementTag	= "span";
				XmlElement	element			= xmlDoc.CreateElement( strElementTag );

				if ( strSpanCSS.Length > 0 )
				{
					element.SetAttribute("style",strSpanCSS);
				}
				currentNode = currentNode.AppendChild( element );
			}

			// Finally append the Text element, which might be enclosed tags or not.
			if ( xmlText is XmlText )
			{
				// Assigning InnerXml replaces the node's content with the escaped text and the
				// parsed link elements; other nodes, such as br, are appended as they are.
				currentNode.InnerXml = ConvertUrlsToLinks(xmlText.InnerText);
			}
			else
			{
				currentNode.AppendChild( xmlText );
			}
			
		}

		/// <summary>
		/// The function converts a non text RTF format element to a XTML one.
		/// </summary>
		/// <param name="strToken">The rtf format token.</param>
		/// <param name="iStackLevel">The level of the keyword on the stack.</param>
		private bool SingleRtfFormatToXml(string strToken, int iStackLevel, ArrayList listFormat)
		{
			// Get the base node (where to append stuff)
			XmlNode currentNode = GetBaseNode();

			string strKeyword = GetRtfKeyword(strToken);
			int iValue = GetRtfValue(strToken);
			ConvertInfo	convInfo	= (ConvertInfo)hashConvTab[strKeyword];

			// First, check if conversion is available.
			if ( convInfo == null )
			{
				// It's not an appropiate RTF keyword, let the calling function
				// handle it.
				return false;
			}

			// Evaluate all known cases, start with a normal tag indicator and
			// we are in normal mode (not in list or table)
			if ( (curState == XHtmlState.None) && ( (convInfo.state == XHtmlState.Single) || ((convInfo.state != XHtmlState.Closing) && (convInfo.strKeyword == "div")) ) )
			{
				// Reached outside lists for par and the alignment keywords, since every div entry
				// except the Closing pard qualifies. It returns true for par, which is then not
				// stored, and false for alignment keywords, which are then also kept in the format
				// list.
				bool			bNewCreated = false;
				XmlElement		element	= null;
				
				// Append the element if any div element already exists and this
				// part has a special styling associated, then just change the
				// styling of the div element.
				if ( (convInfo.TakeLastDivForStyle) && (currentNode != nodeRoot) )
				{
					// An alignment keyword restyles the current paragraph div instead of opening
					// another one; at the root it gets a new div of its own.
					if ( (currentNode.Name == "div") )
					{
						element = (XmlElement)currentNode;
					}
				}
				// or create a new element.
				if ( element == null )
				{
					element = xmlDoc.CreateElement(convInfo.strKeyword);
					bNewCreated = true;
				}

				if ( convInfo.HasCSSStyle )
				{
					string		strValue;
						
					if ( iValue >= 0 )
					{
						strValue = String.Format(convInfo.strCSSStyle, iValue);
					}
					else
					{
						strValue = convInfo.strCSSStyle;
					}
					element.SetAttribute("style",strValue);
				}

				if ( bNewCreated == true )
				{				
					if ( convInfo.state != XHtmlState.Single )
					{
						// When a new paragraph starts while the current one is still empty, a br
						// is placed in it through AddTextInFormat, so the empty paragraph still
						// renders as a blank line.
						if ( (currentNode != nodeRoot) && (currentNode.InnerText.Length == 0) && (currentNode.Name == "div") )
						{
							// Make sure there's always some output by inserting linefeeds.
							XmlNode nodeBreak = xmlDoc.CreateElement("br");
							AddTextInFormat( nodeBreak , listFormat, true );
						}

						// Paragraph divs are always appended to the root, never nested, and become
						// nodeBase for the following text.
						nodeBase = GetBaseXHtmlNode().AppendChild(element);
					}
					else
					{
						GetBaseNode().AppendChild(element);
					}
				}

				// Some keywords also represents closing tokens, because they
				// will cause to close following nodes anyway, so these keywords
				// don't have to be removed.
				return ( ! convInfo.PardClosingToken );
			}
			// We are in list mode --> evaluate here!
			else if ( curState == XHtmlState.List )
			{
				// New list item (pntext in RTF).
				// No other handling of pntext required, it just arrives somewhere before the
				// list item text ....
				if ( strKeyword == "pntext" )
				{
					XmlElement nodeLi = xmlDoc.CreateElement("li");
					// Each further \pntext adds an li to the list holding the current item and
					// makes it nodeBase.
					nodeBase = GetBaseNode().ParentNode.AppendChild(nodeLi);
					return true;
				}
				// End of list in pard and try to handle it later, parpard will
				// cause a paragraph break after the list, not processed yet.
				else if ( strKeyword == "pard")
				{
					// Only a \pard in a group shallower than the one that opened the list ends it;
					// other \pard tokens fall through, return false, and are handled as ordinary
					// closing tokens.
					if (iStackLevel < iCurStateLevel)
					{
						RemoveLastDiv(true);
						// Reset current state and append UnorderedList after the root.
						curState = XHtmlState.None;
						// An empty current item is removed; nodeBase then climbs from the item
						// past the list to the list's parent.
						XmlNode removeNode = null;
						if (nodeBase.InnerText.Length == 0)
						{
							removeNode = nodeBase;
						}
						nodeBase = nodeBase.ParentNode;
						if (removeNode != null)
						{
							nodeBase.RemoveChild(removeNode);
						}
						nodeBase = nodeBase.ParentNode;
						return true;
					}
				}
				// A paragraph is just a line break within a list node without a closing token.
				else if (strKeyword == "par")
				{
					// Inside a list, par is consumed without creating a paragraph.
					return true;
				}
				else if ( ( (convInfo.state == XHtmlState.Single) || ((convInfo.state != XHtmlState.Closing) && (convInfo.strKeyword == "div")) ) && (convInfo.TakeLastDivForStyle) )
				{
					// Inside a list, alignment is set as the style of the current li; the false
					// return also keeps it in the format list.
					if ( (currentNode != null) && (convInfo.HasCSSStyle) )
					{
						string		strValue;

						if ( iValue >= 0 )
						{
							strValue = String.Format(convInfo.strCSSStyle, iValue);
						}
						else
						{
							strValue = convInfo.strCSSStyle;
						}

						((XmlElement)currentNode).SetAttribute("style",strValue);
					}

					// Some keywords also represents closing tokens, because they
					// will cause to close following nodes anyway, so these keywords
					// don't have to be removed.
					return ( ! convInfo.PardClosingToken );
				}
			}
			// No mode active and it's a new list --> create a new <ul> or
			// <ol> element or append to an existing one ....
			else if (convInfo.state == XHtmlState.List)
			{
				curState = XHtmlState.List;
				// Recording the stack depth here supplies the \pard test in list mode.
				iCurStateLevel = iStackLevel;
				XmlNode		nodeUl		= null;
				XmlNode		parentNode	= GetBaseNode();
				XmlNode     nodeLast    = (parentNode != null) ? parentNode.LastChild : null;
				// Consecutive lists merge: if the last child of nodeBase is already a ul, the new
				// item goes into it.
				if ( (nodeLast != null) && (nodeLast.Name.ToLower() == (convInfo.strKeyword)) )
				{
					nodeUl = nodeLast;
				}
				else
				{
					XmlElement	element	= xmlDoc.CreateElement( convInfo.strKeyword);
					if ( convInfo.HasCSSStyle )
					{
						string		strValue;

						if ( iValue >= 0 )
						{
							strValue = String.Format(convInfo.strCSSStyle, iValue);
						}
						else
						{
							strValue = convInfo.strCSSStyle;
						}
						element.SetAttribute("style",strValue);
					}
					nodeUl		= parentNode.AppendChild(element);
				}

				XmlElement	nodeLi		= xmlDoc.CreateElement("li");
				// The new li becomes nodeBase, so the item's text lands inside it.
				nodeBase = nodeUl.AppendChild(nodeLi);
				curState = XHtmlState.List;
				return true;
			}

			// Closing keywords, and list-mode keywords not handled above, return false, so
			// ParseRtf keeps them in the format list or removes entries for them.
			return false;
		}


		/// <summary>
		/// Get's a proper rtf keyword without a value.
		/// </summary>
		/// <param name="strToken">The rtf token.</param>
		/// <returns>The keyword of the token.</returns>
		private string GetRtfKeyword(string strToken)
		{
			// Returns everything before the first space: fs 24 gives fs, and par stays par.
			int		iPos	= strToken.IndexOf(' ');
			if ( iPos < 0 )
			{
				return strToken;
			}
			return strToken.Substring(0,iPos);
		}
		
		private int GetRtfValue (string strToken)
		{
			int		iPos	= strToken.IndexOf(' ');
			// Returns -1 when the token has no space or ends with one; otherwise the text after
			// the space is parsed, and Convert.ToInt32 throws if it is not a decimal number.
			if ( (iPos < 0) || ( iPos >= (strToken.Length - 1)) )
			{
				return -1;
			}

			// Skip separation token
			iPos ++;
			return System.Convert.ToInt32(strToken.Substring(iPos, strToken.Length - iPos));
		}
		

		/// <summary>
		/// A simple function that checks if a rtf token is a closing token or not.
		/// </summary>
		/// <param name="strToken">The token to check.</param>
		/// <returns>True/false.</returns>
		private bool IsClosingToken(string strToken)
		{
			ConvertInfo		ci = ((ConvertInfo)hashConvTab[GetRtfKeyword(strToken)]);
			// A zero value ends a toggle such as b 0 or i 0, while cf 0 and f 0 are table indexes
			// and remain formats.
			if ( (GetRtfValue(strToken) == 0) && (ci != null) && ( (ci.paramType != ParameterType.IdxColorTab) && (ci.paramType != ParameterType.IdxFontTab) ) )
			{
				return true;
			}
			return false;
		}
		
		private bool IsGroupClosingToken(string strToken, out ArrayList arRoot, bool ignoreSelf)
		{
			bool		bFound	= false;
			arRoot = new ArrayList();
			ConvertInfo ci		= ((ConvertInfo)hashConvTab[GetRtfKeyword(strToken)]);
			// Returns true only when the keyword's own entry is Closing, as for pard and ulnone,
			// and ignoreSelf is false; arRoot collects the element-name prefixes to strip.
			if ( (ci != null) && ( ( ci.state == XHtmlState.Closing ) && !ignoreSelf)  )
			{
				arRoot.Add(ci.strKeyword);
				bFound = true;
			}
			// The whole token is compared, so only a bare pard adds the keys marked
			// PardClosingToken, which are the four alignment keywords, in hashtable order.
			if ( strToken.ToUpper() == "PARD" )
			{
				IDictionaryEnumerator it = hashConvTab.GetEnumerator();
				while (it.MoveNext())
				{
					ci = (ConvertInfo)it.Value;
					if ( ci.PardClosingToken )
					{
						arRoot.Add(it.Key.ToString());
					}
				}
			}
			return bFound;
		}

		private string GetClosedToken (string strToken)
		{
			if ( ! IsClosingToken(strToken) )
			{
				return string.Empty;
			}

			return strToken.Substring(0 , strToken.Length - 1);
		}


		/// <summary>
		/// A function that determines if a RTF token is a table begin tag or not.
		/// </summary>
		/// <param name="strToken">The token to check.</param>
		/// <returns>True/false.</returns>
		private bool IsHeaderTableBegin (string strToken)
		{
			string	strKey	= GetRtfKeyword(strToken);
			return ( (strKey == "fonttbl") || (strKey == "colortbl") );
		}

		/// <summary>
		/// This function evaluates the given header table
		/// </summary>
		/// <param name="strToken">The header token to evaluate</param>
		/// <param name="iParsePos">The parsing position within the rtf string to be able to continue parsing.</param>
		/// <returns>The new parsing position</returns>
		private int PerformHeaderTable(string strToken, int iParsePos)
		{
			string strKey = GetRtfKeyword(strToken);

			// First find ending position of this table header.
			string[] strEnds = new string[4];
			strEnds[0] = "}";
			strEnds[1] = @"\fonttbl";
			strEnds[2] = @"\colortbl";
			strEnds[3] = @"\deflang";

			// The table ends at the nearest closing brace, next table or \deflang. That position
			// is returned, so the main loop next reads the brace and pops the group.
			int iHeaderEnd = FindInString(strRtf,strEnds,iParsePos);

			if (strKey == "colortbl")
			{
				char[] charsColor = new char[1];
				charsColor[0] = ';';

				// Check if end tag has been found to avoid parsing
				// the whole doc in this function
				string[] tableEntries = strRtf.Substring(iParsePos, iHeaderEnd - iParsePos).Split(charsColor);

				// Colour indexes start at 1, and only entries with a red, green or blue part
				// count, so the usual empty first entry leaves index 0 unset. Example:
				// ;\red255\green0\blue0; stores index 1 as (255, 0, 0).
				int iIndexCount = 1;
				for (int i=0;i<tableEntries.Length;i++)
				{
					if (tableEntries[i].Length > 0 )
					{
						bool bFound = false;
						int iRed = 0;
						int iGreen = 0;
						int iBlue = 0;

						// Component names are matched case-insensitively. A name without digits
						// gives -1, which Color.FromArgb rejects with an ArgumentException.
						int iPos = tableEntries[i].ToLower().IndexOf(@"\red");
						if (iPos >= 0)
						{
							bFound = true;
							iPos += 4;
							iRed = GetNextNumberFromString(tableEntries[i], iPos);
						}

						iPos = tableEntries[i].ToLower().IndexOf(@"\green");
						if (iPos >= 0)
						{
							bFound = true;
							iPos += 6;
							iGreen = GetNextNumberFromString(tableEntries[i], iPos);
						}

						iPos = tableEntries[i].ToLower().IndexOf(@"\blue");
						if (iPos >= 0)
						{
							bFound = true;
							iPos += 5;
							iBlue = GetNextNumberFromString(tableEntries[i], iPos);
						}

						if (bFound)
						{
							hashColors.Add(iIndexCount,Color.FromArgb(iRed,iGreen,iBlue));
							iIndexCount++;
						}
					}
				}
			}
			
			return iHeaderEnd;
		}

		private int GetNextNumberFromString(string strText, int iStartPos)
		{
			// Skip non-digit characters
			while ( (iStartPos < strText.Length) && (!Char.IsDigit(strText[iStartPos])) )
			{
				iStartPos++;
			}

			int iLength = 0;
			while ( ((iStartPos + iLength) < strText.Length) && (Char.IsDigit(strText[iStartPos + iLength])) )
			{
				iLength ++;
			}

			// -1 signals that no digit was found; for abc12x starting at 0 the result is 12.
			if ( iLength > 0 )
			{
				return System.Convert.ToInt32(strText.Substring (iStartPos , iLength));
			}

			return -1;
		}


		/// <summary>
		/// This function searches for the first occurence of any of the strings
		/// within the given string array strElems.
		/// </summary>
		/// <param name="strText">The string to search for the positions.</param>
		/// <param name="strElems">An array of possibly searched strings.</param>
		/// <param name="iStartPos">The starting position for the search algorithm.</param>
		/// <returns>It returns the next found string position. If none was found it returns -1.</returns>
		private int FindInString(string strText, string[] strElems, int iStartPos)
		{
			// Declare minimum position marker.
			int iMinPos = -1;

			// Try to find all possible terminator symbols.
			for ( int i=0 ; i<strElems.Length ; i++ )
			{
				// Search of occurance of a terminator symbol
				int iPos = strText.IndexOf(strElems[i],iStartPos);
				// Each candidate is searched separately and the smallest hit wins; -1 remains only
				// when none occurs.
				if ( iPos >= 0 )
				{
					// Found remember the minimum (first occurance).
					if ( (iPos < iMinPos) || (iMinPos < 0) )
					{
						iMinPos = iPos;
					}
				}
			}

			return iMinPos;
		}
		

		/// <summary>
		/// This function removes all keywords that fit the given string exactly
		/// from the passed string list.
		/// </summary>
		/// <param name="listStrings">The string list.</param>
		/// <param name="strKeyword">The keyword to remove. Won't be passed as copy, so the list
		/// will be altered by the function</param>
		/// <returns>True if ALL occurances of the keyword where removed from the list, false no
		/// keyword was found (thus no element was removed from the list).</returns>
		private bool RemoveKeywordFromList (ArrayList listStrings , string strKeyword )
		{
			// Matches whole keywords, so removing cf drops cf 1 but not cfpat 2; this keeps at
			// most one entry per keyword in a format list.
			int		iIterate	= 0;
			bool	bFound		= false;
			while (iIterate < listStrings.Count)
			{
				if ( GetRtfKeyword((string) listStrings[iIterate]) == strKeyword )
				{
					bFound = true;
					listStrings.RemoveAt(iIterate);
				}
				else
				{
					iIterate++;
				}
			}
			return bFound;
		}

		/// <summary>
		/// This function removes all strings starting with the given string
		/// from the passed string list.
		/// </summary>
		/// <param name="listStrings">The string list.</param>
		/// <param name="strRoot">The root of the items to remvote. Won't be passed as copy, so the list
		/// will be altered by the function</param>
		/// <returns>True if ALL occurances of the keyword where removed from the list, false no
		/// keyword was found (thus no element was removed from the list).</returns>
		private bool RemoveKeywordWithRootFromList (ArrayList listStrings , string strRoot )
		{
			int		iIterate	= 0;
			bool	bFound		= false;
			while (iIterate < listStrings.Count)
			{
				// A prefix match: the root ul removes ul, ulnone and any other entry that starts
				// with ul.
				if ( ((string)listStrings[iIterate]).IndexOf(strRoot) == 0 )
				{
					bFound = true;
					listStrings.RemoveAt(iIterate);
				}
				else
				{
					iIterate++;
				}
			}
			return bFound;
		}


		/// <summary>
		/// Function that turns Urls to Links
		/// </summary>
		/// <param name="msg">The text to convert.</param>
		/// <returns>string of the message</returns>
		private string ConvertUrlsToLinks(string msg)
		{
			string regex = "((www\\.|(http|https|ftp|news|file)+\\:\\/\\/)[&#95;.a-z0-9-]+\\.[a-z0-9\\/&#95;:@=.+?,##%&~-]*[^.|\\'|\\# |!|\\(|?|,| |>|<|;|\\)])";
			Regex r = new Regex(regex, RegexOptions.IgnoreCase);
			StringBuilder sb = new StringBuilder();
			int iLast = 0;
			foreach (Match m in r.Matches(msg))
			{
				sb.Append(SecurityElement.Escape(msg.Substring(iLast, m.Index - iLast)));
				string strUrl = m.Groups[1].Value;
				string strHref = strUrl.StartsWith("www", StringComparison.Ordinal) ? "http://" + strUrl : strUrl;
				sb.Append("<a href=\"").Append(SecurityElement.Escape(strHref)).Append("\" target=\"&#95;blank\">");
				sb.Append(SecurityElement.Escape(strUrl)).Append("</a>");
				// iLast marks the end of the previous match, so each gap is copied exactly once.
				iLast = m.Index + m.Length;
			}
			// Appends the rest after the last match, or the whole text when nothing matched.
			sb.Append(SecurityElement.Escape(msg.Substring(iLast)));
			return sb.ToString();
		}


		#endregion


		/// <summary>
		/// This is a helper object that shows if a RTF token has an
		/// appropiate XHtml token.
		/// </summary>
		class ConvertInfo
		{
			#region public members *********************************************

			/// <summary>
			/// The rtf keyword of this item without any parameters.
			/// </summary>
			public string		strKeyword;

			/// <summary>
			/// The css style appropiate for this item.
			/// </summary>
			public string		strCSSStyle;

			/// <summary>
			/// The state of the conversion support.
			/// </summary>
			public XHtmlState	state;

			/// <summary>
			/// The parameter type of the item (additional parameters besides
			/// the main ones).
			/// </summary>
			public ParameterType paramType;

			#endregion


			#region constructors ***********************************************

			/// <summary>
			/// Creates a new conversion info item on the given conversion items.
			/// </summary>
			/// <param name="strKeyword">The keyword of the item.</param>
			public ConvertInfo (string strKeyword)
			{
				this.strKeyword		= strKeyword;
				this.strCSSStyle	= string.Empty;
				this.state			= XHtmlState.None;
				this.paramType		= ParameterType.None;
			}

			public ConvertInfo (string strKeyword, XHtmlState state)
			{
				this.strKeyword		= strKeyword;
				this.strCSSStyle	= string.Empty;
				this.state			= state;
				this.paramType		= ParameterType.None;
			}


			/// <summary>
			/// Creates a new conversion info item without any parameters.
			/// </summary>
			/// <param name="strKeyword">The keyword of the item.</param>
			/// <param name="strCSS">The CSS Style of the item.</param>
			public ConvertInfo (string strKeyword, string strCSS)
			{
				this.strKeyword		= strKeyword;
				this.strCSSStyle	= strCSS;
				this.state			= XHtmlState.None;
				this.paramType		= ParameterType.None;
			}


			/// <summary>
			/// Creates a new conversion info item with all parameters.
			/// </summary>
			/// <param name="strKeyword">The keyword of the item.</param>
			/// <param name="strCSSStyle">The CSS Style of the item.</param>
			/// <param name="state">The conversion state of the item.</param>
			/// <param name="paramType">The parameter type of the item.</param>
			public ConvertInfo( string strKeyword, string strCSSStyle , XHtmlState state, ParameterType paramType)
			{
				this.strKeyword		= strKeyword;
				this.strCSSStyle	= strCSSStyle;
				this.state			= state;
				this.paramType		= paramType;
			}

			#endregion


			#region public properties ******************************************

			/// <summary>
			/// Determines if the conversion item has a given CSS style.
			/// </summary>
			public bool HasCSSStyle
			{
				get
				{
					return ( ! (this.strCSSStyle.Length == 0) );
				}
			}

			#endregion


			#region public members ******************************************
			/// <summary>
			/// Set for alignment keywords, which restyle the current paragraph div instead of
			/// creating a new one.
			/// </summary>
			private bool takeLastDivForStyle = false;
			/// <summary>
			/// If the conversion item has TRUE, then the div tag is tried to get
			/// taken for this item, instead of a new item.
			/// </summary>
			public	bool TakeLastDivForStyle
			{
				get
				{
					return takeLastDivForStyle;
				}
				set
				{
					takeLastDivForStyle = value;
				}
			}

			/// <summary>
			/// Set for keywords whose format entries a \pard strips; it also makes
			/// SingleRtfFormatToXml return false, so these keywords are kept as formats.
			/// </summary>
			private bool pardClosingToken = false;
			/// <summary>
			/// This is an addtional group keyword, that belongs to the item. This
			/// means this item configures multiple keyword actions. Used for grouping.
			/// </summary>
			public	bool PardClosingToken
			{
				get
				{
					return pardClosingToken;
				}
				set
				{
					pardClosingToken = value;
				}
			}
			#endregion
		}

		/// <summary>
		/// This enumeration defines possible Parameter types for the
		/// conversion items.
		/// </summary>
		enum ParameterType
		{
			/// <summary>
			/// No parameters supported or given.
			/// </summary>
			None,
			/// <summary>
			/// The keyword has an additional index within the rtf color table.
			/// </summary>
			IdxColorTab,
			/// <summary>
			/// The keyword has an additional index within the rtf font table.
			/// </summary>
			IdxFontTab,
			/// <summary>
			/// The token's number is in half points and is halved for the CSS size.
			/// </summary>
			Set2Half,
			Parameter
		}

		/// <summary>
		/// curState uses None and List as the parser modes; Closing marks table entries, such as
		/// pard and ulnone, that end formats instead of starting them.
		/// </summary>
		enum XHtmlState
		{
			/// <summary>
			/// Starting and normal mode.
			/// </summary>
			None,
			/// <summary>
			/// Single item, e.g. uses itself iff used.
			/// </summary>
			Single,
			/// <summary>
			/// Defines a list item
			/// </summary>
			List,
			/// <summary>
			/// Closing state in UL or OL mode.
			/// </summary>
			Closing
		}
	}
}
