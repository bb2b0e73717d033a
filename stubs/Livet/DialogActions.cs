// Stand-in for Livet (LivetCask): the view-side actions that answer the dialog messages, each
// showing the dialog over the window it is attached to and putting the answer into Response.
using System.Windows;
using TriggerAction = System.Windows.Interactivity.TriggerAction;
using Livet.Messaging;
using Livet.Messaging.IO;
using Microsoft.Win32;

namespace Livet.Messaging.Windows
{
	public class InformationDialogAction : TriggerAction
	{
		protected override void Invoke(object parameter)
		{
			var message = parameter as InformationMessage;
			if (message != null)
				MessageBox.Show(Window.GetWindow(AssociatedObject), message.Text, message.Caption, MessageBoxButton.OK, message.Image);
		}
	}

	public class ConfirmationDialogAction : TriggerAction
	{
		/// <summary>
		/// Yes and OK answer true; No and Cancel answer false.
		/// </summary>
		protected override void Invoke(object parameter)
		{
			var message = parameter as ConfirmationMessage;
			if (message == null)
				return;
			var result = MessageBox.Show(Window.GetWindow(AssociatedObject), message.Text, message.Caption, message.Button, message.Image);
			message.Response = result == MessageBoxResult.Yes || result == MessageBoxResult.OK;
		}
	}

	public class OpenFileDialogAction : TriggerAction
	{
		protected override void Invoke(object parameter)
		{
			var message = parameter as OpeningFileSelectionMessage;
			if (message != null)
				FileDialogs.Show(new OpenFileDialog { Multiselect = message.MultiSelect }, message, AssociatedObject);
		}
	}

	public class SaveFileDialogAction : TriggerAction
	{
		protected override void Invoke(object parameter)
		{
			var message = parameter as SavingFileSelectionMessage;
			if (message != null)
				FileDialogs.Show(new SaveFileDialog(), message, AssociatedObject);
		}
	}

	internal static class FileDialogs
	{
		/// <summary>
		/// A cancelled dialog leaves Response null.
		/// </summary>
		public static void Show(FileDialog dialog, FileSelectionMessage message, DependencyObject owner)
		{
			dialog.Title = message.Title;
			dialog.Filter = message.Filter;
			dialog.FileName = message.FileName;
			message.Response = dialog.ShowDialog(Window.GetWindow(owner)) == true ? dialog.FileNames : null;
		}
	}
}
