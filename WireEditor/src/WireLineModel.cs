/*
 * Models a wire as an open polyline through an ordered list of anchor points on a board item that
 * can sit on the front or back side. AddAnchor, RemoveAnchor and MoveAnchor change the points,
 * recompute the bounding rectangle and mark all four cached shapes dirty. Each create*Shape method
 * rebuilds one WPF Canvas from XAML text and clears its own dirty flag, so callers can poll the
 * *IsDirty methods to learn which visuals to rebuild. HitTest treats each pair of consecutive
 * points as a segment and reports an anchor or segment hit. EditMove and EditRemove feed that hit
 * back into the anchor methods.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;


namespace WireEditor
{
    public class WireLineModel : BordItemModel
    {
        public enum BordSide {
            Front,
            Back,
        }
        /// <summary>
        /// Only the body shape's colour depends on the side, so changing it marks just the body as
        /// dirty.
        /// </summary>
        protected BordSide mSide;
        /// <summary>
        /// Returned as the anchor offset; never reassigned after the constructor in this class.
        /// </summary>
        protected OffsetPosition mAnchor;
        /// <summary>
        /// Recomputed from the points on every anchor change; until the first such change it stays
        /// null.
        /// </summary>
        protected PartsMetricRect mBoundRect;
        /// <summary>
        /// Ordered points of the wire, where segment i joins points i and i+1. It is created lazily
        /// by Positions or AddAnchor, so it can be null.
        /// </summary>
        protected List<OffsetPosition> mAnchorList;
        /// <summary>
        /// One flag per cached shape; any anchor change sets all four, and only the matching
        /// create*Shape method clears each one.
        /// </summary>
        protected bool bodyDarty;
        protected bool boundsDarty;
        protected bool focusDarty;
        protected bool editDarty;

        public WireLineModel()
        {
            mAnchor = new OffsetPosition();
        }


        public override ItemType Type
        {
            get { return ItemType.WireLine; }
        }

        /// <summary>
        /// Builds one path in the given colour through all points and, when anchor is true, adds an
        /// outlined 7-by-7 square at each point. The path data has the form "M x0 y0 x1 y1 ...":
        /// under WPF path markup, the pairs after the move-to are drawn as straight segments, so
        /// points (0,0) and (10,20) give "M 0 0 10 20 ". mAnchorList must be non-null because the
        /// loop reads it directly.
        /// </summary>
        protected Canvas createShape(string color, bool anchor=false)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder anchorSb = null;
            if (anchor)
            {
                anchorSb = new StringBuilder();
            }
            sb.Append("M ");
            foreach (var node in mAnchorList)
            {
                sb.Append(node.dx.ToString());
                sb.Append(" ");
                sb.Append(node.dy.ToString());
                sb.Append(" ");


                if (anchor)
                {
                    anchorSb.Append("<Rectangle xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" StrokeThickness=\"1\" Width=\"7\" Height=\"7\" Stroke=\"");
                    anchorSb.Append(color);
                    anchorSb.Append("\" Canvas.Left=\"");
                    // The square's left and top sit 3 units before the point, so for a point at
                    // (10,20) it spans 7..14 by 17..24 and surrounds the point.
                    anchorSb.Append((node.dx - 3).ToString());
                    anchorSb.Append("\" Canvas.Top=\"");
                    anchorSb.Append((node.dy - 3).ToString());
                    anchorSb.Append("\"/>");
                }

            }


            StringBuilder xaml = new StringBuilder();
            xaml.Append("<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">");
            xaml.Append("<Path Stroke=\"");
            xaml.Append(color);
            xaml.Append("\" StrokeThickness=\"2\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" >");
            xaml.Append("<Path.Data>");
            xaml.Append("<PathGeometry Figures = \"");
            xaml.Append(sb.ToString());
            xaml.Append("\"/>");
            xaml.Append("</Path.Data>");
            xaml.Append("</Path>");
            if (anchor)
            {
                xaml.Append(anchorSb.ToString());
            }
            xaml.Append("</Canvas>");



            // The markup is read as XML and instantiated by XamlReader; its outer element is a
            // Canvas, which makes the cast hold. Hit testing is then turned off, so the drawn
            // shape itself receives no mouse hits.
            var parsedXaml = XmlReader.Create(new StringReader(xaml.ToString()));
            Canvas shape = (Canvas)XamlReader.Load(parsedXaml);
            shape.IsHitTestVisible = false;
            return shape;
        }

        protected override PartsMetricRect getBounding()
        {
            return mBoundRect;
        }

        protected override OffsetPosition getAnchorOffset()
        {
            return mAnchor;
        }

        public BordSide Side
        {
            get { return mSide; }
            set
            {
                // Assigning the current side leaves the flag untouched, so no rebuild is
                // requested.
                if (mSide != value)
                {
                    bodyDarty = true;
                    mSide = value;
                }
            }
        }

        public override bool IsEditable()
        {
            return true;
        }

        public override Canvas createBodyShape()
        {
            // The flag is cleared before building, so BodyShapeIsDirty reports false once the new
            // shape is returned.
            bodyDarty = false;
            if (mSide == BordSide.Front)
            {
                return createShape(BordConstants.WIRE_COLOR_FRONT);
            }
            return createShape(BordConstants.WIRE_COLOR_BACK);
        }

        /// <summary>
        /// The bounds and edit shapes draw anchor squares; the body and focus shapes draw only the
        /// line.
        /// </summary>
        public override Canvas createBoundsShape()
        {
            boundsDarty = false;
            return createShape(BordConstants.WIRE_COLOR_BOUND, true);
        }

        public override Canvas createFocusShape()
        {
            focusDarty = false;
            return createShape(BordConstants.WIRE_COLOR_FOCUS);
        }

        public override Canvas createEditShape()
        {
            editDarty = false;
            return createShape(BordConstants.WIRE_COLOR_FOCUS, true);
        }


        public override bool BodyShapeIsDirty()
        {
            return bodyDarty;
        }

        public override bool BoundsShapeIsDirty()
        {
            return boundsDarty;
        }

        public override bool FocusShapeIsDirty()
        {
            return focusDarty;
        }

        public override bool EditShapeIsDirty()
        {
            return editDarty;
        }

        public int AnchorCount
        {
            get { return mAnchorList.Count; }
        }

        /// <summary>
        /// Decides whether pos lies on an endpoint of segment i or on the segment itself, so i must
        /// be below Count-1 because point i+1 is read. Endpoints are tested first with a strict
        /// margin. With a margin of 4 and point i at (10,10), pos (13,7) is an anchor hit on i,
        /// while pos (14,10) falls through to a line hit.
        /// </summary>
        protected ItemModelHitInfo createHitInfo(int i, OffsetPosition pos, int hitmargin)
        {
            ItemModelHitInfo info = new ItemModelHitInfo(true);
            if (Math.Abs(mAnchorList[i].dx - pos.dx) < hitmargin && Math.Abs(mAnchorList[i].dy - pos.dy) < hitmargin)
            {
                info.hitType = HitType.HIT_ANCHOR;
                info.hitAnchor = i;
                return info;
            }
            if (Math.Abs(mAnchorList[i+1].dx - pos.dx) < hitmargin && Math.Abs(mAnchorList[i+1].dy - pos.dy) < hitmargin)
            {
                info.hitType = HitType.HIT_ANCHOR;
                info.hitAnchor = i + 1;
                return info;
            }
            // For a line hit, hitAnchor is the index of the segment's first point, so EditMove or
            // EditRemove given this info act on that point.
            info.hitType = HitType.HIT_LINE;
            info.hitAnchor = i;
            return info;
        }

        /// <summary>
        /// Tests the segments in order and returns the first match, so where segments overlap the
        /// earlier one wins. Returns null when no segment lies within 4 units or when there is only
        /// one point. A non-null list must hold at least one point, since index 0 is read before
        /// the loop.
        /// </summary>
        public override BordItemHitInfo HitTest(OffsetPosition pos)
        {
            if( mAnchorList == null)
            {
                return null;
            }

            int anchor_hit_margin = 4;
            int idx = 0;
            OffsetPosition pre = mAnchorList[idx++];
            while (idx < mAnchorList.Count)
            {
                var cur = mAnchorList[idx];
                // Horizontal segment: the test band reaches 4 units above and below the segment
                // and 4 units past each end, with inclusive lower bounds and exclusive upper
                // bounds. For (0,10)-(20,10), pos (22,12) is accepted, and createHitInfo then
                // reports it as an anchor hit on the second point.
                if (pre.dy == cur.dy)
                {
                    if (pre.dy - anchor_hit_margin <= pos.dy && pos.dy < pre.dy + anchor_hit_margin)
                    {
                        int min = Math.Min(pre.dx, cur.dx);
                        int max = Math.Max(pre.dx, cur.dx);
                        if (min - anchor_hit_margin <= pos.dx && pos.dx < max + anchor_hit_margin)
                        {
                            // 直線上
                            return createHitInfo(idx - 1, pos, anchor_hit_margin);
                        }
                    }
                }
                else if (pre.dx == cur.dx)
                {
                    // Vertical segment: the same band test with x and y swapped.
                    if (pre.dx - anchor_hit_margin <= pos.dx && pos.dx < pre.dx + anchor_hit_margin)
                    {
                        int min = Math.Min(pre.dy, cur.dy);
                        int max = Math.Max(pre.dy, cur.dy);
                        if (min - anchor_hit_margin <= pos.dy && pos.dy < max + anchor_hit_margin)
                        {
                            // 直線上
                            return createHitInfo(idx - 1, pos, anchor_hit_margin);
                        }
                    }
                }
                else
                {
                    // Swapping only changes the local copies. The loop tail takes the next
                    // segment's start from the list, so it still starts at anchor idx.
                    if (pre.dx > cur.dx)
                    {
                        var tmp = pre;
                        pre = cur;
                        cur = tmp;
                    }
                    // pos must first fall inside the segment's box grown by 4 units on every side.
                    if (pre.dx - anchor_hit_margin <= pos.dx && pos.dx < cur.dx + anchor_hit_margin)
                    {
                        int min = Math.Min(pre.dy, cur.dy);
                        int max = Math.Max(pre.dy, cur.dy);
                        if (min - anchor_hit_margin <= pos.dy && pos.dy < max + anchor_hit_margin)
                        {
                            // a is the slope and b the y-intercept of the line y = a*x + b through
                            // both points; the vertical branch has already handled equal dx, so
                            // the divisor is non-zero.
                            double a = (cur.dy - pre.dy) / (double)(cur.dx - pre.dx);
                            double b = pre.dy - a * pre.dx;
                            // Vertical distance from pos to the line.
                            if (Math.Abs(a * pos.dx + b - pos.dy) <= anchor_hit_margin)
                            {
                                return createHitInfo(idx - 1, pos, anchor_hit_margin);
                            }
                            // Horizontal distance, which catches steep segments where the vertical
                            // gap is large. For (0,0)-(10,20), a=2 and b=0, so pos (2,10) fails
                            // the first test (|4-10|=6) but passes this one (|10/2-2|=3). Equal dy
                            // went to the horizontal branch, so a is non-zero here.
                            if (Math.Abs((pos.dy - b) / a - pos.dx) <= anchor_hit_margin)
                            {
                                return createHitInfo(idx - 1, pos, anchor_hit_margin);
                            }
                        }
                    }
                }


                pre = mAnchorList[idx];
                idx++;
            }

            return null;
        }

        public override void EditMove(BordItemHitInfo info, OffsetPosition pos)
        {
            if (!(info is ItemModelHitInfo))
            {
                return;
            }
            var itemInfo = (ItemModelHitInfo)info;
            // Whether the hit was on an anchor or on a line, the point at hitAnchor is moved to
            // pos.
            MoveAnchor(itemInfo.hitAnchor, pos);
        }

        public override void EditRemove(BordItemHitInfo info)
        {
            if (!(info is ItemModelHitInfo))
            {
                return;
            }
            var itemInfo = (ItemModelHitInfo)info;
            // Removal is refused once only two points remain, so the wire keeps at least one
            // segment.
            if (mAnchorList.Count > 2)
            {
                RemoveAnchor(itemInfo.hitAnchor);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy. Editing it directly neither recomputes the bounds nor
        /// sets any dirty flag, so bounds and shapes reflect such edits only after the next anchor
        /// method runs.
        /// </summary>
        public List<OffsetPosition> Positions
        {
            get
            {
                if (mAnchorList == null)
                {
                    mAnchorList = new List<OffsetPosition>();
                }
                return mAnchorList;
            }
        }

        /// <summary>
        /// The current rectangle is first reset to zero, so a missing or empty list yields a
        /// zero-size box at the origin. Otherwise a new rectangle is built from the minimum and
        /// maximum over all points. Points (10,5), (2,8) and (6,1) give x=2, y=1, width=8,
        /// height=7; a single point gives width and height 0.
        /// </summary>
        protected void mesureBoundingBox()
        {
            if (mBoundRect == null)
            {
                mBoundRect = new PartsMetricRect();
            }
            mBoundRect.x = 0;
            mBoundRect.y = 0;
            mBoundRect.width = 0;
            mBoundRect.height = 0;

            if (mAnchorList == null || mAnchorList.Count == 0)
            {
                return;
            }

            int minX = mAnchorList[0].dx;
            int maxX = minX;
            int minY = mAnchorList[0].dy;
            int maxY = minY;
            foreach (var anchor in mAnchorList)
            {
                if (anchor.dx < minX)
                {
                    minX = anchor.dx;
                }
                if (maxX < anchor.dx)
                {
                    maxX = anchor.dx;
                }
                if (anchor.dy < minY)
                {
                    minY = anchor.dy;
                }
                if (maxY < anchor.dy)
                {
                    maxY = anchor.dy;
                }
            }
            mBoundRect = new PartsMetricRect(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// A before value of -1, or any index at or past the end, appends. An index inside the list
        /// inserts ahead of the point at that index and shifts later indexes up by one, so points
        /// A,B with before=1 become A,pos,B.
        /// </summary>
        public void AddAnchor(OffsetPosition pos, int before = -1)
        {
            if (mAnchorList == null)
            {
                mAnchorList = new List<OffsetPosition>();
            }

            if (before == -1 || mAnchorList.Count <= before)
            {
                mAnchorList.Add(new OffsetPosition(pos));
            }
            else
            {
                mAnchorList.Insert(before, new OffsetPosition(pos));
            }
            // The bounds and every cached shape depend on the points, so all are refreshed after
            // each change.
            mesureBoundingBox();

            bodyDarty = true;
            boundsDarty = true;
            focusDarty = true;
            editDarty = true;
        }

        /// <summary>
        /// An index outside the list is ignored, yet the bounds are still recomputed and every
        /// shape is marked dirty. A removal shifts the indexes of later points down by one.
        /// </summary>
        public void RemoveAnchor(int index)
        {
            if (mAnchorList != null)
            {
                if (0 <= index && index < mAnchorList.Count)
                {
                    mAnchorList.RemoveAt(index);
                }
            }
            mesureBoundingBox();

            bodyDarty = true;
            boundsDarty = true;
            focusDarty = true;
            editDarty = true;
        }

        /// <summary>
        /// An index outside the list is ignored, but the bounds are still recomputed and all four
        /// flags set, as in RemoveAnchor.
        /// </summary>
        public void MoveAnchor(int index, OffsetPosition pos)
        {
            if (mAnchorList != null)
            {
                if (0 <= index && index < mAnchorList.Count)
                {
                    mAnchorList[index] = pos;
                }
            }
            mesureBoundingBox();

            bodyDarty = true;
            boundsDarty = true;
            focusDarty = true;
            editDarty = true;
        }
    }
}
