/*
 * Keeps a board document made of an optional edit area and an observable list of BordItems, and
 * saves it as a wireDocument XML tree. Two static overloads do the same for an ItemPad as a
 * wirePad tree. Both formats hand each item to BordItem.SerializeXml or DeSerializeXml and leave
 * out the nulls those return. Load appends to the current list, so Clear should come first when
 * replacing a document.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace WireEditor
{
    public class WireModel : INotifyPropertyChanged
    {
        public bool IsLoad = false;
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        //編集領域
        private PartsMetricRect mEditArea;
        /// <summary>
        /// The setter raises PropertyChanged for EditArea; Clear writes the field directly and
        /// raises nothing.
        /// </summary>
        public PartsMetricRect EditArea
        {
            get
            {
                return this.mEditArea;
            }
            set
            {
                this.mEditArea = value;
                RaisePropertyChanged("EditArea");
            }
        }
        private ObservableCollection<BordItem> mBordItemList;
        /// <summary>
        /// Created on first read and never replaced, so anything bound to the collection keeps
        /// seeing the same instance across Clear and Load.
        /// </summary>
        public ObservableCollection<BordItem> BordItemList
        {
            get
            {
                if (mBordItemList == null) mBordItemList = new ObservableCollection<BordItem>();
                return mBordItemList;
            }
        }

        public void Clear()
        {
            this.mEditArea = null;
            this.BordItemList.Clear();
        }

        //Xmlへ保存
        public void Save(StreamWriter stream)
        {
            //XML文書を作って、基本のNodeを作る
            XmlImplementation impl = new XmlImplementation();
            var doc = impl.CreateDocument();
            var documentElm = doc.CreateElement("wireDocument");
            doc.AppendChild(documentElm);

            //編集エリア
            if (this.EditArea != null)
            {
                // With no edit area the editArea element is left out altogether.
                var editAreaElm = doc.CreateElement("editArea");
                editAreaElm.SetAttribute("x", this.EditArea.x.ToString());
                editAreaElm.SetAttribute("y", this.EditArea.y.ToString());
                editAreaElm.SetAttribute("width", this.EditArea.width.ToString());
                editAreaElm.SetAttribute("height", this.EditArea.height.ToString());
                documentElm.AppendChild(editAreaElm);
            }

            //アイテム
            var itemsElm = doc.CreateElement("bordItem");
            documentElm.AppendChild(itemsElm);
            foreach (var item in this.BordItemList) {
                var itemElm = BordItem.SerializeXml(doc, item);
                if(itemElm != null) itemsElm.AppendChild(itemElm);
            }
            doc.Save(stream);
        }
        /// <summary>
        /// Reads only items and adds them to BordItemList without clearing it; EditArea is not
        /// changed.
        /// </summary>
        public void Load(StreamReader stream)
        {
            XmlDocument doc = new XmlDocument();      //XmlDocumentオブジェクトを作成
            // Clearing XmlResolver keeps the parser from fetching external DTDs or entities named
            // in the file.
            doc.XmlResolver = null;
            doc.Load(stream);
            // The //bordItem path takes the first bordItem element anywhere in the document, not
            // only a child of the root.
            var itemsElm = doc.DocumentElement.SelectSingleNode("//bordItem");
            for (var itemElm = itemsElm.FirstChild; itemElm != null; itemElm = itemElm.NextSibling)
            {
                // Text, whitespace and comment nodes between items are skipped.
                if (itemElm.NodeType == XmlNodeType.Element)
                {
                    var item = BordItem.DeSerializeXml(itemElm as XmlElement);
                    if(item != null) this.BordItemList.Add(item);
                }
            }
        }
        //パッドとして保存
        public static void Save(ItemPad pad, TextWriter stream)
        {
            //XML文書を作って、基本のNodeを作る
            XmlImplementation impl = new XmlImplementation();
            var doc = impl.CreateDocument();
            var documentElm = doc.CreateElement("wirePad");
            doc.AppendChild(documentElm);

            //オフセット
            var offsetElm = doc.CreateElement("offset");
            documentElm.AppendChild(offsetElm);
            // An offset is always written, a default one if none was set, because the Offset
            // getter creates it on read.
            offsetElm.SetAttribute("dx", pad.Offset.dx.ToString());
            offsetElm.SetAttribute("dy", pad.Offset.dy.ToString());

            //アイテム
            var itemsElm = doc.CreateElement("padItem");
            documentElm.AppendChild(itemsElm);
            foreach (var item in pad.Items)
            {
                var itemElm = BordItem.SerializeXml(doc, item);
                if(itemElm != null) itemsElm.AppendChild(itemElm);
            }
            doc.Save(stream);
        }
        public static ItemPad Load(TextReader stream)
        {
            var pad = new ItemPad();
            XmlDocument doc = new XmlDocument();      //XmlDocumentオブジェクトを作成
            doc.XmlResolver = null;
            doc.Load(stream);
            var documentElm = doc.DocumentElement;

            //オフセット
            var offsetElm = documentElm.SelectSingleNode("offset") as XmlElement;
            // Without an offset child the pad keeps the default offset its getter creates.
            if (offsetElm != null)
            {
                var dx = int.Parse(offsetElm.GetAttribute("dx"));
                var dy = int.Parse(offsetElm.GetAttribute("dy"));
                pad.Offset = new OffsetPosition(dx, dy);
            }

            //アイテム
            for (var itemElm = documentElm.SelectSingleNode("./padItem").FirstChild; 
                    itemElm != null; itemElm = itemElm.NextSibling)
            {
                // Element children of the root's padItem child are loaded in document order; other
                // node kinds are skipped.
                if (itemElm.NodeType == XmlNodeType.Element)
                {
                    var item = BordItem.DeSerializeXml(itemElm as XmlElement);
                    if (item != null) pad.Items.Add(item);
                }
            }
            return pad;
        }
    }
}
