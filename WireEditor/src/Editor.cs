/*
 * Base class for the editor modes. Each mode gets the shared EditContext, and mouse handlers also
 * get both the raw pointer and its grid-snapped position. initEditor and endEditor bracket a
 * mode's active period, and isEditEnded lets a mode report that it has finished. The
 * clipboard-style commands return bool and default to false for modes that do not handle them; the
 * double-click and part-change hooks default to doing nothing. The static MesuerBoundsCenter
 * helpers give the snapped centre of one item's bounds or of the union of several items' bounds.
 */
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;

namespace WireEditor
{
    /*****************************************************************/
    /* ■ 部品の各編集モード                                          */
    /*****************************************************************/
    public abstract class Editor
    {
        /// <summary>
        /// EditSelector sets this when a click hits an item, and its endTrack clears it.
        /// </summary>
        protected BordItemRender clickedItem;
        #region エディタ定形操作
        public abstract void initEditor(EditContext st);
        public abstract void endEditor(EditContext st);
        public abstract bool isEditEnded();
        #endregion

        #region 小物
        /// <summary>
        /// A null render gives null. Otherwise the midpoint of the item's bounds is snapped through
        /// WireCanvas.SnapPosition.
        /// </summary>
        public static OffsetPosition MesuerBoundsCenter(BordItemRender render)
        {
            if (render == null) return null;
            PartsMetricRect b = render.Item.Bounds;
            return WireCanvas.SnapPosition(new Point((b.x + b.width /2), (b.y + b.height /2)));
        }

        /// <summary>
        /// Unions the bounds of all items with boundTo, which gets null for the first item, and
        /// then snaps the centre of the union. A null or empty list gives null.
        /// </summary>
        public static OffsetPosition MesuerBoundsCenter(List<BordItemRender> list)
        {
            if (list == null || list.Count == 0) return null;
            PartsMetricRect boundsRect = null;
            foreach (BordItemRender brr in list)
            {
                PartsMetricRect p = new PartsMetricRect(brr.Item.Bounds);
                boundsRect = p.boundTo(boundsRect);
            }
            return WireCanvas.SnapPosition(new Point((boundsRect.x + boundsRect.width / 2), (boundsRect.y + boundsRect.height / 2)));
        }

        /// <summary>
        /// Works like the render version, but for plain BordItem values such as freshly loaded
        /// paste data.
        /// </summary>
        public static OffsetPosition MesuerBoundsCenter(List<BordItem> list)
        {
            if (list == null || list.Count == 0) return null;
            PartsMetricRect boundsRect = null;
            foreach (BordItem brr in list)
            {
                PartsMetricRect p = new PartsMetricRect(brr.Bounds);
                boundsRect = p.boundTo(boundsRect);
            }
            return WireCanvas.SnapPosition(new Point((boundsRect.x + boundsRect.width / 2), (boundsRect.y + boundsRect.height / 2)));
        }
        #endregion

        #region キー操作
        public abstract void OnKeyDown(EditContext st, KeyEventArgs e);
        #endregion


        #region マウス操作
        public abstract void OnCanvasMouseMove(EditContext st, Point rawPos, OffsetPosition snapPos);
        public abstract void OnMouseRightButtonDown(EditContext st, Point rawPos, OffsetPosition snapPos); 
        public abstract void OnMouseRightButtonUp(EditContext st, Point rawPos, OffsetPosition snapPos); 
        public abstract void OnMouseLeftButtonDown(EditContext st, Point rawPos, OffsetPosition snapPos);
        public abstract void OnMouseLeftButtonUp(EditContext st, Point rawPos, OffsetPosition snapPos);        
        #endregion


        #region 別クラスから呼ばれる
        /// <summary>
        /// Hook for a change of the part chosen in the picker. Among these modes, only EditAddParts
        /// reacts to it.
        /// </summary>
        public virtual void OnSlectedPartsChanged(EditContext st)
        {
        }

        public virtual void OnMouseDoubleClick(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
        }
        #endregion


        #region クリップボード
        /// <summary>
        /// Cancel is the one command every mode must implement; the others return false unless
        /// overridden. Every override in these modes returns true.
        /// </summary>
        public abstract bool Cancel(EditContext st, Point rawPos, OffsetPosition snapPos);
        public virtual bool Copy(EditContext st, Point rawPos, OffsetPosition snapPos) { return false; }
        public virtual bool Cut(EditContext st, Point rawPos, OffsetPosition snapPos) { return false; }
        public virtual bool Paste(EditContext st, Point rawPos, OffsetPosition snapPos) { return false; }
        public virtual bool Delete(EditContext st, Point rawPos, OffsetPosition snapPos) { return false; }
        public virtual bool Rotate(EditContext st, Point rawPos, OffsetPosition snapPos) { return false; }
        #endregion
    }
}
