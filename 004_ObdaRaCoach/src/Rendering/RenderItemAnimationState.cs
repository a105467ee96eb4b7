/*
 * Takes a snapshot of one drawn item's state at a given frame and compares it with the snapshot
 * from the previous frame. It then writes XML playback commands for only the properties that
 * changed. The constructor reads the item's animation at that frame, and SetStateUpdates records
 * the differences in a flag set. GetAsXml then turns each set flag into one element.
 * SetStateUpdates must run before GetAsXml, or GetAsXml returns null. Snapshots sort by frame
 * number.
 */
using System;
using System.Drawing;
using System.Xml;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Graph;

namespace ObdaRa.Coach.Rendering
{
	class RenderItemAnimationState : IComparable
	{
		/// <summary>
		/// Flags combine, so one snapshot can record several changed properties at once, and each
		/// bit maps to exactly one emitted element.
		/// </summary>
		[FlagsAttribute]
		enum StateUpdates
		{
			None = 0,
			Visibility = 1,
			Pos = 2,
			Size = 4,
			Opacity = 8,
			Angle = 16
		}

		private readonly string xmlItemID;
		public readonly int FrameNr;
		public readonly bool visible = true;
		public readonly PointF pos = PointF.Empty;
		public readonly Size size = Size.Empty;
		public readonly byte opacity = 255;
		public readonly int angle;
		private StateUpdates stateUpdates;

		public RenderItemAnimationState(int frameNr, GraphItem gi)
		{
			this.FrameNr = frameNr;
			this.xmlItemID = RenderItem.XmlItemIdPrefix + gi.DocItemID;
			// A line only gets path visibility, so its position, size, opacity and angle keep
			// their field defaults (Empty, 255, 0) and never count as changed between two line
			// snapshots.
			if (gi is GraphItemLine)
			{
				visible = ((GraphItemLine)gi).AnimationSequence.PathVisibleAt(frameNr);
			}
			else
			{
				visible = gi.Animation.GetItemVisibleAt(frameNr);
				pos = gi.Animation.GetPosAt(frameNr);
				size = new Size(gi.Animation.GetWidthAt(frameNr), gi.Animation.GetHeightAt(frameNr));
				opacity = gi.Animation.GetTransparencyAt(frameNr);
				// Relative to the angle the item's image is drawn with, which the player shows
				// unturned.
				angle = gi.Animation.GetAngleAt(frameNr) - gi.RotationAngle;
			}
		}

		/// <summary>
		/// prevState must not be null. The flags are rebuilt from None on every call, so only the
		/// latest comparison is kept for GetAsXml.
		/// </summary>
		public bool SetStateUpdates(RenderItemAnimationState prevState)
		{ 
			stateUpdates = StateUpdates.None;
			if (visible != prevState.visible)
			{
				stateUpdates |= StateUpdates.Visibility;
			}
			if (pos != prevState.pos)
			{
				stateUpdates |= StateUpdates.Pos;
			}
			if (size != prevState.size)
			{
				stateUpdates |= StateUpdates.Size;
			}
			if (opacity != prevState.opacity)
			{
				stateUpdates |= StateUpdates.Opacity;
			}
			if (angle != prevState.angle)
			{
				stateUpdates |= StateUpdates.Angle;
			}
			return (stateUpdates != StateUpdates.None);
		}

		public XmlDocumentFragment GetAsXml(XmlDocument doc)
		{
			// Also reached when SetStateUpdates was never called, since the field starts at None.
			if (stateUpdates == StateUpdates.None)
			{
				return null;
			}
			XmlDocumentFragment xml = doc.CreateDocumentFragment();
			if ((stateUpdates & StateUpdates.Visibility) == StateUpdates.Visibility)
			{
				XmlElement setVisibleElement = doc.CreateElement("setvisible");
				setVisibleElement.SetAttribute("refid", xmlItemID);
				// bool.ToString writes "True" or "False".
				setVisibleElement.SetAttribute("value", visible.ToString());
				xml.AppendChild(setVisibleElement);
			}
			if ((stateUpdates & (StateUpdates.Pos | StateUpdates.Size)) != StateUpdates.None)
			{
				XmlElement movetoElement = doc.CreateElement("moveto");
				movetoElement.SetAttribute("refid", xmlItemID);
				// pos is the item's centre, while moveto takes the top-left corner; for example,
				// pos (100,50) with size 40x20 gives (80,40). A size change moves that corner too,
				// so it is written then as well and the item keeps its centre in the player.
				PointF centeredPos = pos;
				centeredPos.X -= ((float)size.Width) / 2f;
				centeredPos.Y -= ((float)size.Height) / 2f;
				RenderItem.SetPosAttributesAtXml(movetoElement, centeredPos);

				xml.AppendChild(movetoElement);
			}
			if ((stateUpdates & StateUpdates.Size) == StateUpdates.Size)
			{
				XmlElement scaletoElement = doc.CreateElement("scaleto");
				scaletoElement.SetAttribute("refid", xmlItemID);
				RenderItem.SetSizeAttributesAtXml(scaletoElement, size);
				xml.AppendChild(scaletoElement);
			}
			if ((stateUpdates & StateUpdates.Opacity) == StateUpdates.Opacity)
			{
				XmlElement setAlphaElement = doc.CreateElement("setalpha");
				setAlphaElement.SetAttribute("refid", xmlItemID);
				setAlphaElement.SetAttribute("value", opacity.ToString());
				xml.AppendChild(setAlphaElement);
			}
			if ((stateUpdates & StateUpdates.Angle) == StateUpdates.Angle)
			{
				XmlElement setAngleElement = doc.CreateElement("setangle");
				setAngleElement.SetAttribute("refid", xmlItemID);
				setAngleElement.SetAttribute("value", angle.ToString());
				xml.AppendChild(setAngleElement);
			}
			return xml;
		}

		#region IComparable Members

		public int CompareTo(object obj)
		{
			RenderItemAnimationState other = obj as RenderItemAnimationState;
			if (other != null)
			{
				return FrameNr.CompareTo(other.FrameNr);
			}
			// For a non-snapshot argument this uses int.CompareTo(object), which returns 1 for
			// null and throws ArgumentException for anything that is not an int.
			return FrameNr.CompareTo(obj);
		}

		#endregion
	}
}
