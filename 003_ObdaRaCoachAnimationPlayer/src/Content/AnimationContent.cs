/*
 * Loads Content.xml into an animation model and plays it on a Silverlight canvas. The
 * AnimationData constructor reads the metadata, the viewport, the items and the frames, and sorts
 * the frames by number. Each AnimationItem creates an Image on the canvas. Each AnimationFrame
 * holds its parsed actions, grouped by the id of the item they target. NextFrame is driven by a
 * DispatcherTimer or called directly; it advances a shared frame counter and runs the matching
 * frame's actions against the items. Actions change an element only through its RenderTransform
 * group, Opacity and Visibility, and Stop undoes all three with ResetElement so that replay starts
 * from the XML state.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;

namespace ObdaRa.Coach.Animation.Player.Content
{
	/// <summary>
	/// Holds one item's initial state as read from XML; these fields are the baseline that
	/// ResetElement restores after actions have changed the element.
	/// </summary>
	public class AnimationItem
	{
		public static XNamespace NS = AnimationData.NS;
		
		public string ID { get { return id; } }
		public Rect Rect { get { return rect; } }
		public byte Alpha { get { return alpha; } }
		public bool Visible { get { return visible; } }
		public FrameworkElement Element { get { return element; } }

		/// <summary>
		/// The id attribute is required, and reading it throws if it is missing. Only when a uri
		/// attribute is present is an Image created, placed at the rect's left and top, and added
		/// to host.
		/// </summary>
		public AnimationItem(XElement el, Canvas host)
		{
			// get id
			this.id = el.Attribute("id").Value;
			// get rect
			this.rect = AnimationData.ReadRectAttrFromElement(el);

			// get alpha
			XAttribute attr = el.Attribute("alpha");
			// Alpha ranges from 0 to 255 and defaults to 255; it becomes Opacity as alpha/255.0,
			// so alpha 128 gives about 0.502.
			if(attr!=null) alpha = XmlConvert.ToByte(attr.Value);
			// get visible
			attr = el.Attribute("visible");
			// Lower-casing lets values such as "True" pass XmlConvert.ToBoolean, which accepts
			// only lowercase true/false or 1/0.
			if (attr != null) visible = XmlConvert.ToBoolean(attr.Value.ToLower());
			// get uri
			attr = el.Attribute("uri");
			if (attr != null )
			{
                Uri uri = new Uri(attr.Value, UriKind.Relative);
				element = new Image()
				{
					Source = new BitmapImage(uri),
					Width = this.rect.Width,
					Height = this.rect.Height,
					Tag=this,
					Visibility = this.visible?Visibility.Visible:Visibility.Collapsed,
					Opacity = this.alpha/255.0
				};
				// The canvas position comes from the original rect; moves are applied later as
				// offsets through RenderTransform and never change these values.
				element.SetValue(Canvas.LeftProperty, rect.Left);
				element.SetValue(Canvas.TopProperty, rect.Top);
				host.Children.Add(element);
			}
				
		}
		/// <summary>
		/// Undoes every action: a fresh empty TransformGroup drops the move and scale transforms,
		/// and opacity and visibility return to their XML values. An item without an image has
		/// nothing to undo.
		/// </summary>
		public void ResetElement()
		{
			if (element == null) return;
			element.RenderTransform = new TransformGroup();
			element.Opacity = alpha / 255.0;
			element.Visibility = this.visible ? Visibility.Visible : Visibility.Collapsed;
		}
		string id;
		Rect rect;
		byte alpha = byte.MaxValue;
		bool visible = true;

		FrameworkElement element;
	}

    public class AnimationData
    {
        public static XNamespace NS = "http://www.vendor.example/CoachAnimationContent.xsd";
		/// <summary>
		/// Everything is read once here. Items are added to host in document order, so later items
		/// draw above earlier ones.
		/// </summary>
		public AnimationData(Canvas host)
        {
			// Load the Document
            XDocument doc = XDocument.Load("Content.xml");

			XElement animation = doc.Element(NS + "coach_animation");
			// read Metadata
			XElement item = animation.Element(NS + "meta");
			if (item != null)
			{
				XElement item2;
				item2 = item.Element(NS + "copyright"); if (item2 != null) this.meta_copyright = item2.Value;
				item2 = item.Element(NS + "description"); if (item2 != null) this.meta_description = item2.Value;
				item2 = item.Element(NS + "createdate");
				if (item2 != null)
				{
					// Only this exact format is accepted; a parse failure is swallowed and leaves
					// DateTime.MinValue.
					try{ this.meta_createDate = XmlConvert.ToDateTime(item2.Value, "yyyy-MM-ddTHH:mm:ss"); }
					catch (Exception){}
				}
			}

			// Read Content
			XElement content = animation.Element(NS + "content");
			if (content != null)
			{
				// Read Viewport
				item = content.Element(NS + "viewport");
				if (item != null)
				{
					// The viewport sets the host's size, which Viewer uses as the base size when
					// it scales the content to fit.
					this.vp = AnimationData.ReadRectAttrFromElement(item);
					host.Width = vp.Width;
					host.Height = vp.Height;
					// For a viewport not at the origin, the items go into an inner canvas that is
					// shifted by -Left/-Top and clipped to the viewport, so only that region
					// shows, starting at the host's corner. For example, a viewport with left 50
					// and top 20 puts item position (50,20) at host (0,0).
					if (vp.Left > 0 || vp.Top > 0)
					{
						Canvas canvas = new Canvas() { Clip = new RectangleGeometry() { Rect = vp } };
						canvas.SetValue(Canvas.LeftProperty, -vp.Left);
						canvas.SetValue(Canvas.TopProperty, -vp.Top);
						host.Children.Add(canvas);
						// Reassigning host makes the item loop below add its images to the clipped
						// inner canvas.
						host = canvas;
					}
				}
				
				// Read Items
				XElement items = content.Element(NS + "items");
				if (items != null)
				{
					foreach (XElement child in items.Elements(NS + "item"))
					{
						AnimationItem ai = new AnimationItem(child, host);
						this.items.Add(ai);
					}
				}
			}
			// Read Frames
			XElement frames = animation.Element(NS + "frames");
			if (frames != null)
			{
				XAttribute attr;
				attr = frames.Attribute("fps");
				if (attr != null) this.fps = XmlConvert.ToByte(attr.Value);

				attr = frames.Attribute("lastframe");
				// The loop below raises lastFrame to the highest frame number, so it is never less
				// than the last frame defined.
				if (attr != null) this.lastFrame = XmlConvert.ToInt32(attr.Value);

				foreach (XElement child in frames.Elements(NS + "frame"))
				{
					AnimationFrame frame = new AnimationFrame(child);
					if (frame.Nr > lastFrame) lastFrame=frame.Nr;
					this.frames.Add(frame);
				}
				// The sort uses CompareTo, which orders by frame number; NextFrame and SetFrame
				// rely on this ascending order to stop scanning early.
				this.frames.Sort();
			}
		}
		private string meta_copyright=string.Empty;
		private string meta_description=string.Empty;
		private DateTime meta_createDate=DateTime.MinValue;
        Rect vp = new Rect(0, 0, 400, 300);
		/// <summary>
		/// The default of 16 fps gives a tick interval of 1000/16 = 62.5 ms.
		/// </summary>
		byte fps = 16;
		DispatcherTimer timer;
		/// <summary>
		/// A value of -1 means no frame has run yet, so the first NextFrame moves to frame 0.
		/// </summary>
		int curFrameNr = -1;
		int lastFrame = 0;
		List<AnimationItem> items = new List<AnimationItem>();
		List<AnimationFrame> frames = new List<AnimationFrame>();
		
		#region player methods, etc.
		/// <summary>
		/// The timer is created once, with its interval taken from fps. Later calls restart it and
		/// continue from the current frame rather than from the start.
		/// </summary>
		public void Play()
		{
			if (timer == null) 
			{
				timer = new DispatcherTimer();
				timer.Interval = TimeSpan.FromMilliseconds(1000d/this.fps);
				timer.Tick += new EventHandler(timer_Tick);
				
			}
			timer.Start();
		}
		void timer_Tick(object sender, EventArgs e)
		{
			// Playback stops once the counter reaches lastFrame. A frame number with no frame
			// entry still takes one tick, so gaps in the numbering show as pauses.
			if(this.NextFrame()==this.lastFrame)timer.Stop();
		}

		/// <summary>
		/// Every call advances the counter by one, even past lastFrame. If several frames share a
		/// number, the last of them in sorted order is the one that runs.
		/// </summary>
		public int NextFrame()
		{
			 curFrameNr++;
			 AnimationFrame frame = null;
			 foreach (AnimationFrame f in this.frames)
             {
				 if (f.Nr == curFrameNr) frame = f;
				 else if (f.Nr> curFrameNr) break;
			 }
			 if (frame != null) 
			 {
				 frame.ExecuteActions(this.items);
				 if (frame.IsKeyFrame)
				 {
					 ShowKeyFrameDescription(frame.Description);
				 }
			 }
			 return curFrameNr;
		}
		private void ShowKeyFrameDescription(string desc)
		{
		}
		/// <summary>
		/// Resets the items and the counter also before the first Play, when there is no timer to
		/// stop yet, so frames stepped with NextFrame are undone as well.
		/// </summary>
		public void Stop()
		{
			if (timer != null) timer.Stop();
			foreach (AnimationItem item in this.items)
			{
				item.ResetElement();
			}
			curFrameNr = -1;
		}
		/// <summary>
		/// Rebuilds the state at frame nr by resetting and then replaying every frame up to nr in
		/// order, because actions build on one another. Setting curFrameNr to nr makes the next
		/// NextFrame continue with nr+1.
		/// </summary>
		public void SetFrame(int nr)
		{
			this.Stop();
			foreach (AnimationFrame f in this.frames)
			{
				if (f.Nr > nr) break;
				f.ExecuteActions(this.items);
			}
			curFrameNr = nr;
		}
		#endregion
		#region static reade methods
		/// <summary>
		/// A missing width or height defaults to 1.
		/// </summary>
		public static Size ReadSizeAttrFromElement(XElement el)
		{
			XAttribute attr1 = el.Attribute("width");
			XAttribute attr2 = el.Attribute("height");
			double width = (attr1 != null) ? XmlConvert.ToDouble(attr1.Value) : 1;
			double height = (attr2 != null) ? XmlConvert.ToDouble(attr2.Value) : 1;
			return new Size(width, height);
		}
		/// <summary>
		/// A missing left or top defaults to 1, not 0.
		/// </summary>
		public static Point ReadPositionAttrFromElement(XElement el)
		{
			XAttribute attr1 = el.Attribute("left");
			XAttribute attr2 = el.Attribute("top");
			double left = (attr1 != null) ? XmlConvert.ToDouble(attr1.Value) : 1;
			double top = (attr2 != null) ? XmlConvert.ToDouble(attr2.Value) : 1;
			return new Point(left, top);
		}
		public static Rect ReadRectAttrFromElement(XElement el)
		{
			return new Rect(AnimationData.ReadPositionAttrFromElement(el), AnimationData.ReadSizeAttrFromElement(el));
		}
		#endregion
    }
    #region AnimationFrameAction
    public abstract class AnimationFrameAction
    {
        /// <summary>
        /// Maps the element name to an action type. Unknown names, and actions whose InitFromXml
        /// fails (wrong name or no refid), give null, which AnimationFrame skips.
        /// </summary>
        public static AnimationFrameAction CreateForElement(XElement el)
        {
            if (el == null) return null;
            AnimationFrameAction action = null;
            if (el.Name == AnimationData.NS + AnimationFrameActionMove.ElementName)
                action = new AnimationFrameActionMove();
            else if (el.Name == AnimationData.NS + AnimationFrameActionScale.ElementName)
                action = new AnimationFrameActionScale();
            else if (el.Name == AnimationData.NS + AnimationFrameActionAlpha.ElementName)
                action = new AnimationFrameActionAlpha();
            else if (el.Name == AnimationData.NS + AnimationFrameActionVisible.ElementName)
                action = new AnimationFrameActionVisible();
            else if (el.Name == AnimationData.NS + AnimationFrameActionAngle.ElementName)
                action = new AnimationFrameActionAngle();
            if (action != null && !action.InitFromXml(el)) action = null;
            return action;
        }
        public string RefID { get { return refid; } }

        /// <summary>
        /// The refid attribute is required; each subclass reads its own values first and then
        /// returns this result.
        /// </summary>
        public virtual bool InitFromXml(XElement el)
        {
            XAttribute attr = el.Attribute("refid");
            if (attr == null) return false;
            refid = attr.Value;
            return true;
        }
        string refid = string.Empty;
        /// <summary>
        /// The check shared by all actions: it is true only when item is the one named by refid
        /// and has an image, and the subclasses change nothing otherwise.
        /// </summary>
        public virtual bool Execute(AnimationItem item)
        {
            if (item == null || item.Element == null) return false;
            return (item.ID == refid);
            
        }
        /// <summary>
        /// Keeps at most one transform of each type by removing earlier ones of the same type
        /// before inserting t, so a new moveto replaces the previous offset instead of adding to
        /// it. The loop counts down so that RemoveAt does not shift indexes it has yet to visit.
        /// The group is kept in the order scale, rotate, translate, whatever order the actions
        /// come in: the element is sized about its top-left corner, turned about its centre, and
        /// then moved, so a moveto is never scaled.
        /// </summary>
        public static void InsertTranformInGroup(TransformGroup tg, Transform t)
        {
            if (tg == null || t == null) return;
            for (int i = tg.Children.Count - 1; i >= 0; i--)if(tg.Children[i].GetType() == t.GetType())tg.Children.RemoveAt(i);
            int pos = 0;
            while (pos < tg.Children.Count && TransformOrder(tg.Children[pos]) <= TransformOrder(t)) pos++;
            tg.Children.Insert(pos, t);
        }
        static int TransformOrder(Transform t)
        {
            if (t is ScaleTransform) return 0;
            if (t is RotateTransform) return 1;
            return 2;
        }
        /// <summary>
        /// Puts the centre of a rotation in the group at the middle of the element as currently
        /// scaled; called whenever the scale or the angle changes.
        /// </summary>
        public static void UpdateRotateCenter(TransformGroup tg, AnimationItem item)
        {
            if (tg == null) return;
            double scaleX = 1, scaleY = 1;
            RotateTransform rotate = null;
            foreach (Transform t in tg.Children)
            {
                if (t is ScaleTransform) { scaleX = ((ScaleTransform)t).ScaleX; scaleY = ((ScaleTransform)t).ScaleY; }
                else if (t is RotateTransform) rotate = (RotateTransform)t;
            }
            if (rotate == null) return;
            rotate.CenterX = item.Rect.Width * scaleX / 2;
            rotate.CenterY = item.Rect.Height * scaleY / 2;
        }
    }

    public class AnimationFrameActionMove:AnimationFrameAction
    {
        public const string ElementName = "moveto";

        Point newPos = new Point(0,0);

        public override bool InitFromXml(XElement el)
        {
            if (el.Name != AnimationData.NS + AnimationFrameActionMove.ElementName)
                return false;
             newPos = AnimationData.ReadPositionAttrFromElement(el);
            
            return base.InitFromXml(el);
        }

        public override bool Execute(AnimationItem item)
        {
            if (!base.Execute(item)) return false;
            // The offset is measured from the item's original rect, which makes moveto an absolute
            // position: a rect left of 10 and a moveto left of 50 give X = 40.
            TranslateTransform trans = new TranslateTransform() { X = newPos.X - item.Rect.Left, Y = newPos.Y - item.Rect.Top };
            
            TransformGroup group = (item.Element.RenderTransform as TransformGroup);
            // Reuses the element's existing group so that a scale already applied survives a move,
            // and the reverse.
            if (group == null) group = new TransformGroup();
            InsertTranformInGroup(group, trans);
            item.Element.RenderTransform = group;
            return true;
        }
    }
    public class AnimationFrameActionScale : AnimationFrameAction
    {
        public const string ElementName = "scaleto";

        Size newSize=new Size(1,1);
        
        public override bool InitFromXml(XElement el)
        {
            if (el.Name != AnimationData.NS + AnimationFrameActionScale.ElementName)
                return false;
             newSize = AnimationData.ReadSizeAttrFromElement(el);
            
            return base.InitFromXml(el);
        }

        public override bool Execute(AnimationItem item)
        {
            if (!base.Execute(item)) return false;
            
            // The factor is the target size over the original size, so a width of 100 scaled to
            // 200 gives ScaleX 2.
            ScaleTransform trans = new ScaleTransform() { ScaleX = newSize.Width / item.Rect.Width, ScaleY = newSize.Height/item.Rect.Height };

            TransformGroup group = (item.Element.RenderTransform as TransformGroup);
            if (group == null) group = new TransformGroup();
            InsertTranformInGroup(group, trans);
            UpdateRotateCenter(group, item);
            item.Element.RenderTransform = group;

            return true;
        }
    }
    public class AnimationFrameActionAngle : AnimationFrameAction
    {
        public const string ElementName = "setangle";

        /// <summary>
        /// Degrees counterclockwise, relative to the turn the item's image was drawn with.
        /// </summary>
        double angle = 0;

        public override bool InitFromXml(XElement el)
        {
            if (el.Name != AnimationData.NS + AnimationFrameActionAngle.ElementName)
                return false;
            angle = XmlConvert.ToDouble(el.Attribute("value").Value);
            return base.InitFromXml(el);
        }

        public override bool Execute(AnimationItem item)
        {
            if (!base.Execute(item)) return false;

            // RotateTransform turns clockwise on screen, hence the negated angle.
            RotateTransform trans = new RotateTransform() { Angle = -angle };

            TransformGroup group = (item.Element.RenderTransform as TransformGroup);
            if (group == null) group = new TransformGroup();
            InsertTranformInGroup(group, trans);
            UpdateRotateCenter(group, item);
            item.Element.RenderTransform = group;

            return true;
        }
    }
    public class AnimationFrameActionAlpha : AnimationFrameAction
    {
        public const string ElementName = "setalpha";

        byte alpha = byte.MaxValue;

        public override bool InitFromXml(XElement el)
        {
            if (el.Name != AnimationData.NS + AnimationFrameActionAlpha.ElementName)
                return false;
             // The value attribute is required here; without it, this line throws.
             alpha = XmlConvert.ToByte(el.Attribute("value").Value);
            
            return base.InitFromXml(el);
        }

        public override bool Execute(AnimationItem item)
        {
            if (!base.Execute(item)) return false;

            item.Element.Opacity = alpha / 255.0;
            
            return true;
        }
    }
    public class AnimationFrameActionVisible : AnimationFrameAction
    {
        public const string ElementName = "setvisible";

        bool visible = true;

        public override bool InitFromXml(XElement el)
        {
            if (el.Name != AnimationData.NS + AnimationFrameActionVisible.ElementName)
                return false;
            visible = XmlConvert.ToBoolean(el.Attribute("value").Value.ToLower());
            return base.InitFromXml(el);
        }

        public override bool Execute(AnimationItem item)
        {
            if (!base.Execute(item)) return false;
            item.Element.Visibility = this.visible ? Visibility.Visible : Visibility.Collapsed;
            return true;
        }

    }
    #endregion

	public class AnimationFrame:IComparable
	{
		int nr;
		bool isKeyframe;
		string desc = string.Empty;

		/// <summary>
		/// Actions are keyed by refid so ExecuteActions can find an item's actions with one lookup;
		/// each list keeps the XML order.
		/// </summary>
		Dictionary<string, List<AnimationFrameAction>> actions = new Dictionary<string, List<AnimationFrameAction>>();
		public AnimationFrame(XElement el)
		{
			this.nr = XmlConvert.ToInt32(el.Attribute("nr").Value);
			XAttribute attr= el.Attribute("iskeyframe");
			if (attr != null) this.isKeyframe = XmlConvert.ToBoolean(attr.Value.ToLower());
			// All child elements are passed on; CreateForElement filters them by name and
			// namespace.
			foreach (XElement child in el.Elements())
			{
				AnimationFrameAction action=AnimationFrameAction.CreateForElement(child);
				if (action != null)
				{
					if (!this.actions.ContainsKey(action.RefID))
						this.actions.Add(action.RefID, new List<AnimationFrameAction>());
					this.actions[action.RefID].Add(action);
				}
			}
		}
		public int Nr { get { return nr; } }
		public bool IsKeyFrame { get { return isKeyframe; } }
		public string Description { get { return desc; } }

		/// <summary>
		/// Runs through the items in list order and runs each item's actions in XML order. Actions
		/// whose refid names no item never run.
		/// </summary>
		public void ExecuteActions(IEnumerable<AnimationItem> items)
		{
			foreach (AnimationItem item in items)
			{
				if (this.actions.ContainsKey(item.ID))
				{
					foreach(AnimationFrameAction action in this.actions[item.ID])
					{
						action.Execute(item);
					}
				}
			}
		}
		#region IComparable Members

		public int CompareTo(object obj)
		{
			// This frame counts as greater than null or any object that is not a frame.
			if (obj == null || !(obj is AnimationFrame)) return 1;
			return this.nr.CompareTo((obj as AnimationFrame).Nr);
		}

		#endregion
    }
}
