/*
 * Holds an ordered list of integer points for one line, or a list of child LineCoord objects whose
 * points form one flattened sequence. When children exist, the index-based edits and reads find
 * the owning child with GetChildCoordForIdx and pass it a child-local index. A coord can be linked
 * to a second coord so that one end of each shares a position: SetLink copies the point and
 * records the ends, and every edit that moves this coord's linked end also writes the new value
 * into the partner's list. The hit tests and DrawPoints recurse into the children first and then
 * handle the coord's own points, with CohenSutherland doing the segment-in-rectangle test for
 * HitTestClip.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using ObdaRa.Coach.Drawing;

namespace ObdaRa.Coach.Line
{
    /// <summary>
    /// A set of Points that can be fixed and/or linked to other coords.
    /// </summary>
    public class LineCoord : System.ICloneable
	{
		/// <summary>
		/// Boxed Point values of this coord; AddChildCoord empties it, so once children exist the
		/// points live only in the children.
		/// </summary>
		ArrayList listPoints = new ArrayList();
        /// <summary>
        /// Child coords in order; a flat index runs through the first child's points, then the
        /// second child's, and so on.
        /// </summary>
        ArrayList listChildCoords = new ArrayList();
		/// <summary>
		/// Partner coord whose linked end mirrors this coord's linked end; SetLink sets it on both
		/// sides and RemoveLink clears it on both sides.
		/// </summary>
		LineCoord linkedCoord = null;
		/// <summary>
		/// Which end of this coord is linked; LinkedPoint turns it into an index in listPoints.
		/// </summary>
		LnCoordLinkPoint linkPointThisCoord;

        #region Construction

        public LineCoord()
		{
		}
		public LineCoord(Point []points)
		{
			listPoints.AddRange(points);
		}

		/// <summary>
		/// Rounds each coordinate by adding 0.5 and truncating, so 2.5 becomes 3 and 2.4 becomes 2.
		/// </summary>
		public LineCoord(PointF []points)
		{
			foreach (PointF pointF in points)
			{
				listPoints.Add(new Point((int)(pointF.X+0.5),(int)(pointF.Y+0.5)));
			}
		}

		/// <summary>
		/// ArrayList.Clone is shallow, so the clone shares the same child LineCoord objects as the
		/// original, and the clone starts unlinked.
		/// </summary>
		public object Clone()
		{
			LineCoord clonedCoord = new LineCoord();
            clonedCoord.listPoints = (ArrayList)this.listPoints.Clone();
            clonedCoord.listChildCoords = (ArrayList)this.listChildCoords.Clone();
            clonedCoord.linkedCoord = null;

			return clonedCoord;
		}

        #endregion

        #region Coord Modification

        /// <summary>
        /// Each of the first nCount entries is set to the same point; if the linked end is among
        /// them, the partner's linked point follows.
        /// </summary>
        public void SetPoints(Point point, int nCount)
		{
			while(listPoints.Count < nCount)
				listPoints.Add(point);
			for(int iPoint=0; iPoint<nCount; iPoint++)
			{
				listPoints[iPoint] = point;
				if(linkedCoord != null && LinkedPoint == iPoint)
				{
					// maintain link
					linkedCoord.listPoints[linkedCoord.LinkedPoint] = point;
				}
			}
		}
		public void SetPoints(Point point1, Point point2)
		{
			while(listPoints.Count < 2)
				listPoints.Add(point1);
			listPoints[0] = point1;
			listPoints[1] = point2;

			// Only indexes 0 and 1 are written, so the partner is updated only when the linked end
			// is one of them.
			if(linkedCoord != null)
			{	
				// maintain link
				if(LinkedPoint == 0)
				{
					linkedCoord.listPoints[linkedCoord.LinkedPoint] = point1;
				}
				else if(LinkedPoint == 1)
				{
					linkedCoord.listPoints[linkedCoord.LinkedPoint] = point2;
				}
			}
		}
		/// <summary>
		/// Appends rather than replaces, so only the last point can change; the partner is updated
		/// only when the link is on the last point.
		/// </summary>
		public void SetPoints(ArrayList points)
		{
			listPoints.AddRange(points);
			if(linkedCoord != null && linkPointThisCoord == LnCoordLinkPoint.LastPoint)
			{	
				// maintain link
				linkedCoord.listPoints[linkedCoord.LinkedPoint] = (Point)listPoints[listPoints.Count-1];
				
			}
		}
		public void SetPoint(int iPoint, Point point)
		{
			// When the index is past the end of every child, GetChildCoordForIdx returns null and
			// nothing is written.
			if(HasChildCoords)
			{
				// pass on to child containing the index
				int iIdxIntern;
				LineCoord coord = GetChildCoordForIdx(iPoint, out iIdxIntern);
				if(coord != null)
				{
					coord.SetPoint(iIdxIntern, point);
					return;
				}
			}
			else
			{
				listPoints[iPoint] = point;
				if(linkedCoord != null && LinkedPoint == iPoint)
				{	// maintain link
					linkedCoord.listPoints[linkedCoord.LinkedPoint] = point;
				}
			}
		}

		public void InsertPoint(int iPoint, Point point)
		{
			if(HasChildCoords)
			{
				// pass on to child containing the index
				int iIdxIntern;
				LineCoord coord = GetChildCoordForIdx(iPoint, out iIdxIntern);
				if(coord != null)
				{
					coord.InsertPoint(iIdxIntern, point);
					return;
				}
			}
			else
			{
				listPoints.Insert(iPoint,point);
				// Inserting at index 0 makes a new first point and inserting at the end makes a new
				// last point, so the partner follows when the link is on that end.
				if(linkedCoord != null && LinkedPoint == iPoint)
				{	// maintain link
					linkedCoord.listPoints[linkedCoord.LinkedPoint] = point;
				}
			}

        }

		public void AddPoint(Point point)
		{
            // add to last child coord if exists
            if (HasChildCoords)
            {
                // New points always go to the last child, which keeps the flattened order.
                LineCoord childCoord = (LineCoord)listChildCoords[listChildCoords.Count - 1];
                childCoord.AddPoint(point);
                return;
            }
            
            listPoints.Add(point);
			if(linkedCoord != null && linkPointThisCoord == LnCoordLinkPoint.LastPoint)
			{	// maintain link
				linkedCoord.listPoints[linkedCoord.LinkedPoint] = point;
			}

        }

		public void RemovePoint(int iPoint)
		{
			if(HasChildCoords)
			{
				// pass on to child containing the index
				int iIdxIntern;
				LineCoord coord = GetChildCoordForIdx(iPoint, out iIdxIntern);
				if(coord != null)
				{
					coord.RemovePoint(iIdxIntern);
					return;
				}
			}
			else
			{
				// LinkedPoint is read before the removal because removing a point can move the
				// last index; for example, with 4 points linked at the last, it is 3, and removing
				// index 3 makes index 2 the new end.
				int iLen = LinkedPoint;
				listPoints.RemoveAt(iPoint);
				// When there is no link, LinkedPoint is -1, which never equals a valid index, so
				// the partner is not touched.
				if(iLen == iPoint)
				{
					if(listPoints.Count > 0)
					{
						if(linkPointThisCoord == LnCoordLinkPoint.FirstPoint)
						{// maintain link
							// After the linked end is removed, the partner moves to this coord's
							// new first or last point, so the shared position stays consistent.
							linkedCoord.listPoints[linkedCoord.LinkedPoint] = listPoints[0];
						}
						else
						{// maintain link
							linkedCoord.listPoints[linkedCoord.LinkedPoint] = listPoints[listPoints.Count-1];
						}
					}
					else
					{
						// Nothing is left to share, so the link is dropped on both sides.
						RemoveLink();
					}
				}
			}
		}

        /// <summary>
        /// Children are emptied but stay in the child list, so HasChildCoords remains true
        /// afterwards.
        /// </summary>
        public void RemovePoints()
        {
            if (HasChildCoords)
            {
                for (int iCoord = 0; iCoord < listChildCoords.Count; iCoord++)
                {
                    LineCoord childCoord = (LineCoord)listChildCoords[iCoord];
                    childCoord.RemovePoints();
                }
            }

            listPoints.Clear();
            RemoveLink();
        }

        // Remove the last point on this coord line
        public void RemoveLastPoint()
        {
            if (HasChildCoords)
            {
                // remove last point of last child coord
                LineCoord childCoord = (LineCoord)listChildCoords[listChildCoords.Count - 1];
                childCoord.RemoveLastPoint();
            }
            else
            {
                // remove last point of this coord
                int cPoints = listPoints.Count;
                if (cPoints > 0)
                    RemovePoint(cPoints - 1);
            }
        }
        #endregion

        #region Coord Attributes

        // Indicator to specify if number of points > 0
        public bool IsEmpty
        {
            get
            {
                bool isEmpty = true;
                // A parent counts as empty only when every child is empty; with no children, an
                // empty own list is enough.
                if (HasChildCoords)
                {
                    for (int iCoord = 0; iCoord < listChildCoords.Count; iCoord++)
                    {
                        // if any child coord not empty, set to not empty
                        LineCoord childCoord = (LineCoord)listChildCoords[iCoord];
                        if (!childCoord.IsEmpty)
                        {
                            isEmpty = false;
                            break;
                        }
                    }
                }
                else
                {
                    isEmpty = listPoints.Count == 0;
                }
                return isEmpty;
            }
        }

        // Number of Points
        public int NumPoints
        {
            get
            {
                int count = 0;

                if (HasChildCoords)
                {
                    // count numpoints of all child coords
                    for (int iCoordIdx = 0; iCoordIdx < listChildCoords.Count; iCoordIdx++ )
                    {
                        LineCoord childCoord = (LineCoord)listChildCoords[iCoordIdx];
                        count += childCoord.NumPoints;
                    }
                    
                }
                else
                {
                    count = listPoints.Count;
                }

                return count;
            }
        }

		// The raw probe points
        public ArrayList Points
        {
            // Returns the live internal list and not a copy; changes made through it skip the link
            // upkeep, and when children exist it is the parent's emptied list.
            get
            {
                return listPoints;
            }
        }

        // The raw probe Points
        public Point[] PointArray
        {
            get
            {
                ArrayList compoundListOfPoints = null;

                // For example, children with 2 and 3 points give a 5-element array in child order.
                if (HasChildCoords)
                {
                    // Create compound array containing all child array points
                    compoundListOfPoints = new ArrayList();
                    for (int iCoordIdx = 0; iCoordIdx < listChildCoords.Count; iCoordIdx++)
                    {
                        LineCoord childCoord = (LineCoord)listChildCoords[iCoordIdx];
                        Point[] childPoints = childCoord.PointArray;

                        compoundListOfPoints.AddRange(childPoints);
                    }
                }
                else
                {
                    // Child coord's simple case
                    // return a normal array
                    compoundListOfPoints = listPoints;
                }

                // Returns null and not an empty array when there are no points.
                if (compoundListOfPoints.Count < 1)
                    return null;

                return (Point[])compoundListOfPoints.ToArray(((Point)compoundListOfPoints[0]).GetType());
            }
        }

        public Point GetPoint(int iPoint)
		{
			if(HasChildCoords)
			{
				// pass on to child containing the index
				int iIdxIntern;
				// An index that no child contains falls through to the parent's own list.
				LineCoord coord = GetChildCoordForIdx(iPoint, out iIdxIntern);
				if(coord != null)
				{
					return coord.GetPoint(iIdxIntern);
				}
			}

			return (Point)listPoints[iPoint];
		}

		public Point LastPoint
		{
			get
			{
				// Point.Empty is returned for a coord with no points, so callers cannot tell an
				// empty coord apart from a real point at the origin.
				if(NumPoints == 0)
					return Point.Empty;

				return GetPoint(NumPoints-1);
			}
			set
			{
				// The setter goes through SetPoint, so a linked end on this coord updates the
				// partner as well.
				if(NumPoints<1)
					return;

				SetPoint(this.Count-1, value);
			}
		}
		public Point FirstPoint
		{
			get
			{
                if (NumPoints <= 0)
                    return Point.Empty;

				return GetPoint(0);
			}
			set
			{
				if(NumPoints<=0)
					return;

				SetPoint(0, value);
			} 
		}

        /// <summary>
        /// Only the point list is cleared; any link and its end setting are left as they are.
        /// </summary>
        public void AddChildCoord(LineCoord childCoord)
        {
            // Make sure no points exist in this collection - because child coords have priority
            listPoints.Clear();

            // Append the new child coord at the end
            listChildCoords.Add(childCoord);
        }

        #endregion

        #region Coord Testing

        // Test is point on a handle
        public int HitTestPoint(Point point, int nTol)
		{
			// use normal array points
			if(HasChildCoords)
			{
				// The offset adds up the earlier children's counts, so a hit at child index 1 in
				// the second child, after a 3-point first child, returns 4.
				int iIdxOffset = 0;
				for(int iCoord = 0; iCoord < listChildCoords.Count; iCoord++)
				{
					// Recursively test all child coords
					LineCoord childCoord = (LineCoord)listChildCoords[iCoord];
					int iHit = childCoord.HitTestPoint(point, nTol);
					if( iHit >= 0)
						// hit - add idxOffset to get idx
						return iHit + iIdxOffset;

					iIdxOffset += childCoord.NumPoints;
				}
			}

            // Test this points collection
            int ptCount = listPoints.Count;
            for (int iPoint = 0; iPoint < ptCount; iPoint++)
            {
				Point ptTest = (Point)listPoints[iPoint];
				if(ptTest == point)
					return iPoint;

				// With a zero tolerance, only an exact match counts.
				if(nTol == 0)
					continue;

				// is point within square centered on point
				if(	new Rectangle(ptTest.X-nTol, ptTest.Y-nTol, nTol+nTol, nTol+nTol).Contains(point))
					return iPoint;
			}


			return -1;
		}

		public void DrawPoints(Graphics graphics, int nHandleWidth, Color color, Color marginColor, bool ignoreActiveView)
		{	
			// A zero or negative width draws nothing, not even the children's handles.
			if(nHandleWidth <= 0)
				return;

            // Recursively draw child coord tics
            if (HasChildCoords)
            {
                for (int iCoord = 0; iCoord < listChildCoords.Count; iCoord++)
                {
                    LineCoord childCoord = (LineCoord)listChildCoords[iCoord];
                    childCoord.DrawPoints(graphics, nHandleWidth, color, marginColor, ignoreActiveView);
                }
            }

			float fHandleWidth = nHandleWidth/2.0f;
			SolidBrush brush = new SolidBrush(color);
			Pen pen = null;
			// The outline pen is made only when the margin color differs, and its zero width draws
			// a one-pixel border.
			if(color != marginColor)
				pen = new Pen(marginColor, 0.0f);

			try
			{
				// use normal array points
				for(int iPoint=0; iPoint<listPoints.Count; iPoint++)
				{
					// get current DrawMetrics
					DrawMetrics ptDrawMetrics = DrawMetrics.FromActiveView;

					// scale
					Point ptHandler = Point.Empty;
					
					// Points are in world coordinates and are mapped with World2Device unless the
					// caller asks to skip the active view or none is available.
					if(!ignoreActiveView && ptDrawMetrics != null)
					{
						ptHandler = ptDrawMetrics.World2Device((Point)listPoints[iPoint]);
					}
					else
					{
						ptHandler = (Point)listPoints[iPoint];
					}

					// get handler rect
					RectangleF rect = new RectangleF(ptHandler.X-fHandleWidth, ptHandler.Y-fHandleWidth, nHandleWidth, nHandleWidth);

					// draw
					graphics.FillRectangle(brush, rect);
					if(pen != null)
						graphics.DrawRectangle(pen, rect.X, rect.Top, rect.Width, rect.Height);
				}
			}
			finally
			{
				// Disposal is in finally so that GDI+ objects are released even if a draw call
				// throws.
				brush.Dispose();
				if(pen != null)
					pen.Dispose();
			}
        }

		/// <summary>
		/// Returns the flat index of the first point of the first segment hit, or -1; a coord with
		/// one point has no segment and never hits.
		/// </summary>
		public int HitTestLine(Point point, int nTol)
		{
            if (HasChildCoords)
            {
				int iIdxOffset = 0;
                for (int iCoord = 0; iCoord < listChildCoords.Count; iCoord++)
                {
					// Recursively test all child coords
					LineCoord childCoord = (LineCoord)listChildCoords[iCoord];
					int iHit = childCoord.HitTestLine(point, nTol);
					if( iHit >= 0)
						// hit - add idxOffset to get idx
						return iHit + iIdxOffset;

					iIdxOffset += childCoord.NumPoints;
                }
            }

            // hit test this raw 'points' collection

            // progressively test each coordinate segment pair
		    for(int iPt = listPoints.Count-1, iLn=0; iLn < iPt; iLn++)
            {
                Point ptFrom = (Point)listPoints[iLn];
                Point ptTo = (Point)listPoints[iLn + 1];
                if (PtOnLine(ptFrom, ptTo, point, nTol))
                    return iLn;
            }

			return -1;
		}

        /// <summary>
        /// True as soon as any segment of this coord or its children crosses or lies inside the
        /// rectangle; a single point alone never counts.
        /// </summary>
        public bool HitTestClip(Rectangle rect)
        {
            if(rect.IsEmpty)
                return false;

            if (HasChildCoords)
            {
                for (int iCoord = 0; iCoord < listChildCoords.Count; iCoord++)
                {
                    // Recursively hit test all child coords
                    LineCoord childCoord = (LineCoord)listChildCoords[iCoord];
                    bool hit = childCoord.HitTestClip(rect);

                    // return cause there was a hit in the child coord
                    if (hit)
                        return true;
                }
            }

            // hit test ths raw 'points' collection
            for (int iPt = listPoints.Count - 1, iLn = 0; iLn < iPt; iLn++)
            {
                // test intersection of segment with clipping rectangle
                Point ptFrom = (Point)listPoints[iLn];
                Point ptTo = (Point)listPoints[iLn + 1];
                if (CohenSutherland.LineInRect(ptFrom, ptTo, rect))
                    return true;
            }

            return false;
        }
        #endregion

        #region Link Coord

        /// <summary>
        /// Returns false without linking if either coord has no points, counting children's points
        /// too.
        /// </summary>
        public bool SetLink(LnCoordLinkPoint linkPointThisCoord, LnCoordLinkPoint linkPointOtherCoord, LineCoord otherCoord)
		{
			if(this.Count == 0 || otherCoord.Count == 0)
				return false;

            Point  linkPoint =otherCoord.FirstPoint;
			if(linkPointOtherCoord == LnCoordLinkPoint.LastPoint)
				linkPoint =otherCoord.LastPoint;
			
			// The point is moved before the link fields are set, so this move does not write back
			// into otherCoord.
			if(linkPointThisCoord == LnCoordLinkPoint.FirstPoint)
				this.FirstPoint = linkPoint;
			else
				this.LastPoint = linkPoint;

			// Each side records its own end and a reference to the other, so the upkeep works in
			// both directions.
			otherCoord.linkPointThisCoord = linkPointOtherCoord;
			this.linkPointThisCoord = linkPointThisCoord;
			otherCoord.linkedCoord = this;
			this.linkedCoord = otherCoord;

			return true;
		}
		
		/// <summary>
		/// Clears the reference on both sides; the stored end settings remain, but LinkedPoint
		/// reports -1 once linkedCoord is null.
		/// </summary>
		public void RemoveLink()
		{
			if(linkedCoord != null)
			{
				Point pt = (Point)linkedCoord.listPoints[linkedCoord.LinkedPoint];
				linkedCoord.listPoints[linkedCoord.LinkedPoint] = new Point(pt.X, pt.Y);
				linkedCoord.linkedCoord = null;
				linkedCoord = null;
			}
		}
        #endregion

        #region Private
        
        /// <summary>
        /// Maps a flat index to a child and a local index; with child counts 3 and 4, index 5
        /// passes the first child (sum 3) and gives the second child with local index 2.
        /// </summary>
        LineCoord GetChildCoordForIdx(int iIdx, out int iIdxIntern)
        {
            // Sum up ChildCount until iIdx is contained
            int iCumulatedChildCount = 0;
            for (int iCoord = 0; iCoord < listChildCoords.Count; iCoord++)
            {
                LineCoord childCoord = (LineCoord)listChildCoords[iCoord];
                int iCount = childCoord.Count;

                if (iIdx >= iCumulatedChildCount && iIdx < (iCumulatedChildCount + iCount))
                {
                    // match found - return child coord
                    LineCoord retCoord = (LineCoord)listChildCoords[iCoord];
                    iIdxIntern = iIdx - iCumulatedChildCount;
                    return retCoord;
                }

                iCumulatedChildCount += iCount;

            }

            // no child contains the index
            iIdxIntern = iIdx;
            return null;
        }

		/// <summary>
		/// First rejects points outside the segment's bounding box grown by nTol on every side.
		/// </summary>
		bool PtOnLine(Point ptFrom, Point ptTo, Point point, int nTol)
		{
			// check if point is within minmax bounds
			if(	point.X + nTol < Math.Min(ptFrom.X, ptTo.X) || point.X - nTol > Math.Max(ptFrom.X, ptTo.X)
				|| point.Y + nTol < Math.Min(ptFrom.Y, ptTo.Y) || point.Y - nTol > Math.Max(ptFrom.Y, ptTo.Y))
				return false;
			
			// calculate offset line
			Size size = new Size(ptTo.X-ptFrom.X, ptTo.Y-ptFrom.Y);
			// The sign flips make z1 - z2 equal, up to sign, to the cross product of the segment
			// vector and the vector from ptFrom to the point, which is the perpendicular distance
			// times the segment length.
			int z1 = (point.X - ptFrom.X) * Math.Abs(size.Height);
			int z2 = (point.Y - ptFrom.Y) * Math.Abs(size.Width);
			if(size.Width < 0)
				z1 = -z1;
			if(size.Height < 0)
				z2 = -z2;
			int nMinZ1 = Math.Abs(nTol*size.Width);
			int nMinZ2 = Math.Abs(nTol*size.Height);
			// The bound is nTol times (|dx|+|dy|); for (0,0) to (10,0) with nTol 2, the point
			// (5,2) gives |0-20| = 20 ≤ 20 and hits, while (5,3) already fails the box test.
			return Math.Abs(z1-z2) <= nMinZ1+nMinZ2;
        }
        #endregion

        #region Properties
        public Point this[int iIndex]
        {
            get{ return GetPoint(iIndex);}
            set{ SetPoint(iIndex, value);}
        }

        // Alias for NumPoints
        public int Count
        {
            get{return NumPoints;}
        }

		public bool Linked
		{
			get{return (linkedCoord!=null);}
		}
		/// <summary>
		/// Index in this coord's own listPoints, not the flattened one: 0 for a first-point link,
		/// Count-1 for a last-point link, and -1 with no link or no own points.
		/// </summary>
		public int LinkedPoint
		{
			get
			{
				if(linkedCoord == null || listPoints.Count == 0)
					return -1;

				if(linkPointThisCoord == LnCoordLinkPoint.LastPoint)
					return listPoints.Count-1;

				return 0;
			}
		}

        public bool HasChildCoords
        {
            get
            {
                return (listChildCoords.Count > 0);
            }
        }
        #endregion
    }

    #region Private CohenSutherland

    ///////////////////////////////////////////////////////
    // Clip lines to specified rects
    //  using Cohen_Sutherland algorithm
    internal class CohenSutherland
    {
        /// <summary>
        /// Bit flags for the side of the rectangle on which a point lies; Top and Bottom exclude
        /// each other, as do Left and Right.
        /// </summary>
        private enum ClipPos
        {
            Top = 1,
            Bottom = 2,
            Left = 4,
            Right = 8
        } ;
        public static bool LineInRect(Point ptFrom, Point ptTo, Rectangle rect)
        {
            int p1 = ComputeCode(ptFrom, rect);
            int p2 = ComputeCode(ptTo, rect);

            while (true)
            {
                // Both endpoints inside or on the rectangle, so the segment touches it.
                if ((p1 | p2) == 0) // both tests of EE-RR intersection passed
                    return true;
                // A shared bit means both ends are beyond the same side, so the segment cannot
                // cross the rectangle.
                if ((p1 & p2) != 0) // both tests failed - both endpoints on one side of clip rect
                    return false;

                // Calculate one intersection with a Cohen-Sutherland margin line
                int p = (p1 > 0) ? p1 : p2;
                int x = 0;
                int y = 0;
                if ((p & (int)ClipPos.Bottom) != 0)
                {	// hit bottom
                    // Integer division truncates, so the crossing point can be off by one unit;
                    // the divisor is non-zero here because the two ends cannot both be below.
                    x = ptFrom.X + (ptTo.X - ptFrom.X) * (rect.Bottom - ptFrom.Y) / (ptTo.Y - ptFrom.Y);
                    y = rect.Bottom;
                }
                else if ((p & (int)ClipPos.Top) != 0)
                {	// hit top
                    x = ptFrom.X + (ptTo.X - ptFrom.X) * (rect.Top - ptFrom.Y) / (ptTo.Y - ptFrom.Y);
                    y = rect.Top;
                }
                else if ((p & (int)ClipPos.Right) != 0)
                {	// hit right
                    x = rect.Right;
                    y = ptFrom.Y + (ptTo.Y - ptFrom.Y) * (rect.Right - ptFrom.X) / (ptTo.X - ptFrom.X);
                }
                else if ((p & (int)ClipPos.Left) != 0)
                {	// hit left
                    x = rect.Left;
                    y = ptFrom.Y + (ptTo.Y - ptFrom.Y) * (rect.Left - ptFrom.X) / (ptTo.X - ptFrom.X);
                }

                // replace the point in EE in the clip rect with the new point
                if (p == p1)
                {	// modifiy EE end in clip rect
                    ptFrom = new Point(x, y);
                    p1 = ComputeCode(ptFrom, rect);
                }
                else
                {	// modifiy RR end in clip rect
                    ptTo = new Point(x, y);
                    p2 = ComputeCode(ptTo, rect);
                }
            }
        }

        /// <summary>
        /// Only points strictly beyond an edge get a bit, so a point on Bottom or Right still
        /// counts as inside.
        /// </summary>
        private static int ComputeCode(Point pt, Rectangle rect)
        {
            int c = 0;
            if (pt.Y > rect.Bottom)
                c |= ((int)ClipPos.Bottom);
            else if (pt.Y < rect.Top)
                c |= ((int)ClipPos.Top);
            if (pt.X > rect.Right)
                c |= ((int)ClipPos.Right);
            else if (pt.X < rect.Left)
                c |= ((int)ClipPos.Left);
            return c;
        }
    }
    #endregion
}
