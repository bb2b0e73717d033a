/*
 * ICommand handing its parameter, cast to T, to a callback; CanExecute always returns true.
 */
using System;
using System.Windows.Input;

namespace AvalonDockUtil
{
	public class RelayParamCommand<T> : ICommand
	{
		private Action<T> m_callback;

		public RelayParamCommand(Action<T> callback)
		{
			m_callback = callback;
		}

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public event EventHandler CanExecuteChanged;

		public void Execute(object parameter)
		{
			// An incompatible parameter makes this cast throw.
			m_callback((T)parameter);
		}

	}
}
