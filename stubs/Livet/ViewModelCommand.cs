// Stand-in for Livet (LivetCask): the command that this project's view models create.
using System;
using System.Windows.Input;

namespace Livet.Commands
{
	/// <summary>
	/// Always executable; Execute runs the action and ignores the parameter.
	/// </summary>
	public class ViewModelCommand : ICommand
	{
		private readonly Action m_execute;

		public ViewModelCommand(Action execute)
		{
			m_execute = execute;
		}

		public event EventHandler CanExecuteChanged { add { } remove { } }

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public void Execute(object parameter)
		{
			m_execute();
		}
	}
}
