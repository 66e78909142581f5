// Stand-in for CommunityToolkit.Maui's EventToCommandBehavior (CommunityToolkit.Maui.Behaviors):
// when the named event of the view it is attached to fires, it runs Command with the event's
// arguments. Like the toolkit's behaviors it takes the binding context of that view.
using System.Reflection;
using Microsoft.Maui.Controls;
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors
{
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null,
                propertyChanged: (b, o, n) => ((EventToCommandBehavior)b).Subscribe());

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        static readonly MethodInfo onEventMethod =
            typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

        VisualElement view;
        EventInfo subscribedEvent;
        Delegate handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            view = bindable;
            SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: bindable));
            Subscribe();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            Unsubscribe();
            view = null;
            RemoveBinding(BindingContextProperty);
            base.OnDetachingFrom(bindable);
        }

        void Subscribe()
        {
            Unsubscribe();
            if (view == null || string.IsNullOrEmpty(EventName))
            {
                return;
            }
            var eventInfo = view.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: no event '{EventName}' on {view.GetType().Name}");
            handler = onEventMethod.CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(view, handler);
            subscribedEvent = eventInfo;
        }

        void Unsubscribe()
        {
            if (subscribedEvent != null && view != null)
            {
                subscribedEvent.RemoveEventHandler(view, handler);
            }
            subscribedEvent = null;
            handler = null;
        }

        /// <summary>
        /// The command always gets the event's own arguments, because this stub has no
        /// CommandParameter or EventArgsConverter; the toolkit's behavior has both and passes the
        /// parameter, or the converted arguments, in their place when they are set.
        /// </summary>
        void OnEvent(object sender, object eventArgs)
        {
            var command = Command;
            if (command != null && command.CanExecute(eventArgs))
            {
                command.Execute(eventArgs);
            }
        }
    }
}
