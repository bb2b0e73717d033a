// Stand-in for AvalonDock (Xceed.Wpf.AvalonDock), which no registry here serves: the layout
// model that MainWindow.xaml declares, and the serializer that writes it as XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Controls")]

namespace Xceed.Wpf.AvalonDock.Layout
{
	[ContentProperty("RootPanel")]
	public class LayoutRoot
	{
		/// <summary>
		/// In this stub the root holds only the main panel; AvalonDock's LayoutRoot also holds the
		/// side panels, floating windows and hidden anchorables.
		/// </summary>
		public LayoutPanel RootPanel { get; set; }
	}

	/// <summary>
	/// Lays its panes side by side (Horizontal) or one above another (Vertical).
	/// </summary>
	[ContentProperty("Children")]
	public class LayoutPanel
	{
		private readonly List<object> m_children = new List<object>();

		public Orientation Orientation { get; set; }

		public List<object> Children
		{
			get { return m_children; }
		}
	}

	[ContentProperty("Children")]
	public class LayoutAnchorablePane
	{
		private readonly List<LayoutAnchorable> m_children = new List<LayoutAnchorable>();

		public LayoutAnchorablePane()
		{
			DockWidth = new GridLength(1, GridUnitType.Star);
		}

		public GridLength DockWidth { get; set; }

		public List<LayoutAnchorable> Children
		{
			get { return m_children; }
		}
	}

	/// <summary>
	/// Shows the documents; its children follow the manager's DocumentsSource.
	/// </summary>
	public class LayoutDocumentPane
	{
		private readonly List<LayoutDocument> m_children = new List<LayoutDocument>();

		public List<LayoutDocument> Children
		{
			get { return m_children; }
		}
	}

	public abstract class LayoutContent
	{
		public string ContentId { get; set; }
		public string Title { get; set; }
		public object Content { get; set; }
	}

	[ContentProperty("Content")]
	public class LayoutAnchorable : LayoutContent
	{
	}

	public class LayoutDocument : LayoutContent
	{
	}
}

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
	public class LayoutSerializationCallbackEventArgs : EventArgs
	{
		public LayoutSerializationCallbackEventArgs(LayoutContent model, object content)
		{
			Model = model;
			Content = content;
		}

		public LayoutContent Model { get; private set; }
		public object Content { get; set; }
	}

	/// <summary>
	/// This serializer only writes. AvalonDock's also reads a layout back and raises
	/// LayoutSerializationCallback for each content it restores.
	/// </summary>
	public class XmlLayoutSerializer
	{
		private readonly DockingManager m_manager;

		public XmlLayoutSerializer(DockingManager manager)
		{
			m_manager = manager;
		}

		/// <summary>
		/// Writes the manager's current layout; the stream stays open.
		/// </summary>
		public void Serialize(Stream stream)
		{
			var settings = new XmlWriterSettings { Indent = true, CloseOutput = false };
			using (var writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartElement("LayoutRoot");
				var root = m_manager.Layout;
				if (root != null && root.RootPanel != null)
					Write(writer, root.RootPanel);
				writer.WriteEndElement();
			}
		}

		private static void Write(XmlWriter writer, object element)
		{
			writer.WriteStartElement(element.GetType().Name);
			if (element is LayoutPanel panel)
			{
				writer.WriteAttributeString("Orientation", panel.Orientation.ToString());
				foreach (var child in panel.Children)
					Write(writer, child);
			}
			else if (element is LayoutAnchorablePane anchorablePane)
			{
				writer.WriteAttributeString("DockWidth", anchorablePane.DockWidth.ToString());
				foreach (var child in anchorablePane.Children)
					Write(writer, child);
			}
			else if (element is LayoutDocumentPane documentPane)
			{
				foreach (var child in documentPane.Children)
					Write(writer, child);
			}
			else if (element is LayoutContent content)
			{
				if (content.ContentId != null)
					writer.WriteAttributeString("ContentId", content.ContentId);
				if (content.Title != null)
					writer.WriteAttributeString("Title", content.Title);
			}
			writer.WriteEndElement();
		}
	}
}
