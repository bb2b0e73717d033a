namespace WireEditor.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder というクラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WireEditor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このリソース クラスを使用して、すべてのリソース検索に対し現在のスレッドの
        ///   CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   「コピー」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxCopy {
            get {
                return ResourceManager.GetString("TxCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「切り取り」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxCut {
            get {
                return ResourceManager.GetString("TxCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「すべてのファイル(*.*)|*.*」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxFileFilter {
            get {
                return ResourceManager.GetString("TxFileFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「グリッド」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxGrid {
            get {
                return ResourceManager.GetString("TxGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「レイヤビュー」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxLayerView {
            get {
                return ResourceManager.GetString("TxLayerView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「編集：バックビュー」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxModeBackLine {
            get {
                return ResourceManager.GetString("TxModeBackLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「編集：折れ線」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxModeEditLine {
            get {
                return ResourceManager.GetString("TxModeEditLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「編集：フロントビュー」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxModeFrontLine {
            get {
                return ResourceManager.GetString("TxModeFrontLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「編集：キュー移動」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxModePoint {
            get {
                return ResourceManager.GetString("TxModePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「編集：選択」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxModeSelector {
            get {
                return ResourceManager.GetString("TxModeSelector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「新規ドキュメント」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxNewDocument {
            get {
                return ResourceManager.GetString("TxNewDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「NewDocument{0}」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxNewDocumentName {
            get {
                return ResourceManager.GetString("TxNewDocumentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「既存のドキュメント」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxOpenDocument {
            get {
                return ResourceManager.GetString("TxOpenDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「開く」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxOpenTitle {
            get {
                return ResourceManager.GetString("TxOpenTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「貼り付け」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxPaste {
            get {
                return ResourceManager.GetString("TxPaste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「やり直し」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxRedo {
            get {
                return ResourceManager.GetString("TxRedo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「名前を付けて保存」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxSaveAsDocument {
            get {
                return ResourceManager.GetString("TxSaveAsDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「保存」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxSaveAsTitle {
            get {
                return ResourceManager.GetString("TxSaveAsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ドキュメント保存」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxSaveDocument {
            get {
                return ResourceManager.GetString("TxSaveDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「保存」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxSaveTitle {
            get {
                return ResourceManager.GetString("TxSaveTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「バックビュー」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxToBackView {
            get {
                return ResourceManager.GetString("TxToBackView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「フロントビュー」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxToFrontView {
            get {
                return ResourceManager.GetString("TxToFrontView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「戻す」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxUndo {
            get {
                return ResourceManager.GetString("TxUndo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「拡大」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxZoomIn {
            get {
                return ResourceManager.GetString("TxZoomIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「縮小」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string TxZoomOut {
            get {
                return ResourceManager.GetString("TxZoomOut", resourceCulture);
            }
        }
    }
}
