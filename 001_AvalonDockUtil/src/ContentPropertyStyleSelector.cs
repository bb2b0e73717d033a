using System;

namespace AvalonDockUtil
{
	public partial class ContentPropertyStyleSelector : System.Windows.Controls.StyleSelector
	{
		/// <summary>
		/// Picks a style by AvalonDock container type; null items and any other container fall back
		/// to the base selector's result.
		/// </summary>
		public override System.Windows.Style SelectStyle(object item, System.Windows.DependencyObject container)
		{
			if (item == null)
			{
				return base.SelectStyle(item, container);
			}
			Console.WriteLine("Name: " + item.GetType().Name);
			if (container is Xceed.Wpf.AvalonDock.Controls.LayoutDocumentItem)
			{
				return this.CreateStyle<Xceed.Wpf.AvalonDock.Controls.LayoutDocumentItem>(item, container);
			}
			if (container is Xceed.Wpf.AvalonDock.Controls.LayoutAnchorableItem)
			{
				return this.CreateStyle<Xceed.Wpf.AvalonDock.Controls.LayoutAnchorableItem>(item, container);
			}
			return base.SelectStyle(item, container);
		}
	}
}
