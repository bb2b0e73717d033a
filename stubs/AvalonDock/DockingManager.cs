// Stand-in for AvalonDock (Xceed.Wpf.AvalonDock), which no registry here serves: a docking
// manager that shows the declared layout without docking, floating or closing. Each anchorable
// pane is a tab control at its DockWidth; the document pane shows DocumentsSource as tabs whose
// headers come from a LayoutDocumentItem styled with LayoutItemContainerStyle, and whose content
// is the document itself, so an implicit DataTemplate decides its look. The selected tab is
// ActiveContent.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
	/// <summary>
	/// This stub derives from Border and so has no control template, unlike AvalonDock's
	/// DockingManager, which is a templated Control.
	/// </summary>
	[ContentProperty("Layout")]
	public class DockingManager : Border
	{
		public static readonly DependencyProperty DocumentsSourceProperty =
			DependencyProperty.Register("DocumentsSource", typeof(IEnumerable), typeof(DockingManager),
				new PropertyMetadata(null, OnDocumentsSourceChanged));

		/// <summary>
		/// AnchorablesSource is only stored in this stub and builds nothing, so only anchorables
		/// declared in the layout appear; AvalonDock creates an anchorable for each item of this
		/// source.
		/// </summary>
		public static readonly DependencyProperty AnchorablesSourceProperty =
			DependencyProperty.Register("AnchorablesSource", typeof(IEnumerable), typeof(DockingManager));

		public static readonly DependencyProperty ActiveContentProperty =
			DependencyProperty.Register("ActiveContent", typeof(object), typeof(DockingManager),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnActiveContentChanged));

		public static readonly DependencyProperty LayoutItemContainerStyleProperty =
			DependencyProperty.Register("LayoutItemContainerStyle", typeof(Style), typeof(DockingManager));

		private LayoutRoot m_layout;
		private LayoutDocumentPane m_documentPane;
		private TabControl m_documentTabs;

		public IEnumerable DocumentsSource
		{
			get { return (IEnumerable)GetValue(DocumentsSourceProperty); }
			set { SetValue(DocumentsSourceProperty, value); }
		}

		public IEnumerable AnchorablesSource
		{
			get { return (IEnumerable)GetValue(AnchorablesSourceProperty); }
			set { SetValue(AnchorablesSourceProperty, value); }
		}

		public object ActiveContent
		{
			get { return GetValue(ActiveContentProperty); }
			set { SetValue(ActiveContentProperty, value); }
		}

		public Style LayoutItemContainerStyle
		{
			get { return (Style)GetValue(LayoutItemContainerStyleProperty); }
			set { SetValue(LayoutItemContainerStyleProperty, value); }
		}

		public LayoutRoot Layout
		{
			get { return m_layout; }
			set
			{
				m_layout = value;
				m_documentPane = null;
				m_documentTabs = null;
				Child = (value == null || value.RootPanel == null) ? null : Build(value.RootPanel);
				SyncDocuments();
			}
		}

		private UIElement Build(object element)
		{
			if (element is LayoutPanel panel)
			{
				var grid = new Grid();
				bool horizontal = panel.Orientation == Orientation.Horizontal;
				foreach (var child in panel.Children)
				{
					var size = child is LayoutAnchorablePane pane ? pane.DockWidth : new GridLength(1, GridUnitType.Star);
					var view = Build(child);
					if (horizontal)
					{
						grid.ColumnDefinitions.Add(new ColumnDefinition { Width = size });
						Grid.SetColumn(view, grid.Children.Count);
					}
					else
					{
						grid.RowDefinitions.Add(new RowDefinition { Height = size });
						Grid.SetRow(view, grid.Children.Count);
					}
					grid.Children.Add(view);
				}
				return grid;
			}
			if (element is LayoutAnchorablePane anchorablePane)
			{
				var tabs = new TabControl();
				foreach (var anchorable in anchorablePane.Children)
					tabs.Items.Add(new TabItem { Header = anchorable.Title, Content = anchorable.Content });
				return tabs;
			}
			// Anything that is neither a panel nor an anchorable pane is taken as the document
			// pane, and only the last one built is tracked, whereas AvalonDock can show several
			// document panes.
			m_documentPane = (LayoutDocumentPane)element;
			m_documentTabs = new TabControl();
			m_documentTabs.SelectionChanged += OnDocumentSelectionChanged;
			return m_documentTabs;
		}

		private static void OnDocumentsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var manager = (DockingManager)d;
			if (e.OldValue is INotifyCollectionChanged oldSource)
				oldSource.CollectionChanged -= manager.OnDocumentsChanged;
			if (e.NewValue is INotifyCollectionChanged newSource)
				newSource.CollectionChanged += manager.OnDocumentsChanged;
			manager.SyncDocuments();
		}

		/// <summary>
		/// A document that is added becomes the active one.
		/// </summary>
		private void OnDocumentsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			SyncDocuments();
			if (e.NewItems != null && e.NewItems.Count > 0)
				SetCurrentValue(ActiveContentProperty, e.NewItems[e.NewItems.Count - 1]);
		}

		/// <summary>
		/// Drops the tabs of documents that have gone and adds one for each new document.
		/// </summary>
		private void SyncDocuments()
		{
			if (m_documentTabs == null)
				return;
			var documents = DocumentsSource == null ? new object[0] : DocumentsSource.Cast<object>().ToArray();
			foreach (var tab in m_documentTabs.Items.Cast<TabItem>().ToArray())
			{
				var item = (LayoutItem)tab.Tag;
				if (!documents.Contains(item.Model))
				{
					m_documentTabs.Items.Remove(tab);
					m_documentPane.Children.Remove((LayoutDocument)item.LayoutElement);
				}
			}
			foreach (var document in documents)
			{
				if (FindTab(document) != null)
					continue;
				var layoutDocument = new LayoutDocument { Content = document };
				m_documentPane.Children.Add(layoutDocument);
				var item = new LayoutDocumentItem(layoutDocument, document) { Style = LayoutItemContainerStyle };
				// A presenter of its own keeps each document's view alive while other tabs are shown.
				var tab = new TabItem { Tag = item, Content = new ContentPresenter { Content = document } };
				tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Title") { Source = item });
				m_documentTabs.Items.Add(tab);
			}
			var active = FindTab(ActiveContent);
			if (active != null)
				m_documentTabs.SelectedItem = active;
		}

		private TabItem FindTab(object document)
		{
			return m_documentTabs.Items.Cast<TabItem>().FirstOrDefault(t => ((LayoutItem)t.Tag).Model == document);
		}

		private static void OnActiveContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var manager = (DockingManager)d;
			if (manager.m_documentTabs == null)
				return;
			var tab = manager.FindTab(e.NewValue);
			if (tab != null)
				manager.m_documentTabs.SelectedItem = tab;
		}

		private void OnDocumentSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selection changes inside a document's view bubble up here too.
			if (e.OriginalSource != m_documentTabs)
				return;
			var tab = m_documentTabs.SelectedItem as TabItem;
			SetCurrentValue(ActiveContentProperty, tab == null ? null : ((LayoutItem)tab.Tag).Model);
		}
	}
}
