// Stand-in for Livet (LivetCask): the messenger and the messages that this project's view models
// raise. Raise hands a message, synchronously, to whatever listens (the view's triggers, or a
// test), which answers by setting its Response. Nothing here derives from a WPF type.
using System;
using System.Windows;

namespace Livet.Messaging
{
	public class InteractionMessage
	{
		public InteractionMessage(string messageKey)
		{
			MessageKey = messageKey;
		}

		public string MessageKey { get; private set; }
	}

	public class InteractionMessageRaisedEventArgs : EventArgs
	{
		public InteractionMessageRaisedEventArgs(InteractionMessage message)
		{
			Message = message;
		}

		public InteractionMessage Message { get; private set; }
	}

	public class InteractionMessenger
	{
		public event EventHandler<InteractionMessageRaisedEventArgs> Raised;

		public void Raise(InteractionMessage message)
		{
			var fn = Raised;
			if (fn != null)
				fn(this, new InteractionMessageRaisedEventArgs(message));
		}
	}

	public class InformationMessage : InteractionMessage
	{
		public InformationMessage(string text, string caption, MessageBoxImage image, string messageKey)
			: base(messageKey)
		{
			Text = text;
			Caption = caption;
			Image = image;
		}

		public string Text { get; private set; }
		public string Caption { get; private set; }
		public MessageBoxImage Image { get; private set; }
	}

	public class ConfirmationMessage : InformationMessage
	{
		public ConfirmationMessage(string text, string caption, MessageBoxImage image, MessageBoxButton button, string messageKey)
			: base(text, caption, image, messageKey)
		{
			Button = button;
		}

		public MessageBoxButton Button { get; private set; }

		/// <summary>
		/// Null until a listener answers.
		/// </summary>
		public bool? Response { get; set; }
	}
}

namespace Livet.Messaging.IO
{
	public class FileSelectionMessage : InteractionMessage
	{
		public FileSelectionMessage(string messageKey) : base(messageKey)
		{
		}

		public string Title { get; set; }
		public string Filter { get; set; }
		public bool MultiSelect { get; set; }
		public string FileName { get; set; }

		/// <summary>
		/// The chosen paths; null while unanswered or when the dialog was cancelled.
		/// </summary>
		public string[] Response { get; set; }
	}

	public class OpeningFileSelectionMessage : FileSelectionMessage
	{
		public OpeningFileSelectionMessage(string messageKey) : base(messageKey)
		{
		}
	}

	public class SavingFileSelectionMessage : FileSelectionMessage
	{
		public SavingFileSelectionMessage(string messageKey) : base(messageKey)
		{
		}
	}
}
