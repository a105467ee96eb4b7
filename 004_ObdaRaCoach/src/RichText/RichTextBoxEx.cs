/*
 * Extends the standard rich text box with four additions: selection formatting read and written
 * directly through Win32 messages, drawing of a character range into any Graphics, nested
 * suspension of redraw and events, and optional growth to fit its content. The formatting
 * properties fill a CHARFORMAT2 or PARAFORMAT2 structure, set the mask bit for the one attribute
 * involved, and send it for the current selection. Getters read the same structure back and treat
 * a cleared mask bit as a mixed selection. Every member that sends a message uses Handle, so the
 * native window is created on first use if it does not exist yet.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using ObdaRa.Coach.Drawing;

namespace ObdaRa.Coach.RichText
{
	public class RichTextBoxEx : RichTextBox
	{
		#region WIN32 API Declarations
		private const int WM_USER = 0x400;
		private const int EM_FORMATRANGE = WM_USER + 57;
		private const int MM_ANISOTROPIC = 8;
		private const int MM_ISOTROPIC = 7;
		private const int MM_TEXT = 1;

		/// <summary>
		/// Mask bits name which CHARFORMAT2 fields a message reads or writes; the CFE_ bits with
		/// the same values are the on/off effect flags kept in dwEffects.
		/// </summary>
		private const uint CFM_BOLD          = 0x00000001;
		private const uint CFM_ITALIC        = 0x00000002;
		private const uint CFM_UNDERLINE     = 0x00000004;
		private const uint CFM_STRIKEOUT     = 0x00000008;
		private const uint CFM_PROTECTED     = 0x00000010;
		private const uint CFM_LINK          = 0x00000020;
		private const uint CFM_SIZE          = 0x80000000;
		private const uint CFM_COLOR         = 0x40000000;
		private const uint CFM_FACE          = 0x20000000;
		private const uint CFM_OFFSET        = 0x10000000;
		private const uint CFM_CHARSET       = 0x08000000;

		private const uint CFE_BOLD          = 0x00000001;
		private const uint CFE_ITALIC        = 0x00000002;
		private const uint CFE_UNDERLINE     = 0x00000004;
		private const uint CFE_STRIKEOUT     = 0x00000008;
		private const uint CFE_PROTECTED     = 0x00000010;
		private const uint CFE_LINK          = 0x00000020;
		private const int  CFE_AUTOBACKCOLOR = 0x04000000;
		private const int  CFM_BACKCOLOR     = 0x04000000;
		private const int  CFM_UNDERLINETYPE = 0x00800000;

		private const int WM_SETREDRAW       = 0x000B;
		private const int EM_SETEVENTMASK       = 0x0400 + 69;
		private const int EM_SETCHARFORMAT		= (0x0400 + 68);
		private const int EM_GETCHARFORMAT      = 0x0400 + 58;
		private const int EM_GETPARAFORMAT      = 0x0400 + 61;
		private const int EM_SETPARAFORMAT      = 0x0400 + 71;
		private const int EM_SETTYPOGRAPHYOPTIONS = 0x400 + 202;
		private const int SCF_SELECTION         = 0x0001;

		private const int PFM_ALIGNMENT         = 0x8;
		private const int PFM_NUMBERING         = 0x20;
		private const int PFN_BULLET            = 0x1;
		
		private const int TO_ADVANCEDTYPOGRAPHY = 1;

		private const int WS_EX_TRANSPARENT = 0x00000020;
		private const int GWL_EXSTYLE = (-20);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		private extern static int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("Gdi32.dll", CharSet=CharSet.Auto)]
		private extern static int SetMapMode(IntPtr hDC, int fnMapMode);

		[DllImport("Gdi32.dll", CharSet=CharSet.Auto)]
		private extern static bool SetWindowExtEx(
			IntPtr hDC,
			int nXExtent,
			int nYExtent,
			ref SIZE lpSize);

		[DllImport("Gdi32.dll", CharSet=CharSet.Auto)]
		private extern static bool SetViewportExtEx(
			IntPtr hDC,
			int nXExtent,
			int nYExtent,
			ref SIZE lpSize);

		[DllImport("Gdi32.dll", CharSet=CharSet.Auto)]
		private extern static bool SetViewportOrgEx(
			IntPtr hDC,
			int X,
			int Y,
			ref SIZE lpSize);
			
		[DllImport("Gdi32.dll", CharSet=CharSet.Auto)]
		private extern static bool SetBkMode(IntPtr hdc, int iBkMode);

		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
		private extern static int SetWindowTheme(
				HandleRef hWnd,
				[MarshalAs(UnmanagedType.LPWStr)] string pszSubAppName,
				[MarshalAs(UnmanagedType.LPWStr)] string pszSubIdList);

		/// <summary>
		/// Field order and sizes must match the native structure exactly, since it is passed by
		/// reference to SendMessage; cbSize is always set from Marshal.SizeOf before sending, so
		/// the control knows which layout it received.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct CHARFORMAT2 {
			public     int    cbSize;
			public     uint   dwMask;
			public     uint   dwEffects;
			public     int    yHeight;
			public     int    yOffset;
			public     int    crTextColor;
			public     byte   bCharSet;
			public     byte   bPitchAndFamily;
			/// <summary>
			/// The face name is a fixed 32-character inline buffer, which limits how long a name
			/// SelectionFace can write.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
			public     char[]    szFaceName;
			public     short  wWeight;
			public     short  sSpacing;
			public     int    crBackColor;
			public     int    LCID;
			public     uint   dwReserved;
			public     short  sStyle;
			public     short  wKerning;
			public     byte   bUnderlineType;
			public     byte   bAnimation;
			public     byte   bRevAuthor;
		}

		[DllImport("user32", CharSet=CharSet.Auto)]
		private extern static int SendMessage(HandleRef hWnd, int msg, int wParam, int lParam);

		[DllImport("user32",  EntryPoint="SendMessage", CharSet=CharSet.Auto)]
		private extern static int SendMessage(HandleRef hWnd, int msg, int wParam, ref CHARFORMAT2 lParam);

		[DllImport("user32",  EntryPoint="SendMessage", CharSet=CharSet.Auto)]
		private extern static int SendMessage(HandleRef hWnd, int msg, int wParam, ref PARAFORMAT2 lParam);
		#endregion

		#region P/Invoke declaration and structures for RichTextBox rendering
		[DllImport("user32.dll", SetLastError=true)]
		static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", SetLastError=true)]
		static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
		
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct CHARRANGE
		{
			/// <summary>
			/// Character positions for EM_FORMATRANGE; a cpMax of -1 means through the end of the
			/// text.
			/// </summary>
			public int cpMin;
			public int cpMax;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		/// <summary>
		/// Same layout rule as CHARFORMAT2: the control uses only the fields named in dwMask, and
		/// the rest stay zero.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct PARAFORMAT2
		{
			public int cbSize;
			public uint dwMask;
			public short wNumbering;
			public short wReserved;
			public int dxStartIndent;
			public int dxRightIndent;
			public int dxOffset;
			public short wAlignment;
			public short cTabCount;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
			public int[] rgxTabs;
			public int dySpaceBefore;
			public int dySpaceAfter;
			public int dyLineSpacing;
			public short sStyle;
			public byte  bLineSpacingRule;
			public byte  bOutlineLevel;
			public short wShadingWeight;
			public short wShadingStyle;
			public short wNumberingStart;
			public short wNumberingStyle;
			public short wNumberingTab;
			public short wBorderSpace;
			public short wBorderWidth;
			public short wBorders;
		} 

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct FORMATRANGE
		{
			public IntPtr hdc; 
			public IntPtr hdcTarget; 
			public RECT rc; 
			public RECT rcPage; 
			public CHARRANGE chrg;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct SIZE
		{
			public int cx; 
			public int cy; 
		}
		#endregion

		/// <summary>
		/// When true, OnContentsResized resizes the control to fit its content.
		/// </summary>
		private bool autoHeight = false;
		/// <summary>
		/// Nesting depth of BeginUpdate calls; only the changes from 0 to 1 and from 1 to 0 touch
		/// the native window.
		/// </summary>
		private int isUpdating  = 0;
		/// <summary>
		/// Event mask saved by the outermost BeginUpdate and restored by the matching EndUpdate.
		/// </summary>
		private int oldEventMask;
		/// <summary>
		/// True while the Rtf getter visits the paragraphs on Mono; those selections raise no
		/// SelectionChanged.
		/// </summary>
		private bool readingAlignment = false;

		#region Public Props
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionBold {
			// True only when the whole selection is bold; a partly bold selection clears the mask
			// bit and reads as false.
			get {
				return GetSelectionStyle( CFM_BOLD, CFE_BOLD );
			}
			set {
				SetSelectionStyle( CFM_BOLD, CFE_BOLD, value );
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionItalic {
			get {
				return GetSelectionStyle( CFM_ITALIC, CFE_ITALIC );
			}
			set {
				SetSelectionStyle( CFM_ITALIC, CFE_ITALIC, value );
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionUnderline {
			get {
				return GetSelectionStyle( CFM_UNDERLINE, CFE_UNDERLINE );
			}
			set {
				SetSelectionStyle( CFM_UNDERLINE, CFE_UNDERLINE, value );
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public RichTextAlign SelectionAlignment {
			get {
				if( Utils.Helpers.IsMono ) {
					// Mono's control answers Left for paragraphs of different alignments.
					switch( base.SelectionAlignment ) {
						case HorizontalAlignment.Center: return RichTextAlign.Center;
						case HorizontalAlignment.Right:  return RichTextAlign.Right;
					}
					return RichTextAlign.Left;
				}

				PARAFORMAT2 paraFormat = new PARAFORMAT2();
				paraFormat.cbSize = Marshal.SizeOf( paraFormat );
				SendMessage( new HandleRef(this, this.Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref paraFormat );
				
				RichTextAlign result;
				// When the selected paragraphs have different alignments, the control clears
				// PFM_ALIGNMENT and the result is Unknown.
				if( ( paraFormat.dwMask & PFM_ALIGNMENT ) != 0 ) {
					// The native alignment number is cast straight to RichTextAlign, so its
					// members must carry the native values.
					result = (RichTextAlign) paraFormat.wAlignment;
				}
				else {
					result = RichTextAlign.Unknown;
				}
				
				return result;
			}
			set {
				if( Utils.Helpers.IsMono ) {
					// Mono's control has no justified paragraphs; they are left aligned.
					base.SelectionAlignment = ( value == RichTextAlign.Center ) ? HorizontalAlignment.Center :
						( value == RichTextAlign.Right ) ? HorizontalAlignment.Right : HorizontalAlignment.Left;
					Modified = true;
					return;
				}

				PARAFORMAT2 paraFormat = new PARAFORMAT2();
				paraFormat.cbSize = Marshal.SizeOf( paraFormat );
				paraFormat.dwMask = PFM_ALIGNMENT;
				// Only the alignment changes, because dwMask names nothing else.
				paraFormat.wAlignment = (short) (int) value;
				SendMessage( new HandleRef(this, this.Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref paraFormat );
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int SelectionSize {
			get {
				if( Utils.Helpers.IsMono ) {
					Font font = SelectionFont;
					return ( font != null ) ? (int) font.SizeInPoints : -1;
				}

				int result;
				
				CHARFORMAT2 format = new CHARFORMAT2();
				format.cbSize = Marshal.SizeOf( format );
				SendMessage( new HandleRef(this, this.Handle), EM_GETCHARFORMAT, SCF_SELECTION, ref format );
				if( ( format.dwMask & CFM_SIZE ) != 0 ) {
					// yHeight is in twips, twenty per point: 240 gives 12, and 210 (10.5 pt)
					// truncates to 10. The -1 below means the selection mixes sizes.
					result = format.yHeight / 20;
				}
				else {
					result = -1;
				}
				
				return result;
			}
			set {
				// Sizes outside 1 to 99 are ignored without error; a size of 12 is sent as 240
				// twips.
				if( ( value > 0 ) &&
					( value < 100 ) ) {
					
					if( Utils.Helpers.IsMono ) {
						Font font = SelectionFont;
						if( font != null && font.SizeInPoints != value ) {
							SelectionFont = new Font( font.FontFamily, value, font.Style );
							Modified = true;
						}
						return;
					}

					CHARFORMAT2 format = new CHARFORMAT2();
					format.cbSize = Marshal.SizeOf( format );
					format.dwMask = CFM_SIZE;
					format.yHeight = value * 20;
					SendMessage( new HandleRef(this, this.Handle), EM_SETCHARFORMAT, SCF_SELECTION, ref format );
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectionFace {
			get {
				if( Utils.Helpers.IsMono ) {
					Font font = SelectionFont;
					return ( font != null ) ? font.Name : String.Empty;
				}

				CHARFORMAT2 format = new CHARFORMAT2();
				format.cbSize = Marshal.SizeOf( format );
				SendMessage( new HandleRef(this, this.Handle), EM_GETCHARFORMAT, SCF_SELECTION, ref format );
				if( ( format.dwMask & CFM_FACE ) != 0 ) {
					// The buffer comes back padded with nulls, so the name is cut at the first
					// one; if there is no null, all 32 characters are kept.
					string face = new string( format.szFaceName );
					int index = face.IndexOf( '\0' );
					if( index != -1 ) {
						face = face.Substring( 0, index );
					}
					return face;
				}
				else {
					return String.Empty;
				}
			}
			set {
				// A null value, or a name longer than 32 characters, throws while the buffer is
				// filled; the empty catch swallows it and the selection keeps its face.
				try {
					if( Utils.Helpers.IsMono ) {
						Font font = SelectionFont;
						if( font != null && font.Name != value ) {
							SelectionFont = new Font( value, font.Size, font.Style );
							Modified = true;
						}
						return;
					}

					CHARFORMAT2 format = new CHARFORMAT2();
					format.cbSize = Marshal.SizeOf( format );
					format.dwMask = CFM_FACE;
					char[] list = new char[32];
					for( int index=0 ; index<value.Length ; index++ ) {
						list[index] = value[index];
					}
					for( int index=value.Length ; index<32 ; index++ ) {
						list[index] = '\0';
					}
					format.szFaceName = list;

					SendMessage( new HandleRef(this, this.Handle), EM_SETCHARFORMAT, SCF_SELECTION, ref format );
				}
				catch( Exception ) {}
			}
		}

		/// <summary>
		/// Mono's RTF writer leaves out the paragraph alignment, so there each paragraph's
		/// alignment is written after the \pard that opens the text and after each \par.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new string Rtf {
			get {
				if( !Utils.Helpers.IsMono ) {
					return base.Rtf;
				}

				string[] paragraphs = this.Text.Split( '\n' );
				string[] aligns = new string[paragraphs.Length];
				int selectionStart = this.SelectionStart;
				int selectionLength = this.SelectionLength;
				int charIndex = 0;
				this.readingAlignment = true;
				for( int index=0 ; index<paragraphs.Length ; index++ ) {
					Select( charIndex, 0 );
					RichTextAlign align = this.SelectionAlignment;
					aligns[index] = ( align == RichTextAlign.Center ) ? "\\qc" : ( align == RichTextAlign.Right ) ? "\\qr" : "\\ql";
					charIndex += paragraphs[index].Length + 1;
				}
				Select( selectionStart, selectionLength );
				this.readingAlignment = false;

				// An escaped backslash is matched first, so that typed text is never taken for a \par.
				// The writer also ends the last paragraph with a \par, which would load as one more
				// empty paragraph; that one is left out.
				int paragraph = 0;
				return Regex.Replace( base.Rtf, @"\\\\|\\pard?(?![a-z])",
					match => ( match.Value == @"\\" ) ? match.Value :
						( paragraph == aligns.Length ) ? String.Empty : match.Value + aligns[paragraph++] );
			}
			set {
				// Mono lays out the loaded text only in a control whose window exists.
				if( Utils.Helpers.IsMono && !IsHandleCreated ) {
					CreateHandle();
				}
				base.Rtf = value;
			}
		}

		public bool AutoHeight {
			get {
				return this.autoHeight;
			}
			set {
				// Turning this on removes the scroll bars, and turning it off leaves them off;
				// Refresh repaints with the new setting.
				this.autoHeight = value;
				if( this.autoHeight ) {
					this.ScrollBars = RichTextBoxScrollBars.None;
				}
				Refresh();
			}
		}
		
		public bool ParagraphBulleted {
			get {
				// Uses the base class SelectionBullet; ParagraphBulletedAPI below does the same
				// through PARAFORMAT2.
				return SelectionBullet;
			}
			set {
				SelectionBullet = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ParagraphBulletedAPI {
			get {
				PARAFORMAT2 format = new PARAFORMAT2();
				format.cbSize = Marshal.SizeOf( format );
				
				SendMessage( new HandleRef(this, this.Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref format );
				
				// Only the plain bullet style counts, so numbered paragraphs read as false.
				if( format.wNumbering == PFN_BULLET ) {
					return true;
				}
				else {
					return false;
				}
			}
			// Setting false writes numbering 0, which removes bullets from the selected
			// paragraphs.
			set {
				PARAFORMAT2 format = new PARAFORMAT2();
				if( !value ) {
					format.wNumbering = 0;
				}
				else {
					format.wNumbering = PFN_BULLET;
				}
				format.cbSize = Marshal.SizeOf( format );
					
				format.dwMask = PFM_NUMBERING;
				SendMessage( new HandleRef(this, this.Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref format );
			}
		}
		#endregion

		#region Intialization
		/// <summary>
		/// Once Mono has laid out a line whose whole width differs from the sum of its characters,
		/// it measures each later line that starts in that line's first font from the line's start
		/// in each run's own font: a line of several fonts comes out too narrow, and a centred one
		/// is drawn off centre from its second layout on. Mono's table of such fonts is kept empty,
		/// so every layout measures as the first one does.
		/// </summary>
		private class NoKerningFonts : System.Collections.Hashtable {
			public override bool ContainsKey( object key ) { return false; }
			public override void Add( object key, object value ) {}
		}

		static RichTextBoxEx()
		{
			if( Utils.Helpers.IsMono ) {
				Type line = typeof( RichTextBox ).Assembly.GetType( "System.Windows.Forms.Line" );
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( line.TypeHandle );
				line.GetField( "kerning_fonts", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, new NoKerningFonts() );
			}
		}

		public RichTextBoxEx()
		{
			// This turns off double-buffering because it causes the image of the other sprites to
			//   become visible through the text box.
			SetStyle( ControlStyles.AllPaintingInWmPaint, false );
			// With ResizeRedraw off, a resize does not force a full repaint;
			// SupportsTransparentBackColor lets BackColor take an alpha value.
			SetStyle( ControlStyles.ResizeRedraw, false );
			SetStyle( ControlStyles.SupportsTransparentBackColor, true );
		}
		#endregion

		#region Render Range
		/// <summary>
		/// Draws characters charFrom to charTo of the text into rectPosWorld on g, where
		/// rectPosWorld is in the Graphics' world units. DrawMetrics converts the rectangle to
		/// device pixels, and the control is resized to that size. The GDI mapping is then set so
		/// that world-sized logical units land on the device rectangle before EM_FORMATRANGE draws.
		/// Returns whether the last drawn character reached charTo.
		/// </summary>
		public bool RenderRange( Graphics g, Rectangle rectPosWorld, int charFrom, int charTo ) {
			DrawMetrics drawMetrics = DrawMetrics.FromGraphics( g );
			
			Rectangle rectPosDevice = drawMetrics.World2Device( rectPosWorld );
			
			// Drawing changes the control's own Size to the device size of the target.
			this.Size = rectPosDevice.Size;

			if( Utils.Helpers.IsMono ) {
				return RenderRangeMono( g, rectPosWorld, rectPosDevice );
			}
			
			// The layout and page rectangles both come from passing a world-sized rectangle at 0,0
			// through Device2Twips, since EM_FORMATRANGE takes rectangles in twips.
			Rectangle rectPageRender = drawMetrics.Device2Twips( new Rectangle( 0, 0, rectPosWorld.Width, rectPosWorld.Height ) );

			CHARRANGE charRange;
			charRange.cpMin = charFrom;
			charRange.cpMax = charTo;

			RECT rectRender;
			rectRender.top = rectPageRender.Top;
			rectRender.bottom = rectPageRender.Bottom;
			rectRender.left = rectPageRender.Left;
			rectRender.right = rectPageRender.Right;
			
			RECT rectPage;
			rectPage.top = rectPageRender.Top;
			rectPage.bottom = rectPageRender.Bottom;
			rectPage.left = rectPageRender.Left;
			rectPage.right = rectPageRender.Right;
			
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			
			// Between GetHdc and ReleaseHdc the Graphics must not be used; all drawing below goes
			// through hdc.
			IntPtr hdc = g.GetHdc( );

			// Isotropic mapping scales x and y by the same factor. The window extent is the world
			// size and the viewport extent is the device size. So a world 200x100 drawn into a
			// 400x200 device rectangle at 10,20 doubles every logical unit and shifts it by 10,20.
			int oldMapMode = SetMapMode( hdc, MM_ISOTROPIC );
			
			SIZE windowExtTwips;
			windowExtTwips.cx = 0;
			windowExtTwips.cy = 0;
			// The previous extents come back in the SIZE structures and are restored after
			// drawing.
			SetWindowExtEx( hdc, rectPosWorld.Width, rectPosWorld.Height, ref windowExtTwips );

			SIZE viewportExtDevice;
			viewportExtDevice.cx = 0;
			viewportExtDevice.cy = 0;
			SetViewportExtEx( hdc, rectPosDevice.Width, rectPosDevice.Height, ref viewportExtDevice );
			
			SIZE viewportOrgDevice;
			viewportOrgDevice.cx = 0;
			viewportOrgDevice.cy = 0;
			// The previous origin is returned into a SIZE, whose two ints have the same layout as
			// a POINT.
			SetViewportOrgEx( hdc, rectPosDevice.X, rectPosDevice.Y, ref viewportOrgDevice );

			FORMATRANGE formatrange;
			formatrange.chrg = charRange;
			formatrange.hdc = hdc;
			// Measuring and drawing use the same device context.
			formatrange.hdcTarget = hdc;
			formatrange.rc = rectRender;
			formatrange.rcPage = rectPage;

			// Render the text.
			IntPtr wparam = new IntPtr(1);
			// Allocate the structure FormatRange as unmanaged memory.
			IntPtr lparam = Marshal.AllocCoTaskMem(Marshal.SizeOf(formatrange));
			// Copy FormatRange to newly created pointer.
			Marshal.StructureToPtr( formatrange, lparam, false );

			// WS_EX_TRANSPARENT is added to the window's extended style on every call and is never
			// removed afterwards.
			SetWindowLong( this.Handle, GWL_EXSTYLE, GetWindowLong( this.Handle, GWL_EXSTYLE ) | WS_EX_TRANSPARENT );
			
			// Send the rendered data for printing 
			int returnValue = SendMessage( this.Handle, EM_FORMATRANGE, wparam, lparam ) - 1;

			// need to release allocated resources!!
			SendMessage( this.Handle, EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero );

			// The old extents, origin and mode are put back only when SetMapMode returned a
			// non-zero previous mode.
			if( oldMapMode > 0 ) {
				SetWindowExtEx( hdc, windowExtTwips.cx, windowExtTwips.cy, ref windowExtTwips );
				SetViewportExtEx( hdc, viewportExtDevice.cx, viewportExtDevice.cy, ref viewportExtDevice );
				SetViewportOrgEx( hdc, viewportOrgDevice.cx, viewportOrgDevice.cy, ref viewportOrgDevice );
				SetMapMode( hdc, oldMapMode );
			}

			// Free resources and release device context
			Marshal.FreeCoTaskMem( lparam );
			g.ReleaseHdc( hdc );

			// EM_FORMATRANGE returns the index of the last character that fit plus one, so
			// returnValue holds that index minus one; a charTo of -1 is replaced by the text
			// length before the comparison.
			if( charTo == -1 ) {
				charTo = this.TextLength;
			}

			return ( returnValue >= charTo );
		}

		/// <summary>
		/// Mono's RichTextBox answers none of the rich edit messages, so there the formatting goes
		/// through SelectionFont and the text is drawn by the control itself.
		/// The control lays out its text at the world size and draws it into a bitmap, which is
		/// scaled onto the device rectangle with the background left out. Returns whether the last
		/// character starts inside the rectangle.
		/// </summary>
		private bool RenderRangeMono( Graphics g, Rectangle rectPosWorld, Rectangle rectPosDevice ) {
			this.Size = new Size( Math.Max( 1, rectPosWorld.Width ), Math.Max( 1, rectPosWorld.Height ) );
			using( Bitmap bitmap = new Bitmap( this.Width, this.Height ) ) {
				DrawToBitmap( bitmap, new Rectangle( 0, 0, this.Width, this.Height ) );
				bitmap.MakeTransparent( this.BackColor );

				System.Drawing.Drawing2D.GraphicsState state = g.Save( );
				g.ResetTransform( );
				g.DrawImage( bitmap, rectPosDevice );
				g.Restore( state );
			}
			return ( GetPositionFromCharIndex( Math.Max( 0, this.TextLength - 1 ) ).Y < this.Height );
		}

		/// <summary>
		/// Draws the whole text, since 0 to -1 covers every character.
		/// </summary>
		public bool RenderRange( Graphics graphics, Rectangle rectPos ) {
			return RenderRange( graphics, rectPos, 0, -1 );
		}
		#endregion

		#region Update
		/// <summary>
		/// Calls must be paired with EndUpdate. Example: Begin, Begin, End leaves the depth at 1
		/// and the control still frozen; the final End brings it to 0 and restores drawing and
		/// events.
		/// </summary>
		public void BeginUpdate() {
			this.isUpdating++;
			if( this.isUpdating > 1 ) {
				return;
			}
			
			// Disable control updating.
			oldEventMask = SendMessage( new HandleRef(this, this.Handle), EM_SETEVENTMASK, 0, 0 );
	        SendMessage( new HandleRef(this, this.Handle), WM_SETREDRAW, 0, 0 );
		}
		
		public void EndUpdate() {
			this.isUpdating--;
			if( this.isUpdating > 0 ) {
				return;
			}

	    	SendMessage( new HandleRef(this, this.Handle), WM_SETREDRAW, 1, 0 );
			this.Invalidate();
	    	SendMessage( new HandleRef(this, this.Handle), EM_SETEVENTMASK, 0, oldEventMask );
		}
		#endregion
		
		#region Themes
		// Remove a theme from the control.
		private void RemoveTheme() {
			// SetWindowTheme is called only on OS version 5.1 or later; on earlier versions the
			// method does nothing.
			bool isVista = false;
			if( Environment.OSVersion.Version.Major > 5 ) {
				isVista = true;
			}
			else if( ( Environment.OSVersion.Version.Major == 5 ) &&
					 ( Environment.OSVersion.Version.Minor >= 1 ) ) {
				isVista = true;
			}
			
			if( isVista ) {
				int errorCode = RichTextBoxEx.SetWindowTheme(
										new HandleRef(this, this.Handle),
										" ",
										" " );
			}
		}
		#endregion

		#region Event Handling
		protected override void OnHandleCreated( EventArgs e ) {
			// Mono formats the whole text in the control's Font each time the window is created (as
			// the Font was set before the first one), so a window recreated for a BorderStyle change
			// is given its text's own RTF back.
			string rtf = ( Utils.Helpers.IsMono && RecreatingHandle ) ? Rtf : null;
			base.OnHandleCreated (e);
			if( rtf != null ) {
				Rtf = rtf;
			}
			
			// Set in OnHandleCreated so that it is applied again whenever the native window is
			// recreated.
			SendMessage( new HandleRef(this, this.Handle), EM_SETTYPOGRAPHYOPTIONS, TO_ADVANCEDTYPOGRAPHY, TO_ADVANCEDTYPOGRAPHY );
		}

		/// <summary>
		/// An attribute counts as set only if its mask bit says it is the same across the whole
		/// selection and its effect bit is on.
		/// </summary>
		private bool GetSelectionStyle( uint dwMaskMember, uint dwEffectsMember ) {
			if( Utils.Helpers.IsMono ) {
				Font font = SelectionFont;
				return ( font != null && ( font.Style & GetFontStyle( dwMaskMember ) ) != 0 );
			}

			CHARFORMAT2 format = new CHARFORMAT2();
			format.cbSize = Marshal.SizeOf( format );

			SendMessage( new HandleRef(this, this.Handle), EM_GETCHARFORMAT, SCF_SELECTION, ref format );
			if( ( ( format.dwMask & dwMaskMember ) != 0 ) &&
				( ( format.dwEffects & dwEffectsMember ) != 0 ) ) {
				return true;
			}
			else {
				return false;
			}
		}
		
		/// <summary>
		/// The structure starts zeroed, so dwEffects holds either only the requested bit or
		/// nothing, and the mask limits the change to that one attribute. Example: bold on sends
		/// mask 0x1 with effects 0x1, and bold off sends mask 0x1 with effects 0.
		/// </summary>
		private void SetSelectionStyle( uint dwMask, uint dwEffects, bool setValue ) {
			if( Utils.Helpers.IsMono ) {
				Font font = SelectionFont;
				if( font != null ) {
					FontStyle style = GetFontStyle( dwMask );
					SelectionFont = new Font( font, setValue ? ( font.Style | style ) : ( font.Style & ~style ) );
					// As the native control does, a format change counts as a modification.
					Modified = true;
				}
				return;
			}

			CHARFORMAT2 format = new CHARFORMAT2();

			format.cbSize = Marshal.SizeOf( format );
			format.dwMask = dwMask;
			if( setValue ) {
				format.dwEffects |= dwEffects;
			}
			else {
				format.dwEffects &= ~dwEffects;
			}

			SendMessage( new HandleRef(this, this.Handle), EM_SETCHARFORMAT, SCF_SELECTION, ref format );
		}

		/// <summary>
		/// The font style that stands for a CFM_ mask bit on Mono.
		/// </summary>
		private static FontStyle GetFontStyle( uint dwMask ) {
			switch( dwMask ) {
				case CFM_BOLD:      return FontStyle.Bold;
				case CFM_ITALIC:    return FontStyle.Italic;
				case CFM_UNDERLINE: return FontStyle.Underline;
				case CFM_STRIKEOUT: return FontStyle.Strikeout;
			}
			return FontStyle.Regular;
		}
		
		/// <summary>
		/// Mono's SelectionFont reads a selection length that only Select and SelectAll set; typing
		/// or a loaded text leaves it stale, and at an empty line SelectionFont then throws. It is
		/// set from the selection on each change, before the handlers read the formatting.
		/// </summary>
		private static readonly FieldInfo monoSelectionLength =
			typeof( TextBoxBase ).GetField( "selection_length", BindingFlags.NonPublic | BindingFlags.Instance );

		protected override void OnSelectionChanged( EventArgs e ) {
			if( Utils.Helpers.IsMono ) {
				monoSelectionLength.SetValue( this, ( SelectionLength > 0 ) ? SelectionLength : -1 );
			}
			if( !this.readingAlignment ) {
				base.OnSelectionChanged( e );
			}
		}

		protected override void OnContentsResized( ContentsResizedEventArgs e ) {
			if( this.autoHeight ) {
				// Example: a Height of 104 with a ClientSize.Height of 100 gives a borderHeight of
				// 4, so content 80 high makes the control 80 + 8 = 88.
				int borderHeight = this.Height - this.ClientSize.Height;
				this.Height = e.NewRectangle.Height + ( 2 * borderHeight );
			}
			
			base.OnContentsResized( e );
		}
		#endregion
	}
}
