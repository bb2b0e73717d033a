/*
 * Document view-model whose identity is one Guid, also exposed as the string ContentId; ContentId
 * and Title are tagged so ContentPropertyStyleSelector binds them onto a document container.
 */
using System;
using System.ComponentModel;

namespace AvalonDockUtil
{
	public class DocumentContent : INotifyPropertyChanged
	{
		private Guid m_guid;
		private string m_title;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged(string prop)
		{
			var fn = PropertyChanged;
			if (fn != null)
			{
				fn(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
			}
		}
		
		public DocumentContent(): this(Guid.NewGuid().ToString())
		{
			Title = "Untitled";
		}

		public DocumentContent(string contentId)
		{
			m_guid = Guid.Parse(contentId);
		}

		public Guid Guid
		{
			get { return m_guid; }
			set 
			{
				if (m_guid == value)
				{
					return;
				}
				m_guid = value;
				RaisePropertyChanged("Guid");
				// ContentId is derived from m_guid, so its listeners must hear this too.
				RaisePropertyChanged("ContentId");
			}
		}

		[ContentProperty]
		public string ContentId
		{
			get { return m_guid.ToString(); }
			set {
				var g = Guid.Parse(value);
				// Going through Guid reuses its equality check and both notifications.
				Guid = g;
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
	}
}
