/*
 * Routes canvas mouse input, key presses and the clipboard-style commands to the current Editor,
 * and converts each pointer position to a grid-snapped one with WireCanvas.SnapPosition. The
 * editor is replaced whenever the workspace's EditMode property changes. After each forwarded
 * call, an editor that reports isEditEnded is replaced by the selector. The first OnRender
 * subscribes to the model's item list and to the workspace, and it also creates the shared
 * EditContext. The editor stays null until then, so the editor-forwarding members do nothing
 * before that first render. Undo and Redo move through the context's history and then call
 * UpdateView, which creates renders for items that still lack one.
 */
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using AvalonDockUtil;

namespace WireEditor
{
	/// <summary>
	/// Wire.xaml の相互作用ロジック
	/// </summary>
	public partial class Wire : UserControl
	{
		/// <summary>
		/// Shared state that every editor receives and that holds the history; it is created in the
		/// first OnRender, so InitHistory, Undo and Redo, which use it directly, need the control
		/// to have rendered.
		/// </summary>
		EditContext st;
		Editor editor = null;
		/// <summary>
		/// Becomes true after the first OnRender has subscribed to events and built st, so that
		/// setup runs only once.
		/// </summary>
		bool bindPartsList;
		/// <summary>
		/// True only while backHistory or forwordHistory runs; UpdateView returns at once while it
		/// is set.
		/// </summary>
		bool inHistoryProcess = false;

		//----------------------
		public Wire()
		{
			this.InitializeComponent();

			// WireCanvas raises these events without a null check, so they are subscribed here,
			// before any input can arrive.
			wireCanvas.CanvasMouseMoveEvent += this.OnCanvasMouseMove;
			wireCanvas.CanvasLeftButtonDownEvent += this.OnCanvasLeftButtonDown;
			wireCanvas.CanvasLeftButtonUpEvent += this.OnCanvasLeftButtonUp;
			wireCanvas.CanvasDoubleClickEvent += this.OnCanvasDoubleClick;
		}

		//----------------------
		protected void OnBordItemChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Invalidating makes OnRender run again, and its UpdateView call adds renders for
			// newly added items.
			this.InvalidateVisual();
		}

		//----------------------
		protected void DefaultEditor()
		{
			// The old editor is ended before it is replaced, so it can tear down its own state on
			// the shared context. When the mode change below already started a selector, that one
			// is kept.
			if (editor != null) { editor.endEditor(st); editor = null; }
			WireWorkspace.This.EditMode = (int)EditModeEnum.EDIT_MODE_SELECTOR;
			if (editor != null) return;
			editor = new EditSelector();
			editor.initEditor(st);
		}

