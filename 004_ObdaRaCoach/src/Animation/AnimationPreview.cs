/*
 * Keeps at most one floating preview window, shared through a static field. GetInstance creates,
 * retargets or closes it to match a document's animation. On every request it restores the saved
 * position and zoom, pauses playback and syncs to the main timeline's current frame. The player's
 * frame and play-state events drive the buttons, the frame counter and the image. On close the
 * bounds and zoom are written to CoachOpt.Layout and the static field is cleared. Switching the
 * active view calls GetInstance again, so the window follows the active document.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObdaRa.Shared.Controls;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Controls;

namespace ObdaRa.Coach.Animation
{
   public partial class AnimationPreview : Form
   {
      /// <summary>
      /// The animation being shown; Redraw and UpdateSize both read from it, and GetInstance
      /// replaces it when the document changes.
      /// </summary>
      AnimationData ani;
      /// <summary>
      /// Cleared in OnClosed, so the next GetInstance call builds a fresh window.
      /// </summary>
      static AnimationPreview instance;

      public static AnimationPreview GetInstance( Document doc )
      {
         // A null document returns the current window, or null, without pausing, moving or
         // resyncing it.
         if( doc == null )
            return instance;

         // A document without an animation closes any open window, and OnClosed then clears
         // instance.
         if( doc.Animation == null )
         {
            if( instance != null )
               instance.Close();
            return null;
         }

         if( instance == null ) // noch kein Fenster da
         {
            instance = new AnimationPreview( doc );
            instance.Owner = AppData.MainForm;
         }

         // Animations Gruppe für das Preview-Fenster merken, da sich diese zwischenzeitlich im Hauptfenster
         if( instance.ani != doc.Animation )
         {
            // Reuses the zoom handler to resize the client area to the new animation's viewport.
            instance.ani = doc.Animation;
            instance.Player.Animation = doc.Animation;
            instance.comboBoxZoom_SelectedIndexChanged( null, EventArgs.Empty );
         }

         instance.RestorePosition();
         // A stored PreviewZoom of 0 or below leaves the current zoom unchanged.
         if( CoachOpt.Layout.PreviewZoom > 0 )
            instance.comboBoxZoom.ZoomValue = (float)CoachOpt.Layout.PreviewZoom;

         // Animation beim ersten Frame starten
         instance.Player.Pause();
         // Pausing first keeps the player from advancing past the frame copied from the main
         // timeline.
         instance.Player.CurrentFrame = FormTimeline.Instance.CurrentFrame; // momentan gültiger Frame im Hauptfenster
         return instance;
      }

      public static bool HasInstance
      {
         get { return ( instance != null ); }
      }

      private AnimationPreview( Document doc )
      {
         ani = doc.Animation;
         InitializeComponent();

         Player = new AnimationPreviewPlayer( ani );
         Player.IsPlayingChanged += new EventHandler( player_IsPlayingChanged );
         Player.CurrentFrameChanged += new EventHandler( player_CurrentFrameChanged );

         comboBoxZoom.FillZoom();
         comboBoxZoom.ZoomValue = AppData.ZoomAct;

         toolStripButtonRepeat.Checked = Player.Repeat;
         // Unsubscribed in OnClosed; delegate equality compares target and method, so the new
         // EventHandler there matches this one.
         AppData.DocMgr.ActiveViewChanged += new EventHandler( DocMgr_ActiveViewChanged );
      }


      protected override void OnClosed( EventArgs e )
      {
         this.Player.Pause();
         this.SavePosition();
         CoachOpt.Layout.PreviewZoom = this.comboBoxZoom.ZoomValue;
         instance = null;
         AppData.DocMgr.ActiveViewChanged -= new EventHandler( DocMgr_ActiveViewChanged );
         base.OnClosed( e );
      }

      public void SavePosition()
      {
         System.Drawing.Rectangle r = this.Bounds;
         // For example, bounds of X 100, Y 50, width 320 and height 240 are saved as
         // "100;50;320;240", which RestorePosition splits back into four parts.
         string s = string.Format( "{0:D};{1:D};{2:D};{3:D}", r.X, r.Y, r.Width, r.Height );
         CoachOpt.Layout.PreviewPos = s;
      }

      /// <summary>
      /// Gespeicherte Fensterposition wiederherstellen
      /// </summary>
      private void RestorePosition()
      {
         string s = CoachOpt.Layout.PreviewPos;
         if( s.Length > 0 )
         {
            string[] coords = s.Split( new char[] { ';' } );
            if( coords.Length == 4 )
            {
               try
               {
                  int x = int.Parse( coords[0] );
                  int y = int.Parse( coords[1] );
                  int w = int.Parse( coords[2] );
                  int h = int.Parse( coords[3] );
                  Rectangle rect = new Rectangle( x, y, w, h );

                  // Clamping example: with a working-area right edge of 1920, X 1800 and width 320
                  // put the right edge at 2120, so the rectangle shifts by -200 to X 1600. The
                  // later left and top checks win when the window is larger than the area.
                  Rectangle primaryScreen = Screen.GetWorkingArea( this );
                  if( rect.Right > primaryScreen.Right )
                     rect.Offset( primaryScreen.Right - rect.Right, 0 );
                  if( rect.Bottom > primaryScreen.Bottom )
                     rect.Offset( 0, primaryScreen.Bottom - rect.Bottom );
                  if( rect.Left < primaryScreen.Left )
                     rect.X = primaryScreen.Left;
                  if( rect.Top < primaryScreen.Top )
                     rect.Y = primaryScreen.Top;

                  StartPosition = FormStartPosition.Manual;
                  Bounds = rect;
                  // UpdateSize replaces the saved width and height with viewport times zoom plus
                  // the toolbar height, so in effect only the saved location is restored.
                  UpdateSize();
                  return;
               }
               catch
               {
                  // ungültige Position: Standardposition verwenden
               }
            }
         }
         // Reached for an empty string, a string without exactly four parts, or a part that
         // int.Parse rejects.
         StartPosition = FormStartPosition.WindowsDefaultLocation;
      }

      void DocMgr_ActiveViewChanged( object sender, EventArgs e )
      {
         Player.Pause();
         // May close this window, when the new document has no animation, or retarget it to
         // another animation.
         AnimationPreview previewInstance = AnimationPreview.GetInstance( AppData.DocMgr.ActiveDocument );
         if( previewInstance != null )
            previewInstance.Show();
      }

      public void Redraw()
      {
         pictureBoxVideo.Image = ani.GetImageForFrame( Player.CurrentFrame );
      }

      #region Player
      public AnimationPreviewPlayer Player { get; protected set; }

      void player_CurrentFrameChanged( object sender, EventArgs e )
      {
         this.toolStripButtonPrev.Enabled = this.toolStripButtonFirst.Enabled = this.Player.CanPrev;
         this.toolStripButtonNext.Enabled = this.toolStripButtonLast.Enabled = this.Player.CanNext;
         // Frames are counted from 0 internally: frame 0 of a 25-frame animation shows "1/25".
         this.toolStripLabelNr.Text = string.Format( "{0}/{1}", this.Player.CurrentFrame + 1, ani.LengthFrames );
         this.Redraw();
      }

      void player_IsPlayingChanged( object sender, EventArgs e )
      {
         this.toolStripButtonPlay.Text = this.Player.IsPlaying ? "Pause" : "Play";
      }

      private void toolStripButtonFirst_Click( object sender, EventArgs e )
      {
         this.Player.First();
      }

      private void toolStripButtonPrev_Click( object sender, EventArgs e )
      {
         this.Player.Prev();
      }

      private void toolStripButtonPlay_Click( object sender, EventArgs e )
      {
         if( this.Player.IsPlaying == true )
            this.Player.Pause();
         else
            this.Player.Play();
      }

      private void toolStripButtonNext_Click( object sender, EventArgs e )
      {
         this.Player.Next();
      }

      private void toolStripButtonLast_Click( object sender, EventArgs e )
      {
         this.Player.Last();
      }

      private void toolStripButtonRepeat_Click( object sender, EventArgs e )
      {
         // The button's checked state is read back from the player rather than toggled on its own,
         // so the two cannot drift apart.
         this.Player.Repeat = !this.Player.Repeat;
         this.toolStripButtonRepeat.Checked = this.Player.Repeat;
      }
      #endregion

      private void toolStripButtonZoomOut_Click( object sender, EventArgs e )
      {
         comboBoxZoom.ZoomOut();
      }

      private void toolStripButtonZoomIn_Click( object sender, EventArgs e )
      {
         comboBoxZoom.ZoomIn();
      }

      private void comboBoxZoom_SelectedIndexChanged( object sender, EventArgs e )
      {
         this.UpdateSize();
      }

      public void UpdateSize()
      {
         System.Drawing.SizeF size = ani.ViewPort.Size;
         // Example: a 320x240 viewport at zoom 1.5 with a 25-pixel toolbar gives a client area of
         // 480x385. Size.Round rounds any fractional result.
         size.Width *= comboBoxZoom.ZoomValue;
         size.Height *= comboBoxZoom.ZoomValue;
         size.Height += toolStrip1.Height;
         this.ClientSize = System.Drawing.Size.Round( size );
      }
   }
}
