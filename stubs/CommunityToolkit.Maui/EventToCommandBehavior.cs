// Stand-in for CommunityToolkit.Maui's EventToCommandBehavior: runs Command when the attached
// element raises the event named by EventName, with CommandParameter or else the event's args.
using System.Reflection;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors;

public class EventToCommandBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty =
        BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

    static readonly MethodInfo handlerMethod = typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic)!;
    EventInfo? eventInfo;
    Delegate? handler;

    public string? EventName { get => (string?)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnElementBindingContextChanged;
        eventInfo = bindable.GetType().GetRuntimeEvent(EventName ?? "")
            ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}");
        handler = handlerMethod.CreateDelegate(eventInfo.EventHandlerType!, this);
        eventInfo.AddEventHandler(bindable, handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        bindable.BindingContextChanged -= OnElementBindingContextChanged;
        eventInfo?.RemoveEventHandler(bindable, handler);
        base.OnDetachingFrom(bindable);
    }

    void OnElementBindingContextChanged(object? sender, EventArgs e) => BindingContext = ((BindableObject)sender!).BindingContext;

    void OnEvent(object? sender, object? eventArgs)
    {
        // There is no EventArgsConverter as in the toolkit, so the event's args are passed on
        // unconverted.
        var parameter = CommandParameter ?? eventArgs;
        if (Command?.CanExecute(parameter) == true)
            Command.Execute(parameter);
    }
}

/// <summary>
/// Adds nothing, whereas the toolkit's generic version casts the parameter to TType before it runs
/// the command.
/// </summary>
public class EventToCommandBehavior<TType> : EventToCommandBehavior
{
}
