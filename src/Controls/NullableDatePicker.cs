/*
 * Wraps a DatePicker so that a bindable DateTime? can be edited, with null shown by setting Date
 * to MinimumDate. OnPropertyChanged keeps the two values in step. A Date change writes
 * NullableDate, and a NullableDate change writes Date. A MinimumDate change moves Date along while
 * the value is null. The _changeIntern flag stops the echo that each of these writes would cause.
 */
namespace GALTEBEX.CheckInApp.Controls;

/// <summary>
/// Platzhalter für den DatePicker, der nullwerte akzeptiert
/// </summary>
public class NullableDatePicker: DatePicker
{
    public static readonly BindableProperty NullableDateProperty =
        BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(NullableDatePicker), null, BindingMode.TwoWay);

    public static readonly BindableProperty PlaceHolderProperty =
        BindableProperty.Create(nameof(PlaceHolder), typeof(string), typeof(NullableDatePicker), string.Empty);

    /// <summary>
    /// Set while this class writes Date or NullableDate itself, so the change notification that
    /// follows returns early instead of syncing back.
    /// </summary>
    private bool _changeIntern;

    public NullableDatePicker()
    {
        try
        {
            _changeIntern = true;
            Date = MinimumDate;
        }
        finally
        {
            _changeIntern = false;
        }
    }

    public DateTime? NullableDate
    {
        get => (DateTime?)GetValue(NullableDateProperty);
        set => SetValue(NullableDateProperty, value);
    }

    public string PlaceHolder
    {
        get => (string)GetValue(PlaceHolderProperty);
        set => SetValue(PlaceHolderProperty, value);
    }

    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (_changeIntern)
        {
            return;
        }

        if (propertyName == DateProperty.PropertyName)
        {
            try
            {
                _changeIntern = true;
                // A picked date equal to MinimumDate looks the same as the null marker, so it is
                // stored as null.
                if (Date == MinimumDate)
                {
                    NullableDate = null;
                }
                else
                {
                    NullableDate = Date;
                }
            }
            finally
            {
                _changeIntern = false;
            }
        }

        // While the value is null, Date follows the new MinimumDate so that it stays on the marker
        // value.
        if (propertyName == MinimumDateProperty.PropertyName && NullableDate == null)
        {
            try
            {
                _changeIntern = true;
                Date = MinimumDate;
            }
            finally
            {
                _changeIntern = false;
            }
        }

        if (propertyName == NullableDateProperty.PropertyName)
        {
            try
            {
                _changeIntern = true;
                Date = NullableDate ?? MinimumDate;
            }
            finally
            {
                _changeIntern = false;
            }
        }
    }
}
