// Stand-in for CommunityToolkit.Maui (not served here): runs a command when an event of the element fires.
using System.Reflection;
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors;

public class EventToCommandBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty =
        BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

    VisualElement? _element;
    EventInfo? _eventInfo;
    Delegate? _handler;

    public string? EventName
    {
        get => (string?)GetValue(EventNameProperty);
        set => SetValue(EventNameProperty, value);
    }

    public ICommand? Command
    {
        get => (ICommand?)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object? CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        _element = bindable;
        // A behavior does not inherit the element's binding context by itself.
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnElementBindingContextChanged;

        // EventName is read only here, at attach time, so changing it later does not move the
        // handler. The toolkit's behavior re-registers when EventName changes.
        _eventInfo = bindable.GetType().GetRuntimeEvent(EventName!)
            ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}");
        _handler = Delegate.CreateDelegate(_eventInfo.EventHandlerType!, this,
            GetType().GetMethod(nameof(OnEventRaised), BindingFlags.Instance | BindingFlags.NonPublic)!);
        _eventInfo.AddEventHandler(bindable, _handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        _eventInfo?.RemoveEventHandler(bindable, _handler);
        bindable.BindingContextChanged -= OnElementBindingContextChanged;
        _element = null;
        base.OnDetachingFrom(bindable);
    }

    void OnElementBindingContextChanged(object? sender, EventArgs e) => BindingContext = _element?.BindingContext;

    void OnEventRaised(object? sender, EventArgs e)
    {
        // With no CommandParameter, the raw event args go to the command. The toolkit first passes
        // them through its EventArgsConverter, which this stub lacks.
        var parameter = CommandParameter ?? e;
        if (Command?.CanExecute(parameter) == true)
        {
            Command.Execute(parameter);
        }
    }
}
