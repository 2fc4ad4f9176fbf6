/*
 * Builds a list of every value declared by the enum type T, and throws ArgumentException when T is
 * not an enum.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    internal class EnumMemberCollection<T> : List<T>
    {
        public EnumMemberCollection()
        {
            Type enumType = typeof(T);
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("Type must be Enum");
            }

            System.Reflection.FieldInfo[] fields = enumType.GetFields();
            foreach (var fieldInfo in fields)
            {
                // Enum members are public static fields; the instance field holding the underlying
                // value fails this test.
                if (fieldInfo.IsPublic && fieldInfo.IsStatic)
                {
                    T item = (T)fieldInfo.GetValue(null);
                    Add(item);
                }
            }
        }
    }
}
