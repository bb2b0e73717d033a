/*
 * Per-document view model that owns a lazily created WireModel, tracks the file path and a dirty
 * flag, and forwards editing commands to the attached Wire view. Save and Load move model content
 * between the file at Path and the model. They show any exception through ErrorDialog instead of
 * throwing, and clear IsDirty only when they succeed. Open and Save choose paths through the base
 * class dialog helpers. When the view model is disposed, unsaved changes bring up a prompt to
 * save.
 */
using AvalonDockUtil;
using System;
using System.IO;
using System.Text;
using System.Windows.Input;

using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.EventListeners;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;

namespace WireEditor
{
    /*
     * WireViewModelで定義されているメソッドにメッセージング機能で使用する
     * 引数が2つ以上のメソッドは直接使用することができないため、メッセージング機能
     * を使用しない場合は独自メッセージを使用して定義する
     * 
     * 引数をViewModelCommand経由する場合は、バックにInteractionMessenger(Messenger)を保持するため
     * Messengerプロパティ設定を忘れないように（下記ではInteractionMessengerコンストラクタでセットしている）
     * 
     */
    public class WireViewModel : AvalonDockUtil.ViewModelBase
    {
        private WireModel m_model = null;

        public WireModel Model
        {
            get {
                // Built on first access, so Save and Load never see a null model even if nothing
                // was loaded yet.
                return m_model ?? (m_model = new WireModel());
            }
        }

        /// <summary>
        /// 編集Viewを取得 設定
        /// </summary>
        public Wire View { get; set; }

        /// <summary>
        /// モデルのキャンバスのフロントビュー／バックビュー反転のフラグを取得 設定 通知プロパティ
        /// </summary>
        public bool FlipSide
        {
            get {
                // Reads false while no view is attached; the flag lives on the canvas, not in this
                // class.
                return this.View != null && this.View.wireCanvas.FlipSide;
            }
            set {
                // Ignored when no view is attached. The change is raised only on a real change,
                // which stops two-way bindings from looping.
                if (this.View != null && this.View.wireCanvas.FlipSide != value) {
                    this.View.wireCanvas.FlipSide = value;
                    RaisePropertyChanged("FlipSide");
                }
            }
        }

        private bool m_isDirty = false;

        /// <summary>
        /// 編集データを更新したかどうか 取得
        /// </summary>
        public bool IsDirty
        {
            get { return this.m_isDirty; }
            // Save and Load clear this flag; EditContext.saveHistory sets it when an edit records
            // its undo step.
            internal set {
                // Notifies only on a real change, so repeated Save calls raise no extra IsDirty
                // events.
                if (this.m_isDirty != value) {
                    this.m_isDirty = value;
                    RaisePropertyChanged("IsDirty");
                }
            }
        }
        
        /// <summary>
        /// 編集ファイルのパス 取得
        /// </summary>
        private string m_path = null;

        /// <summary>
        /// 編集ファイルのパス パス 通知プロパティ
        /// </summary>
        public string Path
        {
            get { return this.m_path; }
            set {
                if (this.m_path != value) {
                    this.m_path = value;
                    // WireDocument listens for this exact name to retitle its tab, so renaming the
                    // string breaks the title update.
                    RaisePropertyChanged("Path");
                }
            }
        }

        public void Save(bool saveAs)
        {
            // The dialog is shown for save-as, or when the document has never had a path (null or
            // ""), so a first plain Save behaves like Save As.
            if (saveAs || string.IsNullOrEmpty(this.Path)) {
                // 名前を付けて保存 表示
                string path = SaveDialog(Properties.Resources.TxSaveAsTitle,
                    Properties.Resources.TxFileFilter,
                    Properties.Resources.TxNewDocumentName);
                // A cancelled dialog returns null; nothing is written, and Path and IsDirty stay
                // as they were.
                if (path == null)
                    return;
                // The new path is kept even if the write below fails, and the Path change notice
                // fires before any writing.
                this.Path = path;
            }

            // BOMなしのUTF-8で書き込む
            StreamWriter writer = null;

            try {
                // The false argument truncates an existing file instead of appending to it.
                writer = new StreamWriter(Path, false, new UTF8Encoding(false));
                Model.Save(writer);

                // Cleared only after Model.Save returns; an exception leaves the document dirty so
                // the close prompt still sees unsaved work.
                this.IsDirty = false;
            }
            catch(Exception e) {
                // Errors are shown, not rethrown, so a caller looping over documents goes on to
                // the next one.
                ErrorDialog(e);
            }
            finally {
                // Runs on success and failure; writer is still null if the StreamWriter
                // constructor itself threw.
                writer?.Close();
            }
        }

