/// <summary>
/// A Property subclass with only constructors; the second passes its value before the help text, so
/// the base receives the arguments in a different order than this constructor takes them.
/// </summary>
public class ReadOnlyProperty : Property
{
    #region Constructors

    public ReadOnlyProperty()
    {
    }

    public ReadOnlyProperty(string propertyID, string labelText, string helpText, string readOnlyStringValue):
        base(propertyID, labelText, readOnlyStringValue, helpText)
    {
    }

    #endregion
}
