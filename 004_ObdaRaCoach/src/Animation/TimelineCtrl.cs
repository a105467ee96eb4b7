/*
 * Paints a Timeline of tracks and timed items on a horizontal time axis and lets the user edit it
 * with mouse and keys. The control holds three scroll panels: the ruler on top, track names on the
 * left and the tracks on the right. A logical x is the seconds since dtStart scaled by sizeScale,
 * and DevToLog/LogToDev add or remove the tracks panel's scroll offset. Every tracks paint first
 * forces a ruler paint, which rebuilds rasterCoord with the drawn tick positions; the background
 * bands, the snapping of edited items on mouse-up and the cell picked by ruler clicks all read
 * that list. Selection, edit mode, drag start point, ruler ranges and the checkbox rectangles that
 * PaintItem stores on each item are state shared between painting and the mouse handlers.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Windows.Forms;


namespace ObdaRa.Coach.Animation
{
	/// <summary>
	/// Zeitleiste, welche Timeline-Elemente anzeigen kann
	/// </summary>
	public class TimelineCtrl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Typen von Bereichen innerhalb eines TimelineCtrl
		/// </summary>
		private enum EdgeStyle
		{
			/// <summary>
			/// gibt an ob der Rand oben anfängt
			/// </summary>
			EdgeSunkenTop,
			/// <summary>
			/// gibt an ob der Rand unten aufhört
			/// </summary>
			EdgeSunkenBottom,
			/// <summary>
			/// gibt an ob der Rand angepasst werden muss
			/// </summary>
			RectAdjust,
			/// <summary>
			/// gibt an ob der Rand erhoben ist
			/// </summary>
			BdrRaisedInner,
			/// <summary>
			/// gibt an ob der Rand hochgehoben ist
			/// </summary>
			EdgeRaised
		};

		/// <summary>
		/// Typen von bearbeitbaren Feldern innerhalb eines Items
		/// </summary>
		private enum SelectionType
		{
			/// <summary>
			/// kein Feld bearbeitbar
			/// </summary>
			None,
			/// <summary>
			/// ganzes Feld bearbeitbar. Stream und Timeline bearbeitung 
			/// erfolgt mittels drag and drop
			/// </summary>
			Item,
			/// <summary>
			/// linker Rand bearbeitbar.
			/// </summary>
			LeftBorder,
			/// <summary>
			/// rechter Rand bearbeitbar.
			/// </summary>
			RightBorder
		}

		/// <summary>
		/// Enum für verschiedene Werte
		/// </summary>
		private enum Defaults
		{
			/// <summary>
			/// Borderwitdh
			/// </summary>
			Border = 2,
			
			/// <summary>
			/// Minimale Höhe vom Lineal
			/// </summary>
			MinHeightRuler = 25,
			/// <summary>
			/// wie viel Platz zwischen zwei Tracks ist
			/// 
			/// nicht ändern !!!
			/// </summary>
			TrackSpace = 6,
			/// <summary>
			/// wie groß die lange Striche im Lineal sind
			/// 
			/// nicht ändern !!!
			/// </summary>
			RulerTickHeight = 12,
			/// <summary>
			/// wie groß die mittleren Striche im Lineal sind
			/// 
			/// nicht ändern !!!
			/// </summary>
			RulerTickHeightMed = 8,
			/// <summary>
			/// nicht ändern !!!
			/// wie groß die kurzen Striche im Lineal sind
			/// </summary>
			RulerTickHeightShort = 4,
			/// <summary>
			/// Space zwischen zwei langen Strichen im Timeline in Pixel
			/// </summary>
			RulerMinTickSpace = 30,
			/// <summary>
			/// maximale Abstand zwischen zwei langen Strichen
			/// </summary>
			RulerMaxTickSpace = 100,
			/// <summary>
			/// Größe vom Up/Down-Button und Left/Right-Button in Pixel
			/// </summary>
			SizeLineScroll = 10,
			/// <summary>
			/// wie viel Pixel frei bleiben bis der Name des Timelineelement
			/// wiederholt wird
			/// </summary>
			SpaceRepeatItemText = 400,

			/// <summary>
			/// Space of mouse pointer that is detected for timelineitem border
			/// </summary>
			ItemBorderWidthMouse = 5,

			/// <summary>
			/// Groesse der Checkboxen in Pixel
			/// </summary>
			CheckBoxSize = 8
		}

		/// <summary>
		/// defaut Farbe von einem Track ohne Experimente
		/// </summary>
		private static readonly Color defColorTrack = Color.FromArgb(255, 255, 255);
		/// <summary>
		/// default Farbe von einem Track
		/// </summary>
		private static readonly Color defColorTrackName = Color.FromArgb(0, 0, 0);
		/// <summary>
		/// default Farbe von einem Datum-Ruler
		/// </summary>
		private static readonly Color defColorRulerDate = Color.FromArgb(192, 192, 192);
		/// <summary>
		/// default Farbe von einem Time-Ruler
		/// </summary>
		private static readonly Color defColorRulerTime = Color.FromArgb(224, 224, 224);
		/// <summary>
		/// default Farbe von einem Datum-Ruler im Selektionsbereich
		/// </summary>
		private static readonly Color defColorRulerSelDate = Color.FromArgb(203, 203, 203);
		/// <summary>
		/// default Farbe von einem Time-Ruler im Selektionsbereich
		/// </summary>
		private static readonly Color defColorRulerSelTime = Color.FromArgb(240, 240, 240);

		/// <summary>
		/// Panel mit den Timelineelementen
		/// </summary>
		private ScrollPanel pnlTracks;
		/// <summary>
		/// Panel mit den Tracknamen
		/// </summary>
		private ScrollPanel pnlTrackNames;
		/// <summary>
		/// Panel mit dem Lineal
		/// </summary>
		private ScrollPanel pnlRuler;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Timeline, welches angezeigt wird
		/// </summary>
		private Timeline timeline;
		/// <summary>
		/// berechnete Breite vom TrackName-List-Panel
		/// </summary>
		private int widthTrackNames;
		/// <summary>
		/// Schriftarten
		/// </summary>
		private Font font;
		/// <summary>
		/// Bold font for track names and hour labels. It equals the plain font until OnLoad builds
		/// a bold copy, and both CalcWidthTrackNames and CalcHeightRuler measure with it.
		/// </summary>
		private Font fontBold;
		/// <summary>
		/// Three-quarter-size font created in OnLoad. The ruler uses it only for ticks whose minute
		/// is not zero, and their text is empty.
		/// </summary>
		private Font fontSmall;
		/// <summary>
		/// ausgewähltes Timelineelement
		/// </summary>
		private TimelineItem itemSel;
		/// <summary>
		/// Höhe der ursprünglichen Schrift
		/// </summary>
		private int originalFontHeight;
		/// <summary>
		/// zuletzt bekannte horizontale Scrollposition
		/// </summary>
		private int scrollPosX;
		/// <summary>
		/// zeigt auch Items, deren Start gleich dem Ende ist
		/// </summary>
		private bool alwaysShowItem;
		/// <summary>
		/// Items mit der Maus bearbeitbar
		/// </summary>
		private bool canEditByMouse;
		/// <summary>
		/// aktuelle Art der Mausbearbeitung
		/// </summary>
		private SelectionType curSelEditType;
		/// <summary>
		/// Tooltip im Tracks-Panel
		/// </summary>
		private System.Windows.Forms.ToolTip tooltip;
		/// <summary>
		/// Item, zu dem zuletzt ein Tooltip gezeigt wurde
		/// </summary>
		private TimelineItem itemWithLastToolTip;
		/// <summary>
		/// gibt an ob ein Item gerade per Drag and Drop verschoben wird
		/// </summary>
		private bool DD;

		/// <summary>
		/// Ereignis temporärer Items ändert
		/// </summary>
		public event TimelineEventHandler ItemSelected;
		/// <summary>
		/// Ereignis temporärer Items wurde ausgewählt
		/// </summary>
		public event TimelineItemEventHandler AfterItemSelected;
		/// <summary>
		/// Ereignis Item wird geändert
		/// </summary>
		public event TimelineItemEventHandler ItemMouseChanging;
		/// <summary>
		/// Ereignis Item wurde schon geändert
		/// </summary>
		public event TimelineItemEventHandler AfterItemMouseChanged;
		/// <summary>
		/// Ereignis Doppelklick in TrackItemCtrl
		/// </summary>
		public event TimelineItemMouseEventHandler DoubleClickTrackItem;

		/// <summary>
		/// Ereignis Rechtsklick in TimelineCtrl
		/// </summary>
		public event TimelineCtrlMouseEventHandler RightClick;
		
		/// <summary>
		/// Ereignis Check box von einem Timelineelement hat sich verändert
		/// </summary>
		public event TimelineItemCheckBoxEventHandler TrackItemCheckBoxCheckedChange;
		
		/// <summary>
		/// ausgewählte Frames neu definiert
		/// </summary>
		public event System.EventHandler SelectedFramesChanged;

		/// <summary>
		/// ausgewähltes Stop-Frame neu definiert
		/// </summary>
		public event System.EventHandler SelectedStopFrameChanged;

		/// <summary>
		/// Skalierung des Timelines. Der erste Pixel-Wert ist die Breite einer Einheit
		/// in der horizontalen Ausrichtung. Der zweite Pixel-Wert ist die Breite einer Einheit
		/// jedoch in der vertikalen Ausrichtung. Ist der erste Wert die größere, wird 
		/// der Zeitbereich gedehnt und umgekehrt
		/// </summary>
		private Size sizeScale = new Size(150, 3600);

		/// <summary>
		/// Startdatum des Timelines
		/// </summary>
		private System.DateTime dtStart = new DateTime(2000, 1, 1);
		/// <summary>
		/// Ende des Timelines
		/// </summary>
		private System.DateTime dtStop = new DateTime(2000, 1, 6);

		/// <summary>
		/// Gibt an ob das Ende vom Timeline immer größer ist als der heutige
		/// Tag, wenn es kein aktuelles Ende im Timeline gibt bzw. wenn man
		/// das Timeline aktuell ist.
		/// </summary>
		private bool minEndIsToday = true;

		// Override ohne Tage
		/// <summary>
		/// User kann den Anfang vom Timeline selber setzen.
		/// </summary>
		private DateTime dtStartUser = DateTime.MinValue;
		/// <summary>
		/// User kann das Ende vom Timeline selber setzen.
		/// </summary>
		private DateTime dtStopUser = DateTime.MaxValue;

		/// <summary>
		/// Minimaltimespan welcher nach einer Mausaktion selektiert wird
		/// z.B. nach click auf Ruler-Scrollbar
		/// </summary>
		private System.TimeSpan minTimeSpanAfterMouseEdit = new TimeSpan(0, 0, 1, 0, 0);

		/// <summary>
		/// zeige Tooltip beim Mousemove
		/// </summary>
		public bool showToolTip = true;

		/// <summary>
		/// letzte Position vom Doppelklick bzw MouseMove im Tracks Panel
		/// </summary>
		private Point ptLastDD = Point.Empty;

		/// <summary>
		/// fps gibt die Anzahl an Bildern pro Sekunde an.
		/// </summary>
		private int fps = 16;

		/// <summary>
		/// in diesem List werden alle x-Koordinaten gespeichert an denen
		/// man einen Raster im TracksPanel sehen kann
		/// </summary>
		private List<int> rasterCoord = new List<int>();

		/// <summary>
		///  in dieser Variable wird gespeichert um wie viel ich Raster-Koordinate verschieben muss
		///  wenn ich im Ruler die letzten x Pixel zeichnen muss
		/// </summary>
		private int rasterOffset = -1;

		/// <summary>
		/// Startzeit von einer Selection im Ruler
		/// </summary>
		private DateTime rulerSelectionStart = DateTime.MinValue;

		/// <summary>
		/// Stopzeit von einer Selection im Ruler
		/// </summary>
		private DateTime rulerSelectionEnd = DateTime.MinValue;
		/// <summary>
		/// Startzeit von einer Stopselection im Ruler
		/// </summary>
		private DateTime rulerStopStart = DateTime.MinValue;

		/// <summary>
		/// Stopzeit von einer Stopselection im Ruler
		/// </summary>
		private DateTime rulerStopEnd = DateTime.MinValue;
		
		/// <summary>
		/// Hintergrund von selektiertem Inhalt im Timeline in gerader Reihenfolge
		/// </summary>
		private Color colorGridOdd = Color.LightGreen;
		/// <summary>
		/// Hintergrund von selektiertem Inhalt im Timeline in ungerader Reihenfolge
		/// </summary>
		private Color colorGridEven = Color.LightBlue;
		/// <summary>
		/// Hintergrund von selektiertem Inhalt im Timeline
		/// </summary>
		private Color colorGridSel = Color.LightYellow;

		/// <summary>
		/// Gibt an jedem Checkbox den Tooltip in Abhängigkeit vom
		/// Typ des Checkboxen ((Visible, PathVisible, Before/After)) aus.
		/// Der tooltip wird im mousemove event bestimmt, allerdings kann jeder Client
		/// den Tooltip ändern. Die änderung kann dann im TrackItemCheckBoxCheckedChange
		/// Event stattfinden
		/// </summary>
		private Dictionary<TimeLineCheckbox, string> timelineCheckboxToolTip = new Dictionary<TimeLineCheckbox, string>();

		/// <summary>
		/// Konstruktor
		/// </summary>
		public TimelineCtrl()
		{
			// This call is required by the Windows Forms Designer.
			InitializeComponent();

			// Until OnLoad runs, all three fonts share the control's Font, so any measuring done
			// before loading (for example CalcWidthTrackNames called through SetTimeline) uses the
			// regular weight.
			font = Font;
			fontBold = font;
			fontSmall = font;

			originalFontHeight = font.Height;

			// Sets the ruler to its minimum height of 25 pixels and moves the names and tracks
			// panels up below it. OnLoad later resizes the ruler to fit the bold font.
			SetRulerHeight(Convert.ToInt32(Defaults.MinHeightRuler));

			tooltip = new System.Windows.Forms.ToolTip();
			// The tracks panel gets placeholder text so that the tooltip is active for it and
			// raises Popup. There tooltip_Popup decides, item by item, whether to cancel the popup
			// or replace the text.
			tooltip.SetToolTip(this.pnlTracks, "Dummy");
			tooltip.Popup += new PopupEventHandler(this.tooltip_Popup);

			// One raster half-step in seconds: 3600 / 16 fps = 225 s (3 min 45 s). The ruler draws
			// a tick every second half-step, so one cell is 450 s. SetRulerSelection and
			// SetRulerStopSelection use twice this value as the selection length.
			minTimeSpanAfterMouseEdit = new TimeSpan(0, 0, 3600 / fps);
		}

		/// <summary>
		/// benutzte Ressourcen bereinigen
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed resources are released only on an explicit Dispose call, not when called
			// from a finalizer.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (fontBold != null && fontBold != font)
					fontBold.Dispose();
				if (fontSmall != null && fontSmall != font)
					fontSmall.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlRuler = new ScrollPanel();
			this.pnlTrackNames = new ScrollPanel();
			this.pnlTracks = new ScrollPanel();

			this.SuspendLayout();

			// pnlRuler
			this.pnlRuler.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.pnlRuler.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlRuler.Location = new System.Drawing.Point(0, 0);
			this.pnlRuler.Name = "pnlRuler";
			this.pnlRuler.PageScrollTotalSteps = 20;
			this.pnlRuler.Size = new System.Drawing.Size(768, 30);
			this.pnlRuler.StdScrollPercentOfViewWidth = 50;
			this.pnlRuler.TabIndex = 2;
			this.pnlRuler.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlRuler_Paint);
			this.pnlRuler.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlRuler_MouseUp);

			// pnlTrackNames
			this.pnlTrackNames.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.pnlTrackNames.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlTrackNames.Location = new System.Drawing.Point(0, 34);
			this.pnlTrackNames.Name = "pnlTrackNames";
			this.pnlTrackNames.PageScrollTotalSteps = 20;
			this.pnlTrackNames.Size = new System.Drawing.Size(64, 230);
			this.pnlTrackNames.StdScrollPercentOfViewWidth = 50;
			this.pnlTrackNames.TabIndex = 1;
			this.pnlTrackNames.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlTrackNames_Paint);
			this.pnlTrackNames.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlTrackNames_MouseUp);

			// pnlTracks
			this.pnlTracks.Anchor = ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pnlTracks.AutoScroll = true;
			this.pnlTracks.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlTracks.Location = new System.Drawing.Point(64, 34);
			this.pnlTracks.Name = "pnlTracks";
			this.pnlTracks.PageScrollTotalSteps = 20;
			this.pnlTracks.Size = new System.Drawing.Size(704, 230);
			this.pnlTracks.StdScrollPercentOfViewWidth = 50;
			this.pnlTracks.TabIndex = 0;
			this.pnlTracks.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlTracks_Paint);
			this.pnlTracks.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlTracks_MouseMove);
			this.pnlTracks.HorizontallyScrolled += new System.EventHandler(this.pnlTracks_HorizontalScroll);
			this.pnlTracks.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pnlTracks_MouseDoubleClick);
			this.pnlTracks.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlTracks_MouseDown);
			this.pnlTracks.VerticallyScrolled += new System.EventHandler(this.pnlTracks_VerticalScroll);
			this.pnlTracks.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlTracks_MouseUp);
			
			// TimelineCtrl
			this.Controls.Add(this.pnlRuler);
			this.Controls.Add(this.pnlTrackNames);
			this.Controls.Add(this.pnlTracks);
			this.Name = "TimelineCtrl";
			this.Size = new System.Drawing.Size(768, 264);
			this.Leave += new System.EventHandler(this.TimelineCtrl_Leave);
			this.Enter += new System.EventHandler(this.TimelineCtrl_Enter);
			

			this.ResumeLayout(false);
		}
		#endregion

		#region public property

		/// <summary>
		/// Gibt an ob das Ende vom Timeline immer größer ist als der heutige
		/// Tag, wenn es kein aktuelles Ende im Timeline gibt bzw. wenn man
		/// das Timeline aktuell ist.
		/// </summary>
		public bool EndPosGreaterEqualToday
		{
			// Read by CalcTimelineStartStop. When true, a stop time earlier than now is replaced
			// by now, so the axis reaches at least to the end of today. A change takes effect on
			// the next UpdateTimeline.
			get { return minEndIsToday; }
			set { minEndIsToday = value; }
		}

		/// <summary>
		/// gibt an ob auch Timelineelement gezeigt werden, wo die end und/oder
		/// start gleich der dtStart bzw dtStop sind
		/// </summary>
		public bool AlwaysShowItem
		{
			// Read by GetItemPos. When set, an item whose From is at or after its To is given a
			// width of one minute from From, so it does not collapse to zero pixels.
			get { return alwaysShowItem; }
			set { alwaysShowItem = value; }
		}

		/// <summary>
		/// Timelineelemente sind verschiebbar mit der Maus bzw.
		/// Maus wird umgewandelt, falls beim Überlappen mit dem Border
		/// eines Items ist
		/// </summary>
		public bool CanEditByMouse
		{
			// Checked by pnlTracks_MouseDown and UpdateCursor. Border dragging and the resize
			// cursor need both this flag and the item under the pointer being the selected one.
			// Moving a whole item by its body does not depend on it.
			get { return canEditByMouse; }
			set { canEditByMouse = value; }
		}

		/// <summary>
		/// Gibt die minimale Zeitspanne an, die einzelnen Tracking-Elemente
		/// haben müssen. Ist schreibgeschützt.
		/// </summary>
		public System.TimeSpan MinTimeSpanAfterMouseEdit
		{
			// 225 s at 16 fps. MouseMove keeps an edited item at least this long, and the ruler's
			// step counter divides time by it.
			get { return minTimeSpanAfterMouseEdit; }
		}

		/// <summary>
		/// Größtmöglicher Zoom-Faktor aufgrund theoretischer Zeitdifferenzen zwischen zwei an-
		/// kommenden Digitalbildern. Ist schreibgeschützt.
		/// </summary>
		public static Size SizeScaleMin
		{
			// Scale at the smallest zoom step: GetSizeScaleFromZoom(25, 100) keeps the width 150
			// and gives a height of 3600 * 100 / 25 = 14400, i.e. 150 pixels per four hours.
			get { return GetSizeScaleFromZoom(new Size(arZoom[0], 100)); }
		}

		/// <summary>
		/// Minimum bzw. geringster möglicher Zoom-Wert des Zeitstrahls.
		/// </summary>
		public static int MinZoomPercentage
		{
			// arZoom is sorted ascending, so the first entry is the smallest percentage and the
			// last entry the largest.
			get { return arZoom[0]; }
		}

		/// <summary>
		/// Maximum bzw. größter möglicher Zoom-Wert des Zeitstrahls.
		/// </summary>
		public static int MaxZoomPercentage
		{
			get { return arZoom[arZoom.Length - 1]; }
		}

		/// <summary>
		/// Gibt die Farbe der ungeraden Hintergrundbalken der SelectionColor an.
		/// </summary>
		public System.Drawing.Color ColorGridOdd
		{
			// PaintTracks uses this colour for raster cells whose index, counted from dtStart, is
			// odd. A change shows on the next repaint.
			get { return colorGridOdd; }
			set { colorGridOdd = value; }
		}

		/// <summary>
		/// Gibt die Farbe der geraden Hintergrundbalken der SelectionColor an.
		/// </summary>
		public System.Drawing.Color ColorGridEven
		{
			// PaintTracks uses this colour for raster cells whose index, counted from dtStart, is
			// even.
			get { return colorGridEven; }
			set { colorGridEven = value; }
		}

		/// <summary>
		/// Button-Hintergrundfarbe des ausgewählten ersten Time-Buttons.
		/// </summary>
		public System.Drawing.Color ColorGridSel
		{
			// PaintTracks uses this colour to fill the raster cell that starts at the ruler
			// selection's start.
			get { return colorGridSel; }
			set { colorGridSel = value; }
		}

		/// <summary>
		/// Anzahl der Bilder pro Sekunde. Ist schreibgeschützt.
		/// </summary>
		public int FPS
		{
			// Fixed at 16 in this class. It sets the tick half-step (3600 / fps seconds) and
			// decides which ticks are drawn medium or long.
			get { return fps; }
		}

		#endregion

		#region public methods

		/// <summary>
		/// gesamtes timeline loeschen
		/// </summary>
		public void Reset()
		{
			// Calls Clear on the Timeline object the caller handed in before dropping the
			// reference, so the change reaches that shared object and not just this control.
			if (timeline != null)
			{
				timeline.Clear();
			}
			timeline = null;
			// With timeline null, GetTimelineHeight returns 0 and the vertical scroll range
			// shrinks. The horizontal range still follows the last dtStart/dtStop.
			UpdateScrollBars();
			// MinValue marks 'no range' throughout: PaintRuler and PaintTracks treat it as unset
			// and compute -1 instead of a position.
			rulerSelectionStart = rulerSelectionEnd = DateTime.MinValue;
			rulerStopStart = rulerStopEnd = DateTime.MinValue;
			pnlRuler.Invalidate();
			pnlTrackNames.Invalidate();
			pnlTracks.Invalidate();
		}
	
		/// <summary>
		/// Timeline der angezeigt werden soll
		/// </summary>
		/// <param name="timeline"></param>
		public void SetTimeline(Timeline timeline)
		{
			SetTimeline(timeline, false);
		}

		/// <summary>
		/// überschreibt den Zeitstrahl aufgrund zeitlicher Differenzen
		/// </summary>
		/// <param name="timeline">an zeitliche Differenzen angepaßte Zeitstrahlosition</param>
		/// <param name="forceUpdate">erzwingt, dass die Referenz auf das Timeline neu gesetzt wird, wenn false, nur wenn referenzen unterschiedlich sind</param>
		public void SetTimeline(Timeline timeline, bool forceUpdate)
		{
			// Only reference identity is compared. Handing in the same object after changing its
			// contents does nothing unless forceUpdate is true; UpdateTimeline can be called
			// instead.
			if (forceUpdate || this.timeline != timeline)
			{
				// Timeline und den virtuellen Scrollbereich neu setzen
				this.timeline = timeline;
				// Recomputes the axis range, the names column width and the scroll ranges, and
				// repaints only if one of them changed. The forced path below repaints all child
				// panels anyway.
				UpdateTimeline();

				// Panel und position neu setzen
				if (forceUpdate)
					Invalidate(true);
			}
		}

		/// <summary>
		/// Benutzer kann den Anfang des Timelines selber setzen
		/// </summary>
		/// <param name="dtStart"> Startzeit vom Timeline </param>
		/// <param name="dtStop"> Endzeit vom Timeline </param>
		public void SetUserTimelineRange(DateTime dtStart, DateTime dtStop)
		{
			// The values are only stored here. They take effect at the next UpdateTimeline, where
			// CalcTimelineStartStop lets them override the range taken from the timeline.
			// dtStopUser also limits how far MouseMove lets an item be dragged or stretched to the
			// right.
			this.dtStartUser = dtStart;
			this.dtStopUser = dtStop;
		}

		/// <summary>
		/// Löscht den gesetzten Bereich vom User
		/// </summary>
		public void ClearUserTimelineRange()
		{
			// MinValue and MaxValue are the values CalcTimelineStartStop treats as 'no user
			// range'.
			this.dtStartUser = DateTime.MinValue;
			this.dtStopUser = DateTime.MaxValue;
		}

		/// <summary>
		/// überprüft ob das item selektiert ist
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool IsSelected(TimelineItem item)
		{
			// Reference comparison: an item that is only equal in content to the selection does
			// not count as selected.
			return itemSel == item;
		}

		/// <summary>
		/// Setzt Selektion zurück
		/// </summary>
		public void DeselectAll()
		{
			// No ItemSelected or AfterItemSelected event is raised for a deselection.
			if (itemSel != null)
			{
				// The old rectangle is invalidated before the field is cleared, because
				// InvalidateSelection finds the area to repaint through itemSel.
				InvalidateSelection();
				itemSel = null;
			}
		}

		/// <summary>
		/// Select a track item and, if AutoScroll is enabled, scroll to it.
		/// </summary>
		/// <param name="item">The item to scroll to and select.</param>
		/// <returns></returns>
		public bool Select(TimelineItem item)
		{
			// notify is false, so ItemSelected is not raised and cannot veto; AfterItemSelected
			// still fires. No scrolling happens here; callers such as ProcessCmdKey scroll
			// separately.
			return DoSelect(item, false);
		}

		/// <summary>
		/// Gibt das ausgewählte Element zurück
		/// </summary>
		/// <returns></returns>
		public TimelineItem GetSelectedItem()
		{
			return itemSel;
		}

		/// <summary>
		/// zeigt das Element im TrackPanel an. Das selektierte Element wird
		/// hinter der AlwaysShowItem-Property gezeigt.
		/// </summary>
		public void ShowSelectedItem()
		{
			// Passing false centres the item's start in the panel. For an open-ended item, the
			// point half a panel width after its start is scrolled into view instead (see
			// ScrollItemIntoView).
			ShowSelectedItem(false);
		}
	
		/// <summary>
		/// Zeigt das Timelineelement beim Zentrum das TrackPanels an bzw
		/// versucht dies zu tun.
		/// </summary>
		public void ShowSelectedItem(bool center)
		{
			// Returns without scrolling when nothing is selected, because GetItemPos rejects a
			// null item.
			ScrollItemIntoView(itemSel, center);
		}
	
		/// <summary>
		/// Scrollt das Item im Track-Control so an, dass es in der Mitte
		/// des Panels steht
		/// </summary>
		/// <param name="item"></param>
		public void ShowItem(TimelineItem item)
		{
			// center = true puts the midpoint between the item's From and To in the middle of the
			// panel.
			ScrollItemIntoView(item, true);
		}
		
		/// <summary>
		/// Scrollt Item links ran. Kann aber bestimmen, dass ein wenig Space bleibt.
		/// Im Gegensatz zu der Funktion ScrollItemIntoView, die eine erweiterter
		/// Funktion ist.
		/// </summary>
		/// <param name="item"> das ran zu scrollende Item </param>
		public void ScrollItemToLeftSide(TimelineItem item)
		{
			// Margin in pixels between the item's edge and the panel border.
			const int space = 30;

			// An item with no start has no left edge to scroll to.
			if (item.FromEmpty)
				return ;
			int left, right;
			if (!GetItemPos(item, out left, out right))
				return ;

			// scroll left + space ran --> falls man links ran schon ist, soll
			// das Element rechts eingeblendet werden
			int scroll = 0;
			// When the view's left edge is at or before the item's start, the target becomes 30
			// pixels right of the start; ScrollLogIntoView then only scrolls if that point lies
			// outside the panel. Example: start at log 1000, view from 900 to 1600 → target 1030
			// is inside, so nothing moves.
			if (GetScrollPos().X <= left && this.Width >= space)
				scroll = space;
			ScrollLogIntoView(left + scroll);
		}

		/// <summary>
		/// Scrollt Item rechts ran. Kann aber bestimmen, dass ein wenig Space bleibt.
		/// Im Gegensatz zu der Funktion ScrollItemIntoView, die eine erweiterte
		/// Funktion ist.
		/// </summary>
		/// <param name="item"> das ran zu scrollende Item </param>
		public void ScrollItemToRightSide(TimelineItem item)
		{
			const int space = 30;

			if (item.ToEmpty)
				return ;
			int left, right;
			if (!GetItemPos(item, out left, out right))
				return ;

			// scroll left + space ran --> falls man rechts ran schon ist, soll
			// das Element links eingeblendet werden
			int scroll = 0;
			// Mirror of ScrollItemToLeftSide: the target is pulled 30 pixels left of the item's
			// end when the scroll offset is at or past that end, and the view then moves only if
			// that point is outside the panel.
			if (GetScrollPos().X >= right && this.Width >= space)
				scroll = space;
			ScrollLogIntoView(right - scroll);		
		}

		/// <summary>
		/// Scrollt ein Datum so ran, dass es in der Mitte steht
		/// </summary>
		/// <param name="dt">Datum welches einzublenden ist</param>
		public void ShowDate(DateTime dt)
		{
			// DateToLog gives the absolute x on the full axis; ScrollLogIntoCenter subtracts half
			// the panel width from it.
			ScrollLogIntoCenter(DateToLog(dt));
		}

		/// <summary>
		/// zeigt eine selektierte Area im TrackPanel an, wenn Start und Ende 
		/// ungleich null sind
		/// </summary>
		/// <param name="startStopArea"> </param>
		public void ShowArea(StartStopTime startStopArea)
		{
			// A temporary item that belongs to no track. It only carries the range, so that the
			// item scrolling in ShowItem can be reused.
			TimelineItem item = new TimelineItem();
			item.FromEmpty = false;
			item.ToEmpty = false;
			// A missing start or end is replaced by a one-second span next to the known side, so
			// the temporary item still has a positive length.
			TimeSpan nullTimeSpan = new TimeSpan(0, 0, 0, 1, 0);
			// With both ends missing there is nothing to scroll to.
			if (startStopArea.StartTime == null && startStopArea.StopTime == null)
				return ;
			if (startStopArea.StartTime == null)
			{
				item.From = ((DateTime) startStopArea.StopTime).Subtract(nullTimeSpan);
				item.To = (DateTime) startStopArea.StopTime;
			}
			else if (startStopArea.StopTime == null)
			{
				item.From = (DateTime) startStopArea.StartTime;
				item.To = ((DateTime) startStopArea.StartTime).Add(nullTimeSpan);
			}
			else
			{
				item.From = (DateTime) startStopArea.StartTime;
				item.To = (DateTime) startStopArea.StopTime;
			}
			// Centres the midpoint of the range. A one-second area is a fraction of a pixel wide,
			// so for a single known time that time ends up in the middle.
			ShowItem(item);
		}

		/// <summary>
		/// gibt das Datum der im TrackPanel links stehenden Zeitspanne.
		/// </summary>
		/// <returns>linkes Datum</returns>
		public System.DateTime GetLeftVisibleDate()
		{
			// ClientRectangle.Left is the panel's inner left edge. Adding the scroll offset turns
			// it into a logical x, which LogToDate maps to a time (24 s per pixel at 100 %).
			Rectangle rectPanel = pnlTracks.ClientRectangle;
			int x = rectPanel.Left + GetScrollPos().X;
			return LogToDate(x);
		}

		/// <summary>
		/// zeigt ein Datum am linken Rand von trackctrl an
		/// </summary>
		/// <param name="dt">Datum welches den linken Rand einnehmen soll</param>
		public void SetLeftVisibleDate(System.DateTime dt)
		{
			// Inverse of GetLeftVisibleDate: the logical x of the date becomes the new horizontal
			// scroll offset.
			int pos = DateToLog(dt);
			// eventuellen Linealrand abrechnen
			Rectangle rect = pnlTracks.ClientRectangle;
			pos -= rect.Left;
			SetScrollPosHorz(pos);
		}

		/// <summary>
		/// gibt im TrackPanel sichtbare DateTime-Werte zurück
		/// </summary>
		/// <param name="dtLeft">linker darstellbarer Wert</param>
		/// <param name="dtRight">rechter darstellbarer Wert</param>
		/// <returns>-1 --> DateTime am linken Rand, 1 --> DateTime am rechten Rand, 0 otherwise</returns>
		public int GetVisibleDateRange(out System.DateTime dtLeft, out System.DateTime dtRight)
		{
			// Both edges of the visible client area are shifted by the scroll offset and
			// converted, so dtRight - dtLeft is the panel width times the seconds per pixel.
			Rectangle rect = pnlTracks.ClientRectangle;
			int leftx = rect.Left + GetScrollPos().X;
			dtLeft = LogToDate(leftx);
			int rightx = rect.Right + GetScrollPos().X;
			dtRight = LogToDate(rightx);

			// prüfen, welches Datum dargestellt wird
			if (GetScrollPos().X == 0)
				return -1; // linkes Ende
			if (GetScrollPos().X >= pnlTracks.AutoScrollMinSize.Width - pnlTracks.ClientSize.Width)
				return 1; // rechtes Ende
			return 0; // kein Ende		
		}

		/// <summary>
		/// Überprüft ob das Timelineelement im TrackCtrl zu sehen ist.
		/// </summary>
		/// <param name="item">Element dessen Sichtbarkeit überprüft werden soll.</param>
		/// <returns>true wenn ITemzum Teil oder ganz zu sehen ist</returns>
		public bool IsItemVisible(TimelineItem item)
		{
			// Only the two dates are used; the returned edge flag is ignored.
			System.DateTime dtLeft, dtRight;
			GetVisibleDateRange(out dtLeft, out dtRight);

			if (item.FromEmpty)
			{
				if (item.ToEmpty || dtLeft >= item.To)
					return false;
				return true;
			}
			else
			{
				// A dated item is visible if its start lies in [dtLeft, dtRight), or if it starts
				// at or before dtLeft and is either open-ended or ends after dtLeft.
				if (dtLeft <= item.From && dtRight > item.From)
					return true;
				if (item.From <= dtLeft)
				{
					if (item.ToEmpty || item.To > dtLeft)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Invalidiert (zeichnet neu) das selektierte Item und das Lineal.
		/// </summary>
		public void InvalidateSelection()
		{
			InvalidateSelection(true);
		}

		/// <summary>
		/// Invalidiert (zeichnet neu) das selektierte Item, falls es sichtbar ist.
		/// </summary>
		/// <param name="ruler">gibt an ob Ruler neu gezeichnet werden soll, falls wir das Item überhaupt zeichneten</param>
		public void InvalidateSelection(bool ruler)
		{
			// InvalidateItem returns false when itemSel is null, empty or in no track, and the
			// ruler is then left alone too.
			if (InvalidateItem(itemSel))
			{
				if (ruler)
					pnlRuler.Invalidate();
			}
		}
		
		/// <summary>
		/// Invalidiert (zeichnet neu) item, falls es sichtbar ist. Der Bereich wird
		/// auf den Panel begrenzt.
		/// </summary>
		/// <param name="item"></param>
		public bool InvalidateItem(TimelineItem item)
		{
			// holt sich die Zielposition und gibt bei falscher Position
			// false zurück
			Rectangle rectItem= GetItemRect(item);
			// GetItemRect returns an all-zero rectangle for items that cannot be placed, which
			// means there is nothing to repaint.
			if (!rectItem.IsEmpty)
			{
				// Zielposition wieder auf die akutelle Position des Panel umrechnen
				rectItem = LogToDev(rectItem);

				// Wenn item anschneiden, nicht neu zeichnen, damit der TitleCtrl stehen bleibt
				if (rectItem.Left<pnlTracks.Left)
					rectItem = new Rectangle((rectItem.Left<0) ? 0: rectItem.Left	, rectItem.Top, rectItem.Width, rectItem.Height);
				// A rectangle reaching left of the panel is moved to start at 0 when its left is
				// negative, and one reaching past the right has its width capped at the panel
				// width, so the repaint area stays near the panel.
				if (rectItem.Right>pnlTracks.Right)
					rectItem = new Rectangle(rectItem.Left, rectItem.Top, 
						(rectItem.Right>pnlTracks.Width) ? pnlTracks.Width : rectItem.Width, 
						rectItem.Height);

				// dieser Teil soll neu gezeichnet werden
				rectItem.Inflate(1, 1);
				// Only the item's area is repainted. pnlTracks_Paint still repaints the ruler
				// first on every paint.
				pnlTracks.Invalidate(rectItem);
				return true;
			}
			return false;
		}

		/// <summary>
		/// alle Items im Tracks ungueltig. --> neuzeichnen
		/// </summary>
		public void InvalidateItems()
		{
			pnlTracks.Invalidate();
		}

		/// <summary>
		/// Invalidiert (zeichnet neu) aktuellen Track
		/// </summary>
		/// <param name="track"></param>
		public void InvalidateTrack(TimelineTrack track)
		{
			// Repaints the items of the track one by one; items that cannot be placed are skipped
			// inside InvalidateItem.
			for (int i = 0; i < track.ItemCount; i++)
				InvalidateItem(track[i]);
		}

		/// <summary>
		/// Nächstes Item selektieren
		/// </summary>
		public bool SelectNextItem()
		{

			// This local hides the field of the same name and holds the same reference.
			TimelineItem itemSel = GetSelectedItem();
			if (timeline == null || itemSel == null)
				return false;
			
			// Items with no start are ordered as MinValue, before all dated items.
			DateTime dtBase = itemSel.FromEmpty ? DateTime.MinValue : itemSel.From;
			TimelineTrack track = timeline.FindTrackWithItem(itemSel);
			System.Diagnostics.Debug.Assert(track != null);
			// Index of the selection inside its track. The scan below starts right after it, wraps
			// round at the end and stops when it comes back to the selection, so every other item
			// is visited once.
			int iSel = track.FindItem(itemSel);
			TimelineItem itemNext = null;
			DateTime dtNext = DateTime.MaxValue;

			// A track holding only the selection gives iCur equal to iSel at once, so the loop is
			// skipped and false is returned.
			int iCur = (iSel == track.ItemCount - 1) ? 0 : iSel + 1;
			while (iCur != iSel)
			{
				TimelineItem item = track[iCur];
				DateTime dtItem = item.FromEmpty ? DateTime.MinValue : item.From;
				// Among items with the same start as the selection, one on a higher subtrack is
				// taken, and the lowest such subtrack wins.
				if (dtItem == dtBase)
				{
					if (item.GetSubTrack() == itemSel.GetSubTrack())
						itemNext = item;
					else
					{
						if (item.GetSubTrack() > itemSel.GetSubTrack()
							&& (itemNext == null || dtNext > dtItem
							|| (dtNext == dtItem && itemNext.GetSubTrack() > item.GetSubTrack())))
						{
							itemNext = item;
							dtNext = dtItem;
						}
					}
				}
				else if (dtItem > dtBase)
				{
					// Otherwise the earliest start after the selection's start wins. Example:
					// selection starts 10:00, other items start 09:00, 10:30 and 11:00 → 10:30 is
					// chosen.
					if (itemNext == null || dtNext > dtItem)
					{
						itemNext = item;
						dtNext = dtItem;
					}
				}
				iCur += 1;
				if (iCur >= track.ItemCount)
					iCur = 0;
			}
			if (itemNext != null)
			{
				// notify = true lets ItemSelected handlers veto the change. The visibility check
				// and scroll below run either way.
				DoSelect(itemNext, true);
				// Scrolled so that the item's start comes into view near the left border, matching
				// movement to the right.
				if (!IsItemVisible(itemNext))
					ScrollItemToLeftSide(itemNext);
			}
			// True means a candidate was found, not that the selection actually changed.
			return (itemNext != null);
		}

		/// <summary>
		/// Vorheriges Item selektieren
		/// </summary>
		public bool SelectPrevItem()
		{
			// Mirror of SelectNextItem: the same wrap-around scan over the selection's track, but
			// looking for the latest start before the selection's, and among equal starts for the
			// highest lower subtrack.
			TimelineItem itemSel = GetSelectedItem();
			if (timeline == null || itemSel == null)
				return false;
			
			DateTime dtBase = itemSel.FromEmpty ? DateTime.MinValue : itemSel.From;
			TimelineTrack track = timeline.FindTrackWithItem(itemSel);
			System.Diagnostics.Debug.Assert(track != null);
			int iSel = track.FindItem(itemSel);
			TimelineItem itemPrev = null;
			// dtPrev starts at MinValue so that the first earlier item always replaces it.
			DateTime dtPrev = DateTime.MinValue;

			// The scan order is the same as in SelectNextItem: it starts after the selection and
			// wraps round.
			int iCur = (iSel == track.ItemCount - 1) ? 0 : iSel + 1;
			while (iCur != iSel)
			{
				TimelineItem item = track[iCur];
				DateTime dtItem = item.FromEmpty ? DateTime.MinValue : item.From;
				if (dtItem == dtBase)
				{
					if (item.GetSubTrack() == itemSel.GetSubTrack())
						itemPrev = item;
					else
					{
						if (item.GetSubTrack() < itemSel.GetSubTrack()
							&& (itemPrev == null || dtPrev < dtItem 
							|| (dtPrev == dtItem && itemPrev.GetSubTrack() < item.GetSubTrack())))
						{
							itemPrev = item;
							dtPrev = dtItem;
						}
					}
				}
				else if (dtItem < dtBase)
				{
					if (itemPrev == null || dtPrev < dtItem)
					{
						itemPrev = item;
						dtPrev = dtItem;
					}
				}
				iCur += 1;
				if (iCur >= track.ItemCount)
					iCur = 0;
			}
			if (itemPrev != null)
			{
				DoSelect(itemPrev, true);
				// Moving left, an item out of view is brought in at the right side instead.
				if (!IsItemVisible(itemPrev))
					ScrollItemToRightSide(itemPrev);
			}
			return (itemPrev != null);
		}

		/// <summary>
		/// Nächste Spur selektieren mit demselben Item von der Timeline
		/// </summary>
		/// <returns></returns>
		public bool SelectNextTrack()
		{
			// Moves to the track with the next higher index. The item there is chosen by date, not
			// by subtrack.
			return SelectNextTrack(true);
		}

		/// <summary>
		/// Vorherige Spur selektieren mit demselben Item von der Timeline
		/// </summary>
		/// <returns></returns>
		public bool SelectPrevTrack()
		{
			return SelectNextTrack(false);
		}
		
		/// <summary>
		/// Zeitlich letztes Item finden
		/// </summary>
		/// <param name="track">null --> alle durchsuchen, null als Ergebnis wenn nichts gefunden wurde</param>
		/// <returns></returns>
		public TimelineItem GetLastItem(TimelineTrack track)
		{
			// The latest To wins, compared over the value each item carries. Returns null when
			// there is no timeline, no track matches, or the matching tracks are empty.
			TimelineItem itemLast = null;
			if (timeline == null)
				return itemLast;

			int iLast = timeline.TrackCount;
			for (int i = 0; i < iLast; i++)
			{
				TimelineTrack trackCur = timeline.GetTrack(i);
				// A null track searches all tracks; otherwise only the track equal by reference is
				// searched.
				if (track == null || trackCur == track)
				{
					for (int j = 0; j < trackCur.ItemCount; j++)
					{
						TimelineItem itemCur = trackCur.GetItem(j);
						// Strict greater-than keeps the first of several items that end at the
						// same time.
						if (itemLast == null || itemCur.To > itemLast.To)
							itemLast = itemCur;
					}
				}
			}
			return itemLast;

		}

		/// <summary>
		/// Setzt die Auswahl im Ruler
		/// </summary>
		/// <param name="dtStart"></param>
		/// <param name="dtEnde"></param>
		public void SetRulerSelection(DateTime dtStart, DateTime dtEnde)
		{

			// Two mouse-edit steps, 2 × 225 s = 450 s at 16 fps, is one raster cell. Longer
			// selections are cut to that length.
			System.TimeSpan minMaxTimespan = minTimeSpanAfterMouseEdit + minTimeSpanAfterMouseEdit;

			// The start is taken unchanged; only the end is clamped. Example: start 10:00, end
			// 10:20 → end becomes 10:07:30; start 10:00, end 10:05 stays as given.
			rulerSelectionStart = dtStart;

			// falls der Ruler-Bereich zu lang ist, dann wird ein konstanter Wert genommen	
			if (dtEnde - dtStart > minMaxTimespan)
				rulerSelectionEnd = dtStart.Add(minMaxTimespan);
			else
				rulerSelectionEnd = dtEnde;

			// Repaints ruler and bands so the selection colour moves. PaintRuler may then snap an
			// end that lies between raster lines onto a line.
			Invalidate(true);
			// The event carries no data; handlers read the range back through GetRulerSelection.
			if (SelectedFramesChanged != null)
				this.SelectedFramesChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// erster und letzter ausgewählte markierter Frame.
		/// Wenn nichts ausgewählt ist werden zwei DateTime.MinValue-Werte zurückgegeben.
		/// </summary>
		/// <param name="dtStart">erster ausgewählter Zeitpunkt / Frame</param>
		/// <param name="dtEnde">letzter ausgewählter Zeitpunkt / Frame</param>
		public void GetRulerSelection(out System.DateTime dtStart, out System.DateTime dtEnde)
		{
			// Both are DateTime.MinValue when nothing is selected, for example after Reset.
			dtStart = rulerSelectionStart;
			dtEnde = rulerSelectionEnd;
		}

		/// <summary>
		/// setzt das Stop-Frame
		/// </summary>
		/// <param name="dtEnde"></param>
		public void SetRulerStopSelection(System.DateTime dtEnde)
		{
			// The stop range always spans exactly one raster cell (450 s at 16 fps) ending at
			// dtEnde.
			System.TimeSpan minMaxTimespan = minTimeSpanAfterMouseEdit + minTimeSpanAfterMouseEdit;

			rulerStopEnd = dtEnde;
			rulerStopStart = dtEnde - minMaxTimespan;
			Invalidate(true);

			if (this.SelectedStopFrameChanged != null)
				this.SelectedStopFrameChanged(this, new EventArgs());
		}
		
		/// <summary>
		/// ausgewähltes Stop-Frame, falls ausgewählt sonst FileExamination-Ende
		/// </summary>
		/// <returns></returns>
		public System.DateTime GetRulerStopSelection()
		{
			// Anfang des Stop-Frame-Bereichs ist uninteressant
			return rulerStopEnd;
		}

		#region Zoom

		/// <summary>
		/// ermittelt satskalierung aufgrund von zoom
		/// </summary>
		/// <param name="zoom">zoom für jeweilige sek-date im stream</param>
		/// <returns>skalierung im DLL</returns>
		private static Size GetSizeScaleFromZoom(Size zoom)
		{
			// Exactly one component of the default scale (150 px per 3600 s) changes: a zoom above
			// 100 % raises the pixel count, a zoom below 100 % raises the seconds. Example: 200 %
			// → (300, 3600); 50 % → (150, 7200), i.e. twice and half the default pixels per
			// second.
			Size newSizeScale = new Size(1, 1);
			if (zoom.Width >= zoom.Height)
				newSizeScale = new Size(sizeScaleDef.Width * zoom.Width / zoom.Height,
					sizeScaleDef.Height);
			else
				newSizeScale = new Size(sizeScaleDef.Width,
					sizeScaleDef.Height * zoom.Height / zoom.Width);
			return newSizeScale;
		}

		/// <summary>
		/// zoom skaliert das timeline mit zoom.Width wenn auf einer Zeitspannen von 1 sec 
		/// zoom.Width-Pixel liegen vom Timeline
		/// </summary>
		/// <param name="zoom"></param>
		public void SetZoom(Size zoom)
		{
			Size newSizeScale = GetSizeScaleFromZoom(zoom);

			// Skalierung und Timeline-Position muss neu berechnet werden, falls Skalierung anders ist
			// zum Fall, wo Timeline.SizeImage 0,0 als Wert hatte
			if (newSizeScale != sizeScale && newSizeScale.Height > 0)
			{
				// The date under the panel's left edge is captured before the scale changes and
				// restored afterwards, so zooming keeps the left edge on the same time. Example:
				// left edge at log 1800 at 100 % is 12 h after dtStart; at 50 % the same date is
				// at 900, which becomes the new scroll offset.
				Rectangle rectTracks = pnlTracks.ClientRectangle;

				int posBeforeZoom = rectTracks.Left;
				int posBeforeZoomLog = DevToLog(posBeforeZoom);
				System.DateTime dateBeforeZoom = LogToDate(posBeforeZoomLog);

				sizeScale = newSizeScale;
				// Must run before the scroll position is set, because the new AutoScrollMinSize
				// bounds how far the panel can scroll.
				UpdateScrollBars();

				// set position after zoom to the corresponding date from before zoom
				SetScrollPosHorz(DateToLog(dateBeforeZoom));

				Invalidate(true);
			}
		}

		/// <summary>
		/// zoomt das Timeline aufgrund von prozentualer Angabe.
		/// 100 Prozent sind der default Pixelabstand
		/// </summary>
		/// <param name="percent"></param>
		public void SetZoom(int percent)
		{
			// A percentage p becomes the ratio p:100.
			SetZoom(new Size(percent, 100));
		}

		/// <summary>
		/// gibt den Zoom vom Timeline zurück
		/// </summary>
		public System.Drawing.Size GetZoom()
		{
			// Inverse of GetSizeScaleFromZoom: if the height is the default 3600 the zoom is
			// width:150, otherwise 3600:height. Example: scale (150, 14400) → zoom (3600, 14400) →
			// 25 %.
			Size zoom = new Size(1, 1);
			if (sizeScale.Height == sizeScaleDef.Height)
				zoom = new Size(sizeScale.Width, sizeScaleDef.Width);
			else
				zoom = new Size(sizeScaleDef.Height, sizeScale.Height);
			return zoom;
		}

		/// <summary>
		/// gibt zoom als Prozent zurück
		/// </summary>
		/// <returns></returns>
		public int GetZoomPercent()
		{
			Size size = GetZoom();
	
			// Integer division truncates; a ratio such as 2:3 gives 66.
			return 100 * size.Width / size.Height;
		}

		/// <summary>
		/// Zoom eine stufe größer
		/// </summary>
		public void ZoomIn()
		{
			int curPercent = GetZoomPercent();
			int nextSmaller = 0;
			// Finds the first step greater than the current percentage, which needs arZoom sorted
			// ascending. At 50 % this is 100; at 100 % no step is larger and the zoom stays.
			for (; nextSmaller < arZoom.Length && arZoom[nextSmaller] <= curPercent; nextSmaller++) ;
			if (nextSmaller < arZoom.Length)
				curPercent = arZoom[nextSmaller];
			// SetZoom does nothing when the scale would not change.
			SetZoom(curPercent);
		}

		/// <summary>
		/// Zoom eine stufe kleiner
		/// </summary>
		public void ZoomOut()
		{
			int curPercent = GetZoomPercent();
			int nextLarger = arZoom.Length-1;
			// Scans from the top for the first step below the current percentage; at 50 % that is
			// 25, at 25 % there is none and the zoom stays.
			for (; nextLarger >= 0 && arZoom[nextLarger] >= curPercent; nextLarger--) ;
			if (nextLarger >= 0)
				curPercent = arZoom[nextLarger];
			SetZoom(curPercent);
		}

		/// <summary>
		/// liefert true, falls ZoomIn() noch irgendwas bewirkt
		/// </summary>
		public bool CanZoomIn()
		{
			// Compares with the largest step; a zoom set directly to a value between or beyond the
			// steps is judged the same way.
			return GetZoomPercent() < arZoom[arZoom.Length - 1];
		}

		/// <summary>
		/// liefert true, falls ZoomOut() noch irgendwas bewirkt
		/// </summary>
		public bool CanZoomOut()
		{
			// Compares with the smallest step, the counterpart of CanZoomIn.
			return GetZoomPercent() > arZoom[0];
		}

		/// <summary>
		/// zoomt aufgrund eines Zeitraumangebens comfortable ins Timeline rein
		/// </summary>
		/// <param name="dtVon">Start</param>
		/// <param name="dtBis">Stop</param>
		public void ZoomSpan(DateTime dtVon, DateTime dtBis)
		{
			// The zoom is limited to the range of the fixed steps, 25 to 100 %.
			ZoomSpan(dtVon, dtBis, arZoom[0], arZoom[arZoom.Length-1]);
		}

		/// <summary>
		/// zoomt aufgrund eines Zeitraumangebens comfortable ins Timeline rein
		/// </summary>
		/// <param name="dtVon">Start</param>
		/// <param name="dtBis">Stop</param>
		/// <param name="minZoomPercent">zulässiger Mindestzoom mit dem die Operation ausgeführt werden kann</param>
		/// <param name="maxZoomPercent">zulässiger Maximalzoom mit dem die Operation ausgeführt werden kann</param>
		public void ZoomSpan(DateTime dtVon, DateTime dtBis, int minZoomPercent, int maxZoomPercent)
		{
			// Reversed arguments are swapped, so the span is never negative.
			if (dtVon > dtBis)
			{
				System.DateTime dt = dtVon;
				dtVon = dtBis;
				dtBis = dt;
			}

			// Equal dates skip zooming and only move the left edge.
			if (dtVon < dtBis)
			{
				// Zeitraum berechnen
				int iLogLeft = DateToLog(dtVon);
				int iLogRight = DateToLog(dtBis);

				// Widths of displayed area / item / panel
				Size sizeZoom = GetZoom();
				// Current pixel width of the span and of the visible panel; their ratio says how
				// much the zoom must change for the span to fill the panel.
				int iPanelOri = iLogRight - iLogLeft;
				Rectangle rectTP = pnlTracks.ClientRectangle;
				int iPanelScale = DevToLog(rectTP.Right) - DevToLog(rectTP.Left);
				// At least one pixel is used so that a collapsed panel still yields a positive
				// result before clamping.
				if (iPanelScale == 0)
					iPanelScale = 1; //iPanelScale has to be > 0 or the division leads to an error

				// Skalierung abrechnen
				float fScale = ((float) iPanelScale) / iPanelOri;
				// Example at 100 %: span 300 px wide, panel 600 px → scale 2 → 200 %, clamped to
				// 100; a 1200 px span gives 50 %.
				float fZoom = (sizeZoom.Width) * 100f * fScale / sizeZoom.Height;

				// MIN/MAX-Abfragen
				if (fZoom<minZoomPercent)
					fZoom = minZoomPercent;
				else if (fZoom>maxZoomPercent)
					fZoom = maxZoomPercent;
				
				// The float is truncated, so 62.9 % becomes 62 %. SetZoom accepts any percentage,
				// not only the arZoom steps.
				SetZoom((int) fZoom);
			}

			// The start date is put at the left edge even when the zoom was clamped and the end no
			// longer fits.
			SetLeftVisibleDate(dtVon);
		}
	
		#endregion

		#endregion

		#region Control overrides

		/// <summary>
		/// Load -> Schriftarten erzeugen
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// fontBold keeps the size (6/6) and adds bold; fontSmall is three quarters of the
			// size. These fonts exist only from here on, so measuring before OnLoad uses the
			// regular font.
			font = Font;
			fontBold = new Font(font.FontFamily, font.Size * 6 / 6, font.Style | FontStyle.Bold);
			fontSmall = new Font(font.FontFamily, font.Size * 3 / 4);

			// Fits the ruler to bold line height + 12 tick pixels + 1 + 6 spacing. A hidden ruler
			// keeps the height 0 set by HideRuler.
			if (pnlRuler.Visible)
				CalcHeightRuler();

			// Scrollposition in das ScrollPanel neu setzen
			scrollPosX = GetScrollPos().X;
			
			// beim Neuzeichnen vom Lineal werden Items mit überlappenden Bereichen nachgezeichnet
			this.pnlRuler.Invalidated += new InvalidateEventHandler(this.pnlRuler_Invalidated);
		}

		/// <summary>
		/// Resize -> size der panel neu anpassen
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			// The scroll position is read before base.OnResize lets the anchored panels resize,
			// and written back after UpdateScrollBars has adjusted the ranges to the new panel
			// size.
			Point posScroll = GetScrollPos();

			base.OnResize(e);

			UpdateScrollBars();

			SetScrollPosHorz(posScroll.X);
			SetScrollPosVert(posScroll.Y);

			// alles neu zeichnen lassen
			pnlRuler.Invalidate();
			// Update makes each panel paint now instead of later, so the ruler's rasterCoord is
			// refreshed before the tracks panel paints.
			pnlRuler.Update();
			pnlTrackNames.Invalidate();
			pnlTrackNames.Update();
			pnlTracks.Invalidate();
			pnlTracks.Update();
		}

		/// <summary>
		/// ProcessCmdKeys falls Windows messages verarbeitet werden --
		///  virtuelle Methode reagiert auf shortcuts im Timeline
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			TimelineItem itemSel = GetSelectedItem();
			// With no selection, the first arrow key only picks a starting item in track 0 and is
			// consumed; navigation proper starts with the next key press.
			if (itemSel == null && timeline != null && timeline.TrackCount > 0)
			{
				switch (keyData)
				{
					case Keys.Left:
					case Keys.Right:
					case Keys.Up:
					case Keys.Down:
						Rectangle rectTracks = pnlTracks.ClientRectangle;
						// Date at the middle of the visible area: half the panel width plus the
						// scroll offset.
						DateTime dtMiddle = LogToDate((rectTracks.Left + rectTracks.Right) / 2 + GetScrollPos().X);
						itemSel = timeline[0].FindNearestItem(dtMiddle);
						if (itemSel != null)
						{
							Select(itemSel);
							if (!IsItemVisible(itemSel))
								ScrollItemIntoView(itemSel, true);
						}
						// True tells Windows Forms that the key was handled, even when no item was
						// found.
						return true;

				}
			}

			
			// Vorherige Item-Selektion, falls noch eins in dieser Richtung da ist
			if (keyData == Keys.Left)
				SelectPrevItem();

			// Nächste Item-Selektion, falls noch eins in dieser Richtung da ist
			else if (keyData == Keys.Right)
				SelectNextItem();

			// zeitgleiche Selektion auf vorherige Spur
			else if (keyData == Keys.Up)
				SelectPrevTrack();

			// zeitgleiche Selektion auf nächste Spur
			else if (keyData == Keys.Down)
				SelectNextTrack();

			// eine Seite weiter scrollen bzw. links
			else if (keyData == Keys.PageUp)
				SetScrollPosHorz(GetScrollPos().X - pnlTracks.LineScrollWidth);

			// eine Seite weiter scrollen bzw. rechts
			else if (keyData == Keys.PageDown)
				SetScrollPosHorz(GetScrollPos().X + pnlTracks.LineScrollWidth);
			
			// Zoom im Timeline nach innen
			else if (keyData == Keys.Add)
				ZoomIn();

			// Zoom im Timleine nach außen
			else if (keyData == Keys.Subtract)
				ZoomOut();

			// ...sonst an die Windows-Standard-Funktion übergeben
			else
				return base.ProcessCmdKey(ref msg, keyData);

			// Reached for every handled key, so Left, Right, Up, Down, PageUp, PageDown, Add and
			// Subtract are not processed any further, even when the action changed nothing.
			return true;
		}

		#endregion

		#region coordiate conversions

		/// <summary>
		/// Konvertiert ein Datum aktuell ein Zeitspanne
		/// </summary>
		/// <param name="dt"> Zeit, welche konvertiert werden soll </param>
		/// <returns></returns>
		private int DateToLog(DateTime dt)
		{
			// Logical x is measured from dtStart; dates before it give negative x.
			return SpanToLog(dt - dtStart);
		}

		/// <summary>
		/// Konvertiert ein TimeSpan in ein Panel-Koordinatenwert
		/// </summary>
		/// <param name="span"> zu konvertierende Zeitspanne </param>
		private int SpanToLog(TimeSpan span)
		{
			// Seconds are rounded first, then scaled. At the default 150/3600, 3600 s → 150 px,
			// and 225 s → 9.375 + 0.5 truncated to 9 px.
			int lInSec = (int) ( span.TotalSeconds+0.5 );
			return (int) ( (double) lInSec * sizeScale.Width / sizeScale.Height +0.5 );
		}

		/// <summary>
		/// Konvertiert ein Panel-Wert/DeviceUnit in ein Datum
		/// </summary>
		/// <param name="x"> X-Koordinadenwert, welcher in ein Datum konvertiert werden soll </param>
		private DateTime LogToDate(int x)
		{
			// Inverse of SpanToLog without rounding: at 100 % each pixel is 24 s, so x = 150 is
			// one hour after dtStart. The result keeps fractional seconds.
			double lInSec = x * ((double) sizeScale.Height / sizeScale.Width);
			return dtStart.AddSeconds(lInSec);
		}

		/// <summary>
		/// Konvertiert ein Panel-Wert/DeviceUnit in ein TimeSpan
		/// </summary>
		/// <param name="width"> Breite, welche konvertiert werden soll </param>
		private TimeSpan LogToSpan(int width)
		{
			return LogToSpan(width, sizeScale);
		}

		/// <summary>
		/// konvertiert ein X-Koordinatenwert zu einem TimeSpanWert
		/// </summary>
		/// <param name="width"> X-Koordinatenwert </param>
		/// <param name="sizeScale"> Größe des im Pixel gewählten Zeitintervalls</param>
		/// <returns></returns>
		public static TimeSpan LogToSpan(double width, Size sizeScale)
		{
			// Rounds to whole seconds by adding 0.5 and truncating. At 100 %, 5 px → 120.5 → 120
			// s.
			double span = width * ((double) sizeScale.Height / sizeScale.Width);
			return new TimeSpan(0, 0, 0, (int) (span + 0.5));
		}
		
		/// <summary>
		/// Konvertiert einen X-Koordinadewert (DeviceUnits) in einen TrackPanel-bezogenen Koordinatenwert
		/// </summary>
		/// <param name="pos"></param>
		private int DevToLog(int pos)
		{
			// GetScrollPos is the positive offset of the visible area, so device x 0 maps to the
			// current scroll x.
			return (pos + GetScrollPos().X);
		}
		
		/// <summary>
		/// Konvertiert einen X-Koordinatenwert (Panel) in einen DeviceUnit
		/// </summary>
		private int LogToDev(int pos)
		{
			return (pos - GetScrollPos().X);
		}


		/// <summary>
		/// Konvertiert einen Punkt (in Device Pixeln) in einen logischen Punkt 
		/// </summary>
		/// <param name="point"></param>
		private Point DevToLog(Point point)
		{
			// Used on mouse coordinates before hit testing, because items are laid out in logical
			// coordinates.
			return new Point(point.X + GetScrollPos().X, point.Y + GetScrollPos().Y);
		}
		
		/// <summary>
		/// Konvertiert ein Rechteck (in Device Pixeln) in einem logischen Rechteck
		/// </summary>
		private Rectangle DevToLog(Rectangle rect)
		{
			Point ptOffset = GetScrollPos();
			// Rectangle is a value type, so offsetting the parameter does not touch the caller's
			// variable.
			rect.Offset(ptOffset.X, GetScrollPos().Y);
			return rect;
		}

		/// <summary>
		/// Konvertiert ein Rechteck (Panel) in einem DeviceUnit (Monitor)
		/// </summary>
		private Rectangle LogToDev(Rectangle rect)
		{
			Point ptOffset = GetScrollPos();
			rect.Offset(-ptOffset.X, -GetScrollPos().Y);
			return rect;
		}

		#endregion

		#region TimelineElement bestimmen, welches ausgewählt wurde

		/// <summary>
		/// Mausklick position darf nicht klein als das erste Element
		/// bzw. größer als das letzte Element sein 
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		private TimelineItem ItemFromPoint(Point point)
		{
			// Discards the hit zone; used where only the item matters, such as tooltips.
			SelectionType selType;
			return ItemFromPoint(point, out selType);
		}

		/// <summary>
		/// Mausklick position darf nicht klein als das erste Element
		/// bzw. größer als das letzte Element sein 
		/// </summary>
		/// <param name="point"></param>
		/// <param name="selType"></param>
		/// <returns></returns>
		private TimelineItem ItemFromPoint(Point point, out SelectionType selType)
		{
			// Initialisierungen
			selType = SelectionType.None;
			// selType stays None whenever null is returned.
			if (timeline == null)
				return null;

			// Track aus der Positon berechnen
			TimelineTrack trackAusgew = null;
			// Tracks are stacked from y = 0 with gaps of TrackSpace (6 px), the same layout that
			// PaintTracks and PaintTrackNames draw. A y inside a gap matches no track.
			int trackTop = 0;
			int trackBottom = 0;
			int trackCount = timeline.TrackCount;
			for (int i = 0; i < trackCount; i++)
			{
				// A point above the current track's top lies in the gap just passed, so the search
				// stops there.
				if (point.Y < trackTop)
					// keine weitere Prüfung nötig. Abbruch
					break;
				TimelineTrack track = timeline.GetTrack(i);
				trackBottom = trackTop + GetTrackHeight(track);
				if (point.Y < trackBottom)
				{
					// Track gefunden
					trackAusgew = track;
					break;
				}
				trackTop = trackBottom + Convert.ToInt32(Defaults.TrackSpace);
			}

			// Item aus der Position berechnen, falls Track gefunden wurde
			if (trackAusgew != null && !trackAusgew.Empty)
			{
				// Items rückwärts durchzählen, weil die neuen Items am Ende angehängt sind und deswegen wird
				// dort schneller das Item gefunden
				int subTracks = trackAusgew.SubTrackCount;
				// Scanned from last to first, so where items overlap, the last one in the track's
				// list wins, not the TopItem drawn on top.
				for (int indexItem = trackAusgew.ItemCount - 1; indexItem >= 0; indexItem--)
				{
					TimelineItem item = trackAusgew.GetItem(indexItem);

					Rectangle rectItem;
					// Uses the same virtual GetItemRect as painting, so a derived class that
					// changes the layout changes hit testing too.
					if (GetItemRect(trackAusgew, item, subTracks, trackTop, trackBottom, out rectItem))
					{
						if (rectItem.Contains(point))
						{
							// smallGap: Feld in den Items, wo man die Items verschieben kann. Default: 5 Pixel
							int smallGap = Math.Abs(DevToLog(Convert.ToInt32(Defaults.ItemBorderWidthMouse)) - DevToLog(0));
							// Example: an item covering x 100 to 160 → 100–104 is the left border,
							// 156–159 the right border, 105–155 the body. In items up to 10 px
							// wide every point is a border, with the left border checked first.
							if (point.X < rectItem.Left + smallGap)
								selType = SelectionType.LeftBorder;
							else if (point.X > rectItem.Right - smallGap)
								selType = SelectionType.RightBorder;
							else
								selType = SelectionType.Item;
							return item;
						}
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Mausklick position darf nicht klein als das erste Element
		/// bzw. größer als das letzte Element sein 
		/// </summary>
		private TimelineTrack TrackFromPoint(Point point)
		{
			// Same stacking walk as ItemFromPoint, without looking at items. A point in a gap or
			// below the last track returns null.
			if (timeline == null)
				return null;

			// Track aus der Positon berechnen
			TimelineTrack trackAusgew = null;
			int trackTop = 0;
			int trackBottom = 0;
			int trackCount = timeline.TrackCount;
			for (int i = 0; i < trackCount; i++)
			{
				if (point.Y < trackTop)
					// keine weitere Prüfung nötig. Abbruch
					break;
				TimelineTrack track = timeline.GetTrack(i);
				trackBottom = trackTop + GetTrackHeight(track);
				if (point.Y < trackBottom)
				{
					// Track gefunden
					trackAusgew = track;
					break;
				}
				trackTop = trackBottom + Convert.ToInt32(Defaults.TrackSpace);
			}

			return trackAusgew;
		}

		#endregion

		/// <summary>
		/// Gibt die Breite des Panels für die Time and Folder Ctrl zurück.
		/// </summary>
		public int WidthPanelTracks
		{
			// Outer width of the tracks panel including its border, as set by SetTrackNamesWidth
			// and the anchoring.
			get { return pnlTracks.Width; }
		}
	
		/// <summary>
		/// versteckt das Time-Control im TimelineCtrl
		/// </summary>
		public void HideRuler()
		{
			// Height 0 first moves the names and tracks panels up to y = 2 and stretches them,
			// then the ruler is hidden. OnLoad skips CalcHeightRuler for a hidden ruler, so the
			// height stays 0.
			SetRulerHeight(0);
			pnlRuler.Visible = false;
		}
	
		/// <summary>
		/// versteckt das Track-Name-Control im TimelineCtrl
		/// </summary>
		public void HideTrackNames()
		{
			// The tracks panel then starts at the control's left edge and takes its full width.
			SetTrackNamesWidth(0);
			pnlTrackNames.Visible = false;
		}
	
		/// <summary>
		/// Höhe von dem Control, wo die Zeitleiste steht setzen. Höhe ändert sich in Zukunft nicht mehr
		/// </summary>
		/// <param name="height"></param>
		private void SetRulerHeight(int height)
		{
			// The other panels start 2 px below the ruler and end 1 px above the control's bottom.
			// Example: control 264 high, ruler 25 → panels at y 27, 236 high.
			pnlRuler.Height = height;
			int pos = pnlRuler.Location.Y + height + 2;
			int heightPanel = this.Height - pos - 1;
			pnlTrackNames.Location = new Point(pnlTrackNames.Location.X, pos);
			pnlTrackNames.Height = heightPanel;
			pnlTracks.Location = new Point(pnlTracks.Location.X, pos);
			pnlTracks.Height = heightPanel;
		}

		/// <summary>
		/// Breite von dem Panel zum setzen, wo die Trackname-panels stehen
		/// </summary>
		/// <param name="width"></param>
		public void SetTrackNamesWidth(int width)
		{
			// A 2 px gap separates the columns only while the names column is shown.
			pnlTrackNames.Width = width;
			pnlTracks.Left = pnlTrackNames.Right + ((width == 0) ? 0 : 2);
			pnlTracks.Width = this.Width - pnlTracks.Left;
		}

		/// <summary>
		/// gibt true zurück, falls es noch Platz zum ranscrollen gibt im Timeline, falls sich changed
		/// bestimmt, hat, weil man z.B. die Panel klein bzw. groß gezogen hat
		/// </summary>
		/// <returns></returns>
		private bool UpdateScrollBars()
		{
			Rectangle rectPanel = pnlTracks.ClientRectangle;

			// Anzahl der virtuellen Pixel die zu erwarten ist
			int oldSize;
			int newSize;
			bool didScrollPanel = false;

			// Größe des virtuellen Fensters neu berechnen
			Size size = pnlTracks.AutoScrollMinSize;
			oldSize = size.Width;
			// The horizontal range is set to the full axis width from GetTimelineWidth.
			newSize = GetTimelineWidth() - rectPanel.Width;
			if (newSize < 0)
				newSize = 0;
			if (newSize != oldSize)
			{
				// neue Horizontale Scrollbereich setzen
				Point oldPos = GetScrollPos();
				int oldix = oldPos.X;
				// The previous scroll x is clamped so it cannot point past the end, then
				// re-applied after the new canvas size is set.
				if (oldix > newSize)
					oldix = newSize;
				// AutoScrollMinSize is the panel's virtual canvas size; Windows Forms derives the
				// scroll bars from it and the client size.
				pnlTracks.AutoScrollMinSize = new Size(GetTimelineWidth(),
					pnlTracks.AutoScrollMinSize.Height);
				// Scrollaktion hat im ScrollWindow stattgefunden
				SetScrollPosHorz(oldix);
				didScrollPanel = true;
			}

			// Größe des virtuellen Fensters neu berechnen
			size = pnlTracks.AutoScrollMinSize;
			oldSize = size.Height;
			newSize = GetTimelineHeight() - rectPanel.Height;
			// The vertical range is the total nominal height of all tracks plus their gaps.
			newSize = GetTimelineHeight();
			if (newSize < 0)
				newSize = 0;
			if (newSize != oldSize)
			{
				// neue Vertikale Scrollbereich setzen
				int oldiy = GetScrollPos().Y;
				if (oldiy > newSize)
					oldiy = newSize;
				pnlTracks.AutoScrollMinSize = new Size(pnlTracks.AutoScrollMinSize.Width,
					newSize);
				// Scrollaktion hat im ScrollWindow stattgefunden
				SetScrollPosVert(oldiy);
				didScrollPanel = true;
			}
			// True whenever either range changed; UpdateTimeline repaints in that case.
			return didScrollPanel;
		}

		/// <summary>
		/// aktuelle Scrollposition vom Panel details Pixel für Pixel
		/// </summary>
		/// <returns></returns>
		private Point GetScrollPos()
		{
			// Windows Forms reports AutoScrollPosition as negative offsets; negating gives the
			// positive distance scrolled, which all the Log/Dev conversions use.
			Point autoPos = pnlTracks.AutoScrollPosition;
			return new Point(-autoPos.X, -pnlTracks.AutoScrollPosition.Y);
		}


		/// <summary>
		/// neue horizontale Scrollposition setzen
		/// </summary>
		/// <param name="pos">horizontale Pixel-Position</param>
		private void SetScrollPosHorz(int pos)
		{
			// The setter takes a positive offset, the opposite sign of what the getter returns.
			pnlTracks.AutoScrollPosition = new Point(pos, -pnlTracks.AutoScrollPosition.Y);
		}

		/// <summary>
		/// neue vertikale Scrollposition setzen
		/// </summary>
		/// <param name="pos">vertikale Pixel-Position</param>
		private void SetScrollPosVert(int pos)
		{
			pnlTracks.AutoScrollPosition = new Point(-pnlTracks.AutoScrollPosition.X, pos);
		}

		/// <summary>
		/// Neue Scroll-Position (horizontal), so dass Position pos in der Fenstermitte steht.
		/// </summary>
		/// <param name="pos"></param>
		private void ScrollLogIntoCenter(int pos)
		{
			// Fenstermitte errechnen
			Rectangle rectPanel = pnlTracks.ClientRectangle;
			// Subtracting half the client width puts pos in the middle. Example: panel 700 wide,
			// pos 2000 → scroll to 1650.
			pos -= (rectPanel.Left + rectPanel.Right) / 2;
	
			// neue Scroll-Position setzen
			SetScrollPosHorz(pos);
		}

		/// <summary>
		/// Neue Scroll-Position (horizontal) falls Position pos links im Fensterrahmen noch sichtbar ist.
		/// Und falls nach links rausgescrollt wird, wird immer ein wenig vom Timeline eingeblendet
		/// </summary>
		/// <param name="pos"> Position die einzublenden ist </param>
		private void ScrollLogIntoView(int pos)
		{
			// relative Position (zum Fenster) suchen und nicht wie pos die absolute Position
			pos = LogToDev(pos);

			// soll Position einzublendet werden ?
			Rectangle rectPanel = this.pnlTracks.ClientRectangle;
			// pos is now relative to the visible area. Beyond the right edge the view scrolls by
			// the overshoot; inside it nothing moves; at or left of the left edge the view scrolls
			// back so pos lands on the left border. Example: 800 with a 700-wide panel scrolls 100
			// to the right.
			if (pos > rectPanel.Right)
			{
				// Punkt liegt rechts außerhalb des Fensters -> einblenden
				pos -= rectPanel.Right;
			}
			else if (pos > 0)
			{
				pos = 0;
			}

			// neue Scroll-Position setzen
			SetScrollPosHorz(GetScrollPos().X + pos);
		}

		/// <summary>
		/// Scrollt Item ins Sichtfenster vom TrackCtrl an.
		/// </summary>
		/// <param name="item">Element zu dem der Scrollbar verschoben wird.</param>
		/// <param name="center">Zeige das gesamte Element an</param>
		/// <returns>true wenn Operation erfolgreich ausgeführt werden konnte</returns>
		private bool ScrollItemIntoView(TimelineItem item, bool center)
		{
			int left, right;
			if (!GetItemPos(item, out left, out right))
				return false;
			// For an open-ended item the point half a panel width after its start is scrolled into
			// view. Otherwise either the midpoint (center) or the start is placed in the middle of
			// the panel.
			if (item.ToEmpty) // scroll section into view
			{
				Rectangle rectPanel = pnlTracks.ClientRectangle;
				right = left + rectPanel.Width / 2;
				ScrollLogIntoView(right);
			}
			else if (center) // scroll section into center of window
				ScrollLogIntoCenter((left + right) / 2);
			else  // scroll start into view
				ScrollLogIntoCenter(left);
			return true;
		}

		#region Cached calculated values

		/// <summary>
		/// Das aktuelle Timeline des CTRLs als Eigenschaft.
		/// </summary>
		public Timeline CurrentTimeline
		{
			get { return timeline; }
		}

		/// <summary>
		/// soll immer aufgerufen werden, falls am Timeline rumgedreht wurde und falls es neu gezeichnet werden soll
		/// </summary>
		public virtual void UpdateTimeline()
		{
			// Falls das selektierte Element nicht mehr im Timeline ist, wird die Selektion ersetzt
			if (itemSel != null && timeline != null && !timeline.HasItem(itemSel))
			{
				// A selected item that is no longer in the timeline is cleared, so nothing is
				// selected afterwards.
				InvalidateSelection();
				itemSel = null;
			}

			// Timeline in eine andere Position platzieren, damit wir den ersten tage sehen
			bool bChanged = false;
			// All three steps run even when an earlier one already reported a change, because each
			// updates its own cached value.
			if (CalcTimelineStartStop())
				bChanged = true;

			// Breite von den Trackname-List-Panel neu berechnen
			if (CalcWidthTrackNames())
				bChanged = true;

			// Scrollbars neu berechnen
			if (UpdateScrollBars())
				bChanged = true;
			// Falls Etwas geändert wurde, alles neu zeichnen
			if (bChanged)
				Invalidate(true);
		}

		/// <summary>
		/// Start- und Stop-Zeitpunkt für das ganze Timelineelement neu berechnen,
		/// falls sich was ändert, hat nach der Berechnung eine Änderung stattgefunden und
		/// es wird true zurückgegebe
		/// </summary>
		/// <returns></returns>
		private bool CalcTimelineStartStop()
		{
			DateTime dtStartNew, dtFinishNew;
			// Current local time stands in for a missing start or stop.
			DateTime dtNow = DateTime.Now;

			// Without a timeline the current range is kept.
			if (timeline == null)
				return false;

			// Anfang vom Timelineelement
			object oStart = timeline.StartTime;
			object oStop = timeline.StopTime;
			// Start and stop are plain objects and may be null or DBNull.Value, both meaning 'not
			// set'.
			if (oStart == null || oStart == DBNull.Value)
				dtStartNew = dtNow;
			else
				dtStartNew = (DateTime) oStart;

			// Ende vom Timelineelement
			if (oStop == null || oStop == DBNull.Value || (minEndIsToday && (DateTime) oStop < dtNow))
				dtFinishNew = dtNow;
			else
				dtFinishNew = (DateTime) oStop;
		
			//Bereich von Start und Stop bestimmen
			dtStartNew = dtStartNew.Date;
			// Both ends are cut to midnight and the end is pushed one day further, so the axis
			// covers whole days. Example: 10:30 to 14:00 on one day → midnight to the next
			// midnight, 86 400 s = 3600 px at 100 %.
			dtFinishNew = dtFinishNew.Date;
			System.TimeSpan dayDiff = new TimeSpan(1, 0, 0, 0);
			// Adding a day close to DateTime.MaxValue would overflow, so the end is capped at
			// MaxValue there.
			if (dtFinishNew < DateTime.MaxValue-dayDiff)
				dtFinishNew += dayDiff;
			else
				dtFinishNew = DateTime.MaxValue;

			// Wenn der User sein Intervall definiert hat, gelten diese Werte
			if (dtStartUser != DateTime.MinValue)
				dtStartNew = dtStartUser;

			// A user range replaces the computed ends as given, without the cut to whole days.
			if (dtStopUser != DateTime.MaxValue)
				dtFinishNew = dtStopUser;

			// keine Änderung passiert
			if (dtStartNew == dtStart && dtFinishNew == dtStop)
				return false;

			// Änderung des Timelines
			dtStart = dtStartNew;
			dtStop = dtFinishNew;

			// dtStart is the zero of every logical x, so after a change all positions shift;
			// UpdateTimeline therefore recomputes the scroll ranges next.
			return true;
		}

		/// <summary>
		/// Breite vom Timeline in Device Units
		/// </summary>
		/// <returns></returns>
		private int GetTimelineWidth()
		{
			TimeSpan time = dtStop - dtStart;
			// Whole seconds, truncated, scaled like SpanToLog. Example: 5 days = 432 000 s → 18
			// 000 px at 100 %, 4500 px at 25 %.
			int iPixelsInSek = (int) time.TotalSeconds;
			return (int) ( (double) iPixelsInSek * sizeScale.Width / sizeScale.Height + 0.5 );
		}

		/// <summary>
		/// Höhe vom Timeline in Device Einheiten
		/// </summary>
		/// <returns></returns>
		private int GetTimelineHeight()
		{
			// falls timelineelement kein Wert hat dann 0 zurück
			if (timeline == null)
				return 0;

			// Anzahl Tracks bekommen und falls es keine Tracks gibt, dann sofort
			// zurückgeben
			int tracksCount = timeline.TrackCount;
			if (tracksCount == 0)
				return 0;

			// temporaere Variable
			int hSum = 0;

			// alle Höhen in Track aufsummieren
			for (int i = 0; i < tracksCount; i++)
			{
				int h = timeline.GetTrack(i).Height;
				hSum += h;
			}
			// Gaps lie only between tracks: n tracks have n − 1 gaps of 6 px. Uses each track's
			// nominal Height, not the stretched height from GetTrackHeight.
			hSum += (tracksCount-1) * Convert.ToInt32(Defaults.TrackSpace);

			// Ergebnis zurückgeben
			return hSum;
		}

		/// <summary>
		/// gibt real gezeichnete Höhe von track zurück, falls Panel so bemessen ist, dass man doch mehr Platz für Track verwenden könnte
		/// </summary>
		/// <param name="track">Track dessen Höhe gefragt ist</param>
		/// <returns>nutzbare Höhe des Tracks im aktuell angezeigten Timeline</returns>
		private int GetTrackHeight(TimelineTrack track)
		{
			int h = track.Height;
			
			// falls woanders im Timeline keine Tracks sind und der Panel sehr groß ist, dann
			// nutze einen großen Teil vom TrackName-List-Panel, ansonsten benutze einen kleineren Teil
			Rectangle rectPanel = pnlTracks.ClientRectangle;
			int panelHeight = rectPanel.Height;
			// Spare vertical space in the panel is split evenly between tracks. Example: panel 300
			// px, two tracks of 80 px plus one 6 px gap = 166 → 134 spare → each track 80 + 67 =
			// 147, unless MaxHeight is lower.
			int height = panelHeight - GetTimelineHeight();
			if (height > 0)
			{
				// jeden Track kriegt den gleichen Anteil von der Restfläche
				int tracksCount = timeline.TrackCount;
				// Reads timeline.TrackCount, so this method is used only while a timeline is set.
				if (tracksCount > 0)
					h += height / tracksCount;
			}

			// MaxHeight abprüfen
			if (h > track.MaxHeight)
				return track.MaxHeight;
			return h;
		}

		/// <summary>
		/// Breite vom TrackName-List-Panel, wird intern immer berechnet, wenn
		/// irgendwas am Timeline rumgesetzt wird
		/// 
		/// Falls Breite sich ändert, wird auch true zurückgegeben
		/// </summary>
		/// <return> hat sich die Breite vom Trackname-List-Panel verändert</return>
		private bool CalcWidthTrackNames()
		{
			if (timeline == null)
				return false;

			// Variablen
			int widthAll = 0;
			int widthMax = 0;
			string text;

			// Anzahl von Tracks
			int tracksCount = timeline.TrackCount;

			// Neuen Graph erstellen, bzw alten holen
			Graphics g = this.CreateGraphics();

			// alle Texte abmessen und Breite in pix berechnen
			try
			{
				for (int i = 0; i < tracksCount; i++)
				{
					TimelineTrack track = timeline.GetTrack(i);
					text = track.Name;
					// Measured with the bold font used for drawing; a track image wider than its
					// name sets the width instead.
					int width = (int) (g.MeasureString(text, fontBold).Width + 0.5);
					System.Drawing.Image img = track.Image;
					if (img != null)
					{
						width = Math.Max(width, img.Width);
					}
					// größte Breite zwischenspeichern
					if (width > widthMax)
						widthMax = width;
				}
			}
			finally
			{
				// Graphik wieder entsorgen
				g.Dispose();
				g = null;
			}

			// 10 px padding. With no tracks, or names and images of zero width, the width stays 0.
			if (widthMax > 0)
				widthAll = widthMax + 10;

			// falls Breite sich nicht ändert kein neuzeichnen notwendig ist
			if (widthAll == widthTrackNames)
				return false;

			widthTrackNames = widthAll;
			// The column width is only cached here; the panel itself is resized through
			// SetTrackNamesWidth.
			Invalidate(true);
			return true;
		}

		/// <summary>
		/// gibt die Logischen Item-Einheiten im Track zurück. Grenzen die Koordinaten auf das virtuelle Panel ab
		/// und falls das Item leer ist, wird false zurückgegeben
		/// </summary>
		/// <param name="item"></param>
		/// <param name="rnLeft"></param>
		/// <param name="rnRight"></param>
		/// <returns></returns>
		private bool GetItemPos(TimelineItem item, out int rnLeft, out int rnRight)
		{
			if (item == null || item.Empty)
			{
				rnLeft = 0;
				rnRight = 0;
				return false;
			}

			// A missing start maps to x = 0, i.e. dtStart.
			if (!item.FromEmpty)
				rnLeft = DateToLog(item.From);
			else
				rnLeft = 0;

			// A zero-length or reversed item with AlwaysShowItem set gets a one-minute width
			// (about 2.5 px at 100 %, rounded by SpanToLog). A missing end runs to dtStop, the
			// right end of the axis.
			if (!item.ToEmpty)
				if (alwaysShowItem && !item.FromEmpty
					&& item.From >= item.To)
					rnRight = DateToLog(item.From.Add(new TimeSpan(0, 0, 1, 0, 0)));
				else
					rnRight = DateToLog(item.To);
			else
				rnRight = DateToLog(dtStop);
			return true;
		}

		/// <summary>
		/// gibt die Position vom Item in Device-Units-Logical-Units zurück
		/// </summary>
		/// <param name="item">Item dessen Position geliefert werden soll</param>
		/// <returns>Item-Position</returns>
		private Rectangle GetItemRect(TimelineItem item)
		{
			// Tops are accumulated track by track the same way ItemFromPoint walks them, using
			// GetTrackHeight so that stretched tracks are respected.
			Rectangle rect = new Rectangle(0, 0, 0, 0);
			int left = 0;
			int right = 0;
			
			// Log-Einheiten vom Track bestimmen
			if (!GetItemPos(item, out left, out right))
				return rect;

			int top = 0;     // ober kante des aktuellen Tracks
			int bottom = 0;  // untere kante des aktuellen Tracks

			// bestimme die Vertikale Ausdehnung des Items
			int tracksCount = timeline.TrackCount;
			int i = 0;
			for (; i < tracksCount; i++)
			{
				TimelineTrack track = timeline.GetTrack(i);
				bottom = top + GetTrackHeight(track);

				// bestimme die Vertikale Ausdehnung des Subtrack, wenn es für dieses Item implementiert ist
				if (track.HasItem(item))
				{
					int subTracks = track.SubTrackCount;
					// With subtracks the track height is split evenly, and the last subtrack keeps
					// the track's bottom and absorbs the division remainder. Example: track 0–61,
					// 3 subtracks → step 20; subtrack 1 spans 20–40, subtrack 2 spans 40–61.
					if (subTracks > 1)
					{
						int subTrack = item.GetSubTrack();
						int subStep = (bottom - top) / subTracks;

						top += subTrack * subStep;
						if (subTrack >= subTracks - 1)
							break;
						else
							bottom = top + subStep;
					}
					break;
				}

				top = bottom + Convert.ToInt32(Defaults.TrackSpace);
			}

			// Falls nichts gefunden wird, leeres Rectangle zurückgeben
			if (i==tracksCount)
			{
				// The item was found in no track: an empty rectangle, which InvalidateItem treats
				// as nothing to repaint.
				rect = new Rectangle(0, 0, 0, 0);
				return rect;
			}

			rect = new Rectangle(left, top,	right - left, bottom - top);
			return rect;
		}

		/// <summary>
		/// bestimmt die Position vom Item und gibt pos undsizemitzückt
		/// </summary>
		/// <param name="track"></param>
		/// <param name="item"></param>
		/// <param name="subTracks"></param>
		/// <param name="trackTop"></param>
		/// <param name="trackBottom"></param>
		/// <param name="rectItem"></param>
		/// <returns></returns>
		protected virtual bool GetItemRect(TimelineTrack track, TimelineItem item, int subTracks,
			int trackTop, int trackBottom, out Rectangle rectItem)
		{
			// Same layout as the single-argument overload, but the track bounds are passed in,
			// which saves walking all tracks when the caller already iterates over them.
			rectItem = new Rectangle(0, 0, 0, 0);

			int left;
			int right;

			// Log-Einheiten vom Track bestimmen
			if (!GetItemPos(item, out left, out right))
				return false;

			// Als Ausdehung den Track bekommen
			rectItem = new Rectangle(left, rectItem.Top, right - left, rectItem.Height);

			// Falls Subtracks vorhanden sind, neue Position bestimmen
			if (subTracks > 1)
			{
				int subTrack = item.GetSubTrack();
				int subStep = (trackBottom - trackTop) / subTracks;

				// Top of the item's subtrack band; the height is set just below.
				rectItem = new Rectangle(rectItem.Left, trackTop + subTrack * subStep, 
					rectItem.Width, rectItem.Bottom - (trackTop + subTrack * subStep));

				// unterste Kante auf den letzten Pixel setzen
				if (subTrack >= subTracks - 1)
					rectItem.Size = new Size(rectItem.Width,
						trackBottom - rectItem.Top);
				else // ansonsten soviel Platz lassen, einen subtrack groß
					rectItem.Size = new Size(rectItem.Width, subStep);
			}
			else
			{
				// Without subtracks the item fills the whole track height.
				rectItem = new Rectangle(rectItem.Left, trackTop, rectItem.Width,
					trackBottom - trackTop);
			}

			return true;
		}

		/// <summary>
		/// marker pos
		/// </summary>
		/// <param name="rnLeft"></param>
		/// <param name="rnRight"></param>
		/// <returns></returns>
		private bool GetSelectionPos(out int rnLeft, out int rnRight)
		{
			return GetItemPos(itemSel, out rnLeft, out rnRight);
		}

		/// <summary>
		/// Höhe von dem Control, wo die Zeitleiste steht, falls es sich ändert, wird auch true zurückgegeben
		/// </summary>
		/// <returns>wird auch true zurückgegeben falls es neu gezeichnet werden soll wegen Höhenänderung</returns>
		private bool CalcHeightRuler()
		{
			// Example with a bold font 15 px high: 15 + 12 + 1 + 6 = 34 px.
			int height = fontBold.Height + Convert.ToInt32(Defaults.RulerTickHeight) + 1 + Convert.ToInt32(Defaults.TrackSpace);
			if (pnlRuler.Height == height)
				return false;
			SetRulerHeight(height);
			return true;
		}

		#endregion

		/// <summary>
		/// Zeichnet das Lineal
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="rectRuler"></param>
		protected virtual void PaintRuler(System.Drawing.Graphics graphics, Rectangle rectRuler)
		{
			// Bildschirm-Rechteck vom Panel bekommen
			Rectangle rectSystemTracks = pnlTracks.RectangleToScreen(pnlTracks.ClientRectangle);

			// Position verschiebung zwischen Ruler und Tracks berechnen
			int shift = -(rectSystemTracks.Left - pnlRuler.RectangleToScreen(pnlRuler.ClientRectangle).Left);

			// linker und rechter logischer Rand vom Ruler
			int cutLog = DevToLog(rectRuler.Left) + shift;
			// shift is the ruler's screen left minus the tracks panel's, negative when the names
			// column lies left of the tracks. Adding it maps a ruler pixel onto the tracks'
			// logical axis, so both panels show the same time in the same screen column. These two
			// values bound the visible part of the ruler.
			int cutLogRight = DevToLog(rectRuler.Right) + shift;

			Rectangle rectDate = new Rectangle(rectRuler.Location, rectRuler.Size);

			// Farben und Pen definieren
			SolidBrush brushDate = null;
			Pen pen = new Pen(Color.Black);

			// Rechteck des Auswahlbereiches
			int iLeft = 0, iRight = 0;
			Rectangle rectSel = new Rectangle(0, 0, 0, 0);

			// Falls ein Auswahlbereich vorhanden ist
			if (GetSelectionPos(out iLeft, out iRight))
			{
				// The selected item's span, not the ruler selection, is highlighted here, clipped
				// to the visible part of the axis.
				if (iLeft < cutLog)
					iLeft = cutLog;
				if (iRight > cutLogRight)
					iRight = cutLogRight;

				rectSel = new Rectangle(iLeft, rectDate.Top, iRight - iLeft, rectDate.Height);
				brushDate = new SolidBrush(defColorRulerDate);
				graphics.FillRectangle(brushDate, rectSel);
				brushDate.Dispose();
				if (pen != null)
					pen.Dispose();
				pen = new Pen(Color.FromArgb(0, 0, 0), 0);
				pen.DashStyle = DashStyle.Dot;

				// Rahmen um die Auswahl zeichnen
				if (rectSel.Width >= 0)
				{
					Point[] points = new Point[4];
					// Subtracting scroll and shift turns the logical x back into ruler pixels.
					points[0] = new Point(rectSel.Left - GetScrollPos().X - shift, rectSel.Top);
					points[1] = new Point(rectSel.Left - GetScrollPos().X - shift, rectSel.Bottom - 1);
					points[2] = new Point(rectSel.Right - GetScrollPos().X - shift, rectSel.Bottom - 1);
					points[3] = new Point(rectSel.Right - GetScrollPos().X - shift, rectSel.Top);
					graphics.DrawLine(pen, points[0], points[1]);
					graphics.DrawLine(pen, points[1], points[2]);
					graphics.DrawLine(pen, points[2], points[3]);
					graphics.DrawLine(pen, points[3], points[0]);
				}
			}

			// TimeBereich
			Rectangle rectTime = new Rectangle(rectDate.Left, rectDate.Top, rectDate.Width, rectDate.Height);

			// erster sichtbarer Tag und Nullpunkt der Zeitachse
			int scrollPointX = GetScrollPos().X + shift + rectRuler.Left;
			// firstDate is midnight of the first visible day; the step counter below counts
			// half-steps from it, so tick heights stay tied to the time of day. firstTime is
			// dtStart, the base for hour labels.
			DateTime firstDate = LogToDate(scrollPointX).Date;
			DateTime firstTime = LogToDate(0);

			// Hintergrundfarbe
			brushDate = new SolidBrush(defColorRulerTime);
			// Background in the time colour; the selected item's span is drawn on top of it next.
			graphics.FillRectangle(brushDate, rectDate);
			brushDate.Dispose();

			// Auswahlbereich im Ruler hervorheben
			if (!rectSel.IsEmpty)
			{
				// The span is converted from logical x to ruler pixels and outlined with the
				// dotted pen on both sides.
				rectSel = new Rectangle(rectSel.Left, rectDate.Top, rectSel.Width, rectDate.Height);
				rectSel.Location = new Point(rectSel.Left - GetScrollPos().X - shift, rectSel.Top);
				brushDate = new SolidBrush(defColorRulerSelTime);
				graphics.FillRectangle(brushDate, rectSel);
				brushDate.Dispose();
				graphics.DrawLine(pen, rectSel.Left, rectSel.Top, rectSel.Left, rectSel.Bottom - 1);
				graphics.DrawLine(pen, rectSel.Right, rectSel.Top, rectSel.Right, rectSel.Bottom - 1);
			}

			// Farben und Breiten definieren
			Pen penTick1 = new Pen(Color.FromArgb(0, 0, 0), 1);
			Pen penTick2 = new Pen(Color.FromArgb(0, 0, 0), 2);
			Pen[] penTicks = new Pen[2];
			penTicks[0] = penTick1;
			penTicks[1] = penTick2;

			// Label area: from the top of the ruler down to the tick zone (12 px plus one).
			rectTime = new Rectangle(rectTime.Left, rectDate.Top, rectTime.Width,
				rectDate.Bottom - Convert.ToInt32(Defaults.RulerTickHeight) - 1 - rectDate.Top);

			// Abstand der Striche anhand der Bilder pro Sekunde
			int tickSpace = 3600 / fps;
			TimeSpan tickSpan = new TimeSpan(0, 0, tickSpace);
			int tickWidth = SpanToLog(tickSpan);

			// Start auf eine volle 10-Minuten-Marke legen
			DateTime first = dtStart;
			// The start is rounded to the nearest 10-minute mark: 37 min → 40. A result of 60 is
			// written as :50 plus 10 minutes, so the hour rolls over correctly.
			if (first.Minute % 10 != 0)
			{
				TimeSpan moveSpan = TimeSpan.Zero;
				int moveInMin = (int) (first.Minute / 10.0 + 0.5) * 10;
				if (moveInMin >= 60)
				{
					moveInMin -= 10;
					moveSpan = TimeSpan.FromMinutes(10);
				}
				first = new DateTime(first.Year, first.Month, first.Day, first.Hour, moveInMin, 0);
				if (moveSpan != TimeSpan.Zero)
					first = first.Add(moveSpan);
			}

			// Startposition in Pixel bestimmen
			int cutLeftDev = -rectRuler.Left;
			// These place a first tick position near the ruler's left edge (the remainder within
			// one half-step) and move the start time back by the matching number of half-steps.
			int startDev = cutLeftDev - GetScrollPos().X - shift;
			int start = rectRuler.Left + startDev % tickWidth;
			int stepDev = startDev / tickWidth + 1;
			first -= new TimeSpan(tickSpan.Ticks * stepDev);

			// Startzeit an den linken Rand heranführen
			DateTime cutDateTime = LogToDate(start + GetScrollPos().X + shift);
			// If that time still lies after the time at the start pixel, it is stepped back
			// further, one half-step less than the gap, and the pixel is recomputed from the date.
			if (cutDateTime < first)
			{
				TimeSpan spanMove = first - cutDateTime;
				long iSpanMove = spanMove.Ticks / tickSpan.Ticks;
				if (iSpanMove > 1)
				{
					for (long count = 0; count != iSpanMove - 1; count++)
						first -= tickSpan;
					start = DateToLog(first) - GetScrollPos().X - shift;
				}
			}

			// longElementBreak 1 allows a label on every drawn tick that qualifies; firstTick
			// keeps the leftmost tick unlabelled.
			int longElementBreak = 1;
			bool firstTick = true;

			// Positionen der Raster neu berechnen
			rasterCoord.Clear();

			// Ruler-selection and stop bounds as logical x, or -1 when unset. Ticks falling
			// exactly on them are drawn red, and the snapping after the loop compares them with
			// rasterCoord.
			int restoreRIndex = rulerSelectionStart == DateTime.MinValue ? -1 : DateToLog(rulerSelectionStart);
			int restoreREndIndex = rulerSelectionEnd == DateTime.MinValue ? -1 : DateToLog(rulerSelectionEnd);
			int restoreStopRIndex = rulerStopStart == DateTime.MinValue ? -1 : DateToLog(rulerStopStart);
			int restoreStopREndIndex = rulerStopEnd == DateTime.MinValue ? -1 : DateToLog(rulerStopEnd);

			// Half-steps since midnight of the first visible day; its parity decides whether a
			// tick is drawn.
			int step = (int) ((first - firstDate).TotalSeconds / minTimeSpanAfterMouseEdit.TotalSeconds);
			int idev = start;
			while (idev < rectRuler.Right)
			{
				// Odd half-steps advance the time without drawing, so visible ticks come every 450
				// s (about 18.75 px at 100 %).
				if (step % 2 != 0)
				{
					first += tickSpan;
					idev = DateToLog(first) - GetScrollPos().X - shift;
				}
				else
				{
					int min = first.Minute;
					Pen penLongTick = penTicks[1];

					// Höhe des Strichs abhängig von den Bildern pro Sekunde
					int tickHeight;
					// With fps 16, every fourth half-step is medium and every sixteenth long: 16 ×
					// 225 s = one hour, so long ticks fall on full hours counted from firstDate.
					// The other drawn ticks are short.
					if (step % (fps / 4) == 0)
						tickHeight = (step % fps == 0) ? Convert.ToInt32(Defaults.RulerTickHeight) : Convert.ToInt32(Defaults.RulerTickHeightMed);
					else
						tickHeight = Convert.ToInt32(Defaults.RulerTickHeightShort);

					// Stored for pnlRuler_MouseUp and GetIntervalFromMousePoint, which need the
					// same ruler-to-tracks offset outside painting.
					rasterOffset = shift;
					Color tickColor = penLongTick.Color;

					// Ticks left of |shift| would lie over the names column and are skipped; only
					// ticks over the tracks panel are drawn and recorded.
					if (idev >= Math.Abs(shift))
					{
						int devLog = DevToLog(idev + shift);

						// Grenzen der Auswahl rot markieren
						if (rulerSelectionStart != DateTime.MinValue && rulerSelectionEnd != DateTime.MinValue)
						{
							// Only exact pixel matches turn red, which is why selection bounds
							// between lines are snapped to raster coordinates after the loop.
							if (devLog == restoreRIndex || devLog == restoreREndIndex)
								penLongTick.Color = Color.Red;
						}

						graphics.DrawLine(penLongTick,
							idev, rectDate.Bottom - tickHeight,
							idev, rectDate.Bottom - 1);
						// The colour is restored because the same Pen object is used for every
						// tick.
						penLongTick.Color = tickColor;
						// Each drawn tick's logical x is recorded in ascending order. PaintTracks,
						// the mouse-up snapping and GetIntervalFromMousePoint all read this list.
						rasterCoord.Add(devLog);
					}

					// Beschriftung über dem Strich
					if (step % longElementBreak == 0 && !firstTick)
					{
						Font fontText;
						string text;

						// Only ticks on the full hour get text: the hours since dtStart, e.g. 3 at
						// 03:00 when dtStart is midnight. The small-font branch has empty text and
						// is not drawn.
						if (min == 0)
						{
							fontText = fontBold;
							TimeSpan span = first - firstTime;
							text = span.TotalHours.ToString();
						}
						else
						{
							fontText = fontSmall;
							text = "";
						}

						// Label box at least one half-step wide, centred on the tick.
						int stepInPix = Math.Max((int) Math.Ceiling(graphics.MeasureString(text, fontText).Width), tickWidth);
						rectTime = new Rectangle(idev, rectTime.Top, stepInPix, rectTime.Height);
						StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
						sf.Alignment = StringAlignment.Near;
						sf.LineAlignment = StringAlignment.Far;

						SolidBrush solidBrush = new SolidBrush(Color.Black);
						// Labels whose box starts over the names column are not drawn.
						if (rectTime.X >= Math.Abs(shift) && min == 0)
						{
							rectTime.Location = new Point(idev - rectTime.Width / 2, rectTime.Top);
							graphics.DrawString(text, fontText, solidBrush, rectTime, sf);
						}
						solidBrush.Dispose();
					}
					firstTick = false;

					first += tickSpan;
					idev = DateToLog(first) - GetScrollPos().X - shift;
				}
				step++;
			}

			// Auswahl an die neuen Rasterkoordinaten anpassen
			if (!rasterCoord.Contains(restoreRIndex) && rasterCoord.IndexOf(restoreREndIndex) > 0)
				rulerSelectionStart = LogToDate(rasterCoord[rasterCoord.IndexOf(restoreREndIndex) - 1]);
			// Bounds between raster lines are snapped: a start off the grid moves to the line
			// before its end (above), an end off the grid to the line after its start (here), and
			// the stop range follows the same rules below. Nothing changes when the anchoring
			// bound is off screen.
			if (!rasterCoord.Contains(restoreREndIndex) && rasterCoord.Contains(restoreRIndex) && rasterCoord.IndexOf(restoreRIndex) < rasterCoord.Count - 1)
				rulerSelectionEnd = LogToDate(rasterCoord[rasterCoord.IndexOf(restoreRIndex) + 1]);
			if (!rasterCoord.Contains(restoreStopRIndex) && rasterCoord.IndexOf(restoreStopREndIndex) > 0)
				rulerStopStart = LogToDate(rasterCoord[rasterCoord.IndexOf(restoreStopREndIndex) - 1]);
			if (!rasterCoord.Contains(restoreStopREndIndex) && rasterCoord.Contains(restoreStopRIndex) && rasterCoord.IndexOf(restoreStopRIndex) < rasterCoord.Count - 1)
				rulerStopEnd = LogToDate(rasterCoord[rasterCoord.IndexOf(restoreStopRIndex) + 1]);

			if (pen != null)
				pen.Dispose();
			if (penTick1 != null)
				penTick1.Dispose();
			if (penTick2 != null)
				penTick2.Dispose();
		}

		/// <summary>
		/// Zeichnet die TrackNames
		/// </summary>
		protected virtual void PaintTrackNames(System.Drawing.Graphics graphics)
		{
				// Zero width means the column is hidden or there are no names to show.
				if (widthTrackNames <= 0)
					return;
				if (timeline == null)
					return;

				Rectangle rectTrackNames = pnlTrackNames.ClientRectangle;
				// The rectangle walks down the column with each track's stretched height plus the
				// 6 px gap, matching the tracks panel's layout.
				rectTrackNames.Size = new Size(rectTrackNames.Width,0);

				// alle Tracks zeichnen
				int trackCount = timeline.TrackCount;
				for (int index=0;index<trackCount;index++)
				{
					TimelineTrack track = timeline.GetTrack(index);
					rectTrackNames.Size = new Size(rectTrackNames.Width, GetTrackHeight(track));
					PaintTrackName(graphics, track, rectTrackNames);
					rectTrackNames.Location = new Point(rectTrackNames.Left, rectTrackNames.Top 
						+ rectTrackNames.Height + Convert.ToInt32(Defaults.TrackSpace));
				}
		}

		/// <summary>
		/// Zeichnet einen Trackname
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="track"></param>
		/// <param name="rectTrack"></param>
		private void PaintTrackName(System.Drawing.Graphics graphics, TimelineTrack track, Rectangle rectTrack)
		{
			// aktuelle Position vom Panel bekommen
			Point scrollPos = pnlTracks.AutoScrollPosition;
			// AutoScrollPosition.Y is negative when scrolled, so adding it moves the names up in
			// step with the tracks panel, which owns the scroll bar.
			rectTrack.Location = new Point(rectTrack.Location.X, rectTrack.Location.Y + scrollPos.Y);

			// Sichtbare Kanten von Track einzeichnen (oben und unten)
			ControlPaint.DrawBorder3D(graphics, rectTrack, Border3DStyle.SunkenInner, Border3DSide.Top);
			// Only the top and bottom edges are drawn; the sides are left to the panel border.
			ControlPaint.DrawBorder3D(graphics, rectTrack, Border3DStyle.SunkenInner, Border3DSide.Bottom);
			if (track.Image != null)
			{
				Size size = track.Image.Size;
				// Images with a zero dimension are skipped, as the scaling below divides by them.
				if (size.Height > 0 && track.Image.Size.Width > 0)
				{
					// Prozentualen Anteil der Höhe und Breite zwischen Image und rectTrack
					int iFontHeight = 0;
					if (!string.IsNullOrEmpty(track.Name))
					{
						// Text height is reserved below the image when the track has a name.
						iFontHeight = (int)(Math.Ceiling(graphics.MeasureString(track.Name, fontBold).Height));
					}

					float percentWidth = ((float) rectTrack.Width) / track.Image.Width;
					float percentHeight = ((float) rectTrack.Height-iFontHeight) / track.Image.Height;
					// The smaller ratio keeps the aspect. Example: rectangle 60×50, image 120×40,
					// text 14 px → ratios 0.5 and 0.9 → image drawn 60×20.
					float percent = (percentWidth < percentHeight) ? percentWidth : percentHeight;
		
					// Fläche im Track bestimmen
					int width = ((int) (track.Image.Width * percent));
					int height = ((int) (track.Image.Height * percent));
		
					// Bild im Track zeichnen
					graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					// Without a name the image is centred vertically (iFontHeight is 0 then); with
					// a name it is placed at the top and the text goes below it.
					if (string.IsNullOrEmpty(track.Name))
					{
						graphics.DrawImage(track.Image, rectTrack.Left + (rectTrack.Width - width) / 2,
							rectTrack.Top + (rectTrack.Height - height - iFontHeight) / 2, width, height);
					}
					else
						graphics.DrawImage(track.Image, 
							rectTrack.Left + (rectTrack.Width - width) / 2, rectTrack.Top, width, height);
				}
			}

			// Text zeichnen, falls vorhanden
			if (!string.IsNullOrEmpty(track.Name))
			{
				// TrackName holen
				string text = track.Name;

				// Border reduzieren und Texterzeichnungsrahmen holen
				rectTrack.Inflate(-2, -2);
				StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
				sf.Alignment = StringAlignment.Near;
				sf.LineAlignment = StringAlignment.Near;

				// neue Position hat noch Platz bis zum nächsten track ?
				SizeF sizeText = graphics.MeasureString(text, fontBold);
				// When the measured text width is below the rectangle's height, the text box is
				// shrunk to one text line, centred horizontally, at the bottom when an image is
				// present and in the middle otherwise.
				if (sizeText.Width < rectTrack.Height)
				{
					if (track.Image != null)
						rectTrack = new Rectangle(rectTrack.Left + (int) (rectTrack.Width - sizeText.Width) / 2,
							(int) (rectTrack.Bottom - sizeText.Height), rectTrack.Width, (int) sizeText.Height);
					else
						rectTrack = new Rectangle(rectTrack.Left + (int) (rectTrack.Width - sizeText.Width) / 2,
							(int) (rectTrack.Top + (rectTrack.Height - sizeText.Height) / 2), rectTrack.Width, (int) sizeText.Height);
				}

				// Text in den Track TrackName-Panel zeichnen
				sf.Alignment = StringAlignment.Near;
				sf.LineAlignment = StringAlignment.Center;
				SolidBrush solidBrush = new SolidBrush(defColorTrackName);
				graphics.DrawString(text, fontBold, solidBrush, rectTrack, sf);
				solidBrush.Dispose();
			}
		}

		/// <summary>
		/// Zeichnet die Tracks
		/// </summary>
		protected virtual void PaintTracks(System.Drawing.Graphics graphics)
		{
			#region Scan rasters of timelineelements

			// Falls kein Timeline vorhanden ist, sofort zurückgeben
			if (timeline == null)
				return;

			// überschreibt die Koordinaten mit der aktuellen Startposition in Panel
			Point scrollPos = pnlTracks.AutoScrollPosition;
			// From here on the graphics draw in logical coordinates: AutoScrollPosition is
			// negative when scrolled, so translating by it moves logical x and y onto the visible
			// area.
			graphics.TranslateTransform(scrollPos.X, scrollPos.Y);

			// Bildschirm-Rechteck vom Panel bekommen
			Rectangle rectPaint = pnlTracks.ClientRectangle;

			// Hintergrund zwischen den Tracks in Systemfarbe
			Brush brushBackgr = new SolidBrush(SystemColors.Control);

			// Zeichenrechteck holen, welches bis zum Ende vom RectPaint geht
			Rectangle rectBackgr = new Rectangle(0, rectPaint.Top, rectPaint.Right + GetScrollPos().X, 0);

			// Pinsel für die Raster
			List<SolidBrush> rasterBrush = new List<SolidBrush>();
			// Indices: 0 and 1 alternate the bands, 2 marks the ruler selection, 3 and 4 the stop
			// cell. The order matters, because the band brush is picked by index.
			rasterBrush.Add(new SolidBrush(colorGridEven));
			rasterBrush.Add(new SolidBrush(colorGridOdd));
			rasterBrush.Add(new SolidBrush(colorGridSel));
			rasterBrush.Add(new SolidBrush(Color.Black));
			rasterBrush.Add(new SolidBrush(Color.DarkRed));

			// Without ruler ticks (for example with the ruler hidden) the visible area is filled
			// as a single band starting at the panel's left edge.
			List<int> rasterCoord = this.rasterCoord.Count > 0 ? this.rasterCoord
				: new List<int>(new int[] { DevToLog(pnlTracks.ClientRectangle.Left) });

			// Selektion bearbeiten falls vorhanden
			int leftRaster = rulerSelectionStart == DateTime.MinValue ? -1 : DateToLog(rulerSelectionStart);
			int rightRaster = rulerSelectionEnd == DateTime.MinValue ? -1 : DateToLog(rulerSelectionEnd);
			int leftStopRaster = rulerStopStart == DateTime.MinValue ? -1 : DateToLog(rulerStopStart);
			int rightStopRaster = rulerStopEnd == DateTime.MinValue ? -1 : DateToLog(rulerStopEnd);
			TimelineItem itemLast = GetLastItem(null);
			int endOfRuler = itemLast != null ? DateToLog(itemLast.To) : -1;
			// The stop cell is black when it ends after the last item of all tracks ends, dark red
			// otherwise.
			SolidBrush stopBrush = rightStopRaster > endOfRuler ? rasterBrush[3] : rasterBrush[4];

			// Index des ersten Rasters bestimmen
			int step = 0;
			// This relies on rasterCoord filled by the ruler paint, which pnlTracks_Paint forces
			// to run just before.
			if (rasterCoord.Count > 0)
			{
				TimeSpan time = LogToDate(rasterCoord[0]) - dtStart;
				// Index of the first visible raster counted from dtStart: seconds / 225 gives
				// half-steps, halved to whole cells. Example: first raster at 900 s → 4 → 2, an
				// even cell. Tying the parity to time keeps band colours from swapping when
				// scrolling.
				step = (int) Math.Round(time.TotalSeconds / minTimeSpanAfterMouseEdit.TotalSeconds) / 2;
			}
			if (step < -1)
				step = -1;

			// Bereich links vom ersten Raster
			SolidBrush brush = rulerSelectionStart > DateTime.MinValue && leftRaster < rasterCoord[0] && rightRaster >= rasterCoord[0] ?
				rasterBrush[2] : rasterBrush[(step + 1) % 2];
			// The strip left of the first raster line takes the selection or stop colour when that
			// range starts before the line and reaches past it.
			if (rulerStopStart > DateTime.MinValue && leftStopRaster < rasterCoord[0] && rightStopRaster >= rasterCoord[0])
				brush = stopBrush;
			// Rectangles start at rectPaint.Top + 1 − scrollPos.Y so the bands cover the visible
			// rows whatever the vertical scroll.
			graphics.FillRectangle(brush, new Rectangle(DevToLog(pnlTracks.ClientRectangle.Left), rectPaint.Top + 1 - scrollPos.Y,
				rasterCoord[0] - DevToLog(pnlTracks.ClientRectangle.Left), rectPaint.Bottom - 1));

			// Gesamthöhe aller Tracks
			int tracksCount = timeline.TrackCount;
			int accTrackHeights = 0;
			for (int i = 0; i < tracksCount; i++)
				accTrackHeights += GetTrackHeight(timeline.GetTrack(i));
			// Total stretched height of the tracks; the lower stop markers are placed against it.
			accTrackHeights += (tracksCount - 1) * Convert.ToInt32(Defaults.TrackSpace);

			// alle Raster mit ihrer Farbe füllen
			int r = 0;
			for (; r != rasterCoord.Count - 1; r++)
			{
				// Bands alternate by list index plus the time-based step.
				brush = rasterBrush[(r + step) % 2];

				// Only the cell starting exactly at the selection start is coloured, one cell,
				// which matches the one-cell selections that ruler clicks set.
				if (rulerSelectionStart != DateTime.MinValue && rulerSelectionEnd != DateTime.MinValue &&
					rasterCoord[r] == leftRaster)
					brush = rasterBrush[2];
				if (rulerStopStart != DateTime.MinValue && rulerStopEnd != DateTime.MinValue &&
					rasterCoord[r] == leftStopRaster)
				{
					// The stop cell also gets small squares, one cell wide, at the top and bottom
					// of the cell before it.
					brush = stopBrush;

					// Markierung am vorherigen Raster
					if (r > 0)
					{
						int width = rasterCoord[r] - rasterCoord[r - 1];
						graphics.FillRectangle(stopBrush, new Rectangle(rasterCoord[r - 1], rectPaint.Top + 1, width, rectPaint.Top + width));
						graphics.FillRectangle(stopBrush, new Rectangle(rasterCoord[r - 1], accTrackHeights - width - 1, width, width));
					}

					// Markierung links vom ersten Raster
					if (r == 0)
					{
						// For the first raster the squares go into the partial cell left of it,
						// using the first full cell's width.
						int posZero = rasterCoord[0] - DevToLog(0);
						if (posZero > 0)
						{
							int width = rasterCoord[1] - rasterCoord[0];
							graphics.FillRectangle(stopBrush, new Rectangle(rasterCoord[r] - posZero, rectPaint.Top + 1, width, rectPaint.Top + width));
							graphics.FillRectangle(stopBrush, new Rectangle(rasterCoord[r] - posZero, accTrackHeights - width - 1, width, width));
						}
					}
				}

				// draw raster
				Rectangle rasterArea = new Rectangle(rasterCoord[r], rectPaint.Top + 1 - scrollPos.Y,
					rasterCoord[r + 1] - rasterCoord[r], rectPaint.Bottom - 1);
				// Each band spans from one raster line to the next over the full panel height.
				graphics.FillRectangle(brush, rasterArea);
			}

			// letztes Raster
			brush = leftRaster == rasterCoord[rasterCoord.Count - 1] ? rasterBrush[2] : rasterBrush[(r + step) % 2];
			if (leftStopRaster == rasterCoord[rasterCoord.Count - 1])
			{
				brush = stopBrush;

				if (r > 0)
				{
					int width = rasterCoord[r] - rasterCoord[r - 1];
					graphics.FillRectangle(stopBrush, new Rectangle(rasterCoord[r - 1], rectPaint.Top + 1 - scrollPos.Y, width, rectPaint.Top + width));
					graphics.FillRectangle(stopBrush, new Rectangle(rasterCoord[r - 1], accTrackHeights - width - 1 - scrollPos.Y, width, width));
				}

				if (r == 0)
				{
					int posZero = rasterCoord[0] - DevToLog(0);
					if (posZero > 0)
					{
						int width = rasterCoord[1] - rasterCoord[0];
						graphics.FillRectangle(stopBrush, new Rectangle(rasterCoord[r] - posZero, rectPaint.Top + 1 - scrollPos.Y, width, rectPaint.Top + width));
						graphics.FillRectangle(stopBrush, new Rectangle(rasterCoord[r] - posZero, accTrackHeights - width - 1 - scrollPos.Y, width, width));
					}
				}
			}

			// Rest rechts vom letzten Raster
			graphics.FillRectangle(brush, new Rectangle(rasterCoord[r], rectPaint.Top + 1 - scrollPos.Y,
				DevToLog(pnlTracks.ClientSize.Width) - rasterCoord[r], rectPaint.Bottom - 1));
			#endregion
			
			#region draw the timeline bars

			// Tracks are painted over the bands from top to bottom, moving down by each stretched
			// height and filling the 6 px gaps with the control colour.
			for (int iT = 0; iT < tracksCount; iT++)
			{
				TimelineTrack track = timeline.GetTrack(iT);

				rectBackgr.Size = new Size(rectBackgr.Width, GetTrackHeight(track));
				PaintTrack(graphics, track, rectBackgr);

				// Zwischenraum zwischen den Tracks füllen
				if (iT < tracksCount - 1)
				{
					rectBackgr = new Rectangle(rectBackgr.Left, rectBackgr.Bottom, rectBackgr.Width,
						Convert.ToInt32(Defaults.TrackSpace));
					graphics.FillRectangle(brushBackgr, rectBackgr);
					rectBackgr = new Rectangle(rectBackgr.Left, rectBackgr.Bottom, rectBackgr.Width, 0);
				}
			}

			// Rest unterhalb der Tracks füllen
			rectBackgr = new Rectangle(rectBackgr.Left, rectBackgr.Bottom, rectBackgr.Width, rectPaint.Bottom - rectBackgr.Bottom);
			// The remaining space below the last track is filled with the control colour.
			if (!rectBackgr.IsEmpty)
				graphics.FillRectangle(brushBackgr, rectBackgr);

			if (brushBackgr != null)
				brushBackgr.Dispose();
			if (brush != null)
				brush.Dispose();
			foreach (SolidBrush rb in rasterBrush)
				rb.Dispose();
			#endregion

		}

		/// <summary>
		/// zeichnet einen einzelnen Track und ruft PaintItem auf für eine
		/// Wiederholung
		/// </summary>
		/// <param name="graphics">Paint-Point-Objekt</param>
		/// <param name="track">Track welcher Zeichnen soll</param>
		/// <param name="rectTrack">Rechteck-Position im Panel, wo der Track zu zeichnen ist </param>
		protected virtual void PaintTrack(System.Drawing.Graphics graphics, TimelineTrack track, Rectangle rectTrack)
		{
			// Sichtbare Kanten von Track einzeichnen
			ControlPaint.DrawBorder3D(graphics, rectTrack.Left, rectTrack.Top, 
				rectTrack.Width, rectTrack.Height, Border3DStyle.SunkenInner, Border3DSide.Top);
			ControlPaint.DrawBorder3D(graphics, rectTrack.Left, rectTrack.Top, 
				rectTrack.Width, rectTrack.Height, Border3DStyle.SunkenInner, Border3DSide.Bottom);
			// The item band is shifted 2 px down, below the track's top border line.
			rectTrack.Location = new Point(rectTrack.Left, rectTrack.Top + 2);

			Rectangle rectItem;

			// options die ein Item benötigt
			int subTracks = track.SubTrackCount;

			// Panel-Rechteck für den Bildausschnitts holen
			Rectangle rectPaint = pnlTracks.ClientRectangle;
			// The visible area in logical coordinates, used to skip items that are off screen.
			rectPaint = DevToLog(rectPaint);
			
			// jedes Item kommt in den Track, falls es sichtbar ist
			int itemCount = track.ItemCount;
			// Items are drawn in list order, so later ones cover earlier ones.
			for (int indexItem = 0; indexItem<itemCount; indexItem++)
			{
				TimelineItem item = track.GetItem(indexItem);

				// Item nur zeichnen, falls es sichtbar ist, bzw.
				// es wird ein leeres rectItem zurück gegeben
				if (GetItemRect(track, item, subTracks,
					rectTrack.Top, rectTrack.Bottom, out rectItem))
				{
					// Item nur zeichnen, falls es sichtbar ist
					if (rectItem.IntersectsWith(rectPaint))
						PaintItem(graphics, item, rectItem);
				}
			}
			
			// oberstes Item zuletzt zeichnen
			if (track.TopItem != null && GetItemRect(track, track.TopItem,
				subTracks, rectTrack.Top, rectTrack.Bottom, out rectItem))
			{
				// TopItem, set by DoSelect to the selected item, is drawn a second time at the end
				// so it stays on top of overlapping neighbours.
				if (rectItem.IntersectsWith(rectPaint))
					PaintItem(graphics, track.TopItem, rectItem);
			}
		}

		/// <summary>
		/// Zeichnet das Item nach Merkmalen zusammen
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="item"></param>
		/// <param name="rectItem"></param>
		private void PaintItem(System.Drawing.Graphics graphics, TimelineItem item, Rectangle rectItem)
		{
			// falls Schleife iteriert zu einem leeren Item, wird nichts gezeichnet
			if (rectItem.IsEmpty)
				return;

			// Item-Rechteck bemessen, das dünne Rechteck soll im Itempanel eine kleine Lücke lassen
			rectItem = new Rectangle(rectItem.Left, rectItem.Top + 5, rectItem.Width,
				rectItem.Height - 10);

			// Farben des zu zeichnenen Rechtecks
			Color colorRect;
			// The bar is inset 5 px at top and bottom, so a strip of the track band shows around
			// it.
			Color colorText;

			// Farben bestimmen
			if (IsSelected(item))
			{
				// Selected items use SelColor, or SelColorNoFocus while the control lacks focus if
				// one is set; TimelineCtrl_Enter and _Leave repaint the item when focus changes.
				colorRect = item.SelColor;
				if (!this.Focused && item.SelColorNoFocus != Color.Empty)
					colorRect = item.SelColorNoFocus;
				colorText = item.TextSelColor;
			}
			else
			{
				colorRect = item.Color;
				colorText = item.TextColor;
			}
			// With a SelColorBorder, the selected bar is filled with the border colour and the
			// normal fill is painted 3 px inside it, leaving a frame.
			bool isSel = IsSelected(item) && item.SelColorBorder != Color.Empty;

			// Item aufbessern,
			Rectangle rectExt = new Rectangle(rectItem.Left, rectItem.Top - 1,
				rectItem.Width, rectItem.Height - 3);
			// rectExt is the visible bar: one pixel higher and 3 px shorter than the inset
			// rectangle, with a raised 3D border.
			ControlPaint.DrawBorder3D(graphics, rectExt.Left, rectExt.Top, 
				rectExt.Width, rectExt.Height, Border3DStyle.RaisedInner, Border3DSide.All);
			rectExt.Inflate(-1, -1);
			SolidBrush brushColor = new SolidBrush(isSel ? item.SelColorBorder : colorRect);
			graphics.FillRectangle(brushColor, rectExt);
			brushColor.Dispose();
			rectExt.Inflate(1, 1);
			if (isSel)
			{
				Rectangle inners = new Rectangle(rectExt.Location, rectExt.Size);
				inners.Inflate(-3, -3);
				SolidBrush innerBrush = new SolidBrush(colorRect);
				graphics.FillRectangle(innerBrush, inners);
				innerBrush.Dispose();
			}

			// Checkboxen einzeichnen
			int boxSize = Convert.ToInt32(Defaults.CheckBoxSize);
			// Checkboxes are drawn only when the bar is more than 34 px (4 × 8 + 2) wide and high.
			if (rectExt.Width > 4 * boxSize + 2 && rectExt.Height > 4 * boxSize + 2)
			{
				// Three columns (left, centre, right) and two rows (visibility at the top, path
				// near the bottom), each box 8 px square.
				int horzBefore = rectExt.Left + boxSize / 2 + 1;
				int horzMiddle = rectExt.Left + rectExt.Width / 2 - boxSize / 2;
				int horzAfter = rectExt.Right - (int) (1.5 * boxSize) - 1;
				int vertBefore = rectExt.Top + boxSize / 2 + 1;
				int vertMiddle = rectExt.Bottom - (int) (1.5 * boxSize) - 1;

				// draw the boxes of Visibilit
				item.RectVisibleBefore = new Rectangle(horzBefore, vertBefore, boxSize, boxSize);
				// The rectangles are stored on the item in logical coordinates; mouse-up toggling,
				// double-click filtering and tooltips test against the values from the last paint.
				// Items too small for boxes keep rectangles from an earlier paint.
				graphics.DrawRectangle(Pens.Black, item.RectVisibleBefore);
				item.RectVisible = new Rectangle(horzMiddle, vertBefore, boxSize, boxSize);
				graphics.DrawRectangle(Pens.Black, item.RectVisible);
				item.RectVisibleAfter = new Rectangle(horzAfter, vertBefore, boxSize, boxSize);
				graphics.DrawRectangle(Pens.Black, item.RectVisibleAfter);

				// now the checkBoxes of the Path
				if (item.ShowPathCheckBoxes)
				{
					item.RectPathVisibleBefore = new Rectangle(horzBefore, vertMiddle, boxSize, boxSize);
					graphics.DrawRectangle(Pens.Black, item.RectPathVisibleBefore);
					item.RectPathVisible = new Rectangle(horzMiddle, vertMiddle, boxSize, boxSize);
					graphics.DrawRectangle(Pens.Black, item.RectPathVisible);
					item.RectPathVisibleAfter = new Rectangle(horzAfter, vertMiddle, boxSize, boxSize);
					graphics.DrawRectangle(Pens.Black, item.RectPathVisibleAfter);
				}

				// Chechbox ausfüllen
				SolidBrush brush = new SolidBrush(Color.Black);
				// A filled 5 px square inside a box marks a checked state; path boxes are filled
				// only while they are shown.
				if (item.VisibleBefore)
					graphics.FillRectangle(brush, new Rectangle(horzBefore + 2, vertBefore + 2,
						boxSize - 3, boxSize - 3));
				if (item.PathVisibleBefore && item.ShowPathCheckBoxes)
					graphics.FillRectangle(brush, new Rectangle(horzBefore + 2, vertMiddle + 2,
						boxSize - 3, boxSize - 3));
				if (item.Visible)
					graphics.FillRectangle(brush, new Rectangle(horzMiddle + 2, vertBefore + 2,
						boxSize - 3, boxSize - 3));
				if (item.PathVisible && item.ShowPathCheckBoxes)
					graphics.FillRectangle(brush, new Rectangle(horzMiddle + 2, vertMiddle + 2,
						boxSize - 3, boxSize - 3));
				if (item.VisibleAfter)
					graphics.FillRectangle(brush, new Rectangle(horzAfter + 2, vertBefore + 2,
						boxSize - 3, boxSize - 3));
				if (item.PathVisibleAfter && item.ShowPathCheckBoxes)
					graphics.FillRectangle(brush, new Rectangle(horzAfter + 2, vertMiddle + 2,
						boxSize - 3, boxSize - 3));
				brush.Dispose();
			}
			
			// falls "jetzt" im aktuellen Item liegt, dann wird im Timeline-Ctrl
			// das aktuelle Datum gezeichnet, wenn es in der Zeitdauer vom Item ist
			DateTime dtTo = item.To;
			// For an open-ended item, a dotted grey line marks the current time when it falls
			// inside the bar.
			if (item.ToEmpty)
			{
				dtTo = DateTime.Now;
				int iNowNow = DateToLog(dtTo);
				if (iNowNow >= rectExt.Left
					&& iNowNow < rectExt.Right)
				{
					Pen penNow = new Pen(Color.FromArgb(128, 128, 128));
					penNow.DashStyle = DashStyle.Dot;
					graphics.DrawLine(penNow, iNowNow, rectExt.Top, iNowNow, rectExt.Bottom + 1);
					penNow.Dispose();
				}
			}

			// overlapping areas get printed in this timelineItem
			if (item.OverlappingAreas != null)
			{
				// Each overlapping area is a start/stop pair; a missing start or stop extends to
				// the bar's left or right edge. Hatched areas combine the overlap colour with the
				// bar colour.
				foreach (StartStopTime impEx in item.OverlappingAreas)
				{
					int cutStart = rectExt.Left;
					if (impEx.StartTime != null)
						cutStart = DateToLog((DateTime) impEx.StartTime);
					int cutEnd = rectExt.Left + rectExt.Width;
					if (impEx.StopTime != null)
						cutEnd = DateToLog((DateTime) impEx.StopTime);

					// bitmap area
					Rectangle overlapRect = new Rectangle(cutStart, rectExt.Top + 1, cutEnd - cutStart, rectExt.Height - 2);

					// find brush
					Brush overlappingBrush;
					if (item.OverlappingAreaStyle == OverlappingStyle.Diagonal)
						overlappingBrush = new HatchBrush(HatchStyle.BackwardDiagonal, item.OverlappingAreaColor, colorRect);
					else
						overlappingBrush = new SolidBrush(item.OverlappingAreaColor);
					
					// draw the current area
					graphics.FillRectangle(overlappingBrush, overlapRect);
					overlappingBrush.Dispose();
				}
			}
		}

		/// <summary>
		/// zeichnet einen Edge eines Tracks
		/// </summary>
		/// <param name="graphics">Element um zu zeichnen</param>
		/// <param name="rect">Rechteckbereich</param>
		/// <param name="color">zu verwendende Farbe</param>
		/// <param name="edgeStyle">Art von TimelineCtrl-Bereichem wie rechte/linke Kante</param>
		private void DrawEdge(System.Drawing.Graphics graphics, Rectangle rect, Color color, EdgeStyle edgeStyle)
		{
			// Fills the rectangle in a solid colour.
			SolidBrush brush = new SolidBrush(color);
			graphics.FillRectangle(brush, rect);
			brush.Dispose();
		}

		#region OTHER EVENTS
		
		#region ScrollPanelEvents

		/// <summary>
		/// benutzt zum horizontal scrollen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pnlTracks_HorizontalScroll(object sender, System.EventArgs e)
		{
			// Scrolling the tracks panel repaints it, which in turn repaints the ruler.
			pnlTracks.Invalidate();
		}

		// benutzt beim vertikalen scrollen
		private void pnlTracks_VerticalScroll(object sender, System.EventArgs e)
		{
			// The names column has no scroll bar of its own, so it is repainted to follow the
			// vertical offset.
			pnlTrackNames.Invalidate();
			pnlTracks.Invalidate();
		}
	
		#endregion

		#region DoSelect

		/// <summary>
		/// wählt ein an timelineelement
		/// </summary>
		/// <param name="item"> die zu gehende Timline aus </param>
		/// <param name="notify"> gibt an ob andere Clients zurück informiert werden sollen. </param>
		private bool DoSelect(TimelineItem item, bool notify)
		{
			// Selecting the current item again, or null when nothing is selected, changes nothing
			// and raises no events.
			if (itemSel == item || 
				(itemSel == null && item == null))
				return false;

			// ItemSelected handlers may set Handled to veto; the selection then stays unchanged.
			if (notify && ItemSelected != null)
			{
				TimelineEventArgs e = new TimelineEventArgs(item);
				ItemSelected(this, e);

				if (e.Handled)
					return false;
			}

			// The old selection's area is repainted before the field changes and the new one
			// after, since both calls find the rectangle through itemSel.
			InvalidateSelection(true);
			itemSel = item;
			InvalidateSelection();

			// determines which track we need next to be Invalidated
			for (int i = 0; i < timeline.TrackCount; i++)
			{
				// The item becomes TopItem of its track, so PaintTrack draws it over overlapping
				// items.
				if (timeline[i].HasItem(item))
				{
					timeline[i].TopItem = item;
					break;
				}
			}

			// Raised for every change, with or without notify.
			if (AfterItemSelected != null)
				AfterItemSelected(this, new TimelineItemEventArgs(item));

			return true;
		}

		/// <summary>
		/// Selektiert im nächsten bzw. vorherigen Track das Element, welches der
		/// Mitte des sichtbaren Bereichs am nächsten liegt
		/// </summary>
		/// <returns></returns>
		private bool SelectNextTrack(bool next)
		{
			TimelineItem itemSel = GetSelectedItem();
			if (timeline == null || itemSel == null)
				return false;
			
			// The track index moves by one; there is no wrap-around at the first or last track.
			int ixTrack = timeline.FindTrackIndexWithItem(itemSel);
			if (next)
				ixTrack += 1;
			else
				ixTrack -= 1;
			if (ixTrack < 0 || ixTrack >= timeline.TrackCount)
				return false;
			
			Rectangle rectTracks = pnlTracks.ClientRectangle;
			// Date at the middle of the visible area: half the panel width plus the scroll
			// offset.
			DateTime dtMiddle = LogToDate((rectTracks.Left + rectTracks.Right) / 2 + GetScrollPos().X);
			itemSel = timeline[ixTrack].FindNearestItem(dtMiddle);
			if (itemSel != null)
			{
				DoSelect(itemSel, true);
				if (!IsItemVisible(itemSel))
					ScrollItemIntoView(itemSel, true);
			}
			// True once the neighbouring track exists, even if no item was found in it.
			return true;
		}

		#endregion

		#region Ruler

		// Lineal neu zeichnen falls Control Aktualisierung erfährt
		private void pnlRuler_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The whole client area is passed, so PaintRuler always draws the full ruler.
			PaintRuler(e.Graphics, pnlRuler.ClientRectangle);
		}

		#endregion

		#region TrackNames

		// Trackname-Einträge neu zeichnen lassen
		private void pnlTrackNames_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			PaintTrackNames(e.Graphics);
		}

		#endregion

		#region TrackNames-Tracks

		// TimelineElemente neu zeichen
		private void pnlTracks_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The ruler is painted synchronously first, because its paint rebuilds rasterCoord,
			// which PaintTracks reads for the background bands.
			pnlRuler.Invalidate();
			pnlRuler.Update();
			e.Graphics.Clear(SystemColors.Control);
			PaintTracks(e.Graphics);
		}

		// Linke Maustaste im Panel --> Auswahl holen
		private void pnlTracks_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only the left button selects or starts an edit; every button still takes focus at
			// the end.
			if (e.Button == MouseButtons.Left)
			{
				Point pt = new Point(e.X, e.Y);
				// Hit testing works in logical coordinates.
				pt = DevToLog(pt);
				// über linken Mausklick bestimmen, wo ich bin in der Kante
				TimelineItem item = ItemFromPoint(pt, out curSelEditType);
				if (item == null)
				{
					// Clicking empty space clears the selection without events.
					DeselectAll();
					return;
				}

				// With notify, an ItemSelected handler may veto; the old item then stays selected
				// and the border check below fails.
				if (DoSelect(item, true))
				{
					pnlRuler.Invalidate();
					pnlTracks.Invalidate();
				}

				// falls wir im Kantenbereich bzw. im Itembereich sind, koennen wir etwas tun
				if (curSelEditType == SelectionType.LeftBorder || curSelEditType == SelectionType.RightBorder)
				{
					// A border edit needs CanEditByMouse and the hit item to be the selected one;
					// otherwise the mode is reset to None. Capture keeps move events coming when
					// the pointer leaves the panel.
					if (CanEditByMouse && item.IsIdentical(GetSelectedItem()))
						pnlTracks.Capture = true;
					else
						curSelEditType = SelectionType.None;
				}

				// für DD das element merken
				if (curSelEditType == SelectionType.Item)
				{
					// A body click arms the drag with the logical start point; MouseMove moves the
					// item by the distance from this point.
					DD = true;
					ptLastDD = pt;
				}
			}

			if (!this.Focused)
				this.Focus();
		}

		/// <summary>
		/// Verschieben/ForwardCont und BackwardCount von Items mit Maus erfolgt
		/// hier.
		/// 
		/// Man kann selektierte Items von links nach rechts mit Maus bzw Pfeilen
		/// verschieben und von rechter Kante aus die Enddauer des Items erhöhen oder
		/// verkleinern. Dies wird hier bearbeitet.
		/// </summary>
		/// <param name="sender"> Window in der die Maus verschoben wurde</param>
		/// <param name="e"> MouseAttributes -> Position</param>
		private void pnlTracks_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			#region Verschieben der Items auf MouseMove

			// Prüfen ob es in den Updateprozess geht
			if (pnlTracks.Capture && (curSelEditType == SelectionType.LeftBorder ||
				curSelEditType == SelectionType.RightBorder))
			{
				// Border drag: the resize cursor is kept while moving.
				SetMouseEditCursor(true);

				// aus der X-Position das Timelineelement bestimmen
				DateTime dt = LogToDate(DevToLog(e.X));
				// Seconds are dropped, so borders move in whole minutes during the drag; mouse-up
				// later snaps them to the raster.
				dt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0, 0);

				// A new start that would leave less than MinTimeSpanAfterMouseEdit (225 s) before
				// To is placed exactly that far before To. GetDiff returns MaxValue when either
				// end is open, so open-ended items skip this limit.
				TimelineItem itemSel = GetSelectedItem();
				TimelineTrack trackSel = timeline.FindTrackWithItem(itemSel);

				// setzen/entfernen von Punkten am linken oder rechten Itemrand
				if (curSelEditType == SelectionType.LeftBorder)
				{
					// mouseEditPrevious
					if (GetDiff(dt, false, itemSel.To, itemSel.ToEmpty) < MinTimeSpanAfterMouseEdit)
						dt = itemSel.To - MinTimeSpanAfterMouseEdit;
					
					// falls in der Zeit prev noch items hängen, bleibt der alte Wert
					System.Collections.ArrayList itemList = trackSel.GetItems(dt, itemSel.To);
					// If the new range would contain more than this item, or the pointer is at or
					// left of the axis origin, From keeps its old value.
					if (itemList.Count > 1 || DevToLog(e.X) <= 0)
						dt = itemSel.From;
				}
				// else Block = "mouseEditNext"
				else
				{
					// Right border: the end is kept at least 225 s after From, must not overlap
					// other items and must not pass the user stop dtStopUser.
					if (GetDiff(itemSel.From, itemSel.FromEmpty, dt, false) < MinTimeSpanAfterMouseEdit)
						dt = itemSel.From + MinTimeSpanAfterMouseEdit;
					
					// falls andere Items überlappt würden oder das Ende überschritten wird, bleibt der alte Wert
					ArrayList itemList = trackSel.GetItems(itemSel.From, dt);
					if (itemList.Count > 1 || LogToDate(DevToLog(e.X)) > dtStopUser)
						dt = itemSel.To;
				}

				// Item-Zeitberechnung
				InvalidateItem(itemSel);

				// From and To are written directly on the item during the drag and
				// ItemMouseChanging is raised on every move; AfterItemMouseChanged comes only at
				// mouse-up.
				bool bChanged = false;
				if (curSelEditType == SelectionType.LeftBorder)
				{
					itemSel.From = dt;
					itemSel.FromEmpty = false;
					// The daylight-saving flag is recomputed for the new time in the local time
					// zone.
					itemSel.FromSummerTime = System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(dt);
					bChanged = true;
				}
				else if (curSelEditType == SelectionType.RightBorder)
				{
					itemSel.To = dt;
					itemSel.ToEmpty = false;
					itemSel.ToSummerTime = System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(dt);
					bChanged = true;
				}

				InvalidateItem(itemSel);
				// After the old and new rectangles, the whole panel is invalidated too.
				pnlTracks.Invalidate();

				// Event rausfeuern, falls Item geändert wurde, und irgendjemand das will
				if (bChanged && ItemMouseChanging != null)
				{
					ItemMouseChanging(this, new TimelineItemEventArgs(itemSel));
				}
			}
			else if (pnlTracks.Capture && curSelEditType == SelectionType.Item)
			{
				// Body drag uses the hand cursor.
				SetDragDropCursor(true);

				TimelineItem itemSel = GetSelectedItem();
				TimelineTrack trackSel = timeline.FindTrackWithItem(itemSel);

				// die neue momentane Position holen
				Point posNow = DevToLog(new Point(e.X, e.Y));
				// das ganze Element muss verschiebbar sein, d.h. in der Mauszeitspanne zwischen von und zu
				// sein
				DateTime curTime = LogToDate(DevToLog(e.X));
				// The item only moves while the pointer's time lies inside it; ptLastDD is still
				// updated further down, so pointer movement outside the item is not applied later.
				if (itemSel.From <= curTime && curTime <= itemSel.To)
				{
					// Vektor des Pixelunterschieds vom letztenmalig vom Mausverschieben gebildet 
					// wird in Zeitmutationsspanne umgewandelt
					TimeSpan timeChange = LogToSpan(posNow.X - ptLastDD.X);
					
					// altes Item-Rechteck neu zeichnen lassen
					InvalidateItem(itemSel);
					
					// The pixel delta since the last move becomes time: at 100 % 10 px → 240 s.
					// The move is cancelled if the shifted range would cover another item, start
					// at or before the axis origin, or end after dtStopUser.
					bool itemChanged = false;
					ArrayList itemList = trackSel.GetItems(
						itemSel.From.Add(timeChange), itemSel.To.Add(timeChange));
					// falls andere Items überlappt würden oder der Bereich verlassen wird, nicht verschieben
					if (itemList.Count > 1 || DateToLog(itemSel.From.Add(timeChange)) <= 0 ||
						itemSel.To.Add(timeChange) > dtStopUser)
						timeChange = TimeSpan.Zero;

					// The item is reassigned and ItemMouseChanging raised even when timeChange is
					// zero.
					itemSel.From = itemSel.From.Add(timeChange);
					itemSel.FromEmpty = false;
					itemSel.FromSummerTime = System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(itemSel.From);
					itemSel.To = itemSel.To.Add(timeChange);
					itemSel.FromEmpty = false;
					itemSel.ToSummerTime = System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(itemSel.To);
					itemChanged = true;

					// Zeitberechnung -->
					InvalidateItem(itemSel);
					pnlTracks.Invalidate();

					// Potentielle Änderungen bekanntgeben
					if (itemChanged && ItemMouseChanging != null)
						ItemMouseChanging(this, new TimelineItemEventArgs(itemSel));
				}
				// merken, wo wir letztes mal waren
				ptLastDD = posNow;
			}
			else
			{
				// No edit is active: the cursor follows the border hit zones and a checkbox
				// tooltip may be shown.
				UpdateCursor(new Point(e.X, e.Y));

				// get the point to display the tooltip of the current
				// item that mouse moves upon
				Point point = Control.MousePosition;
				// The pointer position is read again from Control.MousePosition rather than taken
				// from e.
				point = pnlTracks.PointToClient(point);
				point = DevToLog(point);
				TimelineItem itemToolTip = ItemFromPoint(point);
				if (itemToolTip != null)
					ShowItemToolTip(itemToolTip, point);
			}
			#endregion
		}

		private void pnlTracks_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			#region LEFT MOUSE BUTTON
			if (e.Button == MouseButtons.Left)
			{
				#region Verschieben der Borders
				if (curSelEditType == SelectionType.LeftBorder || 
					curSelEditType == SelectionType.RightBorder)
				{
					// Border release: the edit ends and the moved edge snaps to the nearest raster
					// line.
					this.Capture = false;

					if (curSelEditType == SelectionType.LeftBorder)
					{
						TimelineItem itemSel = GetSelectedItem();
						int posBefore = DateToLog(itemSel.From);
						TimeSpan mouseMove = TimeSpan.Zero;
						// Finds the raster cell holding the edge and moves to the nearer line,
						// ties going right. Example: lines at 180 and 199, edge at 194 → 14 vs 5 →
						// +5 px → 120 s at 100 %. An edge outside all visible cells is not moved.
						for (int i = 0; i != rasterCoord.Count - 1; i++)
						{
							if (rasterCoord[i] <= posBefore && posBefore <= rasterCoord[i + 1])
							{
								int a = posBefore - rasterCoord[i];
								int b = rasterCoord[i + 1] - posBefore;
								if (a < b)
								{
									mouseMove = LogToSpan(rasterCoord[i] - posBefore);
									break;
								}
								else
								{
									mouseMove = LogToSpan(rasterCoord[i + 1] - posBefore);
									break;
								}
							}
						}
						// Speichern der Information, dass from verändert wurde
						InvalidateItem(itemSel);

						// Event rausfeuern, falls Item geändert wurde, und irgendjemand das will
						bool bChanged = false;
						// Both events fire: ItemMouseChanging once more with the snapped time,
						// then AfterItemMouseChanged as the final notice.
						itemSel.From = itemSel.From.Add(mouseMove);
						itemSel.FromEmpty = false;
						itemSel.FromSummerTime = System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(itemSel.From);
						bChanged = true;
						InvalidateItem(itemSel);

						if (bChanged && ItemMouseChanging != null)
							ItemMouseChanging(this, new TimelineItemEventArgs(itemSel));

						if (AfterItemMouseChanged != null)
							AfterItemMouseChanged(this, new TimelineItemEventArgs(GetSelectedItem()));
					}
					// Same snapping for the end.
					if (curSelEditType == SelectionType.RightBorder)
					{
						TimelineItem itemSel = GetSelectedItem();
						int posBefore = DateToLog(itemSel.To);
						TimeSpan mouseMove = TimeSpan.Zero;
						for (int i = 0; i != rasterCoord.Count - 1; i++)
						{
							if (rasterCoord[i] <= posBefore && posBefore <= rasterCoord[i + 1])
							{
								int a = posBefore - rasterCoord[i];
								int b = rasterCoord[i + 1] - posBefore;
								if (a < b)
								{
									mouseMove = LogToSpan(rasterCoord[i] - posBefore);
									break;
								}
								else
								{
									mouseMove = LogToSpan(rasterCoord[i + 1] - posBefore);
									break;
								}
							}
						}
						// Speichern der Information, dass to verändert wurde
						InvalidateItem(itemSel);

						// Event rausfeuern, falls Item geändert wurde, und irgendjemand das will
						bool bChanged = false;
						itemSel.To = itemSel.To.Add(mouseMove);
						itemSel.ToEmpty = false;
						itemSel.ToSummerTime = System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(itemSel.To);
						bChanged = true;
						InvalidateItem(itemSel);

						if (bChanged && ItemMouseChanging != null)
							ItemMouseChanging(this, new TimelineItemEventArgs(itemSel));

						if (AfterItemMouseChanged != null)
							AfterItemMouseChanged(this, new TimelineItemEventArgs(GetSelectedItem()));
					}
				}
				#endregion
				#region Verschieben des gesamten Items

				// Prüfen ob es in den Updateprozess geht
				if (curSelEditType == SelectionType.Item && DD == true)
				{
					// Body release: any checkbox under the pointer is toggled first, then the
					// start snaps to the nearest raster line and the end shifts by the same
					// amount.
					this.Capture = false;

					// aktuelles Timelinetrack holen
					TimelineItem itemSel = GetSelectedItem();
					TimelineTrack trackSel = timeline.FindTrackWithItem(itemSel);

					// die neue Position in device koordinaten
					Point point = new Point(DevToLog(e.X), e.Y);
					// The point uses logical x and device y. A click inside a box flips that flag
					// and raises TrackItemCheckBoxCheckedChange with the box type; path boxes
					// count only while ShowPathCheckBoxes is set. The item is snapped afterwards
					// in either case.
					int fromBefore = DateToLog(itemSel.From);

					// check if we have visibility zone of the current item
					if (itemSel.RectVisible.Contains(point))
					{
						itemSel.Visible = !itemSel.Visible;

						if (TrackItemCheckBoxCheckedChange != null)
							TrackItemCheckBoxCheckedChange(this, new TimelineItemCheckBoxEventArgs(itemSel, TimeLineCheckbox.Visible));
					}
					if (itemSel.RectVisibleAfter.Contains(point))
					{
						itemSel.VisibleAfter = !itemSel.VisibleAfter;

						if (TrackItemCheckBoxCheckedChange != null)
							TrackItemCheckBoxCheckedChange(this, new TimelineItemCheckBoxEventArgs(itemSel, TimeLineCheckbox.VisibleAfter));
					}
					if (itemSel.RectVisibleBefore.Contains(point))
					{
						itemSel.VisibleBefore = !itemSel.VisibleBefore;

						if (TrackItemCheckBoxCheckedChange != null)
							TrackItemCheckBoxCheckedChange(this, new TimelineItemCheckBoxEventArgs(itemSel, TimeLineCheckbox.VisibleBefore));
					}
					// check if we have visibility zone of the current item
					if (itemSel.RectPathVisible.Contains(point) && itemSel.ShowPathCheckBoxes)
					{
						itemSel.PathVisible = !itemSel.PathVisible;

						if (TrackItemCheckBoxCheckedChange != null)
							TrackItemCheckBoxCheckedChange(this, new TimelineItemCheckBoxEventArgs(itemSel, TimeLineCheckbox.PathVisible));
					}
					if (itemSel.RectPathVisibleAfter.Contains(point) && itemSel.ShowPathCheckBoxes)
					{
						itemSel.PathVisibleAfter = !itemSel.PathVisibleAfter;

						if (TrackItemCheckBoxCheckedChange != null)
							TrackItemCheckBoxCheckedChange(this, new TimelineItemCheckBoxEventArgs(itemSel, TimeLineCheckbox.PathVisibleAfter));
					}
					if (itemSel.RectPathVisibleBefore.Contains(point) && itemSel.ShowPathCheckBoxes)
					{
						itemSel.PathVisibleBefore = !itemSel.PathVisibleBefore;

						if (TrackItemCheckBoxCheckedChange != null)
							TrackItemCheckBoxCheckedChange(this, new TimelineItemCheckBoxEventArgs(itemSel, TimeLineCheckbox.PathVisibleBefore));
					}

					// calculate the position of our timeline item
					TimeSpan mouseMove = TimeSpan.Zero;
					// Same nearest-line search as for borders, applied to the start; the duration
					// is kept.
					for (int i = 0; i != rasterCoord.Count - 1; i++)
					{
						if (rasterCoord[i] <= fromBefore && fromBefore <= rasterCoord[i + 1])
						{
							int a = fromBefore - rasterCoord[i];
							int b = rasterCoord[i + 1] - fromBefore;
							if (a < b)
							{
								mouseMove = LogToSpan(rasterCoord[i] - fromBefore);
								break;
							}
							else
							{
								mouseMove = LogToSpan(rasterCoord[i + 1] - fromBefore);
								break;
							}
						}
					}

					// Speichern der Information, dass from verändert wurde
					InvalidateItem(itemSel);

					// Event rausfeuern, falls Item geändert wurde, und irgendjemand das will
					bool bChanged = false;
					itemSel.From = itemSel.From.Add(mouseMove);
					itemSel.FromEmpty = false;
					itemSel.FromSummerTime = System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(itemSel.From);
					itemSel.To = itemSel.To.Add(mouseMove);
					itemSel.FromEmpty = false;
					itemSel.ToSummerTime = System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(itemSel.To);
					bChanged = true;
					InvalidateItem(itemSel);

					if (bChanged && ItemMouseChanging != null)
						ItemMouseChanging(this, new TimelineItemEventArgs(itemSel));

					if (AfterItemMouseChanged != null)
						AfterItemMouseChanged(this, new TimelineItemEventArgs(GetSelectedItem()));

					// The drag state is cleared so that a later MouseMove does not continue the
					// move.
					DD = false;
					ptLastDD = Point.Empty;
				}
				#endregion

				// Cursor and edit mode are reset after every left-button release.
				UpdateCursor(new Point(e.X, e.Y));
				curSelEditType = SelectionType.None;
			}
			#endregion
			#region RIGHT MOUSE BUTTON
			else if (e.Button == MouseButtons.Right)
			{ // func right mouse click active for filepanel, ruler, trackitem and tracknames

				// calculate the item and track from the mouse-point
				Point pt = new Point(e.X, e.Y);
				// A right click reports the item, the track and the raster cell under the pointer
				// through RightClick; the selection does not change.
				pt = DevToLog(pt);
				SelectionType selType = SelectionType.None;
				TimelineItem item = ItemFromPoint(pt, out selType);
				TimelineTrack track = TrackFromPoint(pt);

				// check if one or two period points have been selected, because one ore no
				// points may have been selected at all.
				DateTime start = DateTime.MinValue;
				DateTime end = DateTime.MinValue;
				// start and end stay MinValue when the point falls in no cell.
				GetIntervalFromMousePoint(out start, out end, pt.X, e.Button);

				// event get fired off
				if (RightClick != null)
					RightClick(this, new TimelineCtrlMouseEventArgs(TimelineCtrlArea.Tracks,
						item, track, start, end));
			}
			#endregion
		}

		/// <summary>
		/// berechnet den unterschied ohne das datum beachtet wird
		/// </summary>
		/// <param name="dtFrom"></param>
		/// <param name="bEmptyFrom"></param>
		/// <param name="dtTo"></param>
		/// <param name="bEmptyTo"></param>
		/// <returns></returns>
		private TimeSpan GetDiff(DateTime dtFrom, bool bEmptyFrom, DateTime dtTo, bool bEmptyTo)
		{
			// An open end counts as infinitely long, so the minimum-length rule never applies to
			// it.
			if (bEmptyFrom || bEmptyTo)
				return TimeSpan.MaxValue;
			return dtTo - dtFrom;
		}

		/// <summary>
		/// Cursor neu setzen, falls man über einen Rand rübergeht
		/// </summary>
		/// <param name="pointMouse"></param>
		private void UpdateCursor(Point pointMouse)
		{
			Point point = DevToLog(pointMouse);

			// prüfen ob die position außerhalb vom Item, d.h. an der Kante ist
			bool cursorLookLikeEdit = false;
			if (CanEditByMouse)
			{
				SelectionType selType = SelectionType.None;
				TimelineItem item = ItemFromPoint(point, out selType);
				if (selType == SelectionType.LeftBorder || selType == SelectionType.RightBorder)
				{
					// The resize cursor appears only over a border of the selected item and only
					// with CanEditByMouse, the same conditions under which MouseDown starts a
					// border edit.
					if (item != null && item.IsIdentical(GetSelectedItem()))
						cursorLookLikeEdit = true;
				}
			}

			// einen speziellen Cursor aussehen lassen, falls der Mauscursor im Editierbaren Rand ist
			SetMouseEditCursor(cursorLookLikeEdit);
		}

		/// <summary>
		/// setzt den Cursor zum Ändern der Breite
		/// </summary>
		/// <param name="bSet"></param>
		private void SetMouseEditCursor(bool bSet)
		{
			if (bSet)
			{
				// Assigning only on change avoids setting the cursor again on every mouse move.
				if (this.Cursor != Cursors.SizeWE)
					this.Cursor = Cursors.SizeWE;
			}
			else
			{
				if (this.Cursor != Cursors.Arrow)
					this.Cursor = Cursors.Arrow;
			}
		}

		/// <summary>
		/// setzt den hand-cursor
		/// </summary>
		/// <param name="bSet"></param>
		private void SetDragDropCursor(bool bSet)
		{
			if (bSet)
			{
				if (this.Cursor != Cursors.Hand)
					this.Cursor = Cursors.Hand;
			}
			else
			{
				if (this.Cursor != Cursors.Arrow)
					this.Cursor = Cursors.Arrow;
			}
		}

		/// <summary>
		/// Maps a logical x to the raster cell around it as a start/end date pair; both stay
		/// MinValue when no cell applies.
		/// </summary>
		private void GetIntervalFromMousePoint(out DateTime start, out DateTime end, int ptStart, MouseButtons button)
		{
			start = DateTime.MinValue;
			end = DateTime.MinValue;
			for (int i = 0; i != rasterCoord.Count - 1; i++)
			{
				// Bounds are inclusive, so a point exactly on a line belongs to the cell on its
				// left.
				if (rasterCoord[i] <= ptStart && ptStart <= rasterCoord[i + 1])
				{
					start = LogToDate(rasterCoord[i]);
					end = LogToDate(rasterCoord[i + 1]);
					break;
				}
			}

			// looks visually great but cut all interval points that aren't reachable
			// over the assigned boundaries
			if (ptStart < rasterCoord[0] && ptStart >= DevToLog(0))
			{
				// Left of the first line but still on screen: the partial cell from the left edge,
				// or for the right button a full cell width ending at the first line. Example:
				// lines at 300 and 318, right click at 295 → 282 to 300.
				start = LogToDate(DevToLog(0));
				end = LogToDate(rasterCoord[0]);

				// if right mouse button was used, the interval starts one raster step
				// before the first raster
				if (button == MouseButtons.Right)
				{
					start = LogToDate(rasterCoord[0] - (rasterCoord[1] - rasterCoord[0]));
				}
			}
			if (ptStart > rasterCoord[rasterCoord.Count - 1])
			{
				// Right of the last line up to the ruler's right end (mapped with rasterOffset):
				// the partial cell to the edge, or for the right button a full cell after the last
				// line.
				if (ptStart <= DevToLog(pnlRuler.ClientSize.Width + rasterOffset))
				{
					start = LogToDate(rasterCoord[rasterCoord.Count - 1]);
					end = LogToDate(DevToLog(pnlRuler.ClientSize.Width + rasterOffset));

					// don't cut the area off
					if (button == MouseButtons.Right)
					{
						end = LogToDate(rasterCoord[rasterCoord.Count - 1] + (rasterCoord[rasterCoord.Count - 1] -
							rasterCoord[rasterCoord.Count - 2]));
					}
				}
			}
		}

		private void pnlRuler_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.Focused)
				this.Focus();

			// get start/end from span between defined rasters
			DateTime start = DateTime.MinValue;
			DateTime end = DateTime.MinValue;

			// calculate coords that are inbetween the rulerpanelwindow
			Point ptCoord = pnlRuler.PointToClient(new Point(Control.MousePosition.X, Control.MousePosition.Y));
			// The pointer is read in ruler pixels, and rasterOffset (the ruler-to-tracks shift
			// from the last ruler paint) maps it onto the tracks' logical axis. Example: shift
			// −66, scroll 1000, ruler x 200 → log 1134.
			int ptStart = DevToLog(ptCoord.X + rasterOffset);
			GetIntervalFromMousePoint(out start, out end, ptStart, e.Button);

			// changing selection interval in ruler
			if (e.Button == MouseButtons.Left)
			{
				// Ctrl+left click sets the stop range, a plain left click the frame selection;
				// both cover exactly the clicked cell. A right click below reports the cell to
				// RightClick with area Ruler and no item or track.
				if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				{
					rulerStopStart = start;
					rulerStopEnd = end;
					if (SelectedStopFrameChanged != null)
						SelectedStopFrameChanged(this, new EventArgs());
				}
				else
				{
					rulerSelectionStart = start;
					rulerSelectionEnd = end;
					if (SelectedFramesChanged != null)
						SelectedFramesChanged(this, new EventArgs());
				}

				pnlRuler.Invalidate();
				pnlTracks.Invalidate();
			}

			// Rechtsklick im Ruler weitergeben
			if (e.Button == MouseButtons.Right)
				if (RightClick != null)
					RightClick(this, new TimelineCtrlMouseEventArgs(TimelineCtrlArea.Ruler,
						null, null, start, end));
		}

		private void pnlTrackNames_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//Dies setzt den focus wieder auf dieses Control
			if (!this.Focused)
				this.Focus();

			// A right click on the names column reports the track at that height; DevToLog adds
			// the tracks panel's scroll, which the names column follows.
			if (e.Button == MouseButtons.Right)
			{ //Rechtsklick in den Namenspanel

				//Berechne aus der Position im Panel den betroffenen Track und gib
				//den Event an den Event-Verarbeiter weiter.
				Point pt = new Point(e.X, e.Y);
				pt = DevToLog(pt);
				TimelineTrack track = TrackFromPoint(pt);

				DateTime start = DateTime.MinValue;
				DateTime end = DateTime.MinValue;
				if (RightClick != null)
					RightClick(this, new TimelineCtrlMouseEventArgs(TimelineCtrlArea.Label, null, track,
						start, end));
			}
		}

		#endregion

		private void pnlTracks_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Sicherheitsabfrage
			if (e.Button == MouseButtons.Left)
			{
				// erst einmal sicher gehen, dass ein Timelineitem selektiert ist
				TimelineItem investigator = GetSelectedItem();
				// Double-click acts on the selected item, which the preceding mouse-down has set.
				// Clicks on any visible checkbox are not reported.
				if (investigator != null)
				{
					// do not open the file if mouse point is on any of the checkboxes
					Point position = pnlTracks.PointToClient(new Point(DevToLog(Control.MousePosition.X), Control.MousePosition.Y));
					if (investigator.RectVisible.Contains(position))
						return ;
					if (investigator.RectVisibleAfter.Contains(position))
						return ;
					if (investigator.RectVisibleBefore.Contains(position))
						return ;
					if (investigator.RectPathVisible.Contains(position)
						&& investigator.ShowPathCheckBoxes)
						return ;
					if (investigator.RectPathVisibleAfter.Contains(position)
						&& investigator.ShowPathCheckBoxes)
						return ;
					if (investigator.RectPathVisibleBefore.Contains(position)
						&& investigator.ShowPathCheckBoxes)
						return ;
					// The event receives the item and that point.
					if (DoubleClickTrackItem != null)
						DoubleClickTrackItem(this, new TimelineItemMouseEventArgs(investigator, position));
				}
			}
		}

		/// <summary>
		/// zeichnet die Items mit überlappenden Bereichen neu, falls sich die
		/// horizontale Scrollposition geändert hat.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pnlRuler_Invalidated(object sender, InvalidateEventArgs e)
		{
			if (timeline == null)
				return;

			int trackIx;
			TimelineTrack track;
			// Items with overlapping areas are repainted whenever the horizontal scroll differs
			// from the last recorded value; this handler is attached in OnLoad.
			if (scrollPosX != GetScrollPos().X)
			{
				scrollPosX = GetScrollPos().X;
				for (trackIx=0; trackIx < timeline.TrackCount; trackIx++)
				{
					track = timeline[trackIx];
					for (int rasterIx=0; rasterIx < track.ItemCount; rasterIx++)
					{
						if (track[rasterIx].OverlappingAreas != null &&
							track[rasterIx].OverlappingAreas.Count > 0)
							InvalidateItem(track[rasterIx]);
					}
				}
			}
		}

		private void TimelineCtrl_Enter(object sender, System.EventArgs e)
		{
			// PaintItem switches between SelColor and SelColorNoFocus on focus, so the selected
			// item is repainted when a no-focus colour is set.
			TimelineItem item = GetSelectedItem();
			if (item != null && item.SelColorNoFocus != Color.Empty)
				InvalidateItem(item);
		}

		private void TimelineCtrl_Leave(object sender, System.EventArgs e)
		{
			TimelineItem item = GetSelectedItem();
			if (item != null && item.SelColorNoFocus != Color.Empty)
				InvalidateItem(item);
		}

		private void tooltip_Popup(object sender, System.Windows.Forms.PopupEventArgs e)
		{
			// showToolTip false cancels every popup.
			if (this.showToolTip == false)
			{
				e.Cancel = true;
				return ;
			}

			// get the point to display the tooltip of the current
			// item that mouse moves upon
			Point point = Control.MousePosition;
			point = pnlTracks.PointToClient(point);
			point = DevToLog(point);
			TimelineItem itemToolTip = ItemFromPoint(point);
			// Cancelled over empty space and for the item that already got a tooltip, so moving
			// within one item does not pop it up again.
			if (itemToolTip == null ||
				itemToolTip == itemWithLastToolTip)
			{
				e.Cancel = true;
				return ;
			}

			// get the string for the item's tooltip
			tooltip.Popup -= new PopupEventHandler(this.tooltip_Popup);
			// The handler has detached itself just above, so later popups are not filtered here;
			// the text becomes the item's checkbox text or name.
			itemWithLastToolTip = itemToolTip;

			tooltip.SetToolTip(pnlTracks, GetItemToolTip(itemToolTip, point));
		}

		private string GetItemToolTip(TimelineItem item, Point pt)
		{
			if (item == null)
				return string.Empty;

			TimeLineCheckbox checkBox = TimeLineCheckbox.None;
			// Later checks override earlier ones: the right column wins over the middle and left,
			// and the path row over the visibility row. The rectangles come from the last paint.
			if (item.RectVisibleBefore.Contains(pt))
				checkBox = TimeLineCheckbox.VisibleBefore;
			else if (item.RectVisible.Contains(pt))
				checkBox = TimeLineCheckbox.Visible;
			if (item.RectVisibleAfter.Contains(pt))
				checkBox = TimeLineCheckbox.VisibleAfter;
			if (item.RectPathVisibleBefore.Contains(pt))
				checkBox = TimeLineCheckbox.PathVisibleBefore;
			else if (item.RectPathVisible.Contains(pt))
				checkBox = TimeLineCheckbox.PathVisible;
			if (item.RectPathVisibleAfter.Contains(pt))
				checkBox = TimeLineCheckbox.PathVisibleAfter;

			string returnString;
			// A checkbox with a registered text returns that text; otherwise the item's name is
			// used.
			if (checkBox != default(TimeLineCheckbox))
			{
				if (timelineCheckboxToolTip.TryGetValue(checkBox, out returnString))
					return returnString;
			}

			return item.Name;
		}

		private void ShowItemToolTip(TimelineItem item, Point pt)
		{
			if (item == null)
				return;

			TimeLineCheckbox checkBox = TimeLineCheckbox.None;
			if (item.RectVisibleBefore.Contains(pt))
				checkBox = TimeLineCheckbox.VisibleBefore;
			else if (item.RectVisible.Contains(pt))
				checkBox = TimeLineCheckbox.Visible;
			if (item.RectVisibleAfter.Contains(pt))
				checkBox = TimeLineCheckbox.VisibleAfter;
			if (item.RectPathVisibleBefore.Contains(pt))
				checkBox = TimeLineCheckbox.PathVisibleBefore;
			else if (item.RectPathVisible.Contains(pt))
				checkBox = TimeLineCheckbox.PathVisible;
			if (item.RectPathVisibleAfter.Contains(pt))
				checkBox = TimeLineCheckbox.PathVisibleAfter;

			// Over a checkbox, the registered text is shown 20 px below the pointer, but only
			// while the panel's own tooltip text is empty; elsewhere the panel text is cleared.
			if (checkBox != default(TimeLineCheckbox))
			{
				string toolTipText;
				if (timelineCheckboxToolTip.TryGetValue(checkBox, out toolTipText)
					&& tooltip.GetToolTip(pnlTracks) == string.Empty)
				{
					tooltip.Show(toolTipText, pnlTracks, new Point(pt.X, pt.Y + 20));
				}
			}
			else
				tooltip.SetToolTip(pnlTracks, string.Empty);
		}

		/// <summary>
		/// erzeugt bzw. updated einen Eintrag in den Dictionary um den Tooltip zu erzeugen/updaten.
		/// </summary>
		public void SetTimelineCheckboxToolTip(TimeLineCheckbox cb, string text)
		{
			// Adds or replaces the text; clients may call this from TrackItemCheckBoxCheckedChange
			// to change the text with the state.
			if (!timelineCheckboxToolTip.ContainsKey(cb))
				timelineCheckboxToolTip.Add(cb, text);
			else
				timelineCheckboxToolTip[cb] = text;
		}
		#endregion

		/// <summary>
		/// Scale at 100 %: 150 pixels per 3600 s, i.e. 24 s per pixel; GetSizeScaleFromZoom and
		/// GetZoom both derive from it. The zoom steps that follow must stay ascending for ZoomIn,
		/// ZoomOut and the Min/Max properties.
		/// </summary>
		private static Size sizeScaleDef = new Size(150, 3600);
		// Zoom stufen im Timeline
		private static readonly int[] arZoom = new int[] { 25, 50, 100 };
	}
}