        /// <summary>
        /// ファイルを読み込み、モデルにセットする
        /// </summary>
        public void Load()
        {
            StreamReader reader = null;
            try {
                // Path must already be set; a null path makes the constructor throw, and that
                // exception is caught and shown below.
                reader = new StreamReader(Path);
                Model.Load(reader);

                // Set only after Model.Load has returned without throwing.
                Model.IsLoad = true;

                // A successful load marks the document clean; a failed one leaves the flag
                // unchanged.
                this.IsDirty = false;
            }
            catch (Exception e) {
                ErrorDialog(e);
            }
            finally {
                // Closed on both paths, so the file can be saved back at once.
                reader?.Close();
            }
        }

        #region CancelCommand
        /// <summary>
        /// Each editing command below is built on first access and cached. Its lambda calls View
        /// with no null check, so View must be assigned before any of them runs.
        /// </summary>
        private ViewModelCommand mCancelCommand;
        /// <summary>
        /// 編集取消 コマンドを取得
        /// </summary>
        public ICommand CancelCommand
        {
            get {
                if (mCancelCommand == null) {
                    mCancelCommand = new ViewModelCommand(() => {
                        View.Cancel();
                    });
                }
                return mCancelCommand;
            }
        }
        #endregion

        #region CopyCommand
        private ViewModelCommand mCopyCommand;
        /// <summary>
        /// キャンバス コピー コマンドを取得
        /// </summary>
        public ICommand CopyCommand
        {
            get {
                if (mCopyCommand == null) {
                    mCopyCommand = new ViewModelCommand(() => {
                        View.Copy();
                    });
                }
                return mCopyCommand;
            }
        }
        #endregion

        #region CutCommand
        private ViewModelCommand mCutCommand;
        /// <summary>
        /// キャンバス 切り取り コマンドを取得
        /// </summary>
        public ICommand CutCommand
        {
            get {
                if (mCutCommand == null) {
                    mCutCommand = new ViewModelCommand(() => {
                        View.Cut();
                    });
                }
                return mCutCommand;
            }
        }
        #endregion

        #region DeleteCommand
        private ViewModelCommand mDeleteCommand;
        /// <summary>
        /// キャンバス 削除 コマンドを取得
        /// </summary>
        public ICommand DeleteCommand
        {
            get {
                if (mDeleteCommand == null) {
                    mDeleteCommand = new ViewModelCommand(() => {
                        View.Delete();
                    });
                }
                return mDeleteCommand;
            }
        }
        #endregion

        #region PasteCommand
        private ViewModelCommand mPasteCommand;
        /// <summary>
        /// キャンバス 貼り付け コマンドを取得
        /// </summary>
        public ICommand PasteCommand
        {
            get {
                if (mPasteCommand == null) {
                    mPasteCommand = new ViewModelCommand(() => {
                        View.Paste();
                    });
                }
                return mPasteCommand;
            }
        }
        #endregion

        #region UndoCommand
        private ViewModelCommand mUndoCommand;
        /// <summary>
        /// キャンバス 最後の状態に戻す コマンドを取得
        /// </summary>
        public ICommand UndoCommand
        {
            get {
                if (mUndoCommand == null) {
                    mUndoCommand = new ViewModelCommand(() => {
                        View.Undo();
                    });
                }
                return mUndoCommand;
            }
        }
        #endregion

