/*
 * ICommand that runs a stored parameterless callback on Execute, ignoring the parameter;
 * CanExecute always returns true.
 */
using System;
using System.Windows.Input;

namespace AvalonDockUtil
{
	public class RelayCommand : ICommand
	{
		private Action m_callback;

		public RelayCommand(Action callback)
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
			m_callback();
		}

	}
}
