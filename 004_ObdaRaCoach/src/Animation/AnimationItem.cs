/*
 * Animates one graph item through a list of non-overlapping frame sequences, kept sorted and
 * linked through PrevSeq and NextSeq. A query for a frame asks getResponsibleSequence for the
 * latest sequence at or before that frame that affects the property in question. It then
 * interpolates linearly inside that sequence or takes its stop value after it. With no such
 * sequence, the graph item's own value is used. Sequences report their own removal through
 * Deleting, and the item deletes itself when the last one goes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Data;

using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Line;

namespace ObdaRa.Coach.Animation
{
	[Serializable]
	public class AnimationItem
	{
		/// <summary>
		/// Flag properties are read by reflection, so getResponsibleSequence can search for any one
		/// of them with the same loop.
		/// </summary>
		static private PropertyInfo piHasPath = typeof(AnimationSequence).GetProperty("HasPath");
		static private PropertyInfo piIVA = typeof(AnimationSequence).GetProperty("ItemVisibilityAffected");
		static private PropertyInfo piPVA = typeof(AnimationSequence).GetProperty("PathVisibilityAffected");
		static private PropertyInfo piAngle = typeof(AnimationSequence).GetProperty("AngleAffected");
		static private PropertyInfo piTransp = typeof(AnimationSequence).GetProperty("TransparencyAffected");
		static private PropertyInfo piWidth = typeof(AnimationSequence).GetProperty("WidthAffected");
		static private PropertyInfo piHeight = typeof(AnimationSequence).GetProperty("HeightAffected");

		private GraphItem graphItem;
		/// <summary>
		/// Set while Delete removes all sequences, so seq_Deleting neither re-links the list nor
		/// calls Delete again.
		/// </summary>
		[NonSerialized]
		private bool deletingItem;
		/// <summary>
		/// Set while MoveGraphItemCenterTo moves the graph item, so that MoveBy returns at once.
		/// </summary>
		[NonSerialized]
		private bool moveGraphItem;

		private List<AnimationSequence> sequences = new List<AnimationSequence>();

		// .ctors

		public AnimationItem()
		{
		}

		/// <summary>
		/// Subscribes to each sequence's Deleting event and sorts once at the end. The sort also
		/// links neighbours and aligns visibility.
		/// </summary>
		public AnimationItem(DataRow[] rowsAniSeq)
		{
			AnimationSequence seq;
			foreach (DataRow rowSeq in rowsAniSeq)
			{
				seq = new AnimationSequence(rowSeq, this);
				sequences.Add(seq);
				seq.Deleting += new EventHandler(seq_Deleting);
			}
			SortSequenceList();
		}

		// Methods

		#region Sequences

		public AnimationSequence AddSequence(int startFrame, int length)
		{
			return AddSequence(startFrame, length, null);
		}

		/// <summary>
		/// Moves the start past any sequences that already contain it, and shortens the length so
		/// the new sequence ends before the next one. Example: with 10–19, 20–24 and 40–49,
		/// AddSequence(15, 30) moves the start to 20 and then to 25. The next start is 40, and 40
		/// &lt;= 55, so the length becomes 15 and the new sequence covers 25–39.
		/// </summary>
		public AnimationSequence AddSequence(int startFrame, int length, GraphItemLine anipath)
		{
			if (sequences.Count > 0)
			{
				AnimationSequence foundSeq = sequences.Find(delegate(AnimationSequence s){return s.ContainsFrame(startFrame);});
				while (foundSeq != null)
				{
					startFrame = foundSeq.StopFrame + 1;
					foundSeq = sequences.Find(delegate(AnimationSequence s) { return s.ContainsFrame(startFrame); });
				}

				// The list is sorted, so Find returns the nearest later sequence.
				AnimationSequence nextSeq = sequences.Find(delegate(AnimationSequence s) { return s.StartFrame > startFrame; });
				if (nextSeq != null)
				{
					if (nextSeq.StartFrame <= startFrame + length)
					{
						length = nextSeq.StartFrame - startFrame;
					}
				}
			}

			AnimationSequence seq = new AnimationSequence(startFrame, startFrame + length - 1, this);
			seq.Modified = true;
			sequences.Add(seq);
			seq.AnimationPath = anipath;
			seq.Deleting += new EventHandler(seq_Deleting);
			// The sort must come before the path copy below, because PrevSeq is set only by the
			// sort.
			SortSequenceList();

			if (anipath != null)
			{
				// Copy attributes from the last sequence having an animation path
				AnimationSequence copyPath = seq.PrevSeq;
				while (copyPath != null && copyPath.AnimationPath == null)
				{
					copyPath = copyPath.PrevSeq;
				}
				if (copyPath != null)
				{
					Line.Line lineSeq = seq.AnimationPath.GraphLine;
					Line.Line linePath = copyPath.AnimationPath.GraphLine;
					lineSeq.Color = linePath.Color;
					lineSeq.EndDeco = linePath.EndDeco;
					lineSeq.StartDeco = linePath.StartDeco;
					lineSeq.Style = linePath.Style;
					lineSeq.Type = linePath.Type;
					lineSeq.Width = linePath.Width;
				}
			}

			return seq;
		}

		/// <summary>
		/// After sorting by the sequences' default comparison, re-links PrevSeq and NextSeq. It
		/// also carries each ItemVisibleAfter into the next sequence's ItemVisibleBefore, so
		/// visibility stays continuous along the chain.
		/// </summary>
		private void SortSequenceList()
		{
			sequences.Sort();
			for (int i = 0; i < sequences.Count; i++)
			{
				sequences[i].PrevSeq = i == 0 ? null : sequences[i - 1];
				sequences[i].NextSeq = i + 1 == sequences.Count ? null : sequences[i + 1];
				if (sequences[i].NextSeq != null && sequences[i + 1].ItemVisibleBefore != sequences[i].ItemVisibleAfter)
				{
					sequences[i + 1].ItemVisibleBefore = sequences[i].ItemVisibleAfter;
				}
			}
		}

		/// <summary>
		/// deletingItem stops seq_Deleting from re-sorting or calling Delete again while the
		/// sequences go one by one. Clearing GraphItem then drops the graph item's back-reference.
		/// </summary>
		public void Delete()
		{
			deletingItem = true;

			// copy sequence list of this item because Delete of sequence will modify this list
			List<AnimationSequence> listClone = new List<AnimationSequence>(sequences);

			foreach (AnimationSequence seq in listClone)
			{
				seq.Delete();
			}
			this.GraphItem = null;
			deletingItem = false;

			FormTimeline.Instance.UpdateTimeLine();
		}

		/// <summary>
		/// When one sequence is deleted outside Delete, the rest are re-linked, or the whole item
		/// is deleted if that was the last sequence.
		/// </summary>
		private void seq_Deleting(object sender, EventArgs e)
		{
			AnimationSequence seq = sender as AnimationSequence;
			seq.Deleting -= new EventHandler(seq_Deleting);

			sequences.Remove(seq);
			if (!deletingItem)
			{
				if (sequences.Count == 0)
				{
					this.Delete();
				}
				else
				{
					this.SortSequenceList(); // restore chain of pointer to previous and next sequence
				}
			}
		}
		#endregion

		#region Properties

		public int FirstAffectedFrame
		{
			get
			{
				// Relies on the sorted order; returns 0 when there are no sequences.
				if (sequences.Count == 0)
				{
					return 0;
				}
				return sequences[0].StartFrame;
			}
		}

		public int LastAffectedFrame
		{
			get
			{
				// Scans every sequence for the largest stop frame; returns 0 when the list is
				// empty.
				int last = 0;
				foreach (AnimationSequence seq in sequences)
				{
					if (seq.StopFrame > last)
					{
						last = seq.StopFrame;
					}
				}
				return last;
			}
		}

		public bool HasAnimationPath
		{
			get
			{
				foreach (AnimationSequence seq in sequences)
				{
					if (seq.HasPath)
					{
						return true;
					}
				}
				return false;
			}
		}

		public IEnumerable<AnimationSequence> Sequences
		{
			get { return this.sequences; }
		}

		/// <summary>
		/// Gets the last sequence in the list which has an animation path (defined end point).
		/// </summary>
		public AnimationSequence LastSequenceWidthPath
		{
			get
			{
				AnimationSequence result = null;
				foreach (AnimationSequence seq in sequences)
				{
					if (seq.HasPath)
					{
						result = seq;
					}
				}
				return result;
			}
		}

		public bool Modified
		{
			get
			{
				foreach (AnimationSequence seq in sequences)
				{
					if (seq.Modified)
					{
						return true;
					}
				}
				return false;
			}
			set
			{
				foreach (AnimationSequence seq in sequences)
				{
					seq.Modified = value;
				}
			}
		}
		#endregion

		#region Get status at certain frame / time

		public GraphItem GraphItem
		{
			get { return this.graphItem; }
			set
			{
				if (this.graphItem != value)
				{
					// Keeps the link two-way: the old item's Animation is cleared and the new item
					// points back here. Sequences are initialised only when the new item's
					// RootItem is a GraphItemRoot.
					if (graphItem != null)
					{
						graphItem.Animation = null;
					}
					this.graphItem = value;
					if (graphItem != null)
					{
						graphItem.Animation = this;
						if (graphItem.RootItem is GraphItemRoot)
						{
							foreach (AnimationSequence seq in sequences)
							{
								seq.Init();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Inside the responsible sequence its ItemVisible applies, and after it ItemVisibleAfter.
		/// Before any visibility sequence has started, the item is hidden if any sequence that
		/// affects visibility starts hidden.
		/// </summary>
		public bool GetItemVisibleAt(int framenr)
		{
			AnimationSequence responsibleSeq = getResponsibleSequence(framenr, piIVA);
			if (responsibleSeq != null)
			{
				if (responsibleSeq.ContainsFrame(framenr))
				{
					return responsibleSeq.ItemVisible;
				}
				else
				{
					return responsibleSeq.ItemVisibleAfter;
				}
			}
			else
			{
				foreach (AnimationSequence seq in sequences)
				{
					if (seq.ItemVisibilityAffected && !seq.ItemVisibleBefore)
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool GetPathVisibleAt(int framenr)
		{


			// Follows the same rules as GetItemVisibleAt, applied to the path's visibility.
			AnimationSequence responsibleSeq = getResponsibleSequence(framenr, piPVA);
			if (responsibleSeq != null)
			{
				if (responsibleSeq.ContainsFrame(framenr))
				{
					return responsibleSeq.PathVisible;
				}
				else
				{
					return responsibleSeq.PathVisibleAfter;
				}
			}
			else
			{
				foreach (AnimationSequence seq in sequences)
				{
					if (seq.PathVisibilityAffected && !seq.PathVisibleBefore)
					{
						return false;
					}
				}
				return true;
			}
		}

		public PointF GetPosAt(int framenr)
		{
			// After the sequence, or for a one-frame sequence, the item rests at the path's last
			// point. Without any path sequence it stays at its rotation center.
			AnimationSequence responsibleSeq = getResponsibleSequence(framenr, piHasPath);
			if (responsibleSeq != null)
			{
				if (!responsibleSeq.ContainsFrame(framenr) || responsibleSeq.StopFrame == responsibleSeq.StartFrame)
				{
					return responsibleSeq.AnimationPath.GraphLine.Coord.LastPoint;
				}
				else
				{
					// The fraction of the sequence elapsed, 0 at StartFrame and 1 at StopFrame.
					// With start 10, stop 20 and frame 15, this gives 1 - 5/10 = 0.5.
					double time = 1.0 - ((double)(responsibleSeq.StopFrame - framenr) / (double)(responsibleSeq.StopFrame - responsibleSeq.StartFrame));
					return responsibleSeq.AnimationPath.GraphLine.GetPointForTime(time);
				}
			}
			else
			{
				return this.graphItem.RotationCenter;
			}
		}

		public int GetAngleAt(int framenr)
		{
			AnimationSequence responsibleSeq = getResponsibleSequence(framenr, piAngle);
			if (responsibleSeq != null)
			{
				if (!responsibleSeq.ContainsFrame(framenr))
				{
					return responsibleSeq.AngleStop;
				}
				else
				{
					int valStart = responsibleSeq.AngleStart;
					int valStop = responsibleSeq.AngleStop;
					return (int)Math.Round(getTimedValue(framenr, responsibleSeq, valStart, valStop));
				}
			}
			else
			{
				return this.graphItem.RotationAngle;
			}
		}

		public byte GetTransparencyAt(int framenr)
		{
			// After the sequence, getTimedValue returns the stop value. Without any transparency
			// sequence the item's own transparency is used, or 255 when the item does not support
			// transparency.
			AnimationSequence responsibleSeq = getResponsibleSequence(framenr, piTransp);
			if (responsibleSeq != null)
			{
				return (byte)Math.Round(getTimedValue(framenr, responsibleSeq, responsibleSeq.TransparencyStart, responsibleSeq.TransparencyStop));
			}
			else
			{
				if (graphItem is ISupportsTransparency)
				{
					ISupportsTransparency isTransp = graphItem as ISupportsTransparency;
					if (isTransp.SupportsTransparency)
					{
						return isTransp.Transparency;
					}
				}
			}

			return 255;
		}

		public int GetWidthAt(int framenr)
		{
			AnimationSequence responsibleSeq = getResponsibleSequence(framenr, piWidth);
			if (responsibleSeq != null)
			{
				return (int)Math.Round(getTimedValue(framenr, responsibleSeq, responsibleSeq.WidthStart, responsibleSeq.WidthStop));
			}
			else
			{
				return this.graphItem.BoundingRectNoneRotated.Width;
			}
		}

		public int GetHeightAt(int framenr)
		{
			AnimationSequence responsibleSeq = getResponsibleSequence(framenr, piHeight);
			if (responsibleSeq != null)
			{
				return (int)Math.Round(getTimedValue(framenr, responsibleSeq, responsibleSeq.HeightStart, responsibleSeq.HeightStop));
			}
			else
			{
				return this.graphItem.BoundingRectNoneRotated.Height;
			}
		}

		/// <summary>
		/// Returns the last sequence starting at or before framenr whose flag is true, and stops
		/// early at one that contains the frame. Example: angle sequences 0–9 and 20–29 with a
		/// non-angle 10–19. Frame 15 gives 0–9, which does not contain 15, so GetAngleAt returns
		/// its AngleStop. Null means no flagged sequence has started yet.
		/// </summary>
		private AnimationSequence getResponsibleSequence(int framenr, PropertyInfo property)
		{
			AnimationSequence responsibleSeq = null;
			for (int i = 0; i < sequences.Count; i++)
			{
				if (sequences[i].StartFrame <= framenr && (bool)(property.GetValue(sequences[i], null)))
				{
					responsibleSeq = sequences[i];
					if (responsibleSeq.ContainsFrame(framenr))
					{
						break;
					}
				}
			}
			return responsibleSeq;
		}

		/// <summary>
		/// Linear interpolation through (StartFrame, startval) and (StopFrame, stopval). With 10, 0
		/// and 20, 90, frame 15 gives m = 9, b = -90 and y = 45. Past the end, or for a one-frame
		/// sequence, it returns stopval, which avoids dividing by zero.
		/// </summary>
		private double getTimedValue(int framenr, AnimationSequence seq, int startval, int stopval)
		{
			if (!seq.ContainsFrame(framenr) || seq.StartFrame == seq.StopFrame)
			{
				return stopval;
			}
			double m = (double)(stopval - startval) / (seq.StopFrame - seq.StartFrame);
			double b = startval - m * seq.StartFrame;
			double y = m * framenr + b;
			return y;
		}
		#endregion

		#region Serialization

		public override string ToString()
		{
			return String.Format("AnimationItem ({0} Seq. / LastFrame = {1})", sequences.Count, LastAffectedFrame);
		}

		/// <summary>
		/// Sorts and links the list, initialises each sequence and subscribes to Deleting.
		/// FromXMLNode adds sequences without any of these steps.
		/// </summary>
		public void DeserializationComplete()
		{
			SortSequenceList();
			foreach (AnimationSequence seq in sequences)
			{
				seq.Init();
				seq.Deleting += new EventHandler(seq_Deleting);
			}
		}

		public void FillDataTable(DataTable tbl, DataRow parentRow)
		{
			for (int c = 0; c < this.sequences.Count; c++)
			{
				// id_seq is the 1-based position in sorted order, and each row is tied to
				// parentRow before it is added.
				DataRow r = tbl.NewRow();
				r.SetParentRow(parentRow);
				r["id_seq"] = c+1;

				this.sequences[c].FillRow(r);
				tbl.Rows.Add(r);
			}
		}

		public XmlElement MakeXMLNode(XmlDocument doc)
		{
			XmlElement elt = doc.CreateElement("animation_item");
			foreach (AnimationSequence seq in this.sequences)
			{
				elt.AppendChild(seq.MakeXMLNode(doc));
			}
			return elt;
		}

		public static AnimationItem FromXMLNode(XmlNode elt)
		{
			// Returns null for a missing or differently named element. Sequences for which
			// AnimationSequence.FromXMLNode returns null are skipped.
			if (elt == null || elt.Name != "animation_item")
			{
				return null;
			}
			AnimationItem animationItem = new AnimationItem();
			XmlNodeList nodesSeq = elt.SelectNodes("aniseq");
			AnimationSequence aniSeq;
			foreach (XmlElement eltSeq in nodesSeq)
			{
				aniSeq = AnimationSequence.FromXMLNode(eltSeq, animationItem);
				if (aniSeq != null)
				{
					animationItem.sequences.Add(aniSeq);
				}
			}

			return animationItem;
		}
		#endregion

		#region Move
		/// <summary>
		/// Shifts every animation path by delta and ends each move with EndPosChange. While
		/// MoveGraphItemCenterTo is moving the graph item, it returns at once, so the paths stay in
		/// place during that move.
		/// </summary>
		public void MoveBy(GraphView view, Size delta)
		{
			if (moveGraphItem)
			{
				return;
			}

			foreach (AnimationSequence seq in sequences)
			{
				if (seq.AnimationPath != null)
				{
					seq.AnimationPath.MoveTo(view, seq.AnimationPath.BoundingRect.Location + delta);
					seq.AnimationPath.EndPosChange(view, EPosChangeAction.changeEndMove, seq);
				}
			}
		}

		public void MoveGraphItemCenterTo(Point newPos)
		{
			// Turns the centre into a top-left corner: a 40 by 20 item centred at (100, 50) moves
			// to (80, 40).
			newPos.X = newPos.X - this.GraphItem.BoundingRect.Width / 2;
			newPos.Y = newPos.Y - this.GraphItem.BoundingRect.Height / 2;
			this.moveGraphItem = true;
			this.GraphItem.MoveTo(null, newPos);
			this.GraphItem.EndPosChange(AppData.ViewAct, EPosChangeAction.changeEndMove, this);
			this.moveGraphItem = false;
		}

		#endregion

		/// <summary>
		/// Update the parent item of all animation path sequences
		/// </summary>
		public void UpdateAnimationPathParent(GraphItem parent)
		{
			foreach (AnimationSequence seq in this.sequences)
			{
				if (seq.AnimationPath != null)
				{
					seq.AnimationPath.Parent = parent;
				}
			}
		}
	}
}
