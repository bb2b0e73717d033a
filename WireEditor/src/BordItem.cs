/*
 * Places one board item: a BordItemModel part, a board Position and a Rotation in quarter turns.
 * It converts between board coordinates and the part's own unrotated coordinates, in which the
 * part's AnchorOffset is the point that sits on Position. Contains and EditMove undo the rotation
 * on an incoming board point before handing it to the part, while Bounds applies the rotation to
 * the part's bounding corners. SerializeXml and DeSerializeXml turn items into parts, wire and
 * point elements and back. A parts element is resolved by category and name against
 * WireWorkspace.This.PartsStore at load time.
 */
using System.Linq;
using System;
using System.Xml;

namespace WireEditor
{
    public class BordItem
    {
        private OffsetPosition mPosition;

        /// <summary>
        /// Writes a "parts" element by category and name, a "wire" element with its anchor list, or a
        /// "point" element for a cross point; any other item type gives null, which callers drop.
        /// </summary>
        public static XmlElement SerializeXml(XmlDocument doc, BordItem item)
        {
            XmlElement itemElm = null;
            if (item.Parts.Type == BordItemModel.ItemType.Parts)
            {
                itemElm = doc.CreateElement("parts");
                var parts = item.Parts as PartsModel;
                // Only category and name identify the part; none of its geometry is written, so
                // loading needs a matching entry in the parts store.
                itemElm.SetAttribute("category", parts.Category);
                itemElm.SetAttribute("name", parts.Name);
                itemElm.SetAttribute("x", item.Position.dx.ToString());
                itemElm.SetAttribute("y", item.Position.dy.ToString());
                itemElm.SetAttribute("r", item.Rotation.ToString());
                return itemElm;
            }
            else if (item.Parts.Type == BordItemModel.ItemType.WireLine)
            {
                itemElm = doc.CreateElement("wire");
                itemElm.SetAttribute("x", item.Position.dx.ToString());
                itemElm.SetAttribute("y", item.Position.dy.ToString());
                itemElm.SetAttribute("r", item.Rotation.ToString());
                var parts = item.Parts as WireLineModel;
                // Any side other than Front is written as back.
                itemElm.SetAttribute("side", parts.Side == WireLineModel.BordSide.Front ? "front" : "back");
                var posElms = doc.CreateElement("positions");
                itemElm.AppendChild(posElms);
                // Anchors are written in list order, and DeSerializeXml adds them back in that
                // same order.
                foreach (var pos in parts.Positions)
                {
                    var posElm = doc.CreateElement("position");
                    posElms.AppendChild(posElm);
                    posElm.SetAttribute("x", pos.dx.ToString());
                    posElm.SetAttribute("y", pos.dy.ToString());
                }
                return itemElm;
            }
            else if (item.Parts.Type == BordItemModel.ItemType.WirePoint)
            {
                itemElm = doc.CreateElement("point");
                itemElm.SetAttribute("x", item.Position.dx.ToString());
                itemElm.SetAttribute("y", item.Position.dy.ToString());
                itemElm.SetAttribute("r", item.Rotation.ToString());
                return itemElm;
            }
            return null;
        }
        /// <summary>
        /// Chooses the item kind by element name and reverses SerializeXml; an unknown element name
        /// gives null. A missing or non-numeric x, y or r makes int.Parse throw out of this method
        /// rather than return null.
        /// </summary>
        public static BordItem DeSerializeXml(XmlElement itemElm)
        {
            BordItem item = null;
            string itemType = itemElm.Name;
            if (itemType.Equals("parts"))
            {
                string category = itemElm.GetAttribute("category");
                string name = itemElm.GetAttribute("name");
                int x = int.Parse(itemElm.GetAttribute("x"));
                int y = int.Parse(itemElm.GetAttribute("y"));
                int rot = int.Parse(itemElm.GetAttribute("r"));

                try
                {
                    // Single throws when no entry or more than one entry matches, and the catch
                    // turns that into a null result, which both loaders skip; item is only created
                    // after both lookups succeed.
                    var partsCategory = WireWorkspace.This.PartsStore.Single(c => c.Name.Equals(category));
                    var parts = partsCategory.PartsList.Single(c => c.Name.Equals(name));
                    item = new BordItem();
                    item.Parts = parts;
                    item.Rotation = rot;
                    item.Position = new OffsetPosition(x, y);
                }
                catch (Exception)
                {

                }
                return item;
            }
            else if (itemType.Equals("wire"))
            {
                int x = int.Parse(itemElm.GetAttribute("x"));
                int y = int.Parse(itemElm.GetAttribute("y"));
                int rot = int.Parse(itemElm.GetAttribute("r"));
                string side = itemElm.GetAttribute("side");

                var wireModel = new WireLineModel();

                item = new BordItem();
                item.Parts = wireModel;
                item.Rotation = rot;
                item.Position = new OffsetPosition(x, y);
                // A side string other than front or back leaves whatever Side the new
                // WireLineModel starts with.
                if (side.Equals("front")) wireModel.Side = WireLineModel.BordSide.Front;
                else if (side.Equals("back")) wireModel.Side = WireLineModel.BordSide.Back;

                var posesElm = itemElm.SelectSingleNode("./positions") as XmlElement;
                if (posesElm != null)
                {
                    // Every element child counts as an anchor whatever its name; text and
                    // whitespace nodes are skipped, and anchors are added in document order.
                    for (var posElm = posesElm.FirstChild; posElm != null; posElm = posElm.NextSibling)
                    {
                        if (posElm.NodeType == XmlNodeType.Element)
                        {
                            int px = int.Parse((posElm as XmlElement).GetAttribute("x"));
                            int py= int.Parse((posElm as XmlElement).GetAttribute("y"));
                            wireModel.AddAnchor(new OffsetPosition(px, py), -1);
                        }
                    }
                }
                return item;
            }
            else if (itemType.Equals("point"))
            {
                item = new BordItem();
                item.Parts = new WirePointModel();
                item.Rotation = int.Parse(itemElm.GetAttribute("r"));
                item.Position = new OffsetPosition(int.Parse(itemElm.GetAttribute("x")), int.Parse(itemElm.GetAttribute("y")));
                return item;
            }
            return null;
        }

