/*
 * Models a wire junction point, drawn as a 6 by 6 ellipse centered on its position, in a different
 * color for the body, bounds and focus shapes. The bound rectangle (-3,-3,6,6) matches the
 * ellipse, and the anchor is the origin, so the item's position is the ellipse's center.
 */
using System.IO;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Text;

namespace WireEditor {
    public class WirePointModel : BordItemModel {


        protected OffsetPosition mAnchor;
        protected PartsMetricRect mBoundRect;

        public WirePointModel() {
            mAnchor = new OffsetPosition();
            mBoundRect = new PartsMetricRect( -3, -3, 6, 6 );
        }

        public override ItemType Type {
            get {
                return ItemType.WirePoint;
            }
        }

        protected Canvas createShape( string color, bool anchor = false ) {
            StringBuilder content = new StringBuilder();
            content.Append( "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" );
            content.Append( "<Ellipse xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"  Width=\"6\" Height=\"6\" Fill=\"" );
            content.Append( color );
            content.Append( "\" Canvas.Left=\"-3\" Canvas.Top=\"-3\"/>" );
            content.Append( "</Canvas>" );
            // The XAML is parsed on every call, so each state gets a fresh Canvas; hit testing is
            // turned off so mouse hits pass through to elements beneath.
            Canvas c = (Canvas)XamlReader.Load( XmlReader.Create( new StringReader( content.ToString() ) ) );
            c.IsHitTestVisible = false;
            return c;
        }

        protected override PartsMetricRect getBounding() {
            return mBoundRect;
        }

        protected override OffsetPosition getAnchorOffset() {
            return mAnchor;
        }


        public override Canvas createBodyShape() {
            return createShape( BordConstants.WIRE_COLOR_FRONT );
        }

        public override Canvas createBoundsShape() {
            return createShape( BordConstants.WIRE_COLOR_BOUND );
        }

        public override Canvas createFocusShape() {
            return createShape( BordConstants.WIRE_COLOR_FOCUS );
        }
    }
}
