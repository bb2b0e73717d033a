/*
 * Tests saving a WireViewModel to disk and loading it back, and Save As answered by a fake dialog.
 * Each test gets its own temporary folder, which Dispose deletes with its contents because xUnit
 * disposes the test class after each test. The second test stands in for the view: it subscribes
 * to the messenger handed to WireDocument and sets the Response of the file message it receives.
 */
using System;
using System.IO;
using Livet.Messaging;
using Livet.Messaging.IO;
using Xunit;

namespace WireEditor.Tests
{
	/// <summary>
	/// Save and Save As of a document, the dialog answered through the shared messenger.
	/// </summary>
	public class ViewModelTests : IDisposable
	{
		private readonly string m_folder = Directory.CreateTempSubdirectory("wire").FullName;

		public void Dispose()
		{
			Directory.Delete(m_folder, true);
		}

		private static BordItem Wire()
		{
			var line = new WireLineModel();
			line.AddAnchor(new OffsetPosition(0, 0));
			line.AddAnchor(new OffsetPosition(0, 36));
			return new BordItem { Parts = line, Position = new OffsetPosition(48, 12) };
		}

		[Fact]
		public void SavedBoardIsLoadedBackByAFreshViewModel()
		{
			var path = Path.Combine(m_folder, "board.xml");
			var viewModel = new WireViewModel { Path = path };
			viewModel.Model.BordItemList.Add(Wire());
			viewModel.Save(false);

			var reopened = new WireViewModel { Path = path };
			reopened.Load();
			// The file is closed after the load: nothing holds it open.
			File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
			var wire = Assert.Single(reopened.Model.BordItemList);
			Assert.Equal((48, 12), (wire.Position.dx, wire.Position.dy));
			Assert.Equal(2, ((WireLineModel)wire.Parts).AnchorCount);
		}

		[Fact]
		public void SaveAsWritesToTheChosenPathAndCancelKeepsTheOldOne()
		{
			var messenger = new InteractionMessenger();
			SavingFileSelectionMessage asked = null;
			// This is read only when the message arrives. The first Save As therefore gets null,
			// which acts as a cancelled dialog, and the second gets the new path.
			string[] answer = null;
			messenger.Raised += (s, e) => {
				asked = (SavingFileSelectionMessage)e.Message;
				asked.Response = answer;
			};
			var document = new WireDocument(messenger);
			var oldPath = Path.Combine(m_folder, "old.xml");
			document.ViewModel.Path = oldPath;
			document.ViewModel.Model.BordItemList.Add(Wire());

			document.ViewModel.Save(true);
			Assert.Equal("保存", asked.Title);
			// A cancelled Save As writes nothing, not even to the old path, and leaves Path as it
			// was.
			Assert.False(File.Exists(oldPath));
			Assert.Equal(oldPath, document.ViewModel.Path);

			var newPath = Path.Combine(m_folder, "new.xml");
			answer = new[] { newPath };
			document.ViewModel.Save(true);
			Assert.Contains("<wire ", File.ReadAllText(newPath));
			// The document's title follows the file name of the path that was chosen.
			Assert.Equal("new.xml", document.Title);
		}
	}
}
