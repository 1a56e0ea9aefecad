/*
 * Carries the name of a changed property; the implicit conversion lets a bare string stand in for
 * the args.
 */
namespace GALTEBEX.CheckInApp.ViewModels;

public class CanExecuteChangedArgs
{
    public static implicit operator CanExecuteChangedArgs(string propertyName) => new(propertyName);

    public CanExecuteChangedArgs(string changedPropertyName)
    {
        ChangedPropertyName = changedPropertyName;
    }

    public string ChangedPropertyName { get; }

    public bool HasChanged(string propertyName)
    {
        // Case-sensitive, culture-invariant match; two null names count as equal.
        return string.Equals(propertyName, ChangedPropertyName, StringComparison.InvariantCulture);
    }
}
