/*
 * Declares a dock tool content that passes "Parts" and null to its base.
 */
namespace WireEditor
{
	public class PartsToolContent : AvalonDockUtil.ToolContent
	{
		public PartsToolContent() : base( "Parts", null ) {}
	}
}