        /// <summary>
        /// Copies only references, so the clone shares its Parts model and its Position object with
        /// this item; assigning a new Position to one is independent, but changing dx or dy on the
        /// shared object moves both.
        /// </summary>
        public BordItem CloneItem()
        {
            var item = new BordItem();
            item.Parts = this.Parts;
            item.Position = this.Position;
            item.Rotation = this.Rotation;
            return item;
        }

        //配置
        public OffsetPosition Position
        {
            // Never returns null: an unset position, including one set to null, becomes a fresh
            // default OffsetPosition on read.
            get
            {
                if (this.mPosition == null) this.mPosition = new OffsetPosition();
                return this.mPosition;
            }
            set
            {
                this.mPosition = value;
            }
        }
        //回転
        public int Rotation { get; set; }

        /// <summary>
        /// Inverse of RotatePosition about cp: with cp (0,0) and r 1, the point (0,10) goes back to
        /// (10,0). An r outside 0 to 3 leaves rx and ry at 0, so the result equals cp.
        /// </summary>
        public static OffsetPosition UnRotatePosition(int r, OffsetPosition cp, int x, int y)
        {
            int x2 = x - cp.dx;
            int y2 = y - cp.dy;
            int rx = 0, ry = 0;
            switch (r)
            {
                //時計回りにそれぞれ0,90,180,270度を回転したときの
                //新しいx,yの座標を求める
                case 0: rx = x2; ry = y2; break;
                case 1: rx = y2; ry = -x2; break;
                case 2: rx = -x2; ry = -y2; break;
                case 3: rx = -y2; ry = x2; break;
            }
            return new OffsetPosition(cp.dx + rx, cp.dy + ry);
        }
        /// <summary>
        /// Turns (x,y) about cp by r quarter turns: with cp (0,0) and r 1, the point (10,0) becomes
        /// (0,10). An r outside 0 to 3 likewise returns cp's coordinates.
        /// </summary>
        public static OffsetPosition RotatePosition(int r, OffsetPosition cp, int x, int y)
        {
            int x2 = x - cp.dx;
            int y2 = y - cp.dy;
            int rx = 0, ry = 0;
            switch (r)
            {
                //時計回りにそれぞれ0,90,180,270度を回転したときの
                //新しいx,yの座標を求める
                case 0: rx = x2; ry = y2; break;
                case 1: rx = -y2; ry = x2; break;
                case 2: rx = -x2; ry = -y2; break;
                case 3: rx = y2; ry = -x2; break;
            }
            return new OffsetPosition(cp.dx + rx, cp.dy + ry);
        }

