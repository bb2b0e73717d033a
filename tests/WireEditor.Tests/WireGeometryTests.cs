/*
 * Checks how board items hit-test points, turn with their rotation and take anchor edits, on wires
 * built from anchor offsets relative to the item position. Expected board numbers follow from
 * turning those offsets about the position a quarter at a time.
 */
using System.Linq;
using Xunit;

namespace WireEditor.Tests
{
	/// <summary>
	/// Hit tests, rotation and bend editing of board items, as the editors call them.
	/// </summary>
	public class WireGeometryTests
	{
		/// <summary>
		/// Anchors come as flat x,y offset pairs, so an odd count reads past the array end and
		/// throws.
		/// </summary>
		private static BordItem Wire(OffsetPosition position, params int[] anchors)
		{
			var line = new WireLineModel();
			for (int i = 0; i < anchors.Length; i += 2)
				line.AddAnchor(new OffsetPosition(anchors[i], anchors[i + 1]));
			return new BordItem { Parts = line, Position = position };
		}

		[Fact]
		public void SegmentAfterRightToLeftDiagonalIsHitWithItsIndex()
		{
			// Segment 0 runs right to left from (124,100) to (100,112), and segment 1 runs down to
			// (100,148). The point (100,136) lies on segment 1, so hitAnchor is that segment's
			// index, and (112,136) is 12 beside it.
			var wire = Wire(new OffsetPosition(100, 100), 24, 0, 0, 12, 0, 48);

			var hit = Assert.IsType<ItemModelHitInfo>(wire.Contains(new OffsetPosition(100, 136)));
			Assert.Equal(HitType.HIT_LINE, hit.hitType);
			Assert.Equal(1, hit.hitAnchor);
			Assert.Null(wire.Contains(new OffsetPosition(112, 136)));
		}

		[Fact]
		public void SteepDiagonalIsHitCloseSideways()
		{
			var wire = Wire(new OffsetPosition(0, 0), 0, 0, 12, 36);

			// (8,12) is about 3.8 from the line, and (0,24) is about 7.6 from it.
			var hit = Assert.IsType<ItemModelHitInfo>(wire.Contains(new OffsetPosition(8, 12)));
			Assert.Equal(HitType.HIT_LINE, hit.hitType);
			Assert.Equal(0, hit.hitAnchor);
			Assert.Null(wire.Contains(new OffsetPosition(0, 24)));
		}

		[Fact]
		public void RotatedWireIsHitOnSegmentAndAnchorButNotBesideIt()
		{
			// Turned a quarter, the wire runs down from (100,100) to (100,136).
			var wire = Wire(new OffsetPosition(100, 100), 0, 0, 36, 0);
			wire.Rotation = 1;

			var onSegment = Assert.IsType<ItemModelHitInfo>(wire.Contains(new OffsetPosition(101, 118)));
			Assert.Equal((HitType.HIT_LINE, 0), (onSegment.hitType, onSegment.hitAnchor));
			var onAnchor = Assert.IsType<ItemModelHitInfo>(wire.Contains(new OffsetPosition(99, 137)));
			Assert.Equal((HitType.HIT_ANCHOR, 1), (onAnchor.hitType, onAnchor.hitAnchor));
			// (118,100) is the unturned wire's midpoint, so this miss shows the hit test follows
			// the rotation.
			Assert.Null(wire.Contains(new OffsetPosition(118, 100)));
		}

		[Fact]
		public void RotatedCrossPointIsHitOnlyOnItsDot()
		{
			var point = new BordItem { Parts = new WirePointModel(), Position = new OffsetPosition(60, 60), Rotation = 2 };

			Assert.True(point.Contains(new OffsetPosition(62, 58)).Hit);
			Assert.Null(point.Contains(new OffsetPosition(64, 60)));
		}

		[Theory]
		[InlineData(0, 100, 50, 36, 12)]
		[InlineData(1, 88, 50, 12, 36)]
		[InlineData(2, 64, 38, 36, 12)]
		[InlineData(3, 100, 14, 12, 36)]
		public void WireBoundsTurnWithItsRotation(int rotation, int x, int y, int width, int height)
		{
			// A quarter turn maps (dx,dy) to (-dy,dx). The 36 by 12 box becomes 12 by 36 with its
			// left edge at 100-12=88, and a half turn puts its corner at (100-36, 50-12) =
			// (64,38).
			var wire = Wire(new OffsetPosition(100, 50), 0, 0, 36, 0, 36, 12);
			wire.Rotation = rotation;

			var bounds = wire.Bounds;

			Assert.Equal((x, y, width, height), (bounds.x, bounds.y, bounds.width, bounds.height));
		}

		[Fact]
		public void UnRotatePositionUndoesRotatePosition()
		{
			var center = new OffsetPosition(24, 12);
			for (int r = 0; r < 4; r++)
			{
				var turned = BordItem.RotatePosition(r, center, 60, 36);
				var back = BordItem.UnRotatePosition(r, center, turned.dx, turned.dy);
				Assert.Equal((60, 36), (back.dx, back.dy));
			}
			var quarter = BordItem.RotatePosition(1, center, 60, 36);
			// Relative to the centre, (60,36) is (36,24). A quarter turn makes it (-24,36), and
			// adding the centre back gives (0,48).
			Assert.Equal((0, 48), (quarter.dx, quarter.dy));
		}

		[Fact]
		public void DraggedAnchorOfRotatedWireLandsUnderThePressedPoint()
		{
			var wire = Wire(new OffsetPosition(100, 100), 0, 0, 36, 0, 36, 36);
			wire.Rotation = 1;
			// Anchor 2, (36,36), stands at (64,136) on the board.
			var hit = wire.Contains(new OffsetPosition(64, 136));

			// The target is offset (-48,48) from the position, so undoing the turn stores anchor 2
			// at local (48,48).
			wire.EditMove(hit, new OffsetPosition(52, 148));
			Assert.True(wire.Parts.EditShapeIsDirty());

			var moved = Assert.IsType<ItemModelHitInfo>(wire.Contains(new OffsetPosition(52, 148)));
			Assert.Equal((HitType.HIT_ANCHOR, 2), (moved.hitType, moved.hitAnchor));
		}

		[Fact]
		public void RemovingBendsLeavesAtLeastTwoAnchors()
		{
			var wire = Wire(new OffsetPosition(0, 0), 0, 0, 36, 0, 36, 36);
			var line = (WireLineModel)wire.Parts;

			wire.EditRemove(wire.Contains(new OffsetPosition(36, 0)));
			Assert.Equal(new[] { 0, 0, 36, 36 }, line.Positions.SelectMany(p => new[] { p.dx, p.dy }));
			// With only two anchors left, removing an end leaves both.
			wire.EditRemove(wire.Contains(new OffsetPosition(0, 0)));
			Assert.Equal(2, line.AnchorCount);
		}
	}
}
