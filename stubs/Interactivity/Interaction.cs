// Stand-in for System.Windows.Interactivity (Blend SDK), which no registry here serves.
// Holds only what this project's views use: Interaction.Triggers, EventTrigger and
// InvokeCommandAction, plus the TriggerBase and TriggerAction that Livet's stand-in builds on.
// Triggers and actions are Freezables, so bindings inside them (DataContext and ElementName)
// resolve through the element they are attached to.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
	public static class Interaction
	{
		// Registered under another name, so that XAML fills the collection through GetTriggers.
		private static readonly DependencyProperty TriggerListProperty =
			DependencyProperty.RegisterAttached("TriggerList", typeof(TriggerCollection), typeof(Interaction));

		public static TriggerCollection GetTriggers(DependencyObject obj)
		{
			var triggers = (TriggerCollection)obj.GetValue(TriggerListProperty);
			if (triggers == null)
			{
				triggers = new TriggerCollection(obj);
				obj.SetValue(TriggerListProperty, triggers);
			}
			return triggers;
		}
	}

	/// <summary>
	/// Attaches each trigger added to it to the element that owns the collection.
	/// </summary>
	public class TriggerCollection : FreezableCollection<TriggerBase>
	{
		private readonly DependencyObject m_owner;

		internal TriggerCollection(DependencyObject owner)
		{
			m_owner = owner;
			((INotifyCollectionChanged)this).CollectionChanged += (s, e) => {
				if (e.NewItems == null || m_owner == null)
					return;
				foreach (TriggerBase trigger in e.NewItems)
					trigger.Attach(m_owner);
			};
		}

		protected override Freezable CreateInstanceCore()
		{
			return new TriggerCollection(null);
		}
	}

	[ContentProperty("Actions")]
	public abstract class TriggerBase : Freezable
	{
		private static readonly DependencyPropertyKey ActionsPropertyKey =
			DependencyProperty.RegisterReadOnly("Actions", typeof(FreezableCollection<TriggerAction>), typeof(TriggerBase), new PropertyMetadata());

		protected TriggerBase()
		{
			SetValue(ActionsPropertyKey, new FreezableCollection<TriggerAction>());
		}

		public FreezableCollection<TriggerAction> Actions
		{
			get { return (FreezableCollection<TriggerAction>)GetValue(ActionsPropertyKey.DependencyProperty); }
		}

		public DependencyObject AssociatedObject { get; private set; }

		internal void Attach(DependencyObject obj)
		{
			AssociatedObject = obj;
			OnAttached();
		}

		protected virtual void OnAttached()
		{
		}

		/// <summary>
		/// Runs every action in order, on the calling thread.
		/// </summary>
		protected void InvokeActions(object parameter)
		{
			foreach (var action in Actions)
			{
				action.AssociatedObject = AssociatedObject;
				action.Invoke(parameter);
			}
		}

		protected override Freezable CreateInstanceCore()
		{
			return (Freezable)Activator.CreateInstance(GetType());
		}
	}

	public abstract class TriggerAction : Freezable
	{
		public DependencyObject AssociatedObject { get; internal set; }

		protected internal abstract void Invoke(object parameter);

		protected override Freezable CreateInstanceCore()
		{
			return (Freezable)Activator.CreateInstance(GetType());
		}
	}

	/// <summary>
	/// Fires its actions when the named event of the element it is attached to is raised.
	/// </summary>
	public class EventTrigger : TriggerBase
	{
		public string EventName { get; set; }

		protected override void OnAttached()
		{
			var info = AssociatedObject.GetType().GetEvent(EventName);
			if (info == null)
				throw new ArgumentException("unknown event: " + EventName);
			Action<object, EventArgs> handler = OnEvent;
			info.AddEventHandler(AssociatedObject, Delegate.CreateDelegate(info.EventHandlerType, handler.Target, handler.Method));
		}

		private void OnEvent(object sender, EventArgs e)
		{
			InvokeActions(e);
		}
	}

	public class InvokeCommandAction : TriggerAction
	{
		public static readonly DependencyProperty CommandProperty =
			DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommandAction));

		public static readonly DependencyProperty CommandParameterProperty =
			DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommandAction));

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		protected internal override void Invoke(object parameter)
		{
			var command = Command;
			if (command != null && command.CanExecute(CommandParameter))
				command.Execute(CommandParameter);
		}
	}
}
