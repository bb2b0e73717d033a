/*
 * Livet view-model base whose helpers raise messages through Messenger so the view shows dialogs,
 * then read back the response the view placed on the message.
 */
using System;

using Livet.Messaging;
using Livet.Messaging.IO;
using System.Windows;


namespace AvalonDockUtil
{
	public class ViewModelBase : Livet.ViewModel
	{
		protected void InfoDialog(string message)
		{
			// The last argument is the message key the view's trigger must match; ErrorDialog
			// reuses "Info".
			Messenger.Raise(new InformationMessage(message, "Info", MessageBoxImage.Asterisk, "Info"));
		}

		protected void ErrorDialog(Exception ex)
		{
			Messenger.Raise(new InformationMessage(ex.Message, "Error", MessageBoxImage.Hand, "Info"));
		}

		protected bool ConfirmDialog(string text, string title)
		{
			var confirm = new ConfirmationMessage(text, title, MessageBoxImage.Question, MessageBoxButton.YesNo, "Confirm");
			Messenger.Raise(confirm);
			// A null response counts as false.
			if (confirm.Response.HasValue)
			{
				return confirm.Response.Value;
			}
			return false;
		}

		protected string[] OpenDialog(string title,bool multiSelect = false)
		{
			return this.OpenDialog(title, "All Files(*.*)|*.*", multiSelect);
		}

		protected string[] OpenDialog(string title, string filter, bool multiSelect)
		{
			var message = new OpeningFileSelectionMessage("Open")
			{
				Title = title,
				Filter = filter,
				MultiSelect = multiSelect,
			};
			Messenger.Raise(message);
			return message.Response;
		}

		protected string SaveDialog(string title, string filter, string filename)
		{
			var message = new SavingFileSelectionMessage("Save")
			{
				Title = title,
				Filter = filter,
				FileName = string.IsNullOrEmpty(filename) ? "New Document.txt" : filename,
			};
			Messenger.Raise(message);
			// Only the first chosen path is returned; a null response yields null.
			return message.Response == null ? null : message.Response[0];
		}
	}
}
