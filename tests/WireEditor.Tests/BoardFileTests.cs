using System.IO;
using System.Linq;
using Xunit;

namespace WireEditor.Tests
{
	/// <summary>
	/// Boards and clipboard pads written and read back as XML.
	/// </summary>
	public class BoardFileTests
	{
		private static WireModel SaveAndLoad(WireModel model)
		{
			var stream = new MemoryStream();
			var writer = new StreamWriter(stream);
			model.Save(writer);
			writer.Flush();
			stream.Position = 0;
			var loaded = new WireModel();
			loaded.Load(new StreamReader(stream));
			return loaded;
		}

		[Fact]
		public void BoardWithWireAndCrossPointComesBackWhole()
		{
			var line = new WireLineModel { Side = WireLineModel.BordSide.Back };
			line.AddAnchor(new OffsetPosition(0, 0));
			line.AddAnchor(new OffsetPosition(36, 0));
			var model = new WireModel();
			model.BordItemList.Add(new BordItem { Parts = line, Position = new OffsetPosition(12, 24), Rotation = 1 });
			model.BordItemList.Add(new BordItem { Parts = new WirePointModel(), Position = new OffsetPosition(48, 24) });

			var items = SaveAndLoad(model).BordItemList;

			Assert.Equal(2, items.Count);
			var wire = Assert.IsType<WireLineModel>(items[0].Parts);
			Assert.Equal(WireLineModel.BordSide.Back, wire.Side);
			Assert.Equal(new[] { 0, 0, 36, 0 }, wire.Positions.SelectMany(p => new[] { p.dx, p.dy }));
			Assert.Equal((12, 24, 1), (items[0].Position.dx, items[0].Position.dy, items[0].Rotation));
			Assert.IsType<WirePointModel>(items[1].Parts);
			Assert.Equal((48, 24), (items[1].Position.dx, items[1].Position.dy));
		}
	}
}
