// Stand-in for AvalonDock (Xceed.Wpf.AvalonDock): the item that stands for one document or tool
// in the manager's view. It is its own DataContext, so LayoutItemContainerStyle binds through
// Model; Title and ContentId are handed on to the layout element, which the serializer writes.
using System.Windows;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock.Controls
{
	public class LayoutItem : FrameworkElement
	{
		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(string), typeof(LayoutItem),
				new PropertyMetadata(null, (d, e) => ((LayoutItem)d).LayoutElement.Title = (string)e.NewValue));

		public static readonly DependencyProperty ContentIdProperty =
			DependencyProperty.Register("ContentId", typeof(string), typeof(LayoutItem),
				new PropertyMetadata(null, (d, e) => ((LayoutItem)d).LayoutElement.ContentId = (string)e.NewValue));

		internal LayoutItem(LayoutContent layoutElement, object model)
		{
			LayoutElement = layoutElement;
			Model = model;
			DataContext = this;
		}

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public string ContentId
		{
			get { return (string)GetValue(ContentIdProperty); }
			set { SetValue(ContentIdProperty, value); }
		}

		public object Model { get; private set; }

		public LayoutContent LayoutElement { get; private set; }
	}

	public class LayoutDocumentItem : LayoutItem
	{
		internal LayoutDocumentItem(LayoutDocument layoutElement, object model) : base(layoutElement, model)
		{
		}
	}

	public class LayoutAnchorableItem : LayoutItem
	{
		internal LayoutAnchorableItem(LayoutAnchorable layoutElement, object model) : base(layoutElement, model)
		{
		}
	}
}
