// Stand-in for Livet (LivetCask): the view-side trigger that listens on a view model's messenger
// and runs its actions, with the message as their parameter, for each message raised under its key.
using System.Windows;
using TriggerBase = System.Windows.Interactivity.TriggerBase;
using Livet.Messaging;

namespace Livet.EventListeners
{
	public class InteractionMessageTrigger : TriggerBase
	{
		public static readonly DependencyProperty MessengerProperty =
			DependencyProperty.Register("Messenger", typeof(InteractionMessenger), typeof(InteractionMessageTrigger),
				new PropertyMetadata(null, OnMessengerChanged));

		public string MessageKey { get; set; }

		public InteractionMessenger Messenger
		{
			get { return (InteractionMessenger)GetValue(MessengerProperty); }
			set { SetValue(MessengerProperty, value); }
		}

		private static void OnMessengerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var trigger = (InteractionMessageTrigger)d;
			if (e.OldValue != null)
				((InteractionMessenger)e.OldValue).Raised -= trigger.OnRaised;
			if (e.NewValue != null)
				((InteractionMessenger)e.NewValue).Raised += trigger.OnRaised;
		}

		private void OnRaised(object sender, InteractionMessageRaisedEventArgs e)
		{
			if (e.Message.MessageKey == MessageKey)
				InvokeActions(e.Message);
		}
	}
}
