using Xunit;

namespace WireEditor.Tests
{
	/// <summary>
	/// Hit tests, rotation and bend editing of board items, as the editors call them.
	/// </summary>
	public class WireGeometryTests
	{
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

			var hit = Assert.IsType<ItemModelHitInfo>(wire.Contains(new OffsetPosition(8, 12)));
			Assert.Equal(HitType.HIT_LINE, hit.hitType);
			Assert.Equal(0, hit.hitAnchor);
			Assert.Null(wire.Contains(new OffsetPosition(0, 24)));
		}
	}
}
