/*
 * Text label graphic that carries its text, font, style, colours and string format, with colour
 * and font defaults taken from the coach label options. Serialization stores the font as a name, a
 * whole-number size and three 0/1 style flags, plus ARGB colours. Deserialization rebuilds the
 * style from those flags and uses the label font when the name is null or the size is -1. Copying
 * also puts the plain text on the clipboard, and the item reports no animation support.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;


using ObdaRa.Coach.Options;
using ObdaRa.Coach.Graph.KontextMenu;
using ObdaRa.Coach.Graph.KontextMenu.PageControls;

namespace ObdaRa.Coach.Graph
{
	/// <summary>
	/// Summary description for GraphItemSimpleText.
	/// </summary>
	[Serializable]
	
	public class GraphItemSimpleText : GraphItem
	{

		protected Font m_font;
		protected FontStyle m_fontStyle;
		protected string m_text = "";
		protected float m_fontSize = 10.0f;
		protected StringFormat m_strFormat = StringFormat.GenericDefault;

		public GraphItemSimpleText()
		{

			// Colours come from the label option ARGB values; the font stays null until it is
			// first read.
			this.Foreground = Color.FromArgb(CoachOpt.LabelValues.ForeColor);
			this.Background = Color.FromArgb(CoachOpt.LabelValues.BackColor);

		}
		
		public virtual string Text
		{
			get 
			{
				// A null text is replaced by an empty string and stored, so readers never get
				// null.
				if (m_text == null) m_text = String.Empty;
				return m_text;
			}
			set { m_text = value; }
		}

		public Font Font
		{
			get 
			{
				// Assigns the label font on the first read, and later reads return that same
				// instance until the font is set.
				if(m_font==null) m_font = CoachOpt.LabelFont;
				return m_font;
			}
			set { m_font = value; }
		}
		
		/// <summary>
		/// Starts at 10 and is kept apart from Font; serialization writes Font.Size and not this
		/// field.
		/// </summary>
		public float FontSize
		{
			get 
			{
				return m_fontSize;
			}
			set 
			{
				m_fontSize = value;
			}
		}
		
		public FontStyle FontStyle
		{
			get 
			{
				return m_fontStyle;
			}
			set 
			{
				m_fontStyle = value;
			}
		}
		
		public StringFormat StringFormat
		{
			get 
			{
				return m_strFormat;
			}
			set 
			{
				m_strFormat = value;
			}
		}

			
		#region Serialization
		protected GraphItemSimpleText(SerializationInfo info, StreamingContext context) : base(info,context)
		{
			/// The FontStyle must be determined from the individual bits (bold, italic, underline) rather than
			/// casting the int to FontStyle which will only use the first matching value. This would mean that
			/// bold italic would be saved as italic only.
			/// For compatibility with old formatted files, use "fontname" & "fontsize" if they exist.
			string fontName = DeserializeString(info, "fontname", null);
			int fontSize = DeserializeInt16(info, "fontsize", -1);
			
			bool isBold = (DeserializeInt0(info, "bold") == 1);
			bool isItalic = (DeserializeInt0(info, "italic") == 1);
			bool isUnderline = (DeserializeInt0(info, "underline") == 1);
			
			FontStyle fontStyle = FontStyle.Regular;
			if (isBold) {
				fontStyle |= FontStyle.Bold;
			}
			if (isItalic) {
				fontStyle |= FontStyle.Italic;
			}
			if (isUnderline) {
				fontStyle |= FontStyle.Underline;
			}
			
			// Example: fontname "Arial", fontsize 12, bold 1 and italic 1 give new Font("Arial",
			// 12, Bold | Italic).
			if (fontName != null && fontSize != -1) {
				this.Font = new Font(fontName, (float)fontSize, fontStyle);
			} else {
				this.Font = CoachOpt.LabelFont;
			}
			
			// Assigned directly to the backing fields rather than through the Foreground and
			// Background properties.
			this.m_foreground = DeserializeColor(info, "colorforeground", Color.FromArgb(CoachOpt.LabelValues.ForeColor));
			this.m_background = DeserializeColor(info, "colorbackground", Color.FromArgb(CoachOpt.LabelValues.BackColor));
		}
		protected override void OnGetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.OnGetObjectData (info, context);
			
			info.AddValue ("fontname"       , this.Font.Name);
			// The int cast drops the fraction, so a 10.5 point font is stored as 10.
			info.AddValue ("fontsize"       , (int)this.Font.Size);
			// The style is stored as three separate flags, which the deserializing constructor
			// reassembles bit by bit.
			info.AddValue ("bold"           , this.Font.Bold ? 1 : 0);
			info.AddValue ("italic"         , this.Font.Italic ? 1 : 0);
			info.AddValue ("underline"      , this.Font.Underline ? 1 : 0);


			info.AddValue ("colorforeground", this.m_foreground.ToArgb());
			info.AddValue ("colorbackground", this.m_background.ToArgb());

		}
		#endregion

		#region Copy & Paste
		public override void SetClipBoardData(IDataObject dataObject)
		{
			if (dataObject == null) return;

			// Base data is added first, and then the label text in the standard Text format, so it
			// can also be pasted as plain text.
			base.SetClipBoardData(dataObject);
  			 
			dataObject.SetData(System.Windows.Forms.DataFormats.Text, this.Text);
		}
		#endregion



		public override bool SupportsAnimation { get {return false;}}


	}
}
