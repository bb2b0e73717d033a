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

		/// <summary>
		/// A style for T with one setter for each public [ContentProperty] property of item: a binding
		/// to that property of item, in the attribute's BindingMode, set on T's dependency property of
		/// the same name.
		/// </summary>
		private System.Windows.Style CreateStyle<T>(object item, System.Windows.DependencyObject container)
		{
			var style = new System.Windows.Style(typeof(T));
			foreach (var property in item.GetType().GetProperties())
			{
				var attribute = (ContentPropertyAttribute)Attribute.GetCustomAttribute(property, typeof(ContentPropertyAttribute));
				var descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromName(property.Name, typeof(T), typeof(T));
				if (attribute == null || descriptor == null)
				{
					continue;
				}
				var binding = new System.Windows.Data.Binding(property.Name) { Source = item, Mode = attribute.BindingMode };
				style.Setters.Add(new System.Windows.Setter(descriptor.DependencyProperty, binding));
			}
			return style;
		}
	}
}
