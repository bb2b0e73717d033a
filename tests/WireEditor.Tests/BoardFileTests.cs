/*
 * Round-trips boards and clipboard pads through their XML form and checks which parts, positions,
 * rotations, sides and anchors survive. A whole WireModel goes through the instance Save and Load
 * over one rewound memory stream, and an ItemPad goes through the static WireModel.Save and Load
 * over a string. The last test feeds hand-written pad XML whose part lookup depends on a workspace
 * created first.
 */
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
		/// <summary>
		/// The writer buffers its output, so Flush must come before the rewind, or the reader would
		/// see a partial or empty stream. Position 0 makes the load start at the first byte.
		/// </summary>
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
			// Each anchor is flattened to its dx, dy pair, so anchors (0,0) and (36,0) must come
			// back as 0, 0, 36, 0, which also checks that their order is kept.
			Assert.Equal(new[] { 0, 0, 36, 0 }, wire.Positions.SelectMany(p => new[] { p.dx, p.dy }));
			Assert.Equal((12, 24, 1), (items[0].Position.dx, items[0].Position.dy, items[0].Rotation));
			Assert.IsType<WirePointModel>(items[1].Parts);
			Assert.Equal((48, 24), (items[1].Position.dx, items[1].Position.dy));
		}

		[Fact]
		public void CopiedWiresComeBackFromTheClipboardFormat()
		{
			var line = new WireLineModel { Side = WireLineModel.BordSide.Front };
			line.AddAnchor(new OffsetPosition(0, 0));
			line.AddAnchor(new OffsetPosition(24, 12));
			var pad = new ItemPad { Offset = new OffsetPosition(5, 7) };
			pad.Items.Add(new BordItem { Parts = line, Position = new OffsetPosition(60, 36), Rotation = 3 });
			var writer = new StringWriter();
			WireModel.Save(pad, writer);

			var pasted = WireModel.Load(new StringReader(writer.ToString()));

			Assert.Equal((5, 7), (pasted.Offset.dx, pasted.Offset.dy));
			var item = Assert.Single(pasted.Items);
			Assert.Equal((60, 36, 3), (item.Position.dx, item.Position.dy, item.Rotation));
			var wire = Assert.IsType<WireLineModel>(item.Parts);
			Assert.Equal(WireLineModel.BordSide.Front, wire.Side);
			Assert.Equal(new[] { 0, 0, 24, 12 }, wire.Positions.SelectMany(p => new[] { p.dx, p.dy }));
		}

		[Fact]
		public void PastedPartThatTheStoreDoesNotHoldIsDropped()
		{
			// The parts store that a paste looks in is the last workspace's, here an empty one.
			new WireWorkspace();
			var text = "<wirePad><padItem><parts category=\"Basic\" name=\"R\" x=\"0\" y=\"0\" r=\"0\"/>"
				+ "<point x=\"12\" y=\"12\" r=\"0\"/></padItem></wirePad>";

			var pasted = WireModel.Load(new StringReader(text));

			// Of the two entries only the point survives. The parts entry finds nothing in the
			// empty store and yields no item, and the load does not fail.
			Assert.IsType<WirePointModel>(Assert.Single(pasted.Items).Parts);
		}
	}
}
