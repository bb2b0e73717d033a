/*
 * Drives the workspace's document commands, creating an untitled board and opening an XML board
 * chosen through a file-selection message. Each test gets a temporary folder that Dispose deletes
 * recursively. The assembly setting runs every test in the assembly one at a time.
 */
using System;
using System.IO;
using Livet.Messaging.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WireEditor.Tests
{
	public class WorkspaceTests : IDisposable
	{
		private readonly string m_folder = Directory.CreateTempSubdirectory("wire").FullName;

		public void Dispose()
		{
			Directory.Delete(m_folder, true);
		}

		[Fact]
		public void NewDocumentAddsUntitledDocumentAndEnablesEditModes()
		{
			var workspace = new WireWorkspace();
			var editModes = new[] { workspace.EditSelectCommand, workspace.EditBackLineCommand,
				workspace.EditFrontLineCommand, workspace.EditLineEditCommand, workspace.EditPointCommand };
			// With no document, every edit-mode command is disabled.
			Assert.All(editModes, c => Assert.False(c.CanExecute(null)));

			workspace.NewDocumentCommand.Execute(null);

			var document = Assert.IsType<WireDocument>(Assert.Single(workspace.Documents));
			Assert.Equal("Untitled", document.Title);
			Assert.All(editModes, c => Assert.True(c.CanExecute(null)));
		}

		[Fact]
		public void OpenDocumentAddsTheChosenBoardAndNothingWhenCancelled()
		{
			var path = Path.Combine(m_folder, "board.xml");
			File.WriteAllText(path, "<wireDocument><bordItem><wire x=\"12\" y=\"24\" r=\"0\" side=\"front\">"
				+ "<positions><position x=\"0\" y=\"0\"/><position x=\"24\" y=\"0\"/></positions></wire></bordItem></wireDocument>");
			var workspace = new WireWorkspace();
			string[] answer = null;
			// Every raised message is cast to OpeningFileSelectionMessage, so another message type
			// would throw. A null Response acts as a cancel and opens nothing.
			workspace.Messenger.Raised += (s, e) => ((OpeningFileSelectionMessage)e.Message).Response = answer;

			workspace.OpenDocumentCommand.Execute(null);
			Assert.Empty(workspace.Documents);

			answer = new[] { path };
			workspace.OpenDocumentCommand.Execute(null);
			var document = Assert.IsType<WireDocument>(Assert.Single(workspace.Documents));
			// The title is the bare file name, and the wire's x and y attributes become its
			// position.
			Assert.Equal("board.xml", document.Title);
			var wire = Assert.Single(document.ViewModel.Model.BordItemList);
			Assert.Equal(2, Assert.IsType<WireLineModel>(wire.Parts).AnchorCount);
			Assert.Equal((12, 24), (wire.Position.dx, wire.Position.dy));
		}
	}
}
