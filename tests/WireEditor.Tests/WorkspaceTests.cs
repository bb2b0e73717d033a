using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WireEditor.Tests
{
	public class WorkspaceTests
	{
		[Fact]
		public void NewDocumentAddsUntitledDocumentAndEnablesEditModes()
		{
			var workspace = new WireWorkspace();
			var editModes = new[] { workspace.EditSelectCommand, workspace.EditBackLineCommand,
				workspace.EditFrontLineCommand, workspace.EditLineEditCommand, workspace.EditPointCommand };
			Assert.All(editModes, c => Assert.False(c.CanExecute(null)));

			workspace.NewDocumentCommand.Execute(null);

			var document = Assert.IsType<WireDocument>(Assert.Single(workspace.Documents));
			Assert.Equal("Untitled", document.Title);
			Assert.All(editModes, c => Assert.True(c.CanExecute(null)));
		}
	}
}
