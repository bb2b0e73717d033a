/*
 * An editor mode for reshaping one selected wire. initEditor keeps the first selected WireLine
 * item as the target, deselects every other item and marks the target EditShape; if there is no
 * such wire, the mode ends at once. Left clicks act on what Contains reports at the pointer. Ctrl
 * on a segment inserts an anchor, Shift on an anchor removes it, and any other hit starts a drag.
 * EditMove applies that drag on each mouse move until the next left click. Cancel, which endEditor
 * also uses, returns the wire to Selected status.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;


namespace WireEditor
{
    /*****************************************************************/
    /* エディターモード 線の形状編集                                 */
    /*****************************************************************/
    class EditLinePoint : Editor
    {
        bool editEnded = false;

        /// <summary>
        /// Snapped point where the current drag began. The click that ends the drag compares
        /// against it to decide whether to save history.
        /// </summary>
        OffsetPosition startTrack;
        /// <summary>
        /// The wire being reshaped, or null if initEditor found no wire in the selection.
        /// </summary>
        BordItemRender editLineRender;
        /// <summary>
        /// The hit being dragged. It is non-null only between the click that starts a drag and the
        /// click that ends it.
        /// </summary>
        BordItemHitInfo editLineHitInfo;

        #region エディタ定形操作

        public override void initEditor(EditContext st)
        {
            // With no selection list, the mode ends before doing anything.
            if (st.SelectedItems == null)
            {
                editEnded = true;
                return;
            }

            /// 線の形状編集
            List<BordItemRender> removeSelectList = new List<BordItemRender>();
            foreach (BordItemRender brr in st.SelectedItems)
            {
                BordItem bor = brr.Item;
                // Only the first WireLine in selection order becomes the target. Later wires and
                // all non-wire items are collected for deselection.
                if (editLineRender == null && bor.Parts.Type == BordItemModel.ItemType.WireLine)
                {
                    //  最初に選択された線を対象にする
                    editLineRender = brr;
                }
                else
                {
                    //  他の線や線以外は選択から外す
                    removeSelectList.Add(brr);
                }
            }
            if (editLineRender == null)
            {
                editEnded = true;
                return;
            }

            /// その他の部品も選択解除
            foreach (BordItemRender rem in removeSelectList)
            { 
                // Deselection happens after the loop, so the selection list is not changed while
                // the foreach above enumerates it.
                st.UnSelectItemRender(rem);
            }
            editLineRender.Status = BordItemRender.SelectStatus.EditShape;
        }

        public override void endEditor(EditContext st)
        {
            // Passes a null snap position; Cancel never reads its position arguments.
            Cancel(st, new Point(0.0, 0.0), null);
        }

        public override bool isEditEnded()
        {
            return this.editEnded;
        }
        #endregion


        #region キーボード操作

        public override bool Cancel(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            //  線編集モード終了に備えてステータスをSelectedに戻す
            if (editLineRender != null)
            {
                // Status goes back to Selected, so the wire stays selected once the normal mode
                // resumes.
                editLineRender.Status = BordItemRender.SelectStatus.Selected;
                editLineRender.Update();
            }
            editEnded = true;
            return true;
        }

        #endregion


        #region マウス操作

        public override void OnCanvasMouseMove(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            //  仮描画されているモデルを移動させる
            if (editLineRender != null && editLineHitInfo != null)
            {
                // On each move, EditMove gets the stored hit and the new absolute snapped point,
                // and then the render is redrawn.
                editLineRender.Item.EditMove(editLineHitInfo, snapPos);
                editLineRender.Update();
            }
        }

        public override void OnMouseLeftButtonDown(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            if (editLineRender != null && editLineHitInfo == null)
            {
                //　編集線の場所を判定して、編集線の形状を編集する

                /// ヒットする場所を判定する
                BordItemHitInfo editHit = editLineRender.Item.Contains(new OffsetPosition((int)rawPos.X, (int)rawPos.Y));

                // Hit testing uses the raw pointer cast to int, not the snapped point. A null
                // result or a miss does nothing.
                if (editHit != null && editHit.Hit == true )
                {
                    /// 線上に点が追加された
                    bool ctrl  = ((Keyboard.Modifiers & ModifierKeys.Control) != 0);
                    bool shift = ((Keyboard.Modifiers & ModifierKeys.Shift) != 0);
                    // The cast relies on Contains returning an ItemModelHitInfo for a hit, which
                    // carries hitType and hitAnchor.
                    ItemModelHitInfo hitInfo = (ItemModelHitInfo)editHit;
                    // Ctrl inserts only on a segment hit, and Shift deletes only on an anchor hit.
                    // Any other combination, such as Ctrl on an anchor, falls through to a drag.
                    if (ctrl == true && hitInfo.hitType == HitType.HIT_LINE)
                    {
                        WireLineModel line = (WireLineModel)editLineRender.Item.Parts;
                        // The new anchor goes just after the segment's start anchor, and the hit
                        // index is advanced to match; it is then moved to the pressed point in the
                        // wire's own coordinates.
                        line.AddAnchor(snapPos, hitInfo.hitAnchor+1);
                        hitInfo.hitAnchor = hitInfo.hitAnchor + 1;
                        editLineRender.Item.EditMove(hitInfo, snapPos);
                        editLineRender.Update();
                        // Insertion is saved at once and leaves no drag in progress, so the next
                        // click starts with a new hit test.
                        st.saveHistory();
                    }
                    else if (shift == true && hitInfo.hitType == HitType.HIT_ANCHOR)
                    {
                        WireLineModel line = (WireLineModel)editLineRender.Item.Parts;
                        line.RemoveAnchor(hitInfo.hitAnchor);
                        editLineHitInfo = null;
                        editLineRender.Update();
                        // Deletion is also saved at once and starts no drag.
                        st.saveHistory();
                    }
                    else
                    {
                        /// 線を移動する
                        editLineHitInfo = editHit;
                        // Starts a drag: the stored hit lets mouse moves reshape the wire, and
                        // startTrack records where the drag began.
                        startTrack = snapPos;
                    }                   
                }
            }
            else
            { 
                //  移動を終了し、位置が変わっていれば履歴に保存する
                if (editLineHitInfo != null)
                {
                    // History is saved only if the snapped point moved. Example: start (24,36) and
                    // end (24,36) save nothing.
                    if (startTrack.dx != snapPos.dx || startTrack.dy != snapPos.dy)
                    {
                        st.saveHistory();
                    }
                }
                // Both fields are cleared even when no drag was active, so the next click begins
                // with a fresh hit test.
                editLineHitInfo = null;
                startTrack = null;
            }
        }

        public override void OnMouseLeftButtonUp(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
        }

        public override void OnMouseRightButtonDown(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
        }

        public override void OnMouseRightButtonUp(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
        }

        #endregion


        #region キー操作

        public override void OnKeyDown(EditContext st, KeyEventArgs e)
        {
        }


        #endregion
    }
}
