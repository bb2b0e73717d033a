/*
 * Links the board model, reached through the view model, to the renders drawn on the canvases, and
 * keeps undo and redo as whole-model snapshots. Each saveHistory serializes the model to an XML
 * string at the front of a list. backHistory and forwordHistory move a focus index through that
 * list, erase every render, empty the model and load the chosen string. Renders are listed for hit
 * search and selection. AddItemRender and RemoveItemRender also change the model's item list,
 * while LoadItemRender leaves that list alone. The selection centre is cached and dropped whenever
 * the selection changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace WireEditor
{
    public class EditContext
    {
        public EditContext(WireViewModel data, Canvas layerRegion, Canvas layerParts, Canvas layerLines)
        {
            DataContext = data;
            this.layerRegion = layerRegion;
            this.layerParts = layerParts;
            this.layerLines = layerLines;
            // The initial snapshot gives undo a state to return to.
            saveHistory();
        }

        public void clearHistory()
        {
            this.history.Clear();
            this.historyFocus = 0;
        }

        public void saveHistory()
        {
            // Snapshots newer than the one shown are dropped before the new one is added. With
            // [S3,S2,S1] and focus 1 after one undo, S3 is removed and S4 added, giving [S4,S2,S1]
            // with focus 0.
            if (this.historyFocus > 0)
            {
                for (int i = 0; i < this.historyFocus; ++i)
                    this.history.RemoveFirst();
            }
            this.historyFocus = 0;

            // A snapshot into an empty history is a board's first one, or the one taken after a
            // load; any later one records an edit, so the document is marked changed.
            if (this.history.Count > 0)
                DataContext.IsDirty = true;

            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            DataContext.Model.Save(writer);
            // Closing flushes the writer's buffer into the stream, and ToArray still works on a
            // closed MemoryStream. The writer's default UTF-8 encoding matches the decode below.
            writer.Close();

            var xmlString = Encoding.UTF8.GetString(stream.ToArray());
            this.history.AddFirst(xmlString);
        }

        public bool canBackHistory()
        {
            // Undo is possible while focus+1 is a valid index. With three snapshots, focus can go
            // 0, 1, 2 and then stops.
            return this.historyFocus + 1 < this.history.Count;
        }

        public bool backHistory()
        {
            if (this.history.Count <= this.historyFocus + 1)
                return false;

            // The focus is incremented before reading, so it names the snapshot now loaded.
            var xmlString = this.history.ElementAt(++this.historyFocus);
            StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(xmlString)));

            // All renders are erased and the model emptied before loading, so nothing from the
            // current state remains.
            this.clearAllRenderItems();
            DataContext.Model.Load(reader);

            return true;
        }

        public bool canForwordHistory()
        {
            // Focus 0 is the newest snapshot, so redo is possible only after an undo.
            return this.historyFocus > 0;
        }

        public bool forwordHistory()
        {
            if (this.historyFocus <= 0)
                return false;
            
            var xmlString = this.history.ElementAt(--this.historyFocus);
            StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(xmlString)));

            this.clearAllRenderItems();
            DataContext.Model.Load(reader);

            return true;
        }

        public void DrawItem(BordItemRender render)
        {
            // Parts go on the parts canvas, and both wire kinds go on the lines canvas.
            switch (render.Item.Parts.Type)
            {
                case BordItemModel.ItemType.Parts:
                    render.Draw(layerParts);
                    break;

                case BordItemModel.ItemType.WireLine:
                    render.Draw(layerLines);
                    break;

                case BordItemModel.ItemType.WirePoint:
                    render.Draw(layerLines);
                    break;
            }
        }

        /// <summary>
        /// Draws the render, lists it, and adds its item to the model.
        /// </summary>
        public void AddItemRender(BordItemRender render)
        {
            DrawItem(render);
            this.itemRenderList.Add(render);

            DataContext.Model.BordItemList.Add(render.Item);
        }

        /// <summary>
        /// The same as AddItemRender, except that the model's item list is not touched.
        /// </summary>
        public void LoadItemRender(BordItemRender render)
        {
            DrawItem(render);
            this.itemRenderList.Add(render);
        }

        public void RemoveItemRender(BordItemRender render)
        {
            render.Erase();
            this.itemRenderList.Remove(render);

            DataContext.Model.BordItemList.Remove(render.Item);
        }

        /// <summary>
        /// Both history moves call this just before loading a snapshot.
        /// </summary>
        protected void clearAllRenderItems()
        {
            foreach (var item in this.itemRenderList)
                item.Erase();
            this.itemRenderList.Clear();

            DataContext.Model.Clear();
        }

        /// <summary>
        /// Among renders whose item reports a hit, a point beats a line or a part, and a line beats
        /// a part. Within one type the smaller bounding area wins, and on a tie the earlier render
        /// in the list is kept. Returns null if nothing is hit.
        /// </summary>
        public BordItemRender FindItemRender(Point pos)
        {
            BordItemRender hitItem = null;
            PartsMetricRect hitItemClip = null;

            foreach (var item in this.itemRenderList)
            {
                var m = item.Item;
                // The point is truncated to int before testing.
                var r = m.Contains(new OffsetPosition((int)pos.X, (int)pos.Y));
                if (r == null || r.Hit == false)
                    continue;

                // 初期化
                if (hitItem == null) {
                    hitItem = item;
                    hitItemClip = m.Bounds;
                    continue;
                }

                // より狭い範囲にある部品を優先する。
                //  同じ配線内では、線より
                //               部品より線
                //                 線より点
                bool prior = false;
                var bounds = m.Bounds;
                if (hitItem.Item.Parts.Type == m.Parts.Type)
                {
                    // Parts of 10 by 10 and 20 by 5 both have area 100, so the one found first
                    // stays.
                    if (bounds.width * bounds.height < hitItemClip.width * hitItemClip.height)
                        prior = true;
                }
                else if (hitItem.Item.Parts.Type == BordItemModel.ItemType.Parts)
                {
                    prior = true;
                }
                else if (hitItem.Item.Parts.Type == BordItemModel.ItemType.WireLine
                      && m.Parts.Type == BordItemModel.ItemType.WirePoint)
                {
                    prior = true;
                }

                if (prior)
                {
                    hitItem = item;
                    hitItemClip = bounds;
                }
            }

            return hitItem;
        }

        /// <summary>
        /// A linear search by ==; returns null when no render holds the item.
        /// </summary>
        public BordItemRender findItemRender(BordItem item)
        {
            foreach (var itemRender in this.itemRenderList)
            {
                if (itemRender.Item == item)
                    return itemRender;
            }
            return null;
        }
            

        public List<BordItemRender> SelectedItems
        {
            get { return this.selectedItemList; }
        }

        /// <summary>
        /// Dropping the cached centre makes SelectedCenter recompute it. A render selected twice is
        /// still listed once.
        /// </summary>
        public void SelectItemRender(BordItemRender render)
        {
            render.Status = BordItemRender.SelectStatus.Selected;
            render.Update();
            this.selectedCenter = null;

            if (!this.selectedItemList.Contains(render))
                this.selectedItemList.Add(render);
        }

        public void SelectInsideItemRender(PartsMetricRect rect)
        {
            // 以前の選択をクリアする。
            ClearSelection();

            foreach (var item in this.itemRenderList)
            {
                var bounds = item.Item.Bounds;
                // Right and bottom edges must lie strictly inside. A selection rectangle spanning
                // 0 to 100 does not take an item whose right edge is at 100.
                if (rect.Contains(bounds))
                {
                    this.selectedItemList.Add(item);
                    item.Status = BordItemRender.SelectStatus.Selected;
                    item.Update();
                }
            }
        }

        public void SelectAllItemRender()
        {
            // 以前の選択をクリアする。
            ClearSelection();

            foreach (var item in this.itemRenderList)
            {
                this.selectedItemList.Add(item);
                item.Status = BordItemRender.SelectStatus.Selected;
                item.Update();
            }
        }

        public void UnSelectItemRender(BordItemRender render)
        {
            render.Status = BordItemRender.SelectStatus.NoSelect;
            render.Update();
            this.selectedItemList.Remove(render);

            this.selectedCenter = null;
        }

        public void ClearSelection()
        {
            foreach (var item in this.selectedItemList)
            {
                item.Status = BordItemRender.SelectStatus.NoSelect;
                item.Update();
            }
            this.selectedItemList.Clear();

            this.selectedCenter = null;
        }

        /// <summary>
        /// Computed on the first read after a selection change and reused until the next change.
        /// </summary>
        public OffsetPosition SelectedCenter
        {
            get
            {
                if (this.selectedCenter == null)
                    this.selectedCenter = Editor.MesuerBoundsCenter(this.selectedItemList);    // 選択された要素の中心を取る。
                return this.selectedCenter;
            }
        }

        /// <summary>
        /// Serialized model snapshots, newest first. historyFocus is the index of the one shown,
        /// and 0 is the newest.
        /// </summary>
        private LinkedList<string> history = new LinkedList<string>();
        private int historyFocus;

        /// <summary>
        /// 描画部品
        /// </summary>
        List<BordItemRender> itemRenderList = new List<BordItemRender>();

        /// <summary>
        /// 選択された部品
        /// </summary>
        List<BordItemRender> selectedItemList = new List<BordItemRender>();

        /// <summary>
        /// 選択部品の中心位置
        /// </summary>
        private OffsetPosition selectedCenter;

        private Canvas layerRegion;
        private Canvas layerParts;
        public Canvas layerLines;

        private WireViewModel DataContext;
    }
}
