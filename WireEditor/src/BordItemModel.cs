/*
 * Models a placeable part. The constructor reads body and pin descriptions from XML and keeps both
 * as XAML strings. It pulls numbered pins out of the pin XML and derives an anchor (PinOffset) and
 * a bounding box (BoundRect) from them. The abstract base gives every item a per-instance sequence
 * number for equality, hands out copies of its bounds and anchor, and does a rectangle hit test.
 * Body and pin canvases are rebuilt by parsing the stored XAML on each call. The icon is rendered
 * once from the bounds and anchor, so both must be set before it is drawn.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System;

namespace WireEditor {
	/// <summary>
	/// 部品編集で利用するヒット情報
	/// </summary>
	public class ItemModelHitInfo : BordItemHitInfo {
		public ItemModelHitInfo(bool hit) : base(hit) {
			hitAnchor = 0;
		}

		/// <summary>ヒットの種類</summary>
		public HitType hitType;
		/// <summary>クリックした箇所のアンカー</summary>
		public int hitAnchor;
	}

	/// <summary>
	/// 部品のモデル
	/// </summary>
	public abstract class BordItemModel : IEquatable<BordItemModel> {
		/// <summary>
		/// 部品の種類
		/// </summary>
		public enum ItemType {
			/// <summary>部品</summary>
			Parts,
			/// <summary>配線</summary>
			WireLine,
			/// <summary>配線ポイント</summary>
			WirePoint
		}

		/// <summary>
		/// このアイテムの種類を取得する。
		/// </summary>
		public abstract ItemType Type { get; }

		public BordItemModel() {
			// Each new model takes the next value of a static counter shared by every subclass. A
			// copy made by createInstance therefore gets a new number and is not equal to its
			// source.
			this.ObjectSeq = BordItemModel.Seq++;
		}

		/// <summary>
		/// 同一性判定
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(BordItemModel other) {
			// Only the identity numbers are compared; name, bounds and other contents play no
			// part.
			return this.ObjectSeq == other.ObjectSeq;
		}

		/// <summary>
		/// 部品の描画アイテムの境界領域を返却する。
		/// </summary>
		public PartsMetricRect Bounding {
			// Returns a new rectangle copied from getBounding, so a caller can change it without
			// touching the model's own rectangle.
			get { return new PartsMetricRect(this.getBounding()); }
		}

		/// <summary>
		/// 部品の描画開始位置のオフセットを返却する。
		/// </summary>
		public OffsetPosition AnchorOffset {
			// Also a fresh copy, so changing the returned position leaves the model's anchor
			// unchanged.
			get { return new OffsetPosition(this.getAnchorOffset()); }
		}

		/// <summary>
		/// 編集可能かどうか
		/// </summary>
		/// <returns></returns>
		public virtual bool IsEditable() {
			return false;
		}

		/// <summary>
		/// By default an item has no edit canvas, which matches IsEditable returning false.
		/// </summary>
		public virtual Canvas createEditShape() {
			return null;
		}

		/// <summary>
		/// アイテムの境界領域
		/// </summary>
		/// <returns></returns>
		protected abstract PartsMetricRect getBounding();

		/// <summary>
		/// アイテムの描画オフセット
		/// </summary>
		/// <returns></returns>
		protected abstract OffsetPosition getAnchorOffset();

		/// <summary>
		/// アイテムの描画用Canvasを作成し、返却する。
		/// </summary>
		/// <returns></returns>
		public abstract Canvas createBodyShape();

		/// <summary>
		/// アイテムの描画用Canvasが違っていたら、true。
		/// </summary>
		/// <returns></returns>
		public virtual bool BodyShapeIsDirty() {
			return false;
		}

		/// <summary>
		/// アイテムの内容が更新されているかどうか。
		/// </summary>
		/// <returns>更新されていたらture,ださければfalse</returns>
		public virtual bool BoundsShapeIsDirty() {
			return false;
		}

		/// <summary>
		/// 枠描画用のCanvasを作成し、返却する。
		/// </summary>
		/// <returns>Canvasオブジェクト</returns>
		public abstract Canvas createBoundsShape();

		public virtual bool FocusShapeIsDirty() {
			return false;
		}

		public abstract Canvas createFocusShape();

		public virtual bool EditShapeIsDirty() {
			return false;
		}

		/// <summary>
		/// 当たり判定
		/// </summary>
		/// <param name="pos">判定点</param>
		/// <returns>nullは、「判定なし」を表す。</returns>
		public virtual BordItemHitInfo HitTest(OffsetPosition pos) {
			if (this.Bounding == null)
				return null;
			PartsMetricRect r = new PartsMetricRect(this.Bounding);
			// The test is half-open: for x 10 and width 20, a dx of 10 hits and a dx of 30 misses.
			// A miss returns null rather than a hit info whose Hit is false.
			if (r.Contains(pos.dx, pos.dy))
				return new BordItemHitInfo(true);
			return null;
		}

		/// <summary>
		/// 位置の移動
		/// </summary>
		/// <param name="info"></param>
		/// <param name="pos"></param>
		public virtual void EditMove(BordItemHitInfo info, OffsetPosition pos) { }

		/// <summary>
		/// Like EditMove, this does nothing unless a subclass overrides it.
		/// </summary>
		public virtual void EditRemove(BordItemHitInfo info) { }

		/// <summary>
		/// オブジェクト固有ID
		/// </summary>
		private int ObjectSeq;
		/// <summary>
		/// Shared by all BordItemModel subclasses; it starts at 0 and grows by one with each
		/// construction.
		/// </summary>
		private static int Seq;
	}

	/// <summary>
	/// 部品のモデル
	/// </summary>
	public class PartsModel : BordItemModel {
		/// <summary>
		/// Type プロパティ
		/// </summary>
		public override ItemType Type { get { return ItemType.Parts; } }

		/// <summary>
		/// In the code shown, only createInstance uses this, and it fills the fields itself.
		/// </summary>
		private PartsModel() {}

		/// <summary>
		/// id, category は既に呼出し元で採番しているものとする。
		/// </summary>
		/// <param name="name">部品の名称</param>
		/// <param name="body">部品のボデー部記述</param>
		/// <param name="pins">部品のピン部記述</param>
		public PartsModel(string category, string name, XmlElement body, XmlElement pins) {
			this.Category = category;
			this.Name = name;

			// Only the markup text is kept, so each shape request parses a new, independent
			// Canvas.
			this.body = body.OuterXml;
			this.pins = pins.OuterXml;

			// ピンの抽出
			this.pinList = new List<Pin>();
			Pin editPin = null;
			int editPinNum = int.MaxValue;
			// Selects direct children whose Name attribute contains PIN_. Of these, only Ellipse
			// elements become pins; the rest are skipped.
			var pinNodes = pins.SelectNodes("./*[contains(@Name,'PIN_')]");
			for (int nodeIndex = 0; nodeIndex < pinNodes.Count; nodeIndex++) {
				var pinNode = pinNodes.Item(nodeIndex) as XmlElement;

				if (pinNode.Name.Equals("Ellipse")) {
					string pinName = pinNode.GetAttribute("Name");
					int pinNum = 0;
					// The number is the last run of digits in the name, because any non-digit
					// resets it. So PIN_12 gives 12, PIN_1A gives 0, and a name ending in no digit
					// gives 0.
					foreach (char ch in pinName.ToCharArray()) {
						if ('0' <= ch && ch <= '9')
							pinNum = pinNum * 10 + (ch - '0');
						else
							pinNum = 0;
					}

					var attr_x = pinNode.GetAttribute("Canvas.Left");
					var attr_y = pinNode.GetAttribute("Canvas.Top");
					var attr_width = pinNode.GetAttribute("Width");
					var attr_height = pinNode.GetAttribute("Height");

					// A missing attribute reads as an empty string and Parse throws.
					double left = double.Parse(attr_x);
					double top = double.Parse(attr_y);
					double width = double.Parse(attr_width);
					double height = double.Parse(attr_height);

					Pin pin = new Pin();
					pin.name = pinName;
					pin.num = pinNum;
					// The centre is truncated to int: Left 10 and Width 5 give 12.5, stored as 12.
					pin.position = new OffsetPosition((int)(left + width / 2), (int)(top + height / 2));

					this.pinList.Add(pin);

					// The lowest-numbered pin becomes the anchor, and ties keep the first.
					// With no Ellipse pins the part's origin is the anchor.
					if (editPinNum > pin.num) {
						editPinNum = pin.num;
						editPin = pin;
					}
				}
			}
			// A copy is made so that later changes to PinOffset do not move the pin's stored
			// position.
			if(editPin != null)
				PinOffset = new OffsetPosition(editPin.position.dx, editPin.position.dy);
			else
				PinOffset = new OffsetPosition();

			// A body with no sized element gets an empty box at the anchor.
			this.BoundRect = PartsModel.mesureBoundingBox(body) ?? new PartsMetricRect(PinOffset, new PartsMetricSize());
			// This must run last, because the icon is drawn from PinOffset and BoundRect.
			this.Icon = createBodyBitmap(32, 20);
		}

		/// <summary>
		/// アイテムの境界領域
		/// </summary>
		/// <returns></returns>
		protected override PartsMetricRect getBounding() {
			return this.BoundRect;
		}

		/// <summary>
		/// アイテムの描画オフセット
		/// </summary>
		/// <returns></returns>
		protected override OffsetPosition getAnchorOffset() {
			return this.PinOffset;
		}

		/// <summary>
		/// Measures an element recursively. A Canvas is the union of its element children's boxes,
		/// and its own position attributes are not read. Any other element needs non-empty
		/// Canvas.Left, Canvas.Top, Width and Height. Null means nothing could be measured. Values
		/// are truncated, so Left 2.7 becomes 2.
		/// </summary>
		public static PartsMetricRect mesureBoundingBox(XmlElement node) {
			if (node.Name.Equals("Canvas")) {
				PartsMetricRect mixRect = null;
				for (XmlNode cNode = node.FirstChild; cNode != null; cNode = cNode.NextSibling) {
					if (cNode.NodeType == XmlNodeType.Element) {
						var pRect = PartsModel.mesureBoundingBox(cNode as XmlElement);
						if (pRect != null) {
							if (mixRect == null)
								mixRect = pRect;
							else
								mixRect = mixRect.boundTo(pRect);
						}
					}
				}
				// This is null when no child gave a box; the constructor then substitutes an empty
				// box at the anchor.
				return mixRect;
			}

			var attrLeft = node.GetAttribute("Canvas.Left");
			var attrTop = node.GetAttribute("Canvas.Top");
			var attrWidth = node.GetAttribute("Width");
			var attrHeight = node.GetAttribute("Height");

			if ((attrLeft != null && !attrLeft.Equals("")
			  && attrTop != null && !attrTop.Equals("")
			  && attrWidth != null && !attrWidth.Equals("")
			  && attrHeight != null && !attrHeight.Equals(""))) {
				int left = (int)double.Parse(node.GetAttribute("Canvas.Left"));
				int top = (int)double.Parse(node.GetAttribute("Canvas.Top"));
				int width = (int)double.Parse(node.GetAttribute("Width"));
				int height = (int)double.Parse(node.GetAttribute("Height"));
				return new PartsMetricRect(left, top, width, height);
			}

			return null;
		}

		/// <summary>
		/// Draws the part into a bitmap of width by height, scaled to fit and centred vertically.
		/// PartsRender paints it on a temporary Canvas, which is then rendered.
		/// </summary>
		public ImageSource createBodyBitmap(int width, int height) {
			BordItem item = new BordItem();
			item.Parts = this;
			PartsRender render = new PartsRender(item);

			Size size = new Size(width, height);

			var icon = new Canvas();
			// The anchor's position relative to the bounding box's top-left, scaled below by the
			// same factor as the drawing.
			double drawPosX = this.PinOffset.dx - this.BoundRect.Left;
			double drawPosY = this.PinOffset.dy - this.BoundRect.Top;

			//カンバスサイズにアイコンサイズを合わせるための倍化係数
			double k = 1;
			// An empty box is drawn unscaled.
			if (this.BoundRect.width > 0 || this.BoundRect.height > 0) {
				// A 64 by 20 box in a 32 by 20 icon gives kx 0.5 and ky 1, so k is 0.5. If one
				// side is 0, its factor is infinity and the other side decides.
				double kx = width / (double)this.BoundRect.width;
				double ky = height / (double)this.BoundRect.height;
				// The smaller factor is taken, so small parts are enlarged as well as large ones
				// shrunk.
				k = Math.Min(kx, ky);

				if (k != 1) {
					drawPosX *= k;
					drawPosY *= k;
				}
			}

			//小さい図形の中央寄せオフセットを求める
			double iconHeight = this.BoundRect.height * k;

			// Only vertical centring is done. The 64 by 20 box scaled to 32 by 10 gets 5 added to
			// its Y offset; the X offset is left as it is.
			if (iconHeight < height) {
				drawPosY += (height - iconHeight) / 2; //Yオフセットを足す.
			}
			render.DrawIcon(icon, k, new OffsetPosition((int)drawPosX, (int)drawPosY));

			// The canvas is not in a visual tree, so layout is run by hand to give its children an
			// arranged size before rendering.
			icon.Measure(size);
			icon.Arrange(new Rect(size));

            // At 96 DPI one device-independent unit is one pixel, so the bitmap is exactly width
            // by height pixels.
            var bitmap = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96,PixelFormats.Pbgra32);
			bitmap.Render(icon);

			return bitmap;
		}

		/// <summary>
		/// Parses the XAML string on each call and returns a new Canvas. The root must be a Canvas
		/// or the cast throws. Hit testing is switched off so the shape takes no part in mouse hit
		/// tests.
		/// </summary>
		public static Canvas createShape(string node) {
			var reader = new StringReader(node);
			var canvas = (Canvas)XamlReader.Load(XmlReader.Create(reader));
			canvas.IsHitTestVisible = false;
			return canvas;
		}

		/// <summary>
		/// アイテムの描画用Canvasを作成し、返却する。
		/// </summary>
		/// <returns></returns>
		public override Canvas createBodyShape() {
			return PartsModel.createShape(this.body);
		}

		public Canvas createPinsShape() {
			return PartsModel.createShape(this.pins);
		}

		/// <summary>
		/// Draws the BoundRect outline plus a cross 6 units wide at each pin centre. All of it is
		/// one Path stroked with the given brush.
		/// </summary>
		private Canvas createBoundsShape(System.Windows.Media.Brush color) {
			var frame = new System.Windows.Shapes.Path();
			frame.Stroke = color;
			frame.StrokeThickness = 1;

			var geometry = new PathGeometry();
			var bounds = new RectangleGeometry(new Rect(this.BoundRect.x, this.BoundRect.y, this.BoundRect.width, this.BoundRect.height));
			geometry.AddGeometry(bounds);

			foreach (var pin in this.pinList) {
				var line1 = new LineGeometry(new Point(pin.position.dx - 3, pin.position.dy), new Point(pin.position.dx + 3, pin.position.dy));
				var line2 = new LineGeometry(new Point(pin.position.dx, pin.position.dy - 3), new Point(pin.position.dx, pin.position.dy + 3));
				geometry.AddGeometry(line1);
				geometry.AddGeometry(line2);
			}

			frame.Data = geometry;
			return new Canvas { Children = { frame }, IsHitTestVisible = false };
		}
		/// <summary>
		/// 枠描画用のCanvasを作成し、返却する。
		/// </summary>
		/// <returns></returns>
		public override Canvas createBoundsShape() {
			return this.createBoundsShape(System.Windows.Media.Brushes.OrangeRed);
		}

		/// <summary>
		/// A fresh body canvas with the aqua frame added after it, so the frame draws on top.
		/// </summary>
		public override System.Windows.Controls.Canvas createFocusShape() {
			var body = PartsModel.createShape(this.body);
			var frame = this.createBoundsShape(System.Windows.Media.Brushes.Aqua);
			return new Canvas { Children = { body, frame } };
		}

		/// <summary>
		/// 部品のカテゴリ
		/// </summary>
		public string Category { get; set; }
		/// <summary>
		/// 部品の名称
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// 部品のアイコン
		/// </summary>
		public ImageSource Icon { get; set; }

		/// <summary>
		/// A shallow copy for placing the part. PinOffset, BoundRect and pinList are the same
		/// objects as in the source, so changing them in place affects both. Category and Icon are
		/// not copied and stay null.
		/// </summary>
		public PartsModel createInstance() {
			var newObj = new PartsModel();
			newObj.id = this.id;
			newObj.Name = this.Name;
			newObj.PinOffset = this.PinOffset;
			newObj.BoundRect = this.BoundRect;
			newObj.body = this.body;
			newObj.pins = this.pins;
			newObj.pinList = this.pinList;
			return newObj;
		}



		/// <summary>
		/// IDコード
		/// </summary>
		public string id;

		/// <summary>
		/// ピンの位置
		/// </summary>
		public OffsetPosition PinOffset;

		/// <summary>
		/// The bounding box in the part's own coordinates, as measured from the body XML.
		/// </summary>
		public PartsMetricRect BoundRect;

		/// <summary>
		/// Pins in the order their Ellipse elements appear in the pin XML.
		/// </summary>
		public List<Pin> pinList;

		/// <summary>
		/// 本体記述(XML)
		/// </summary>
		public string body;

		/// <summary>
		/// ピン記述(XML)
		/// </summary>
		public string pins;
	}
}
