/*
 * A double-buffered Panel that raises HorizontallyScrolled or VerticallyScrolled whenever a
 * horizontal or vertical scroll message arrives, then still hands the message to normal Panel
 * handling. It also works out line and page scroll distances. Line steps are a percentage of the
 * visible size, and page steps are AutoScrollMinSize split into a fixed number of steps.
 */
using System;
using System.Windows.Forms;

namespace ObdaRa.Coach.Animation
{
   /// <summary>
   /// Panel with Horizontal and vertical scroll events and page/line scrolling support
   /// </summary>
   class ScrollPanel : Panel
   {
      #region Events
      public event EventHandler HorizontallyScrolled;
      public event EventHandler VerticallyScrolled;
      #endregion
      #region Fields
      /// <summary>
      /// Percent of the visible width or height that one line scroll covers; 50 means half the
      /// view.
      /// </summary>
      private int stdScrollPercentOfViewWidth = 50;
      private int stdScrollPercentOfViewHeight = 50;
      /// <summary>
      /// Number of page steps across the whole AutoScrollMinSize. The page properties divide by it,
      /// so a value of 0 throws DivideByZeroException when they are read.
      /// </summary>
      private int pageScrollTotalSteps = 20;
      #endregion
      #region Constructor
      public ScrollPanel()
      {
         // UserPaint plus AllPaintingInWmPaint and DoubleBuffer does all drawing in WM_PAINT
         // through an off-screen buffer and skips the separate background erase, which reduces
         // flicker while scrolling.
         this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
         this.UpdateStyles();
      }
      #endregion
      #region Methods
      protected override void WndProc( ref Message m )
      {
         // Both helpers return false, so every scroll message falls through to base.WndProc.
         // Subscribers are notified before the panel actually moves its scroll position.
         if( m.Msg == 0x0114 ) // horizontal scrolling
         {
            // WParam carries the scroll request; it is handed on unchanged as sb.
            int sb = ( (int)m.WParam );
            if( OnHScroll( sb ) )
               return; // handled
         }
         if( m.Msg == 0x0115 ) // vertical scrolling
         {
            int sb = ( (int)m.WParam );
            if( OnVScroll( sb ) )
               return; // handled
         }
         base.WndProc( ref m );
      }

      #endregion

      #region Properties
      public int StdScrollPercentOfViewWidth
      {
         get { return this.stdScrollPercentOfViewWidth; }
         set { this.stdScrollPercentOfViewWidth = value; }
      }

      public int PageScrollTotalSteps
      {
         get { return this.pageScrollTotalSteps; }
         set { this.pageScrollTotalSteps = value; }
      }
      /// <summary>
      /// Size of the horizontal line scroll
      /// </summary>
      public int LineScrollWidth
      {
         get
         {
            // Integer arithmetic truncates: a Width of 401 at 50 percent gives 20050 / 100 = 200
            // pixels.
            return this.Width * this.stdScrollPercentOfViewWidth / 100;
         }
      }
      /// <summary>
      /// Size of the vertical line scroll
      /// </summary>
      public int LineScrollHeight
      {
         get
         {
            return this.Height * this.stdScrollPercentOfViewHeight / 100;
         }
      }
      /// <summary>
      /// Size of the horizontal page scroll
      /// </summary>
      public int PageScrollWidth
      {
         get
         {
            // Integer division: an AutoScrollMinSize.Width of 1010 over 20 steps gives 50, so the
            // last 10 pixels are not covered by whole steps.
            return this.AutoScrollMinSize.Width / this.PageScrollTotalSteps;
         }
      }
      /// <summary>
      /// Size of the vertical page scroll
      /// </summary>
      public int PageScrollHeight
      {
         get
         {
            return this.AutoScrollMinSize.Height / this.PageScrollTotalSteps;
         }
      }
      #endregion

      #region Helpers
      private bool OnHScroll( int sb )
      {
         // Raised with an empty EventArgs; the null check skips the call when nobody has
         // subscribed.
         if( this.HorizontallyScrolled != null )
            this.HorizontallyScrolled( this, new EventArgs() );
         // If a scroll event is handled externally, return true else false
         return false;
      }

      private bool OnVScroll( int sb )
      {
         if( this.VerticallyScrolled != null )
            this.VerticallyScrolled( this, new EventArgs() );
         // If a scroll event is handled externally, return true else false
         return false;
      }
      #endregion
   }
}
