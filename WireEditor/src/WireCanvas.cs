/*
 * Draws a dot grid, applies zoom and a horizontal mirror through a render transform, and turns its
 * own mouse input into the four events that Wire listens to. Ctrl+wheel steps the zoom by 0.2
 * between 1 and BordConstants.BORD_SCALE_MAX, and Shift+wheel scrolls the parent ScrollViewer
 * sideways. SnapPosition rounds a point to the nearest grid crossing; Wire uses it for every
 * position it passes to an editor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WireEditor
{
	public class WireCanvas : Canvas
	{
		public Color FrontColor { get; set; }
		public Color BackColor { get; set; }
		/// <summary>
		/// A value of 1 means no zoom; the setter rebuilds the transform only when the value
		/// actually changes.
		/// </summary>
		private double mScale = 1;
		public double Scale
		{
			get { return mScale; }
			set
			{
				if (mScale != value)
				{
					mScale = value;
					updateTransform();
				}
			}
		}

		private bool mFlipSide = false;
		public bool FlipSide
		{
			get { return mFlipSide; }
			set
			{
				if (mFlipSide != value)
				{
					mFlipSide = value;
					// The background switches between BackColor and FrontColor, so both colors
					// need to be set before FlipSide changes.
					if (mFlipSide) this.Background = new SolidColorBrush(BackColor);
					else this.Background = new SolidColorBrush(FrontColor);
					updateTransform();
				}
			}
		}

		protected void updateTransform()
		{
			// A fixed size and a transform are set only when the canvas is zoomed or mirrored; the
			// plain case clears both.
			if (mScale != 1.0 || mFlipSide != false)
			{
				this.Width = BordConstants.BORD_WIDTH * mScale;
				this.Height = BordConstants.BORD_HEIGHT * mScale;
				MatrixTransform trans = new MatrixTransform();
				Matrix mat = new Matrix();

				// Mirroring negates only x: at scale 2 with the side flipped, the matrix scales by
				// (-2, 2).
				double matx = mScale;
				double maty = mScale;
				if (mFlipSide) matx *= -1;

				if (matx != 1 || maty != 1)
				{
					mat.Scale(matx, maty);
				}
				if (mFlipSide)
				{
					// The translation is applied after the mirror and the scale, so x = 0 maps to
					// the scaled BORD_WIDTH and x = BORD_WIDTH maps to 0.
					mat.Translate(BordConstants.BORD_WIDTH * mScale, 0);
				}

				trans.Matrix = mat;
				this.RenderTransform = trans;
			}
			else
			{
				// Back to the size the canvas had before any zoom or flip.
				this.ClearValue(WidthProperty);
				this.ClearValue(HeightProperty);
				this.RenderTransform = null;
			}
		}

		protected override void OnRender(DrawingContext dc)
		{
			base.OnRender(dc);

			// The actual size is rounded to whole pixels before the grid is drawn; for example,
			// 800.6 becomes 801.
			int cx = (int)(this.ActualWidth + 0.5);
			int cy = (int)(this.ActualHeight + 0.5);
			PartsMetricSize size = new PartsMetricSize(cx, cy);

			this.drawGrid(dc, size);
		}


		//-------------------
		public event EventHandler CanvasMouseMoveEvent;
		public event EventHandler CanvasLeftButtonDownEvent;
		public event EventHandler CanvasLeftButtonUpEvent;
		public event EventHandler CanvasDoubleClickEvent;

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// These events are raised without a null check, so each one needs a subscriber before
			// input arrives.
			CanvasMouseMoveEvent(this, e);
		}
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			// The second click of a double click raises only the double-click event and no
			// left-button-down.
			if (e.ClickCount == 2)
			{
				CanvasDoubleClickEvent(this, e);
			}
			else
			{
				CanvasLeftButtonDownEvent(this, e);
			}
		}
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			CanvasLeftButtonUpEvent(this, e);
		}

		protected override void OnMouseWheel(MouseWheelEventArgs e)
		{
			if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
			{
				double newScale = mScale;
				// At scale 1.0, a downward wheel step would give 0.8, which is clamped back to
				// 1.0, so zoom never goes below the unscaled size.
				if (e.Delta < 0) newScale -= 0.2; else newScale += 0.2;
				if (newScale < 1.0) newScale = 1.0;
				else if (newScale > BordConstants.BORD_SCALE_MAX) newScale = BordConstants.BORD_SCALE_MAX;
				this.Scale = newScale;

				e.Handled = true;
			}
			else if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
			{
				ScrollViewer view = this.Parent as ScrollViewer;
				// Each wheel step moves 48 units sideways, to the right for a positive Delta.
				view.ScrollToHorizontalOffset(view.HorizontalOffset + (e.Delta < 0 ? -48 : 48));

				e.Handled = true;
			}
			else base.OnMouseWheel(e);
		}

		//-------------------
		public static OffsetPosition SnapPosition(Point pos)
		{
			// Rounds to the nearest multiple of GRID_PITCH: with a pitch of 10, x = 14 gives
			// (int)1.9 = 1, so 10, and x = 15 gives 2, so 20.
			return new OffsetPosition(
				(int)(pos.X / BordConstants.GRID_PITCH + 0.5) * BordConstants.GRID_PITCH,
				(int)(pos.Y / BordConstants.GRID_PITCH + 0.5) * BordConstants.GRID_PITCH);
		}
		//-------------------
		private void drawGrid(System.Windows.Media.DrawingContext dc, PartsMetricSize size)
		{
			// Each grid dot is a 2×2 square centred on a multiple of the pitch, so hbw shifts it
			// back by one unit.
			int bw = 2;
			int hbw = bw / 2;
			int pitch = BordConstants.GRID_PITCH;
			Brush brush = System.Windows.Media.Brushes.DarkKhaki;
			int x, y;
			Rect rect = new Rect(0,0,bw,bw);

			for ( x = 0; x < size.cx; x += pitch)
			{
				rect.X = x - hbw;
				for ( y = 0; y < size.cy; y += pitch)
				{
					rect.Y = y - hbw;
					dc.DrawRectangle(brush, null, rect);
				}
			}
		}

	}
}