        /// <summary>
        /// Rotates the part's bounding box about AnchorOffset, then shifts it so AnchorOffset lands
        /// on Position. Example: Left 0, Top 0, Right 10, Bottom 4, AnchorOffset (0,0), Rotation 1
        /// gives rotated corners (0,0) and (-4,10); after the swap, x is -4, y 0, width 4, height
        /// 10, before the shift by Position.
        /// </summary>
        public PartsMetricRect Bounds
        {
            get
            {
                var bounds = this.Parts.Bounding;
                if (Rotation != 0)
                {
                    //まわりを相対座標で求めてから回転を行って標準座標に戻す
                    var ptLeftTop = RotatePosition(Rotation, this.Parts.AnchorOffset,
                        bounds.Left, bounds.Top);
                    // After a quarter or half turn the rotated right-bottom corner can lie left of
                    // or above the rotated left-top one, so the checks below swap each axis
                    // separately to keep width and height non-negative.
                    var ptRightBottom = RotatePosition(Rotation, this.Parts.AnchorOffset,
                        bounds.Right, bounds.Bottom);

                    //上下が逆なら補正する
                    if (ptRightBottom.dx < ptLeftTop.dx)
                    {
                        var work = ptLeftTop.dx;
                        ptLeftTop.dx = ptRightBottom.dx;
                        ptRightBottom.dx = work;
                    }
                    if (ptRightBottom.dy < ptLeftTop.dy)
                    {
                        var work = ptLeftTop.dy;
                        ptLeftTop.dy = ptRightBottom.dy;
                        ptRightBottom.dy = work;
                    }
                    bounds.x = ptLeftTop.dx;
                    bounds.y = ptLeftTop.dy;
                    bounds.width = ptRightBottom.dx - ptLeftTop.dx;
                    bounds.height = ptRightBottom.dy - ptLeftTop.dy;
                }
                // Without rotation only this shift applies, turning part coordinates into board
                // coordinates so that the part point AnchorOffset ends up at Position.
                bounds.offset(Position.dx - Parts.AnchorOffset.dx,
                            Position.dy - Parts.AnchorOffset.dy);
                return bounds;
            }
        }

        //編集部品
        public BordItemModel Parts { get; set; }

        //pos (標準座標)の位置にアイテムが存在しているか確認する
        public BordItemHitInfo Contains(OffsetPosition pos)
        {
            // Returns null when no part is set; otherwise the part's HitTest decides, given the
            // point in unrotated part coordinates.
            if (this.Parts != null)
            {
                //アイテムの中心座標が0,0になるように被検索位置を求める
                int stdx = pos.dx - this.Position.dx;
                int stdy = pos.dy - this.Position.dy;
                //アイテムを回転させていない状態でのアイテム座標系位置を求める
                OffsetPosition itempos = null;
                // Same mapping as UnRotatePosition about AnchorOffset. Example: Position (100,50),
                // AnchorOffset (5,5), Rotation 1, pos (100,60): stdx 0, stdy 10, so itempos is
                // (15,5); RotatePosition turns that into (5,15), which the Bounds shift places
                // back at (100,60).
                switch (this.Rotation)
                {
                    case 0: itempos = new OffsetPosition(this.Parts.AnchorOffset.dx + stdx,
                                                   this.Parts.AnchorOffset.dy + stdy);
                        break;
                    case 1: itempos = new OffsetPosition(this.Parts.AnchorOffset.dx + stdy,
                                                   this.Parts.AnchorOffset.dy - stdx);
                        break;
                    case 2: itempos = new OffsetPosition(this.Parts.AnchorOffset.dx - stdx,
                                                   this.Parts.AnchorOffset.dy - stdy);
                        break;
                    case 3: itempos = new OffsetPosition(this.Parts.AnchorOffset.dx - stdy,
                                                   this.Parts.AnchorOffset.dy + stdx);
                        break;
                }
                return this.Parts.HitTest(itempos);
            }
            return null;
        }

        /// <summary>
        /// Converts pos to unrotated part coordinates exactly as Contains does and passes info
        /// through unchanged to the part; with no part nothing happens.
        /// </summary>
        public void EditMove(BordItemHitInfo info, OffsetPosition pos)
        {
            if (this.Parts != null)
            {
                //アイテムの中心座標が0,0になるように被検索位置を求める
                int stdx = pos.dx - this.Position.dx;
                int stdy = pos.dy - this.Position.dy;
                //アイテムを回転させていない状態でのアイテム座標系位置を求める
                OffsetPosition itempos = null;
                switch (this.Rotation)
                {
                    //背景の標準座標系での位置を回転分逆回転させて求める
                    //現在のまま移動した場合のEditMove引数位置を求める
                    case 0: itempos = new OffsetPosition(this.Parts.AnchorOffset.dx + stdx,
                                                   this.Parts.AnchorOffset.dy + stdy);
                        break;
                    case 1: itempos = new OffsetPosition(this.Parts.AnchorOffset.dx + stdy,
                                                   this.Parts.AnchorOffset.dy - stdx);
                        break;
                    case 2: itempos = new OffsetPosition(this.Parts.AnchorOffset.dx - stdx,
                                                   this.Parts.AnchorOffset.dy - stdy);
                        break;
                    case 3: itempos = new OffsetPosition(this.Parts.AnchorOffset.dx - stdy,
                                                   this.Parts.AnchorOffset.dy + stdx);
                        break;
                }
                this.Parts.EditMove(info, itempos);
            }
        }

        /// <summary>
        /// Passes info straight to the part; with no part it does nothing.
        /// </summary>
        public void EditRemove(BordItemHitInfo info)
        {
            if (this.Parts != null)
            {
                this.Parts.EditRemove(info);
            }
        }

    }
}