		//----------------------
		// 選択部品が変更された.
		protected void OnSelectedPartsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
		}

		//----------------------
		// workspaceが変更された.
		protected void OnWorkspacePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// 部品の選択が変更された.
			if (e.PropertyName.Equals("SelectParts"))
			{
				if ( editor != null ) { editor.OnSlectedPartsChanged( st ); }
			}

			// The back and front line modes both use EditAddLine. A mode value with no case
			// leaves the current editor running.
			if (e.PropertyName.Equals("EditMode"))
			{
				Editor neweditor = null;
				switch (WireWorkspace.This.EditMode)
				{
				case (int)EditModeEnum.EDIT_MODE_SELECTOR: neweditor = new EditSelector(); break;
				case (int)EditModeEnum.EDIT_MODE_ADD_PARTS: neweditor = new EditAddParts(); break;
				case (int)EditModeEnum.EDIT_MODE_BACK_LINE: neweditor = new EditAddLine(); break;
				case (int)EditModeEnum.EDIT_MODE_FRONT_LINE: neweditor = new EditAddLine(); break;
				case (int)EditModeEnum.EDIT_MODE_LINE_EDIT: neweditor = new EditLinePoint(); break;
				case (int)EditModeEnum.EDIT_MODE_POINT: neweditor = new EditAddCrossPoint(); break;
				}
				if (neweditor != null)
				{
					// The outgoing editor is ended before the new one is initialized, so the two
					// never act on st at the same time.
					if (editor != null) { editor.endEditor(st); }
					editor = neweditor;
					editor.initEditor(st);
					// An editor may already report itself ended after initEditor, and the selector
					// then takes over at once.
					if (editor.isEditEnded()) { DefaultEditor(); }
				}
			}
		}

		//----------------------
		protected void OnCanvasMouseMove(object sender, EventArgs e)
		{
			if ( editor != null)
			{
				// Both the raw point and its grid point go to the editor; with a pitch of 10, (14,
				// 26) snaps to (10, 30).
				Point pos = ((MouseEventArgs)e).GetPosition(wireCanvas);
				OffsetPosition spos = WireCanvas.SnapPosition(pos);

				editor.OnCanvasMouseMove(st, pos, spos);
				// Falling back to the selector here means a finished operation leaves an active
				// editor behind instead of an ended one.
				if (editor.isEditEnded()) { DefaultEditor(); }
			}
		}

		//----------------------
		protected void OnCanvasLeftButtonDown(object sender, EventArgs e)
		{
			// キー操作(Ctrl+A など)を受けるためにフォーカスを取る
			Focus();
			if (editor != null)
			{
				Point pos = ((MouseEventArgs)e).GetPosition(wireCanvas);
				OffsetPosition spos = WireCanvas.SnapPosition(pos);

				editor.OnMouseLeftButtonDown(st, pos, spos);
				if (editor.isEditEnded()) { DefaultEditor(); }
			}
		}

		//----------------------
		protected void OnCanvasLeftButtonUp(object sender, EventArgs e)
		{
			if (editor != null)
			{
				Point pos = ((MouseEventArgs)e).GetPosition(wireCanvas);
				OffsetPosition spos = WireCanvas.SnapPosition(pos);

				editor.OnMouseLeftButtonUp(st, pos, spos);
				if (editor.isEditEnded()) { DefaultEditor(); }
			}
		}

		//----------------------
		protected void OnCanvasDoubleClick(object sender, EventArgs e)
		{
			if (editor != null)
			{
				// WireCanvas sends the second click of a double click here instead of to
				// OnCanvasLeftButtonDown.
				Point pos = ((MouseEventArgs)e).GetPosition(wireCanvas);
				OffsetPosition spos = WireCanvas.SnapPosition(pos);

				editor.OnMouseDoubleClick(st, pos, spos);
				if (editor.isEditEnded()) { DefaultEditor(); }
			}
		}

		//----------------------
		protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseRightButtonDown(e);
			if (editor != null)
			{
				// Right-button input comes from this control's overrides and not from the canvas
				// events, but positions are still measured against wireCanvas to match the
				// left-button path.
				Point pos = e.GetPosition(wireCanvas);
				OffsetPosition spos = WireCanvas.SnapPosition(pos);

				editor.OnMouseRightButtonDown(st, pos, spos);

				if (editor.isEditEnded()) { DefaultEditor(); }
			}
		}

		//----------------------
		protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseRightButtonUp(e);
			if (editor != null)
			{
				Point pos = e.GetPosition(wireCanvas);
				OffsetPosition spos = WireCanvas.SnapPosition(pos);

				editor.OnMouseRightButtonUp( st, pos, spos);

				if (editor.isEditEnded()) { DefaultEditor(); }
			}
		}

		//----------------------
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Keys arrive only while the control has focus, which the left-button handler takes;
			// the editor's end state is not checked after a key.
			if (editor != null) { editor.OnKeyDown( st, e ); }
		}

		//----------------------
		public bool Cancel()
		{
			if (editor == null) return false;

			// Commands have no mouse event of their own, so the current pointer position relative
			// to the canvas is read and snapped instead.
			Point pos = Mouse.GetPosition(this.wireCanvas);
			OffsetPosition spos = WireCanvas.SnapPosition(pos);

			bool ret = editor.Cancel(st, pos, spos);

			if (editor.isEditEnded()) { DefaultEditor(); }

			// False when there is no editor; otherwise whatever the editor reports.
			return ret;
		}

		//----------------------
		public bool Copy()
		{
			if (editor == null) return false;

			Point pos = Mouse.GetPosition(this.wireCanvas);
			OffsetPosition spos = WireCanvas.SnapPosition(pos);

			bool ret = editor.Copy(st, pos, spos);

			if (editor.isEditEnded()) { DefaultEditor(); }

			return ret;
		}

		//----------------------
		public bool Paste()
		{
			if (editor == null) return false;

			Point pos = Mouse.GetPosition(this.wireCanvas);
			OffsetPosition spos = WireCanvas.SnapPosition(pos);

			bool ret = editor.Paste(st, pos, spos);

			if ( editor.isEditEnded() ) { DefaultEditor(); }

			return ret;
		}

		public bool Cut()
		{
			if (editor == null) return false;

			Point pos = Mouse.GetPosition(this.wireCanvas);
			OffsetPosition spos = WireCanvas.SnapPosition(pos);

			// Cut, Delete and Rotate follow the same pattern as Copy and Paste: snap the pointer
			// position, forward the call, then fall back to the selector if the editor ended.
			bool ret = editor.Cut(st, pos, spos);

			if (editor.isEditEnded()) { DefaultEditor(); }

			return ret;
		}

		public bool Delete()
		{
			if (editor == null) return false;

			Point pos = Mouse.GetPosition(this.wireCanvas);
			OffsetPosition spos = WireCanvas.SnapPosition(pos);

			bool ret = editor.Delete(st, pos, spos);

			if (editor.isEditEnded()) { DefaultEditor(); }

			return ret;
		}

		//----------------------
		public bool Rotate()
		{
			if (editor == null) return false;

			Point pos = Mouse.GetPosition(this.wireCanvas);
			OffsetPosition spos = WireCanvas.SnapPosition(pos);

			bool ret = editor.Rotate(st, pos, spos);

			if (editor.isEditEnded()) { DefaultEditor(); }

			return ret;
		}

		//----------------------
		public void InitHistory()
		{
			// Clearing before saving makes the current state the start of the history.
			st.clearHistory();
			st.saveHistory();
		}
		public bool Undo()
		{
			// With nothing to undo, this returns false without touching the editor or the
			// selection.
			if ( !st.canBackHistory()) return false;

			// Any mode other than the selector is ended, and the selection is cleared, before the
			// stored state is restored.
			if (WireWorkspace.This.EditMode != (int)EditModeEnum.EDIT_MODE_SELECTOR)
			{
				DefaultEditor();
				st.ClearSelection();
			}

			// The flag is set only for the duration of backHistory; the explicit UpdateView that
			// follows then adds renders for the restored items.
			inHistoryProcess = true;
			st.backHistory();
			inHistoryProcess = false;

			UpdateView();
			return true;
		}

		//----------------------
		public bool Redo()
		{
			// Mirrors Undo, but moves forward in the history.
			if ( !st.canForwordHistory() ) return false;

			if (WireWorkspace.This.EditMode != (int)EditModeEnum.EDIT_MODE_SELECTOR)
			{
				DefaultEditor();
				st.ClearSelection();
			}

			inHistoryProcess = true;
			st.forwordHistory();
			inHistoryProcess = false;

			UpdateView();
			return true;
		}

		//----------------------
		protected void UpdateView()
		{
			if (inHistoryProcess) return;

			// DataContext must be a WireViewModel, or this cast throws.
			WireViewModel viewModel = (WireViewModel)this.DataContext;

			// IsLoad marks a freshly loaded model; the history restarts from that state, and
			// clearing the flag stops later calls from resetting it again.
			if ( viewModel.Model.IsLoad )
			{
				st.clearHistory();
				st.saveHistory();

				viewModel.Model.IsLoad = false;
			}

			//--------------------
			foreach (BordItem saveItem in viewModel.Model.BordItemList)
			{
				// Only items without a render in st get a new one, so the repeated calls from each
				// OnRender add nothing for items already shown.
				BordItemRender rend = st.findItemRender(saveItem);
				if (rend == null)
				{
					rend = BordItemRender.Create(saveItem);
					st.LoadItemRender(rend);
				}
			}
		}

		//----------------------
		protected override void OnRender(DrawingContext dc)
		{
			WireViewModel viewModel = (WireViewModel)this.DataContext;

			// 初回.

			if (!bindPartsList)
			{
				// First-render setup hooks the item list and the workspace, gives the view model
				// this control, builds st over the three layer elements and starts the selector.
				viewModel.Model.BordItemList.CollectionChanged += this.OnBordItemChanged;
				WireWorkspace.This.PropertyChanged += this.OnWorkspacePropertyChanged;
				bindPartsList = true;

				viewModel.View = this;

				st = new EditContext(viewModel, this.LayerRegion, this.LayerParts, this.LayerLines );
				DefaultEditor();
			}
			base.OnRender(dc);
			// Running after every render picks up items added since the previous render.
			UpdateView();
		}
	}
}
