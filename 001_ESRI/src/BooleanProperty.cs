/*
 * Property whose value is the boolean as lowercase text, so true is stored as "true".
 */
using System;


public class BooleanProperty : Property
{
    public BooleanProperty()
    { }

    public BooleanProperty(string propertyID, string labelText, string helpText, bool value)
        : base(propertyID, labelText, Convert.ToString(value).ToLower(), helpText)
    { }
}
