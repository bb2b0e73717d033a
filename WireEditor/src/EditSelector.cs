/*
 * The standing editor mode for selecting, dragging, range selection, clipboard copy and paste,
 * deleting and rotating board items; isEditEnded is always false, so it never finishes on its own.
 * One tracking state (trackStart, trackOffset, trackDistance) serves three gestures. In a paste,
 * clipboard items follow the mouse until a left click commits them. In a range selection, a dashed
 * rectangle on st.layerLines grows with the mouse. In a drag, selected items move with the mouse.
 * beginTrack starts this state, updateTrack advances it on mouse moves, and endTrack clears it
 * together with the paste list and the rectangle.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Windows.Controls;
using System.IO;

namespace WireEditor
{
    /*****************************************************************/
    /* エディターモード 選択及びドラッグ操作                         */
    /*****************************************************************/
    class EditSelector : Editor
    {
        /// <summary>
        /// Snapped point where the current gesture began. A non-null value means a drag, paste or
        /// range selection is active.
        /// </summary>
        OffsetPosition  trackStart;
        /// <summary>
        /// Snapped point of the last handled mouse position. Each move is measured from it, so
        /// items shift by increments rather than from the start.
        /// </summary>
        OffsetPosition  trackOffset;
        /// <summary>
        /// Sum of the steps applied since trackStart. CancelMove uses it to put dragged items back;
        /// with Shift it holds only the constrained steps actually applied.
        /// </summary>
        OffsetPosition  trackDistance;

        List<BordItemRender> pasteItemRenderList; // ペースト用追加描画データ
        /// <summary>
        /// Set to null on every paste mouse move, so Rotate recomputes it from the previews'
        /// current bounds.
        /// </summary>
        OffsetPosition pasteItemCenter;           // ペーストアイテムの重心軸

        /// <summary>
        /// A non-null value is what marks a range selection as active.
        /// </summary>
        Rectangle       selecter;               // 範囲選択を示す表示


        #region エディタ定形操作
        public override void initEditor(EditContext st)
        {
        }

        public override void endEditor(EditContext st)
        {
        }

        public override bool isEditEnded()
        {
            return false;
        }

        #endregion


        #region キーボード操作

        /// <summary>
        /// Paste takes precedence, then an active gesture; only when idle does Cancel clear the
        /// selection. A range selection also has trackStart set, so it goes through CancelMove,
        /// whose endTrack removes the rectangle.
        /// </summary>
        public override bool Cancel(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            if (pasteItemRenderList != null)
            {
                CancelPaste(st);
            }
            else if (trackStart != null)
            {
                CancelMove(st);
            }
            else
            {
                st.ClearSelection();
            }
            return true;
        }
        /// <summary>
        /// Clones each selected item into an ItemPad and serialises it to text with WireModel.Save.
        /// The text goes on the clipboard under the format name WireBordParts, which Paste reads
        /// back. An empty selection stores an empty pad.
        /// </summary>
        public override bool Copy(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            /// クリップボードにコピー

            //  コピーパーツ一覧
            ItemPad pad = new ItemPad();
            foreach (BordItemRender brr in st.SelectedItems)
            {
                BordItem clone = brr.Item.CloneItem();                
                pad.Items.Add(clone);
            }

            //  クリップボードにセーブ
            TextWriter w = new StringWriter();
            WireModel.Save(pad, w);
            w.Close();
            Clipboard.SetData("WireBordParts", w.ToString());
            return true;
        }

        /// <summary>
        /// Any earlier paste preview is erased and its list reused. The clipboard text is then
        /// loaded into an ItemPad, and each item becomes a PastePending render that is drawn but
        /// not yet added to the board.
        /// </summary>
        public override bool Paste(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            /// クリップボードからペースト

            string txt = Clipboard.GetData("WireBordParts") as string;
            // If the clipboard holds no text in this format, nothing changes, including an
            // existing paste preview.
            if (txt != null)
            {
                if (pasteItemRenderList == null)
                { 
                    pasteItemRenderList = new List<BordItemRender>();
                }
                else
                {
                    foreach (BordItemRender brr in pasteItemRenderList)
                        brr.Erase();
                    pasteItemRenderList.Clear();
                }

                //  クリップボードから従来のフォーマットでロード
                TextReader r = new StringReader(txt);
                ItemPad pad = WireModel.Load(r);

                //  フォーマットを変えて描画リストに変更
                if (pad.Items.Count > 0)
                {
                    // Tracking starts at the snapped centre of the pasted bounds, so the first
                    // mouse move shifts the group by pointer minus centre and brings the centre
                    // under the pointer. Example: centre (120,96) and pointer (48,48) shift every
                    // item by (-72,-48).
                    foreach (BordItem item in pad.Items)
                    {
                        BordItemRender itemRender = BordItemRender.Create(item);
                        itemRender.Status = BordItemRender.SelectStatus.PastePending;
                        pasteItemRenderList.Add(itemRender);
                        st.DrawItem(itemRender);
                    }

                    //  重心を計算
                    pasteItemCenter = Editor.MesuerBoundsCenter(pad.Items);

                    //  移動操作を開始
                    beginTrack(pasteItemCenter);
                }
                else
                {
                    // An empty pad leaves no preview and starts no tracking, so the next click is
                    // handled as a normal selection.
                    pasteItemRenderList = null;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds each preview to the board as an unselected item and saves history once. The
        /// caller's endTrack clears the remaining gesture state.
        /// </summary>
        protected void CommitPaste(EditContext st)
        {
            //　ペーストを確定
            if (pasteItemRenderList.Count > 0)
            {
                foreach (BordItemRender brr in pasteItemRenderList)
                {
                    brr.Status = BordItemRender.SelectStatus.NoSelect;
                    st.AddItemRender(brr);
                }
                pasteItemRenderList = null;
                trackStart = null;
                trackOffset = null;
                st.saveHistory();
            }
        }

        /// <summary>
        /// Only erases the previews, because they were never added to the board.
        /// </summary>
        protected void CancelPaste(EditContext st)
        {
            //　ペースト操作を取り消し中断 = 編集描画を消して追加しない
            foreach (BordItemRender brr in pasteItemRenderList)
            {
               brr.Erase();
            }
            endTrack();
        }

        protected void CancelMove(EditContext st)
        {
            //　移動操作を取り消し中断 = 移動前位置に戻す
            if (trackStart != null)
            {
                foreach (BordItemRender brr in st.SelectedItems)
                {
                    // Subtracting the accumulated distance returns each item to where the drag
                    // began. Example: steps (+24,0) then (0,+12) are undone by (-24,-12).
                    brr.Position.dx -= trackDistance.dx;
                    brr.Position.dy -= trackDistance.dy;
                    brr.Status = BordItemRender.SelectStatus.Selected;
                    brr.Update();
                }
            }
            endTrack();
        }

        /// <summary>
        /// Delete saves history only when something is selected, so a cut with nothing selected
        /// only puts an empty pad on the clipboard.
        /// </summary>
        public override bool Cut(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            //　コピーして削除
            Copy(st, rawPos, snapPos);
            Delete(st, rawPos, snapPos);
            return true;
        }

        /// <summary>
        /// Removes each selected render from the board, then clears the selection and saves history
        /// once. An empty selection does nothing.
        /// </summary>
        public override bool Delete(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            //　削除
            if (st.SelectedItems.Count > 0)
            {
                foreach (BordItemRender brr in st.SelectedItems)
                {
                    st.RemoveItemRender(brr);
                }
                st.ClearSelection();
                st.saveHistory();
            }
            return true;
        }

        /// <summary>
        /// During a paste, the previews turn around their shared centre, and no history is saved
        /// because they are not on the board. Otherwise the selection turns around
        /// st.SelectedCenter and history is saved. Each turn adds one to Rotation, wrapping 3 to 0.
        /// </summary>
        public override bool Rotate(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            if (pasteItemRenderList != null)
            {
                /// ペースト・ローテーション
                if (pasteItemCenter == null)
                { 
                    pasteItemCenter = Editor.MesuerBoundsCenter(pasteItemRenderList);
                }

                foreach (BordItemRender brr in pasteItemRenderList)
                {
                    int newRotate = brr.Rotation + 1;
                    if (newRotate > 3) newRotate = 0;

                    brr.RotateAt(newRotate, pasteItemCenter);
                }
            }
            else if (st.SelectedItems.Count > 0)
            { 
                /// 選択部品の回転
                OffsetPosition center = st.SelectedCenter;
                foreach (BordItemRender brr in st.SelectedItems)
                {
                    int newRotate = brr.Rotation + 1;
                    if (newRotate > 3) newRotate = 0;

                    brr.RotateAt(newRotate, center);
                }
                st.saveHistory();
            }
            return true;
        }

        #endregion


        #region マウス・イベント
        public override void OnCanvasMouseMove(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            // Paste previews move by the step from the last tracked point to the snapped pointer,
            // so the group keeps its offset to the pointer.
            if (pasteItemRenderList != null)
            {
                //  ペースト新規追加描画部品の移動
                OffsetPosition move = new OffsetPosition(snapPos.dx - trackOffset.dx, snapPos.dy - trackOffset.dy);

                //  Shift で移動方向を制限
                if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                {
                    // Shift keeps only the larger axis of each step, checked step by step rather
                    // than from the start. Example: (12,-24) becomes (0,-24), and a tie such as
                    // (12,12) keeps dx, giving (12,0).
                    if (System.Math.Abs(move.dx) < System.Math.Abs(move.dy))
                    { 
                        move.dx = 0;
                    }
                    else
                    { 
                        move.dy = 0;
                    }
                }

                
                foreach (BordItemRender brr in this.pasteItemRenderList)
                {
                    //　すべてを移動
                    brr.Position = new OffsetPosition(brr.Position.dx + move.dx, brr.Position.dy + move.dy);
                }

                if (clickedItem != null)
                {
                    //　クリックされたパーツも移動
                    clickedItem.Position = new OffsetPosition(clickedItem.Position.dx + move.dx, clickedItem.Position.dy + move.dy);
                }

                // The stored centre is now stale because the previews have moved.
                pasteItemCenter = null;
                //　trackStart 以降の移動量の記録(cancel以外では使われない)
                updateTrack(snapPos);
            }
            else if (this.selecter != null)
            {
                ///　範囲選択

                //　選択範囲を変形
                PartsMetricRect rct = trackRect(snapPos);
                // trackRect normalises the corners, so width and height stay non-negative when
                // dragging up or left.
                this.selecter.Width  = rct.width;
                this.selecter.Height = rct.height;
                Canvas.SetLeft(this.selecter, rct.Left);
                Canvas.SetTop(this.selecter, rct.Top);

                //　mouse down 場所を trackStart とする
                updateTrack(snapPos);
            }
            else if (trackStart != null)
            {
                ///　移動
                
                //　mouse down 場所が trackStart
                OffsetPosition move = new OffsetPosition(snapPos.dx - trackOffset.dx, snapPos.dy - trackOffset.dy);

                //　Shift で移動方向を制限
                if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                {
                    if (System.Math.Abs(move.dx) < System.Math.Abs(move.dy))
                    { 
                        move.dx = 0;
                    }
                    else
                    { 
                        move.dy = 0;
                    }
                }

                //　選択されているすべて部品を移動
                foreach (BordItemRender itemRender in st.SelectedItems)
                {
                    // Each item gets a new OffsetPosition that adds only this step, so items keep
                    // their spacing. The constrained step is passed to updateTrack so
                    // trackDistance matches what was applied.
                    itemRender.Position = new OffsetPosition(itemRender.Position.dx + move.dx, itemRender.Position.dy + move.dy);
                }

                //　trackStart 以降の移動量の記録(Shift で制限された実際の移動量)
                updateTrack(snapPos, move);
            }
        }


        public override void OnMouseLeftButtonDown(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            clickedItem = null;
            // A click during a paste only commits it; it never selects anything or starts a drag.
            if (pasteItemRenderList != null)
            {
                //　ペースト部分があればそれを確定する
                CommitPaste(st);
                endTrack();
                return;
            }
            else if (this.selecter != null)
            {
                //　範囲選択中の左クリック => 範囲選択終了処理(クリック座標で更新)
                endTrack();
            }
            
            //  クリックした部品
            BordItemRender clicked = st.FindItemRender(rawPos);

            // Hit testing uses the raw pointer, while tracking starts from the snapped one.
            if (clicked != null)
            {
                //　部品があればその中でMoveをスタートする
                bool ctrlOrShift = ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0);

                clickedItem = clicked;
                // An unselected item becomes selected, replacing the selection unless Ctrl or
                // Shift is held, and starts a drag. A selected item starts a drag with the
                // selection unchanged. Any other status only triggers the redraw.
                if (clicked.Status == BordItemRender.SelectStatus.NoSelect)
                {
                    if (ctrlOrShift == false)
                    {
                        st.ClearSelection();
                    }
                    st.SelectItemRender(clickedItem);
                    beginTrack(snapPos);
                }
                else if (clicked.Status == BordItemRender.SelectStatus.Selected)
                {
                    //  選択された部品のクリックは移動開始
                    beginTrack(snapPos);
                }
                clicked.Update();
            }
            else
            {
                //　部品なし
                st.ClearSelection();
                // Clicking empty board clears the selection and any tracking. It then starts a
                // range selection from the snapped point with a 1x1 dashed rectangle added to
                // st.layerLines.
                endTrack();

                //　範囲選択をスタートする
                this.selecter = new Rectangle();
                this.selecter.Width = 1;
                this.selecter.Height = 1;
                this.selecter.Stroke = Brushes.White;
                this.selecter.StrokeThickness = 0.7;
                // Dash pattern of 3 on and 2 off, which WPF measures in multiples of the stroke
                // thickness.
                DoubleCollection dashes = new DoubleCollection();
                dashes.Add(3);
                dashes.Add(2);
                this.selecter.StrokeDashArray = dashes;
                Canvas.SetLeft(this.selecter, snapPos.dx);
                Canvas.SetTop(this.selecter, snapPos.dy);
                st.layerLines.Children.Add(this.selecter);
                beginTrack(snapPos);
            }
        }

        public override void OnMouseLeftButtonUp(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            // Releasing after a range drag selects the items inside the normalised rectangle from
            // trackStart to the release point.
            if (this.selecter != null)
            {
                //　範囲選択があるとき、選択処理をして終了

                //　範囲取得
                PartsMetricRect rct = trackRect(snapPos);

                //　範囲内に入っている部品を選択
                st.SelectInsideItemRender(rct);
            }
            else if (trackStart != null)
            {
                //  部品の移動
                if (trackStart.dx != snapPos.dx || trackStart.dy != snapPos.dy)
                {
                    // History is saved only when the release point differs from the start and
                    // something is selected. A plain click, or a drag that returns to its start,
                    // saves nothing.
                    if (st.SelectedItems.Count > 0)
                    {
                        st.saveHistory();
                    }
                }
            }
            // endTrack runs on every release, whichever gesture was active.
            endTrack();
        }

        /// <summary>
        /// The start point and the last point both begin at the given point, and a new
        /// OffsetPosition starts the running distance.
        /// </summary>
        protected void beginTrack(OffsetPosition snapPos)
        {
            trackStart = snapPos;
            trackOffset = snapPos;
            trackDistance = new OffsetPosition();
        }

        /// <summary>
        /// Without an explicit move, the step is the pointer minus the last point; for example,
        /// last (24,24) and pointer (36,24) add (12,0). trackOffset then moves to the full pointer
        /// even when a Shift-constrained step is passed, so the dropped axis is not carried into
        /// the next step.
        /// </summary>
        protected void updateTrack(OffsetPosition snapPos, OffsetPosition move = null)
        {
            move = move ?? new OffsetPosition(snapPos.dx - trackOffset.dx, snapPos.dy - trackOffset.dy);
            trackDistance.dx += move.dx;
            trackDistance.dy += move.dy;
            trackOffset = snapPos;
        }

        /// <summary>
        /// Resets all gesture fields at once, including the paste list without erasing its renders,
        /// so callers must commit or erase them first, as CommitPaste and CancelPaste do. The range
        /// rectangle is removed from its parent canvas.
        /// </summary>
        protected void endTrack()
        {
            clickedItem = null;
            trackStart = null;
            trackOffset = null;
            trackDistance = null;

            pasteItemRenderList = null;
            pasteItemCenter = null;

            //  範囲選択を終了し、部品を描画から削除
            if (this.selecter != null)
            {
                ((Canvas)selecter.Parent).Children.Remove(this.selecter);
                this.selecter = null;
            }

        }

        /// <summary>
        /// Copies trackStart so swapping corners leaves it unchanged. Example: start (60,48) and
        /// pointer (24,72) give a rectangle at (24,48) with size 36x24.
        /// </summary>
        protected PartsMetricRect trackRect(OffsetPosition snapPos)
        {
            //　選択の始点終点を見る向きを一定とする(左->右 上->下)
            OffsetPosition s = new OffsetPosition(trackStart);
            OffsetPosition e = new OffsetPosition(snapPos.dx, snapPos.dy);

            if (e.dx < s.dx)
            {
                int t = s.dx;
                s.dx = e.dx; e.dx = t;
            }

            if (e.dy < s.dy)
            {
                int t = s.dy;
                s.dy = e.dy; e.dy = t;
            }
            return new PartsMetricRect(s.dx, s.dy, e.dx - s.dx, e.dy - s.dy);
        }

        public override void OnMouseRightButtonUp(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
        }


        public override void OnMouseRightButtonDown(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
        }

        #endregion

        #region キー操作

        /// <summary>
        /// Ctrl+A selects every item; this mode ignores all other keys.
        /// </summary>
        public override void OnKeyDown(EditContext st, KeyEventArgs e)
        { 
            //　全範囲選択
            if (e.Key.CompareTo(Key.A) == 0 && (Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                st.SelectAllItemRender();
            }


        }
        #endregion
    }
}
