/*
 * Draws a board item on a WPF Canvas: it asks the item's model for a shape that matches the
 * selection status, then places that shape with a matrix transform. Create picks the subclass from
 * the model's item type. The Status, Position, Rotation and Scale setters rebuild the current
 * shape or re-apply its transform straight away. The renderer keeps one shape in mShape, and
 * Update and every Draw method except DrawIcon erase it before adding a newly built one.
 * createBitmap uses the same transform path to draw a shape into a small bitmap icon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WireEditor {
    public abstract class BordItemRender {
        /// <summary>
        /// Update and Draw map each status to one model shape: NoSelect and ReleasePending to the
        /// body, SelectPending and Selected to the focus shape, PastePending to the bounds shape,
        /// and EditShape to the edit shape.
        /// </summary>
        public enum SelectStatus {
            NoSelect,
            SelectPending,
            ReleasePending,
            PastePending,
            Selected,
            EditShape
        }

        private BordItem item;
        protected BordItemModel mItemModel;
        /// <summary>
        /// The canvas that currently stands for the item, or null after Erase; Update redraws into
        /// this canvas's parent panel.
        /// </summary>
        protected Canvas mShape;

        private SelectStatus mStatus;
        protected double mScale = 1;

        /// <summary>
        /// Point in shape coordinates that is moved onto Position; it is zero unless a subclass
        /// sets it.
        /// </summary>
        protected OffsetPosition mAnchor = new OffsetPosition();

        protected BordItemRender( BordItem item ) {
            this.item = item;
        }

        /// <summary>
        /// Any item type other than Parts or WireLine gets a PointRender.
        /// </summary>
        public static BordItemRender Create( BordItem item ) {
            BordItemRender render;
            if ( item.Parts.Type == BordItemModel.ItemType.Parts ) {
                render = new PartsRender( item );
            } else if ( item.Parts.Type == BordItemModel.ItemType.WireLine ) {
                render = new WireRender( item );
            } else {
                render = new PointRender( item );
            }
            return render;
        }

        public BordItem Item {
            get {
                return item;
            }
        }

        public SelectStatus Status {
            get {
                return mStatus;
            }
            set {
                // Only a real change rebuilds the shape, so setting the same status again does
                // nothing.
                if ( mStatus != value ) {
                    mStatus = value;
                    Update();
                }
            }
        }

        public BordItemModel ItemModel {
            get {
                return mItemModel;
            }
        }

        public OffsetPosition Position {
            get {
                return item.Position;
            }
            set {
                // Copies the coordinates into the item's existing position object instead of
                // replacing it, so the object passed in is not stored.
                item.Position.dx = value.dx;
                item.Position.dy = value.dy;
                applyTransform();
            }
        }

        public int Rotation {
            get {
                return item.Rotation;
            }
            set {
                if ( item.Rotation != value ) {
                    item.Rotation = value;
                    applyTransform();
                }
            }
        }

        public double Scale {
            get {
                return mScale;
            }
            set {
                // Unlike Rotation, this re-applies the transform even when the value is unchanged.
                mScale = value;
                applyTransform();
            }
        }

        public void RotateAt( int angle, OffsetPosition center ) {
            // Moves the position through BordItem.RotatePosition about center, then sets the
            // rotation; each of these setters re-applies the transform.
            OffsetPosition p = BordItem.RotatePosition( 1, center, Position.dx, Position.dy );
            Position = p;
            Rotation = angle;
        }

        public void Update() {
            if ( mItemModel != null && mShape != null ) {
                // The pane is read before Erase, because Erase clears mShape; if the shape is not
                // yet in a panel, there is nowhere to redraw and nothing happens.
                Canvas pane = (Canvas)mShape.Parent;
                if ( pane != null ) {
                    Erase();
                    switch ( Status ) {
                        case SelectStatus.NoSelect:
                        case SelectStatus.ReleasePending:
                            mShape = mItemModel.createBodyShape();
                            break;
                        case SelectStatus.SelectPending:
                        case SelectStatus.Selected:
                            mShape = mItemModel.createFocusShape();
                            break;
                        case SelectStatus.PastePending:
                            mShape = mItemModel.createBoundsShape();
                            break;
                        case SelectStatus.EditShape:
                            mShape = mItemModel.createEditShape();
                            break;
                    }
                    applyTransform();
                    pane.Children.Add( mShape );
                }
            }
        }

        /// <summary>
        /// Uses the given scale and position with no rotation, and does not erase first, so mShape
        /// must not already sit in another panel.
        /// </summary>
        public void DrawIcon( Canvas pane, double scale, OffsetPosition pos ) {
            applyTransform( mShape, scale, pos, 0 );
            pane.Children.Add( mShape );
        }
        public void DrawBody( Canvas pane ) {
            if ( mShape != null ) {
                Erase();
            }
            // A new shape is built on each call, so nothing set on the previous shape carries
            // over.
            mShape = mItemModel.createBodyShape();
            applyTransform();
            pane.Children.Add( mShape );
        }
        public void DrawBound( Canvas pane ) {
            if ( mShape != null ) {
                Erase();
            }
            mShape = mItemModel.createBoundsShape();
            applyTransform();
            pane.Children.Add( mShape );
        }
        public void DrawFocus( Canvas pane ) {
            if ( mShape != null ) {
                Erase();
            }
            mShape = mItemModel.createFocusShape();
            applyTransform();
            pane.Children.Add( mShape );
        }
        public void DrawEdit( Canvas pane ) {
            if ( mShape != null ) {
                Erase();
            }
            mShape = mItemModel.createEditShape();
            applyTransform();
            pane.Children.Add( mShape );
        }
        /// <summary>
        /// Unlike Update, this takes the target pane, so it can place a shape that has no parent
        /// yet, where Update would do nothing.
        /// </summary>
        public void Draw( Canvas pane ) {
            switch ( Status ) {
                case SelectStatus.NoSelect:
                case SelectStatus.ReleasePending:
                    DrawBody( pane );
                    break;
                case SelectStatus.SelectPending:
                case SelectStatus.Selected:
                    DrawFocus( pane );
                    break;
                case SelectStatus.PastePending:
                    DrawBound( pane );
                    break;
                case SelectStatus.EditShape:
                    DrawEdit( pane );
                    break;
            }
        }

        /// <summary>
        /// 本体要素を消去するが描画状態は維持する
        /// </summary>
        public void EraseBodyShape() {
            if ( mShape != null ) {
                object parent = mShape.Parent;
                if ( parent != null ) {
                    ( (Canvas)parent ).Children.Remove( mShape );
                }
                mShape = null;
            }
        }
        /// <summary>
        /// Removes the shape from its parent panel, if it has one, and forgets it; calling this
        /// again does nothing.
        /// </summary>
        public void Erase() {
            if ( mShape != null ) {
                object parent = mShape.Parent;
                if ( parent != null ) {
                    ( (Canvas)parent ).Children.Remove( mShape );
                }
                mShape = null;
            }
        }

        /// <summary>
        /// Uses the renderer's own scale together with the item's position and rotation.
        /// </summary>
        protected void applyTransform() {
            applyTransform( mShape, mScale, Position, Rotation );
        }

        protected void applyTransform( Canvas shape, double scale, OffsetPosition pos, int rotation ) {
            if ( shape != null && pos != null ) {
                // With no offset from the anchor, no rotation and a scale of 1, the transform is
                // cleared rather than set to identity.
                if ( pos.dx - mAnchor.dx == 0 && pos.dy - mAnchor.dy == 0 && rotation == 0 && scale == 1 ) {
                    shape.RenderTransform = null;
                } else {
                    MatrixTransform mt = new MatrixTransform();
                    Matrix m = new Matrix();
                    // Matrix calls append, so the shape is first shifted, then turned and scaled
                    // about pos. For example, anchor (10,5), pos (30,20) and rotation 1 shift the
                    // shape by (20,15) so the anchor lands on (30,20), then turn it 90 degrees
                    // about that point, which stays fixed.
                    if ( pos.dx - mAnchor.dx != 0 || pos.dy - mAnchor.dy != 0 ) {
                        m.Translate( pos.dx - mAnchor.dx, pos.dy - mAnchor.dy );
                    }
                    if ( rotation != 0 ) {
                        // Rotation counts quarter turns: 2 gives 180 degrees and 3 gives 270.
                        m.RotateAt( 90 * rotation, pos.dx, pos.dy );
                    }
                    if ( scale != 1 ) {
                        m.ScaleAt( scale, scale, pos.dx, pos.dy );
                    }
                    mt.Matrix = m;
                    shape.RenderTransform = mt;
                }
            }
        }

        /// <summary>
        /// Fits the shape into width by height while keeping its aspect ratio, and centers it
        /// vertically only. For example, a 32 by 20 icon with a 64 by 20 bound gives ratios 0.5 and
        /// 1, so the scale is 0.5, the scaled height is 10, and y becomes 5.
        /// </summary>
        public static ImageSource createBitmap( Canvas shape, PartsMetricRect bound, int width, int height ) {
            Size size = new Size( width, height );
            Canvas c = new Canvas();
            // The bound's top-left corner is the anchor, so DrawIcon moves that corner to (x, y)
            // and scales about it.
            PartsRender r = new PartsRender( shape, bound.Position );
            double x = 0;
            double y = 0;
            double ratioX = (double)width / bound.width;
            double ratioY = (double)height / bound.height;
            double scale = System.Math.Min( ratioX, ratioY );
            if ( scale != 1.0 ) {
                x *= scale;
                y *= scale;
            }
            double tmpHeight = bound.height * scale;
            if ( tmpHeight < height ) {
                y += ( height - tmpHeight ) / 2;
            }
            r.DrawIcon( c, scale, new OffsetPosition( (int)x, (int)y ) );
            // Measure and Arrange lay out the off-screen canvas so it has a size before
            // RenderTargetBitmap draws it at 96 DPI.
            c.Measure( size );
            c.Arrange( new Rect( size ) );
            RenderTargetBitmap bmp = new RenderTargetBitmap( (int)size.Width, (int)size.Height, 96, 96, PixelFormats.Pbgra32 );
            bmp.Render( c );
            return bmp;
        }
    }

    public class PartsRender : BordItemRender {
        /// <summary>
        /// Wraps a ready-made shape with no item and no model for createBitmap. Update does nothing
        /// without a model, and Position and Rotation read the item, so DrawIcon is the call that
        /// fits this renderer.
        /// </summary>
        public PartsRender( Canvas shape, OffsetPosition pos )
            : base( null ) {
            mAnchor = pos;
            mShape = shape;
        }
        public PartsRender( BordItem item )
            : base( item ) {
            mItemModel = item.Parts;
            // The model's pin offset becomes the anchor, so the item's Position places that pin
            // point. The body shape is built here, while WireRender and PointRender start with no
            // shape.
            mAnchor = ( (PartsModel)item.Parts ).PinOffset;
            mShape = item.Parts.createBodyShape();
        }

        public PartsModel PartsModel {
            get {
                return (PartsModel)mItemModel;
            }
        }

    }
    public class WireRender : BordItemRender {
        public WireRender( BordItem item )
            : base( item ) {
            mItemModel = item.Parts;
        }

        public WireLineModel PartsModel {
            get {
                return (WireLineModel)mItemModel;
            }
        }
    }
    public class PointRender : BordItemRender {
        public PointRender( BordItem item )
            : base( item ) {
            mItemModel = item.Parts;
        }

        public WirePointModel PartsModel {
            get {
                return (WirePointModel)mItemModel;
            }
        }
    }
}
