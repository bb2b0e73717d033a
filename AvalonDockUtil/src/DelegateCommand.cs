using System;
using System.Windows.Input;

namespace AvalonDockUtil
{
	public class DelegateCommand : ICommand
	{
		private Action m_execute;
		private Func<bool> m_canExecute;

		public DelegateCommand(Action execute, Func<bool> canExecute)
		{
			m_execute = execute;
			m_canExecute = canExecute;
		}

		/// <summary>
		/// Asks canExecute each time; the parameter is ignored.
		/// </summary>
		public bool CanExecute(object parameter)
		{
			return m_canExecute();
		}

		/// <summary>
		/// Handed on to the command manager, so WPF asks CanExecute again whenever it requeries.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public void Execute(object parameter)
		{
			m_execute();
		}

	}
}