        #region RedoCommand
        private ViewModelCommand mRedoCommand;
        /// <summary>
        /// キャンバス 取り消した状態に戻す コマンドを取得
        /// </summary>
        public ICommand RedoCommand
        {
            get {
                if (mRedoCommand == null) {
                    mRedoCommand = new ViewModelCommand(() => {
                        View.Redo();
                    });
                }
                return mRedoCommand;
            }
        }
        #endregion

        #region RotateCommand
        private ViewModelCommand mRotateCommand;
        /// <summary>
        /// キャンバス 回転 コマンドを取得
        /// </summary>
        public ICommand RotateCommand
        {
            get {
                if (mRotateCommand == null) {
                    mRotateCommand = new ViewModelCommand(() => {
                        View.Rotate();
                    });
                }
                return mRotateCommand;
            }
        }
        #endregion

        #region SaveAsDocumentCommand
        private ViewModelCommand m_saveAsDocumentCommand;

        /// <summary>
        /// 名前を付けて保存 コマンドを取得
        /// </summary>
        public ICommand SaveAsDocumentCommand
        {
            get {
                // Always goes through the file dialog, even when Path is already set.
                return m_saveAsDocumentCommand ?? (m_saveAsDocumentCommand = new ViewModelCommand(() => {
                    Save(true);
                }));
            }
        }
        #endregion

        #region SaveDocumentCommand
        private ViewModelCommand m_saveCommand;

        /// <summary>
        /// 保存 コマンドを取得
        /// </summary>
        public ICommand SaveDocumentCommand
        {
            get {
                return m_saveCommand ?? (m_saveCommand = new ViewModelCommand(() => {
                    // Shows a dialog only when the document has no path yet.
                    Save(false);
                }));
            }
        }
        #endregion

        #region OpenCommand
        private ViewModelCommand m_openCommand;

        /// <summary>
        /// ファイルを開く コマンドを取得
        /// </summary>
        public ICommand OpenCommand
        {
            get {
                return m_openCommand ?? (m_openCommand = new ViewModelCommand(() => {
                    Open();
                }));
            }
        }

        /// <summary>
        /// ファイルを開く
        /// </summary>
        /// <returns>ファイルを開く成否</returns>
        public bool Open()
        {
            // The false argument asks for a single selection, and only the first entry is used.
            string[] path = this.OpenDialog(Properties.Resources.TxOpenTitle, Properties.Resources.TxFileFilter, false);
            // A null result means the dialog was cancelled; Path is left unchanged and nothing is
            // loaded.
            if (path == null)
                return false;
            this.Path = path[0];
            // True means a file was chosen, not that it loaded: Load returns nothing and reports
            // its own errors, so callers add the document either way.
            this.Load();

            return true;
        }
        #endregion

        #region AddDialogCommand
        private ViewModelCommand m_addDialogCommand;

        /// <summary>
        /// 追加読込み ファイル選択 コマンドを取得
        /// </summary>
        public ICommand AddDialogCommand
        {
            get {
                return m_addDialogCommand ?? (m_addDialogCommand = new ViewModelCommand(() => {
                    // Shows an info message only when the dialog returns null; a chosen path gets
                    // no further handling here.
                    if (OpenDialog("追加", true) == null)
                        InfoDialog("キャンセルされました");
                }));
            }
        }
        #endregion
        
        /// <summary>
        /// Forwards null, which keeps whatever Messenger the base class sets up.
        /// </summary>
        public WireViewModel()
            :this(null)
        {
        }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WireViewModel(InteractionMessenger messenger = null)
        {
            // A null messenger leaves the base class's own messenger in place.
            if (messenger != null)
                Messenger = messenger;

            //「コンポジット バッグ」フィールドに遅延処理の破棄命令を追加します。このクラスが破棄される時に、同時に破棄されるようになります。
            CompositeDisposable.Add(new Action(this.OnDispose));
        }
        
        private void OnDispose()
        {
            // Prompts only when there are unsaved changes. Save(false) may still open the save-as
            // dialog for a document that has no path.
            if (IsDirty) {
                if (ConfirmDialog("変更されています。保存しますか？", "確認"))
                    Save(false);
            }
        }
    }
}
