/*
 * Integer geometry for parts: a size, an offset point, and a rectangle with edge properties,
 * containment tests and union. A pin record holds a name, a number and a centre.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;


namespace WireEditor {
	/// <summary>
	/// 部品のサイズ
	/// </summary>
	public class PartsMetricSize {
		public int cx = 0;
		public int cy = 0;

		public PartsMetricSize() {}
		public PartsMetricSize(int cx, int cy) {
			this.cx = cx;
			this.cy = cy;
		}
	}

	/// <summary>
	/// 位置のオフセット
	/// </summary>
	public class OffsetPosition {

		/// <summary>
		/// 初期化する。
		/// </summary>
		public OffsetPosition() {
			this.dx = this.dy = 0;
		}

		/// <summary>
		/// 初期化する。
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		public OffsetPosition(int dx, int dy) {
			this.dx = dx;
			this.dy = dy;
		}

		/// <summary>
		/// いこーるかどうかを判定する。
		/// </summary>
		/// <param name="pos">判定する位置</param>
		/// <returns>＝の時true、そうでない時false</returns>
		public bool Equals(OffsetPosition pos) {
			// This is an overload, not an override of object.Equals, so == and List.Contains still
			// compare references.
			return (this.dx == pos.dx && this.dy == pos.dy);
		}

		public OffsetPosition(OffsetPosition src) {
			this.dx = src.dx;
			this.dy = src.dy;
		}

		public int dx;
		public int dy;
	}

	/// <summary>
	/// 四角形
	/// </summary>
	public class PartsMetricRect {
		public PartsMetricRect() {}

		public PartsMetricRect(PartsMetricRect area) {
			this.x = area.x;
			this.y = area.y;
			this.width = area.width;
			this.height = area.height;
		}

		/// <summary>
		/// Each value is truncated toward zero: Left 2.7 becomes 2, and -2.7 becomes -2.
		/// </summary>
		public PartsMetricRect(Rect r) {
			this.x = (int)r.Left;
			this.y = (int)r.Top;
			this.width = (int)r.Width;
			this.height = (int)r.Height;
		}

		public PartsMetricRect(OffsetPosition pos, PartsMetricSize size) {
			this.x = pos.dx;
			this.y = pos.dy;
			this.width = size.cx;
			this.height = size.cy;
		}

		public PartsMetricRect(int x, int y, int width, int height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public void offset(int dx, int dy) {
			this.x += dx;
			this.y += dy;
		}

		/// <summary>
		/// The test is half-open. A rectangle at x 0 with width 10 holds px 0 to 9, so a zero-width
		/// rectangle contains no point.
		/// </summary>
		public bool Contains(int px, int py) {
			return (this.Left <= px && px < this.Right && this.Top <= py && py < this.Bottom);
		}

		public bool Contains(PartsMetricRect r) {
			// Left and top may touch, but right and bottom must be strictly inside, so a rectangle
			// does not contain an equal copy of itself.
			return (this.Left <= r.Left && r.Right < this.Right && this.Top <= r.Top && r.Bottom < this.Bottom);
		}

		public int Left {
			get { return this.x; }
		}

		public int Top {
			get { return this.y; }
		}

		public int Right {
			get { return this.x + this.width; }
		}

		public int Bottom {
			get { return this.y + this.height; }
		}

		public OffsetPosition Position {
			get { return new OffsetPosition(this.Left, this.Top); }
		}

		/// <summary>
		/// Returns the smallest rectangle covering both. (0,0,10,10) with (5,5,10,10) gives
		/// (0,0,15,15). A null argument returns a copy of this rectangle.
		/// </summary>
		public PartsMetricRect boundTo(PartsMetricRect r) {
			if (r == null)
				return new PartsMetricRect(this);

			int left = this.Left;
			int right = this.Right;
			int top = this.Top;
			int bottom = this.Bottom;

			if (r.Left < left)
				left = r.Left;
			if (right < r.Right)
				right = r.Right;
			if (r.Top < top)
				top = r.Top;
			if (bottom < r.Bottom)
				bottom = r.Bottom;

			return new PartsMetricRect(left, top, right - left, bottom - top);
		}
		/// <summary>
		/// X座標
		/// </summary>
		public int x;
		/// <summary>
		/// Y座標
		/// </summary>
		public int y;
		/// <summary>
		/// 幅
		/// </summary>
		public int width;
		/// <summary>
		/// 高さ
		/// </summary>
		public int height;
	}

	/// <summary>
	/// The PartsModel constructor sets num to the trailing digit run of the name and position to
	/// the ellipse centre.
	/// </summary>
	public class Pin {
		public OffsetPosition position;
		public string name;
		public int num;
	}
}
