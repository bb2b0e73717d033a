/*
 * Builds a named parts category from a XAML document read from a stream. load looks for a Canvas
 * whose Name contains CATEGOLY and renders it as the category icon. It then pairs each Canvas
 * whose Name contains PARTS_ with the Canvas named PIN_ plus the same suffix, and wraps each pair
 * in a PartsModel. PartsList is an ObservableCollection, so anything bound to it sees parts as
 * they are added.
 */
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;

namespace WireEditor {
    public class PartsCategory {
        public string Name { get; set; }
        public ImageSource Icon { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<PartsModel> PartsList { get; set; }

        public PartsCategory() {
            PartsList = new System.Collections.ObjectModel.ObservableCollection<PartsModel>();
        }
        public PartsCategory( string name ) {
            Name = name;
            PartsList = new System.Collections.ObjectModel.ObservableCollection<PartsModel>();
        }

        public void addParts( PartsModel parts ) {
            PartsList.Add( parts );
        }

        /// <summary>
        /// If the shape has no measurable bounding box, Icon is left unset; otherwise the shape is
        /// drawn into a 32 by 20 bitmap.
        /// </summary>
        private void setIconFromShape( XmlElement body ) {
            PartsMetricRect boundingBox = PartsModel.mesureBoundingBox( body );
            if ( boundingBox != null ) {
                Canvas content = PartsModel.createShape( body.OuterXml );
                Icon = BordItemRender.createBitmap( content, boundingBox, 32, 20 );
            }
        }

        public static PartsCategory load( string name, Stream src ) {
            PartsCategory category = new PartsCategory( name );

            XmlDocument contents = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            contents.XmlResolver = null;
            contents.Load( src );

            XmlNamespaceManager ns = new XmlNamespaceManager( contents.NameTable );
            // XPath needs a prefix to match elements in the default WPF XAML namespace, so pm
            // stands for that namespace.
            ns.AddNamespace( "pm", "http://schemas.microsoft.com/winfx/2006/xaml/presentation" );

            XmlNode iconNode = contents.SelectSingleNode( "//pm:Canvas[contains(@Name,'CATEGOLY')]", ns );
            if ( iconNode != null ) {
                XmlElement icon = (XmlElement)iconNode;
                category.setIconFromShape( icon );
            }

            XmlNodeList body = contents.DocumentElement.SelectNodes( "//pm:Canvas[contains(@Name,'PARTS_')]", ns );
            if ( body != null ) {
                for ( int i = 0; i < body.Count; i++ ) {
                    XmlElement shapeNode = body.Item( i ) as XmlElement;
                    // Drops the first six characters, so PARTS_R1 gives R1, which is then looked
                    // up as PIN_R1; a part with no matching pin canvas is skipped.
                    string nameVal = shapeNode.GetAttribute( "Name" ).Substring( "PARTS_".Length );
                    string query = "//pm:Canvas[@Name='PIN_" + nameVal + "']";
                    XmlElement pinsNode = contents.DocumentElement.SelectSingleNode( query, ns ) as XmlElement;
                    if ( shapeNode != null && pinsNode != null ) {
                        PartsModel parts = new PartsModel( name, nameVal, shapeNode, pinsNode );
                        category.addParts( parts );
                    }
                }
            }
            return category;
        }
    }
}
