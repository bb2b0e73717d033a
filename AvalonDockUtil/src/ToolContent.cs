/*
 * Tool-pane view-model whose ContentId, Title and Visibility are tagged for
 * ContentPropertyStyleSelector, with Visibility bound TwoWay so container changes flow back;
 * IsVisible is a bool view written through Visibility.
 */
using System.ComponentModel;

namespace AvalonDockUtil
{
	public class ToolContent : INotifyPropertyChanged
	{
		private string m_contentId;

		private string m_title;

		/// <summary>
		/// Starts as Visible, the enum's zero value, so a new tool counts as visible.
		/// </summary>
		private System.Windows.Visibility m_visiblity;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged(string prop)
		{
			var fn = PropertyChanged;
			if (fn != null)
			{
				fn(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
			}
		}

		public ToolContent(string contentId, string title = null) 
		{
			m_contentId = contentId;
			// A null or empty title falls back to the content id, e.g. ToolContent("Log") gets
			// Title "Log".
			Title = string.IsNullOrEmpty(title) ? contentId : title;
		}

		[ContentProperty]
		public string ContentId
		{
			get { return m_contentId; }
			set {
				if (m_contentId == value)
				{
					return;
				}
				m_contentId = value;
				RaisePropertyChanged("ContentId");
			}
		}

		[ContentProperty]
		public string Title
		{
			get { return m_title; }
			set 
			{
				if (m_title == value)
				{
					return;
				}
				m_title = value;
				RaisePropertyChanged("Title");
			}
		}

		[ContentProperty(BindingMode = System.Windows.Data.BindingMode.TwoWay)]
		public System.Windows.Visibility Visibility
		{
			get { return m_visiblity; }
			set
			{
				if (m_visiblity == value)
				{
					return;
				}
				m_visiblity = value;
				RaisePropertyChanged("Visibility");
				RaisePropertyChanged("IsVisible");
			}
		}

		public bool IsVisible 
		{
			get
			{
				return m_visiblity == System.Windows.Visibility.Visible;
			}
			set
			{
				if (IsVisible == value)
				{
					return;
				}
				if (value)
				{
					Visibility = System.Windows.Visibility.Visible;
				}
				else
				{
					// False maps to Hidden, not Collapsed; a Collapsed value already reads as not
					// visible, so the guard above leaves it unchanged.
					Visibility = System.Windows.Visibility.Hidden;
				}
			}
		}
	}
}
