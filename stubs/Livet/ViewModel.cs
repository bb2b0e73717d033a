// Stand-in for Livet (LivetCask), which no registry here serves: the view model base and its
// disposable bag, as this project's view models use them. Nothing here derives from a WPF type.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Livet.Messaging;

namespace Livet
{
	public class ViewModel : INotifyPropertyChanged, IDisposable
	{
		private InteractionMessenger m_messenger;
		private readonly LivetCompositeDisposable m_compositeDisposable = new LivetCompositeDisposable();

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Created on first read unless one is handed in, so that several view models can share one.
		/// </summary>
		public InteractionMessenger Messenger
		{
			get { return m_messenger ?? (m_messenger = new InteractionMessenger()); }
			set { m_messenger = value; }
		}

		public LivetCompositeDisposable CompositeDisposable
		{
			get { return m_compositeDisposable; }
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			var fn = PropertyChanged;
			if (fn != null)
				fn(this, new PropertyChangedEventArgs(propertyName));
		}

		public void Dispose()
		{
			m_compositeDisposable.Dispose();
		}
	}

	/// <summary>
	/// Runs the actions added to it, once, when it is disposed.
	/// </summary>
	public class LivetCompositeDisposable : IDisposable
	{
		private readonly List<Action> m_actions = new List<Action>();

		public void Add(Action action)
		{
			m_actions.Add(action);
		}

		public void Dispose()
		{
			var actions = m_actions.ToArray();
			m_actions.Clear();
			foreach (var action in actions)
				action();
		}
	}
}
