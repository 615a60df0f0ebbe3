using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.Components.Behaviors
{
    /// <summary>
    /// Runs <see cref="Command"/> when the element raises the event named by
    /// <see cref="EventName"/>. The command gets the event arguments, passed through
    /// <see cref="EventArgsConverter"/> when one is set.
    /// </summary>
    public class EventToCommandBehavior : BehaviorBase<VisualElement>
    {
        /// <summary>
        /// Name of the element's event, for example ItemTapped or Refreshing.
        /// </summary>
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null, propertyChanged: OnEventNameChanged);

        /// <summary>
        /// Run when the event is raised and CanExecute allows.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        private Delegate _handler;
        private EventInfo _eventInfo;

        /// <summary>
        /// Name of the element's event.
        /// </summary>
        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        /// <summary>
        /// Run when the event is raised and CanExecute allows.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Turns the event arguments into the command parameter; without one the arguments are
        /// passed as they are.
        /// </summary>
        public IValueConverter EventArgsConverter { get; set; }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            RegisterEvent(EventName);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            DeregisterEvent();
            base.OnDetachingFrom(bindable);
        }

        private static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (EventToCommandBehavior)bindable;

            // The name can be set before or after the behavior is attached.
            if (behavior.AssociatedObject == null)
                return;

            behavior.DeregisterEvent();
            behavior.RegisterEvent((string)newValue);
        }

        private void RegisterEvent(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return;

            _eventInfo = AssociatedObject.GetType().GetRuntimeEvent(name)
                ?? throw new ArgumentException($"EventToCommandBehavior: can't find an event named '{name}'");

            var method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            _handler = method.CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(AssociatedObject, _handler);
        }

        private void DeregisterEvent()
        {
            if (_eventInfo == null)
                return;

            _eventInfo.RemoveEventHandler(AssociatedObject, _handler);
            _eventInfo = null;
            _handler = null;
        }

        private void OnEvent(object sender, object eventArgs)
        {
            if (Command == null)
                return;

            var parameter = EventArgsConverter != null
                ? EventArgsConverter.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentUICulture)
                : eventArgs;

            if (Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
