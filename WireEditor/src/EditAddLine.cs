/*
 * An editor mode for drawing a wire as a polyline of anchors. The first left click creates a
 * preview WireLineModel with two anchors at local (0,0), on the back or front side according to
 * the workspace edit mode. Each later click pins the moving end and adds a new one, and mouse
 * moves drag that last anchor. A double click or Cancel commits the preview as a board item when
 * it has enough anchors and then erases it. A Cancel with no line in progress ends the mode.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;


namespace WireEditor
{
    /*****************************************************************/
    /* エディターモード 線の追加                                     */
    /*****************************************************************/
    class EditAddLine : Editor
    {
        bool editEnded = false;
        /// <summary>
        /// Preview render of the line being drawn, or null when no line is in progress. Its anchors
        /// are stored relative to its Position, which is the first click point.
        /// </summary>
        BordItemRender addLineRender;

        #region エディタ定形操作

        public override void initEditor(EditContext st)
        {
            //  カーソルを十字に
            ((Canvas)st.layerLines.Parent).Cursor = Cursors.Cross;
        }

        public override void endEditor(EditContext st)
        {
            ((Canvas)st.layerLines.Parent).Cursor = Cursors.Arrow;
            // Leaving the mode discards an unfinished line without committing it.
            endLineEdit(st);
        }

        public override bool isEditEnded()
        {
            return this.editEnded;
        }
        #endregion


        #region エディター特殊編集操作
        /// <summary>
        /// Reuses the preview's WireLineModel as the parts of a new BordItem. The new render gets
        /// the preview's position, is unselected and is added to the board; then the preview is
        /// erased.
        /// </summary>
        protected void commitLineEdit(EditContext st)
        {
            //  完成した線を配線リストに追加
            if (addLineRender != null)
            {
                WireLineModel line = (WireLineModel)addLineRender.Item.Parts;
                // Fewer than two anchors means there is no segment. The preview is then only
                // erased: nothing is added and no history is saved.
                if (line.AnchorCount >= 2)
                {
                    BordItem item = new BordItem();
                    item.Parts = line;
                    BordItemRender bir = BordItemRender.Create(item);
                    bir.Position = addLineRender.Position;
                    bir.Status = BordItemRender.SelectStatus.NoSelect;
                    st.AddItemRender(bir);
                    st.saveHistory();
                }

                // The preview is erased in both cases, so the next click starts a new line.
                addLineRender.Erase();
                addLineRender = null;
            }
        }

        protected void endLineEdit(EditContext st)
        {
            //  編集中の線描画を消す
            if (addLineRender != null)
            {
                addLineRender.Erase();
                addLineRender = null;
            }
        }
        #endregion

        #region キーボード操作

        public override bool Cancel(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            //  編集中の線描画を消して、線描画編集モードを終了する
            if (addLineRender != null)
            {
                WireLineModel line = (WireLineModel)addLineRender.Item.Parts;
                // The last anchor follows the mouse and is not a clicked point, so it is dropped
                // before committing. Example: first click plus one more click gives three anchors;
                // removal leaves two, which are committed. With only the two anchors from the
                // first click, the preview is discarded.
                if (line.AnchorCount >= 3)
                {
                    line.RemoveAnchor(line.AnchorCount - 1);
                    commitLineEdit(st);
                }               
                // After a commit, addLineRender is already null, so this call matters only when
                // nothing was committed.
                endLineEdit(st);
            }
            else
            {
                // A Cancel with no line in progress ends the whole mode.
                editEnded = true;
            }
            return true;
        }

        #endregion


        #region マウス操作
        public override void OnCanvasMouseMove(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            //  線の編集部品描画の終端点を移動
            if (addLineRender != null)
            {
                WireLineModel line = (WireLineModel)addLineRender.Item.Parts;
                // Converts the snapped pointer into line-local coordinates by subtracting the
                // preview origin. Example: origin (24,36) and pointer (60,48) give anchor (36,12).
                OffsetPosition newpos = new OffsetPosition(snapPos.dx - addLineRender.Position.dx, snapPos.dy - addLineRender.Position.dy);
                line.MoveAnchor(line.AnchorCount-1, newpos);
                addLineRender.Update();
            }
        }

        public override void OnMouseLeftButtonDown(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            if (addLineRender != null)
            {
                //  線の編集部品描画にアンカー(の終端)を追加

                WireLineModel line = (WireLineModel)addLineRender.Item.Parts;
                OffsetPosition newpos = new OffsetPosition(snapPos.dx - addLineRender.Position.dx, snapPos.dy - addLineRender.Position.dy);
                // The moving end is pinned at the click point. Then another anchor at the same
                // spot is added with index -1, as when the line was created, so later moves have a
                // fresh end to drag while the clicked point stays fixed.
                line.MoveAnchor(line.AnchorCount - 1, newpos);
                line.AddAnchor(newpos, -1);
                addLineRender.Update();
            }
            else
            {
                //  マウスがクリックされている => 線の編集を開始

                //  編集部品描画を作成
                WireLineModel line = new WireLineModel();
                // Both start anchors sit at the local origin. The first is the fixed start and the
                // second is the end that follows the mouse.
                line.AddAnchor(new OffsetPosition(0, 0), -1);
                line.AddAnchor(new OffsetPosition(0, 0), -1);

                //  表か裏にどちらに配線するか
                if (WireWorkspace.This.EditMode == (int)EditModeEnum.EDIT_MODE_BACK_LINE)
                {
                    line.Side = WireLineModel.BordSide.Back;
                }
                else
                {
                    line.Side = WireLineModel.BordSide.Front;
                }
                BordItem editItem = new BordItem();
                editItem.Parts = line;
                editItem.Position = snapPos;

                // The preview is only drawn, not added as a board item. It becomes one only
                // through commitLineEdit.
                addLineRender = BordItemRender.Create(editItem);
                addLineRender.Position = snapPos;

                //  編集画面に追加して編集スタート
                st.DrawItem(addLineRender);
            }
        }

        public override void OnMouseLeftButtonUp(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
        }

        /// <summary>
        /// Commits all current anchors, including the trailing one that follows the mouse, then
        /// clears the preview. endLineEdit does nothing after a successful commit.
        /// </summary>
        public override void OnMouseDoubleClick(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            //  編集結果を確定して、線の編集を終了
            commitLineEdit(st);
            endLineEdit(st);
        }

        public override void OnMouseRightButtonUp(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
        }

        public override void OnMouseRightButtonDown(EditContext st, Point rawPos, OffsetPosition snapPos)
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
