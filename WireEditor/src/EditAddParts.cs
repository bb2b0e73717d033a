/*
 * An editor mode for placing copies of the part chosen in the workspace parts picker. setupParts
 * builds a preview render for WireWorkspace.This.SelectParts with PastePending status, keeping the
 * old preview's position and rotation when the choice changes. Mouse moves drag the preview, and
 * Rotate turns it one step around its snapped bounds centre. A left click adds a board item with
 * the same parts and rotation at the snapped point. Without Ctrl the preview is removed and the
 * mode ends; with Ctrl it stays for more placements.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;


namespace WireEditor
{
    /*****************************************************************/
    /* エディターモード 部品の追加                                   */
    /*****************************************************************/
    class EditAddParts : Editor
    {
        /// <summary>
        /// Set by Cancel or by a click without Ctrl; isEditEnded returns it.
        /// </summary>
        bool editEnded = false;
        /// <summary>
        /// Preview of the part following the mouse. It is null when the picker has no selection,
        /// after a plain-click placement, or after Cancel.
        /// </summary>
        BordItemRender addItemRender;

        /// <summary>
        /// Any existing selection is cleared before the preview appears.
        /// </summary>
        public override void initEditor(EditContext st)
        {
            //  init.
            st.ClearSelection();

            //  パーツを部品選択画面から持ってくる
            setupParts(st);
        }

        protected void setupParts(EditContext st)
        {
            //  選択画面から持ってくる
            if (WireWorkspace.This.SelectParts != null)
            {
                //  既存の情報を待避して描画消去
                OffsetPosition pos = null;
                int rotate = 0;
                // When a preview already exists, its position and rotation are saved before it is
                // erased. The rebuilt preview then appears where the old one was.
                if (addItemRender != null)
                {
                    pos = addItemRender.Position;
                    rotate = addItemRender.Rotation;
                    addItemRender.Erase();
                    addItemRender = null;
                }

                //  新しい情報で作り直し
                BordItem item = new BordItem();
                item.Parts = WireWorkspace.This.SelectParts;
                addItemRender = BordItemRender.Create(item);
                // On the first setup pos stays null. The render keeps whatever position Create
                // gives it until the first mouse move.
                if (pos != null)
                {
                    addItemRender.Position = pos;
                    addItemRender.Rotation = rotate;
                }
                // The preview uses the same PastePending status that EditSelector gives to pasted
                // items before they are committed.
                addItemRender.Status = BordItemRender.SelectStatus.PastePending;

                //  画面にセット
                st.DrawItem(addItemRender);
            }
            else
            {
                //  選択画面が閉じられている => 部品情報がないのでパーツ描画を消す
                if (addItemRender != null)
                {
                    addItemRender.Erase();
                    addItemRender = null;
                }
            }
        }

        public override void endEditor(EditContext st)
        {
            //  このエディターモードから別モードに変わる場合の処理
            if (addItemRender != null)
            {
                addItemRender.Erase();
                addItemRender = null;
            }
        }

        public override bool isEditEnded()
        {
            return this.editEnded;
        }

        #region キーボード操作

        /// <summary>
        /// Cancel always ends the mode and drops the preview.
        /// </summary>
        public override bool Cancel(EditContext s, Point rawPos, OffsetPosition snapPos)
        {
            if (addItemRender != null)
            {
                addItemRender.Erase();
                addItemRender = null;
            }
            editEnded = true;
            return true;
        }

        public override bool Rotate(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            if (addItemRender != null)
            {
                // Rotation cycles through 0, 1, 2, 3 and then wraps; for example, 3 becomes 0.
                int rot = addItemRender.Rotation + 1;
                if (rot > 3) rot = 0;

                // The pivot is the centre of the preview's current bounds, snapped to the grid.
                OffsetPosition center = Editor.MesuerBoundsCenter(addItemRender);
                addItemRender.RotateAt(rot, center);
                addItemRender.Update();
            }
            return true;
        }

        /// <summary>
        /// Called when the picker's choice changes. It rebuilds the preview for the new part, or
        /// removes it when nothing is chosen.
        /// </summary>
        public override void OnSlectedPartsChanged(EditContext st)
        {
            setupParts(st);
        }

        #endregion


        #region マウス操作

        public override void OnCanvasMouseMove(EditContext s, Point rawPos, OffsetPosition snapPos)
        {
            //  addEditRender の位置を移動
            if (addItemRender != null)
            {
                addItemRender.Position = snapPos;
                addItemRender.Update();
            }
        }

        public override void OnMouseLeftButtonDown(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            // With no preview, no part is chosen, so a click does nothing.
            if (addItemRender == null) return;

            //  部品が１つ追加された
            bool ctrl = ((Keyboard.Modifiers & ModifierKeys.Control) != 0);

            //  画面に追加して、addItemRender は消さない(次の部品を追加できるように)
            BordItem clonedItem = new BordItem();
            // The new item takes the preview's Parts and Rotation. Its position comes from the
            // click point, not from the preview.
            clonedItem.Parts = this.addItemRender.Item.Parts;
            clonedItem.Rotation = this.addItemRender.Rotation;
            BordItemRender brr = BordItemRender.Create(clonedItem);
            brr.Position = snapPos;
            st.AddItemRender(brr);
            // History is saved after each placement, with or without Ctrl.
            st.saveHistory();

            //  パーツを追加したから addItemRender を消して、通常編集に戻す
            if (ctrl == false)
            {
                addItemRender.Erase();
                addItemRender = null;
                editEnded = true;
            }
        }

        public override void OnMouseLeftButtonUp(EditContext s, Point rawPos, OffsetPosition snapPos)
        {
        }

        public override void OnMouseRightButtonDown(EditContext s, Point rawPos, OffsetPosition snapPos)
        {
        }

        public override void OnMouseRightButtonUp(EditContext s, Point rawPos, OffsetPosition snapPos)
        {
        }

        #endregion


        #region キー操作

        public override void OnKeyDown(EditContext s, KeyEventArgs e)
        {
        }


        #endregion
    }
}
