/*
 * An editor mode that places a cross point on the board with each left click. initEditor sets a
 * cross cursor on the canvas that holds st.layerLines, and endEditor puts the arrow back. A click
 * builds a WirePointModel, wraps it in a BordItem, creates a render at the snapped position and
 * adds it through the context. isEditEnded reports when Cancel or a plain click has finished the
 * mode.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;


namespace WireEditor
{
    /*****************************************************************/
    /* エディターモード クロスポイントの追加                         */
    /*****************************************************************/
    class EditAddCrossPoint : Editor
    {
        /// <summary>
        /// Set by Cancel or by a click without Ctrl. Nothing in this class sets it back, so once it
        /// is true, isEditEnded returns true for this instance.
        /// </summary>
        bool editEnded = false;

        #region エディタ定形操作

        public override void initEditor(EditContext st)
        {
            //  カーソルを十字に
            ((Canvas)st.layerLines.Parent).Cursor = Cursors.Cross;
        }

        public override void endEditor(EditContext st)
        {
            ((Canvas)st.layerLines.Parent).Cursor = Cursors.Arrow;
        }

        public override bool isEditEnded()
        {
            return this.editEnded;
        }
        #endregion


        #region キーボード操作

        /// <summary>
        /// Cancel ends the mode at once. No point is in progress, so there is nothing to undo.
        /// </summary>
        public override bool Cancel(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            //  編集を終了
            editEnded = true;
            return true;
        }

        #endregion


        #region マウス操作
        public override void OnCanvasMouseMove(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
        }

        /// <summary>
        /// Holding Ctrl keeps the mode active so several points can be placed in a row. A plain
        /// click places one point and then finishes the mode.
        /// </summary>
        public override void OnMouseLeftButtonDown(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
            //  クロスポイントを追加
            bool ctrl = ((Keyboard.Modifiers & ModifierKeys.Control) != 0);

            WirePointModel point = new WirePointModel();
            BordItemRender brr = BordItemRender.Create(new BordItem { Parts = point });
            brr.Position = snapPos;
            st.AddItemRender(brr);

            if (ctrl == false)
            {
                //  通常のエディター状態に戻りパーツ移動する
                editEnded = true;
            }
            // saveHistory is called once for each placed point, whether or not the mode ends.
            st.saveHistory();
        }

        public override void OnMouseLeftButtonUp(EditContext st, Point rawPos, OffsetPosition snapPos)
        {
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
