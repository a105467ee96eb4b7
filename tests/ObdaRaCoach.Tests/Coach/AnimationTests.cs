using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>Animation: jobs G1 to G4.</summary>
    [Collection("Coach")]
    public class AnimationTests : IDisposable
    {
        readonly GraphView view;
        readonly AnimationSequence sequence;

        public AnimationTests(CoachFixture fixture)
        {
            view = BoardHelper.NewBoard();
            sequence = AnimatedSymbol(new Point(100, 100), new Point(300, 200));
        }

        /// <summary>G1: the animation tool turns a drag of a symbol into a motion path.</summary>
        static AnimationSequence AnimatedSymbol(Point from, Point to)
        {
            GraphItemSymbol symbol = BoardHelper.PlaceSymbol(from);
            AppData.CmdMgr.InvokeCommand(CmdId.IDTool_Animation);
            // The first path opens its line's properties.
            Assert.Empty(Dialogs.Answer(() => BoardHelper.Drag(from, to),
                form => BoardHelper.Press(form, "buttonOK")));
            return symbol.Animation == null ? null : symbol.Animation.Sequences.FirstOrDefault();
        }

        public void Dispose()
        {
            if (AnimationPreview.HasInstance)
                AnimationPreview.GetInstance(null).Close();
            BoardHelper.CloseBoard();
        }

        static ToolStripItem TimelineButton(string name)
        {
            return BoardHelper.AllControls(FormTimeline.Instance).OfType<ToolStrip>()
                .SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Name == name);
        }

        /// <summary>The sequence of the timeline's first bar.</summary>
        static object TimelineBar()
        {
            TimelineCtrl timeline = BoardHelper.AllControls(FormTimeline.Instance).OfType<TimelineCtrl>().First();
            return ((Timeline)BoardHelper.Field(timeline, "timeline")).GetTrack(0)[0].Tag;
        }

        static void Mouse(Control control, string handler, Point point)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0) });
        }

        // G1: the document has an animation; the symbol moves along a new path line.
        [Fact]
        public void AnimationToolMakesAPathAndASequence()
        {
            Assert.NotNull(view.Doc.Animation);
            Assert.NotNull(sequence);
            GraphItemLine path = sequence.AnimationPath;
            Assert.Contains(path, view.Doc.RootItem.Children);
            Assert.Equal(DrawMetrics.FromView(view).Device2World(new Point(300, 200)), path.GraphLine.Coord.LastPoint);
            Assert.True(FormTimeline.Instance.Visible);
        }

        // G2: dragging the right end of the sequence's bar on the timeline lengthens it.
        [Fact]
        public void DraggingTheTimelineBarLengthensTheSequence()
        {
            int stop = sequence.StopFrame;
            TimelineCtrl timeline = BoardHelper.AllControls(FormTimeline.Instance).OfType<TimelineCtrl>().First();
            Control tracks = (Control)BoardHelper.Field(timeline, "pnlTracks");
            TimelineItem bar = ((Timeline)BoardHelper.Field(timeline, "timeline")).GetTrack(0)[0];
            Rectangle rect = (Rectangle)typeof(TimelineCtrl).GetMethod("GetItemRect", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(TimelineItem) }, null).Invoke(timeline, new object[] { bar });
            Point end = new Point(rect.Right - 1, rect.Y + rect.Height / 2);
            Mouse(tracks, "OnMouseDown", end);
            Mouse(tracks, "OnMouseMove", end + new Size(30, 0));
            Mouse(tracks, "OnMouseMove", end + new Size(60, 0));
            Mouse(tracks, "OnMouseUp", end + new Size(60, 0));
            Assert.True(sequence.StopFrame > stop);
        }

        // G3: the viewport tool drags a corner of the viewport.
        [Fact]
        public void ViewportToolResizesTheViewport()
        {
            ((ToolStripButton)TimelineButton("tspViewPort")).PerformClick();
            Assert.IsType<DrawToolViewPort>(DrawToolManager.Tool);
            Application.DoEvents();
            Rectangle viewport = view.Doc.Animation.ViewPort;
            Point corner = DrawMetrics.FromView(view).World2Device(new Point(viewport.Right, viewport.Bottom));
            BoardHelper.Drag(corner, corner - new Size(100, 80));
            Assert.True(view.Doc.Animation.ViewPort.Width < viewport.Width);
        }

        // G3: a viewport resized by its handle marks the saved animation as changed.
        [Fact]
        public void ResizingTheViewportMarksTheAnimationModified()
        {
            ((ToolStripButton)TimelineButton("tspViewPort")).PerformClick();
            Application.DoEvents();
            view.Doc.Animation.Modified = false;
            Rectangle viewport = view.Doc.Animation.ViewPort;
            Point corner = DrawMetrics.FromView(view).World2Device(new Point(viewport.Right, viewport.Bottom));
            BoardHelper.Drag(corner, corner - new Size(100, 80));
            Assert.True(view.Doc.Animation.Modified);
        }

        // G4: the preview window plays the animation; Next steps one frame, and the symbol is
        // drawn elsewhere at the end of its path.
        [Fact]
        public void PreviewStepsThroughTheFrames()
        {
            TimelineButton("tsbPreview").PerformClick();
            Assert.True(AnimationPreview.HasInstance);
            TimelineButton("toolStripButtonNext").PerformClick();
            TimelineButton("toolStripButtonNext").PerformClick();
            Assert.Equal(2, AnimationPreview.GetInstance(null).Player.CurrentFrame);
            Assert.Equal(2, FormTimeline.Instance.CurrentFrame);

            using (Bitmap first = view.Doc.Animation.GetImageForFrame(0))
            using (Bitmap last = view.Doc.Animation.GetImageForFrame(sequence.StopFrame))
                Assert.NotEqual(Pixels(first), Pixels(last));
        }

        // G4: closing the timeline closes the preview, and opening the timeline again shows it.
        [Fact]
        public void ReopeningTheTimelineShowsThePreviewAgain()
        {
            TimelineButton("tsbPreview").PerformClick();
            FormTimeline.Instance.ShowForm(false);
            Assert.False(AnimationPreview.HasInstance);
            FormTimeline.Instance.ShowForm(true);
            Assert.True(AnimationPreview.HasInstance && AnimationPreview.GetInstance(null).Visible);
        }

        // G4: with a second animated document open, activating the first one's window turns the
        // timeline and the preview back to its animation.
        [Fact]
        public void ActivatingTheOtherWindowSwitchesTimelineAndPreview()
        {
            BoardHelper.NewBoard();
            AnimationSequence other = AnimatedSymbol(new Point(200, 200), new Point(250, 400));
            TimelineButton("tsbPreview").PerformClick();
            Assert.Same(other, TimelineBar());

            view.Activate();
            Application.DoEvents();

            Assert.Same(view, AppData.ViewAct);
            Assert.Same(sequence, TimelineBar());
            Assert.Same(view.Doc.Animation, AnimationPreview.GetInstance(null).Player.Animation);
        }

        // G4: with the focus in the zoom box when the first window is activated, a click on the
        // second one's board makes it active again (Mono raises no Activated for it then) and
        // the timeline and the zoom box follow.
        [Fact]
        public void ClickingTheFormerWindowsBoardSwitchesTimelineAndZoom()
        {
            GraphView other = BoardHelper.NewBoard();
            AnimationSequence otherSequence = AnimatedSymbol(new Point(200, 200), new Point(250, 400));
            other.Canvas.Zoom = 2;
            ComboBoxZoom zoom = (ComboBoxZoom)BoardHelper.Field(AppData.DocMgr, "m_comboBoxViewZoom");
            zoom.Focus();
            view.Activate();
            Application.DoEvents();
            Assert.Same(sequence, TimelineBar());

            // A click on a board reaches its window as WM_PARENTNOTIFY, which activates it.
            typeof(Form).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(other, new object[] { Message.Create(other.Handle, 0x0210, (IntPtr)0x0201, IntPtr.Zero) });
            Application.DoEvents();

            Assert.Same(other, AppData.ViewAct);
            Assert.Same(otherSequence, TimelineBar());
            Assert.Equal(200, zoom.Zoom);
        }

        static string Pixels(Bitmap bitmap)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int y = 0; y < bitmap.Height; y += 4)
                for (int x = 0; x < bitmap.Width; x += 4)
                    sb.Append(bitmap.GetPixel(x, y).ToArgb() == Color.White.ToArgb() ? '.' : '#');
            return sb.ToString();
        }
    }
}
