/*
 * Sealed unique-value entry with a string-keyed getter and an int-keyed setter. It also exposes a
 * key collection, a value collection and a count.
 */
using System.Collections;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public sealed class UniqueValue
    {
        public object this[string valueKey] { get { return null; } }
        public object this[int valueKey] { set { } }
        
        public UniqueValue() { }
        
        public ICollection<int> Keys { get; }
        public ICollection<object> Values { get; }
        public int Count { get; }
    }
}
