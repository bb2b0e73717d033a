/*
 * Top-level view model for the main window. It holds the open documents, the tool windows, the
 * parts palette and the current edit mode, and exposes the most recently built instance through
 * This. Documents come from NewDocument and are added by the new and open commands, or by
 * MatchLayoutContent when a saved layout names a document. LoadLayout first captures the docking
 * manager's current arrangement as the default layout, then reads the saved layout file, and both
 * paths end in LoadLayoutFromBytes, which reloads the parts palette. SaveLayout serializes the
 * docking manager, passes the XML through ModifySerializedXml and writes it under the
 * application-data Wire folder.
 */
using System;
using System.Windows.Input;
using System.Xml;
using AvalonDockUtil;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using Xceed.Wpf.AvalonDock.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.IO;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WireEditor
{
    using StoreType = ObservableCollection<PartsCategory>;
    using StoreChildType = ObservableCollection<PartsModel>;

    /** 編集モード */
    public enum EditModeEnum
    {
        /// <summary>
        /// The numbers matter: EditMode stores them as ints and EditModeConverter compares against
        /// them. With ADD_PARTS = 1, the rest follow as BACK_LINE 2, FRONT_LINE 3, POINT 4 and
        /// LINE_EDIT 5.
        /// </summary>
        EDIT_MODE_SELECTOR = 0,
        EDIT_MODE_ADD_PARTS = 1,
        EDIT_MODE_BACK_LINE,
        EDIT_MODE_FRONT_LINE,
        EDIT_MODE_POINT,
        EDIT_MODE_LINE_EDIT
    }

    public class WireWorkspace : AvalonDockUtil.ViewModelBase
    {
        ///////////////////////////////////////////////////////////////////////
        ///
        /// シングルトン
        ///
        private static WireWorkspace _this;

        public WireWorkspace()
        {
            // Created here so loadParts can clear it without a null check.
            PartsStore = new ObservableCollection<PartsCategory>();
            // Each construction replaces the instance that This returns, so the last workspace
            // built wins.
            _this = this;
        }

        /// <summary>
        /// Null until the first workspace has been constructed.
        /// </summary>
        public static WireWorkspace This
        {
            get { return _this; }
        }
        /**
	     * 部品入れ物 カテゴリの入れ物
	     */
        public StoreType PartsStore { get; set; }

        /// <summary>
        /// ドキュメントのコレクションを取得
        /// </summary>
        private ObservableCollection<DocumentContent> m_documents = null;
        public ObservableCollection<DocumentContent> Documents
        {
            get {
                // Created on first access, so the collection is never null to callers.
                if (m_documents == null)
                    m_documents = new ObservableCollection<DocumentContent>();
                return m_documents;
            }
        }

        /// <summary>
        /// アクティブドキュメントを取得 設定
        /// </summary>
        private DocumentContent m_activeDocument = null;
        public DocumentContent ActiveDocument
        {
            get { return m_activeDocument; }
            set {
                // Raises ActiveDocument and the two properties derived from it, then fires the
                // event, all only on a real change.
                if (m_activeDocument != value) {
                    m_activeDocument = value;
                    RaisePropertyChanged("ActiveDocument");
                    RaisePropertyChanged("DocumentIsActive");
                    RaisePropertyChanged("IsDocumentEditable");
                    // The event may have no subscribers, in which case it is null.
                    if (ActiveDocumentChanged != null)
                        ActiveDocumentChanged(this, EventArgs.Empty);
                }
            }
        }
        public event EventHandler ActiveDocumentChanged;

        /// <summary>
        /// ツール ウィンドウのコレクションを取得
        /// </summary>
        // No initializer: building a workspace then loads no ToolContent, whose Visibility field
        // needs WPF, so the workspace can be tested where WPF does not run.
        private ObservableCollection<ToolContent> m_tools;
        public ObservableCollection<ToolContent> Tools
        {
            get {
                if (m_tools == null)
                    m_tools = new ObservableCollection<ToolContent>();
                return m_tools;
            }
        }

        /// <summary>
        /// Returns the first document with an equal ContentId, or null if none matches; with
        /// duplicate ids only the first is ever found.
        /// </summary>
        protected DocumentContent GetDocumentByContentId(string contentId)
            => Documents.FirstOrDefault(d => d.ContentId == contentId);

        #region 新規ドキュメント コマンド
        private RelayCommand m_newDocumentCommand = null;

        /// <summary>
        /// 新規ドキュメント コマンドを取得
        /// </summary>
        public ICommand NewDocumentCommand
        {
            get {
                return m_newDocumentCommand ?? (m_newDocumentCommand = new RelayCommand(() => {

                    // Adds the document to the collection only; it does not make the new document
                    // active.
                    var newItem = NewDocument();
                    Documents.Add(newItem);           // ドキュメント作成

                }));
            }
        }
        #endregion

        #region ドキュメント操作関連
        ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// ドキュメントが選択されているかどうかを取得
        /// </summary>
        public bool DocumentIsActive
        {
            // Computed the same way as IsDocumentEditable; both are re-raised from the
            // ActiveDocument setter.
            get { return ActiveDocument != null; }
        }
        #endregion

        #region レイアウト
#region レイアウト ファイル共通操作
        /// <summary>
        /// レイアウトファイルのパス
        /// </summary>
        private String LayoutFile
        {
            get {
                // Example: resolves to "<ApplicationData>\Wire\layout.config". The folder is not
                // created here, and SaveLayout needs it to exist.
                string folder = Path.Combine(
                  Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                  "Wire"
                );
                return Path.Combine(folder, "layout.config");
            }
        }
        #endregion

        #region レイアウト デフォルト コマンド
        /// <summary>
        /// Snapshot of the docking arrangement taken at the start of LoadLayout; null before
        /// LoadLayout runs.
        /// </summary>
        byte[] m_defaultLayout = null;

        /// <summary>
        /// デフォルト レイアウトを読み込みコマンドを取得（起動時）
        /// </summary>
        public void DefaultLayout(DockingManager dockManager)
        {
            // Hands over the bytes captured by LoadLayout, which are still null if LoadLayout has
            // not run.
            LoadLayoutFromBytes(dockManager, m_defaultLayout);
        }
        #endregion

        #region レイアウト 読込 コマンド
        /// <summary>
        /// レイアウト読み込みコマンドを実行
        /// </summary>
        /// <param name="dockManager">DocumentManager</param>
        public void LoadLayout(DockingManager dockManager)
        {
            // デフォルトレイアウトを作っておく
            {
                // Serializes the arrangement the manager has from XAML, before any saved layout,
                // so it can serve as the default.
                using (var mem = new MemoryStream()) {
                    var serializer = new XmlLayoutSerializer(dockManager);
                    serializer.Serialize(mem);
                    m_defaultLayout = mem.ToArray();
                }
            }

            byte[] bytes;
            try {
                // Only FileNotFoundException is handled; a missing Wire folder raises
                // DirectoryNotFoundException, which reaches the caller.
                bytes = File.ReadAllBytes(LayoutFile);
            }
            catch (FileNotFoundException) {
                // ファイル未作成のときはデフォルト レイアウトを適用する（ツールもここで初期化される）
                DefaultLayout(dockManager);
                return;
            }

            if (!LoadLayoutFromBytes(dockManager, bytes))
                return;
        }

        /// <summary>
        /// バイト配列からレイアウトを展開
        /// </summary>
        /// <param name="dockManager">DocumentManager</param>
        /// <param name="bytes">ドキュメント配列</param>
        /// <returns>展開成否</returns>
		private bool LoadLayoutFromBytes(DockingManager dockManager, byte[] bytes)
        {
            // ツール パネル部品を追加
            InitializeTools();

            // Reports success on every path; errors while reading a single part file are swallowed
            // inside loadParts.
            return true;
        }

        /// <summary>
        /// 配置されているドキュメントと保存されているレイアウトの整合性を調整
        /// </summary>
        private void MatchLayoutContent(object o, LayoutSerializationCallbackEventArgs e)
        {
            // ContentId links a serialized layout entry to live content; tools and documents are
            // looked up by it.
            var id = e.Model.ContentId;
            // Tool entries are matched against Tools, and the first tool with the same id is used.
            if (e.Model is LayoutAnchorable) {                          // レイアウトするのがToolの場合
                foreach (var tool in Tools) {
                    if(tool.ContentId == id) {
                        e.Content = tool;
                        return;
                    }
                }

                // An unknown tool id is reported and leaves e.Content unset.
                ErrorDialog(new Exception("unknown ContentID: " + id));
                return;
            }
            else if (e.Model is LayoutDocument) {                       // レイアウトするのがDocumentの場合
                // Document entries reuse an already open document with the same id.
                foreach (var doc in Documents) {
                    if (doc.ContentId == id) {
                        e.Content = doc;
                        return;
                    }
                }
                {
                    // When no document matches, a new empty document is created and added, then
                    // given the saved id so later lookups find it.
                    var doc = NewDocument();
                    Documents.Add(doc);
                    doc.ContentId = id;
                    e.Content = doc;
                    return;
                }
            }

            // Any layout element that is neither a tool nor a document is reported by its type
            // name.
            ErrorDialog(new Exception("Unknown Model: " + e.Model.GetType()));
            return;
        }
        #endregion

        #region レイアウト 保存 コマンド
        /// <summary>
        /// レイアウト保存コマンドを取得
        /// </summary>
        /// <param name="dockManager">DocumentManager</param>
        public void SaveLayout(DockingManager dockManager)
        {
            // Serializes to memory and then parses into an XmlDocument, so ModifySerializedXml can
            // change the XML before it is written.
            var xmlSerializer = new XmlLayoutSerializer(dockManager);

            var xDoc = new XmlDocument();
            using (var memStream = new MemoryStream()) {
                xmlSerializer.Serialize(memStream);
                // Serialize leaves the stream at its end, so without this rewind xDoc.Load would
                // start at the end of the stream.
                memStream.Position = 0;
                xDoc.Load(memStream);
            }

            ModifySerializedXml(xDoc);

            // FileMode.Create overwrites an existing layout file; the Wire folder must already
            // exist.
            using (var fileStream = new FileStream(LayoutFile, FileMode.Create)) {
                xDoc.Save(fileStream);
            }
        }
        #endregion
        #endregion

        #region 編集関係
        /// <summary>
        /// ドキュメントが選択されているかどうかを取得
        /// </summary>
        public bool IsDocumentEditable
        {
            // Same test as DocumentIsActive; both are re-raised when ActiveDocument changes.
            get { return ActiveDocument != null; }
        }
#region プロパティ
        /// <summary>
        /// Starts at 0, which is EDIT_MODE_SELECTOR.
        /// </summary>
        int editMode = 0;
        /// <summary>
        /// 編集モードを取得 設定
        /// （通知プロパティ、WireCanvasのdependencyProperty(EditMode)と1Way双方向している）
        /// </summary>
        public int EditMode
        {
            get { return editMode; }
            set {
                // Notifies only on a real change, so re-selecting the current mode raises nothing.
                if (editMode != value) {
                    editMode = value;
                    RaisePropertyChanged("EditMode");
                }
            }
        }
        #endregion

        #region プロパティ コマンド
        #region EditModeSelectCommand
        /// <summary>
        /// 編集モード 選択/移動 の図形選択モードに切り替えるコマンドを取得
        /// </summary>
        public ICommand EditSelectCommand
        {
            get {
                if (mEditSelectCommand == null) {
                    // Each mode command below sets one EditModeEnum value, and can run only while
                    // at least one document is open.
                    mEditSelectCommand = new DelegateCommand(()=> {
                        EditMode = (int)EditModeEnum.EDIT_MODE_SELECTOR;
                        },
                        ()=> {
                            // With no documents open there is nothing to edit, so the command is
                            // disabled.
                            if (Documents.Count == 0)
                                return false;
                            return true;
                        }
                    );
                }
                return mEditSelectCommand;
            }
        }

        private DelegateCommand mEditSelectCommand;
        #endregion

        #region EditModeBackLineCommand
        /// <summary>
        /// 編集モード バックビュー線 の図形選択モードに切り替えるコマンドを取得
        /// </summary>
        public ICommand EditBackLineCommand
        {
            get {
                if (mEditBackLineCommand == null) {
                    mEditBackLineCommand = new DelegateCommand(()=> {
                        // Sets EditMode to 2, the back-line mode.
                        EditMode = (int)EditModeEnum.EDIT_MODE_BACK_LINE;
                        },
                        ()=> {
                            if (Documents.Count == 0)
                                return false;
                            return true;
                        }
                    );
                }
                return mEditBackLineCommand;
            }
        }

        private DelegateCommand mEditBackLineCommand;
        #endregion

        #region EditModeFrontLineCommand
        /// <summary>
        /// 編集モード フロントビュー線 の図形選択モードに切り替えるコマンドを取得
        /// </summary>
        public ICommand EditFrontLineCommand
        {
            get {
                if (mEditFrontLineCommand == null) {
                    mEditFrontLineCommand = new DelegateCommand(()=> {
                        // Sets EditMode to 3, the front-line mode.
                        EditMode = (int)EditModeEnum.EDIT_MODE_FRONT_LINE;
                        },
                        ()=> {
                            if (Documents.Count == 0)
                                return false;
                            return true;
                        }
                    );
                }
                return mEditFrontLineCommand;
            }
        }

        private DelegateCommand mEditFrontLineCommand;
        #endregion

        #region EditModeLineEditCommand
        /// <summary>
        /// 編集モード 線編集 の図形選択モードに切り替えるコマンドを取得
        /// </summary>
        public ICommand EditLineEditCommand
        {
            get {
                if (mEditLineEditCommand == null) {
                    mEditLineEditCommand = new DelegateCommand(()=> {
                        // Sets EditMode to 5; the command name and its converter parameter ("3")
                        // differ from the enum number.
                        EditMode = (int)EditModeEnum.EDIT_MODE_LINE_EDIT;
                        },
                        ()=> {
                            if (Documents.Count == 0)
                                return false;
                            return true;
                        }
                    );
                }
                return mEditLineEditCommand;
            }
        }

        private DelegateCommand mEditLineEditCommand;
        #endregion

        #region EditModePointCommand
        /// <summary>
        /// 編集モード キュー移動 の図形選択モードに切り替えるコマンドを取得
        /// </summary>
        public ICommand EditPointCommand
        {
            get {
                if (mEditPointCommand == null) {
                    mEditPointCommand = new DelegateCommand(()=> {
                        // Sets EditMode to 4; the converter parameter for this mode is also "4".
                        EditMode = (int)EditModeEnum.EDIT_MODE_POINT;
                        },
                        ()=> {
                            if (Documents.Count == 0)
                                return false;
                            return true;
                        }
                    );
                }
                return mEditPointCommand;
            }
        }
        private DelegateCommand mEditPointCommand;
        #endregion
        #endregion
        #endregion

        #region ドキュメントのファクトリ
        public DocumentContent NewDocument()
        {
            // Each document shares the workspace's Messenger, so its view model's dialogs go
            // through the same messenger.
            return new WireDocument(this.Messenger);
        }
        #endregion

        #region MRU
        #region コマンド
        #region OpenDocumentCommand
        private RelayCommand m_openDocumentCommand;

        /// <summary>
        /// 既存のドキュメント コマンドを取得
        /// </summary>
        public ICommand OpenDocumentCommand
        {
            get {
                return this.m_openDocumentCommand ?? (this.m_openDocumentCommand = new RelayCommand(() => {
                    // NewDocument always builds a WireDocument, so the cast gives a usable
                    // document here.
                    var doc = NewDocument() as WireDocument;
                    // The document is added only when a file was chosen; after a cancelled dialog
                    // it is dropped.
                    if (doc.ViewModel.Open()) {
                        Documents.Add(doc);
                        // Raised so bindings reread the mode and editability once a document
                        // exists; ActiveDocument itself is not changed here.
                        RaisePropertyChanged("EditMode");
                        RaisePropertyChanged("IsDocumentEditable");
                    }
                }));
            }
        }
        #endregion
        #endregion
        #endregion

        #region 部品/選択
        #region プロパティ
        /// <summary>
        /// 選択している部品
        /// </summary>
        protected PartsModel mSelectParts;

        /// <summary>
        /// 部品入れ物
        /// </summary>
        public PartsModel SelectParts
        {
            get { return mSelectParts; }
            set {
                // Setting the same part again does nothing, so EditMode is not touched.
                if (mSelectParts != value) {
                    mSelectParts = value;
                    RaisePropertyChanged("SelectParts");
                    // Any change, including to null, switches to the add-parts mode.
                    EditMode = (int)EditModeEnum.EDIT_MODE_ADD_PARTS;
                }
            }
        }
        #endregion

        #region プロパティ コマンド
        #region SetSelectedItemCommand
        private RelayParamCommand<object> mSetSelectedItemCommand;

        /// <summary>
        /// Listboxの選択変更のTriggerを受け部品を本体に設定するコマンドを取得
        /// （MVVMの観点からすると、ビヘイビアを使うのが恐らく正しい。）
        /// </summary>
        public ICommand SetSelectedItemCommand
        {
            get {
                return mSetSelectedItemCommand ?? (mSetSelectedItemCommand = new RelayParamCommand<object>((p) => {
                    // Anything that is not a PartsModel, null included, clears the selection,
                    // which goes through the setter and its mode switch.
                    if (!(p is PartsModel)) {
                        SelectParts = null;
                        return;
                    }
                    SelectParts = (PartsModel)p;
                }));
            }
        }
        #endregion

        #region GotPartsListFocusCommand
        private RelayParamCommand<object> mGotPartsListFocusCommand;

        /// <summary>
        /// 部品リストにフォーカスが来たときに呼び出されるコマンドを取得
        /// </summary>
        public ICommand GotPartsListFocusCommand
        {
            get {
                return mGotPartsListFocusCommand ?? (mGotPartsListFocusCommand = new RelayParamCommand<object>((p) => {
                                                    // When the parts list gains focus, the mode returns
                                                    // to adding parts if a part is selected, and
                                                    // otherwise to the selector.
                                                    if (SelectParts != null) {
                                                        EditMode = (int)EditModeEnum.EDIT_MODE_ADD_PARTS;
                                                        return;
                                                    }
                                                    EditMode = (int)EditModeEnum.EDIT_MODE_SELECTOR;
                                                }));
            }
        }
        #endregion
        #endregion
        #endregion

        #region 静的関数
        /// <summary>
        /// 終了時に確認して保存
        /// </summary>
        public void SaveAllDocuments()
        {
            // The foreach casts every entry to WireDocument. Untitled dirty documents open a
            // save-as dialog, and cancelling it leaves them unsaved.
            foreach (WireDocument doc in this.Documents) {
                if (doc.ViewModel.IsDirty)
                    doc.ViewModel.Save(false);
            }
        }
        #endregion

        #region AvalonDock
        string PartsFolder
        {
            get {
                // Example: resolves to "<ApplicationData>\Wire\parts".
                string folder = Path.Combine(
                  Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                  "Wire"
                );
                return Path.Combine(folder, "parts");
            }
        }

        /// <summary>
        /// 初回ロード
        /// </summary>
        protected void loadParts()
        {
            // 読み直すときは前の部品を消しておく
            PartsStore.Clear();
            // The store has already been cleared, so if this throws (for example because the
            // folder is missing) the palette stays empty. Only *.xaml files directly in the folder
            // are read, not subfolders.
            String[] files = Directory.GetFiles(PartsFolder,
                "*.xaml", SearchOption.TopDirectoryOnly);
            foreach (String file in files) {
                FileStream stream = null;
                try {
                    stream = File.OpenRead(file);
                    // The category is named after the file: "Basic.xaml" gives "Basic".
                    var category =
                        PartsCategory.load(
                            Path.GetFileNameWithoutExtension(file),
                            stream);
                    // A file that yields no category is skipped without an error.
                    if (category == null)
                        continue;

                    PartsStore.Add(category);
                }catch(Exception) {
                }
                finally {
                    // Closed whether or not the category loaded; stream is null if opening the
                    // file threw.
                    stream?.Close();
                }
            }
        }

        #region ツールの初期化
        /// <summary>
        /// すべてのツールウィンドウを初期化して登録
        /// </summary>
        protected void InitializeTools()
        {
            // ツールパネル 部品初期化
            loadParts();
        }
        #endregion

        #region ファイル保存/読み出し
        /// <summary>
        /// レイアウトファイルの保存前にXMLを更新する
        /// </summary>
        protected void ModifySerializedXml(XmlDocument doc)
        {
        }

        /// <summary>
        /// 保存している最終状態を復元する
        /// </summary>
        /// <param name="bytes">ドキュメントレイアウトファイル</param>
        protected void RestoreDocumentsFromBytes(byte[] bytes)
        {
        }
        #endregion
        #endregion
    }
}
