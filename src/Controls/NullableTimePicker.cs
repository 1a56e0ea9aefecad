namespace GALTEBEX.CheckInApp.Controls;

/// <summary>
/// Platzhalter für den TimePicker, der nullwerte akzeptiert
/// </summary>
public class NullableTimePicker : TimePicker
{
    public static readonly BindableProperty NullableTimeProperty =
        BindableProperty.Create(nameof(NullableTime), typeof(TimeSpan?), typeof(NullableTimePicker), null, BindingMode.TwoWay);

    public static readonly BindableProperty PlaceHolderProperty =
        BindableProperty.Create(nameof(PlaceHolder), typeof(string), typeof(NullableTimePicker), string.Empty);

    public TimeSpan? NullableTime
    {
        get => (TimeSpan?)GetValue(NullableTimeProperty);
        set => SetValue(NullableTimeProperty, value);
    }

    public string PlaceHolder
    {
        get => (string)GetValue(PlaceHolderProperty);
        set => SetValue(PlaceHolderProperty, value);
    }

    /// <summary>
    /// Removes the time; the picker then shows the placeholder.
    /// </summary>
    public void ClearTime()
    {
        NullableTime = null;
    }

    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // Time and NullableTime follow each other; an unchanged value raises no further change.
        if (propertyName == TimeProperty.PropertyName)
        {
            NullableTime = Time;
        }
        else if (propertyName == NullableTimeProperty.PropertyName)
        {
            Time = NullableTime;
        }
    }
}
