// Stand-in for the XamlBehaviors for WPF package (Microsoft.Xaml.Behaviors.Wpf), which the NuGet
// registry here does not serve. It holds only what this program's XAML uses: Interaction.Triggers,
// EventTrigger (by event name) and InvokeCommandAction (Command, CommandParameter), with the
// package's XAML namespace, so the XAML reads as it would with the package.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Holds the triggers of an element: &lt;i:Interaction.Triggers&gt; adds to the collection that
    /// GetTriggers creates on first use and attaches to the element.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty ShadowTriggersProperty = DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            TriggerCollection triggers = (TriggerCollection)obj.GetValue(ShadowTriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                // As a property value of the element the (Freezable) collection takes the element as
                // its inheritance context, so bindings inside it see the DataContext and names.
                obj.SetValue(ShadowTriggersProperty, triggers);
                triggers.Attach(obj);
            }
            return triggers;
        }
    }

    /// <summary>The triggers of one element.</summary>
    public sealed class TriggerCollection : FreezableCollection<TriggerBase>
    {
        private DependencyObject associatedObject;

        public TriggerCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        internal void Attach(DependencyObject obj)
        {
            associatedObject = obj;
            foreach (TriggerBase trigger in this)
                trigger.Attach(obj);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (TriggerBase trigger in e.OldItems)
                    trigger.Detach();
            if (e.NewItems != null && associatedObject != null)
                foreach (TriggerBase trigger in e.NewItems)
                    trigger.Attach(associatedObject);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }

    /// <summary>The actions of one trigger.</summary>
    public sealed class TriggerActionCollection : FreezableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }

    /// <summary>A trigger runs its actions when its condition occurs on the element it is attached to.</summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Freezable
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly("Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new PropertyMetadata(null));
        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        protected TriggerBase()
        {
            // A property value (not a plain field), so the actions share the trigger's inheritance context.
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions
        {
            get { return (TriggerActionCollection)GetValue(ActionsProperty); }
        }

        protected DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject obj)
        {
            AssociatedObject = obj;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions)
                action.CallInvoke(parameter);
        }
    }

    /// <summary>
    /// Runs its actions when the element raises the event named by EventName: any CLR event of the
    /// element's type (routed events through their CLR wrappers, and events of user controls with
    /// their own delegate types whose arguments derive from EventArgs).
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register("EventName", typeof(string), typeof(EventTrigger), new PropertyMetadata(null, OnEventNameChanged));

        private static readonly MethodInfo OnEventMethod = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.Instance | BindingFlags.NonPublic);

        private EventInfo subscribedEvent;
        private Delegate subscribedHandler;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        private static void OnEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EventTrigger trigger = (EventTrigger)d;
            if (trigger.AssociatedObject == null)
                return;
            trigger.Unsubscribe();
            trigger.Subscribe();
        }

        protected override void OnAttached()
        {
            Subscribe();
        }

        protected override void OnDetaching()
        {
            Unsubscribe();
        }

        private void Subscribe()
        {
            if (string.IsNullOrEmpty(EventName))
                return;
            EventInfo eventInfo = AssociatedObject.GetType().GetEvent(EventName);
            if (eventInfo == null)
                throw new ArgumentException(string.Format("Event \"{0}\" is not found on type {1}.", EventName, AssociatedObject.GetType().Name));
            subscribedHandler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, OnEventMethod);
            eventInfo.AddEventHandler(AssociatedObject, subscribedHandler);
            subscribedEvent = eventInfo;
        }

        private void Unsubscribe()
        {
            if (subscribedEvent == null)
                return;
            subscribedEvent.RemoveEventHandler(AssociatedObject, subscribedHandler);
            subscribedEvent = null;
            subscribedHandler = null;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventTrigger();
        }
    }

    /// <summary>An action that a trigger runs.</summary>
    public abstract class TriggerAction : Freezable
    {
        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);
    }

    /// <summary>Executes Command with CommandParameter, only when Command.CanExecute(CommandParameter) is true.</summary>
    public sealed class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommandAction), new PropertyMetadata(null));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommandAction), new PropertyMetadata(null));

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

        protected override void Invoke(object parameter)
        {
            ICommand command = Command;
            if (command == null)
                return;
            object commandParameter = CommandParameter;
            if (command.CanExecute(commandParameter))
                command.Execute(commandParameter);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new InvokeCommandAction();
        }
    }
}
