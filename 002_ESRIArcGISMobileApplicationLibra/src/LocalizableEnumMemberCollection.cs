/*
 * Builds, for enum T, a list that pairs each enum value with a display string. The string comes
 * from the application's resources, or is the member name when no resource text exists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	internal class LocalizableEnumMemberCollection<T> : List<KeyValuePair<T, string>>
	{
		public LocalizableEnumMemberCollection()
		{
			Type type = typeof(T);

			// T carries no enum constraint, so a non-enum type argument is rejected here at run
			// time.
			if (!type.IsEnum)
			{
				throw new ArgumentException("Type must be Enum");
			}

			foreach (System.Reflection.FieldInfo info in type.GetFields())
			{
				// GetFields on an enum also returns the instance backing field; the public-static
				// filter keeps only the declared members.
				if (info.IsPublic && info.IsStatic)
				{
					T value = (T)info.GetValue(null);
					// A value that the enumeration names more than once is listed once.
					if (Exists(delegate(KeyValuePair<T, string> pair) { return pair.Key.Equals(value); }))
						continue;
					// The boxing cast through object is needed because an unconstrained T cannot
					// be cast straight to Enum.
					string description = ApplicationManager.GetResourceString((Enum)(object)value);

					if (String.IsNullOrEmpty(description))
					{
						// For example, a member with no resource text shows under its own name, as
						// ToString returns it.
						description = value.ToString(); //return the string of the enum type.
					}

					base.Add(new KeyValuePair<T, string>(value, description));
				}
			}
		}

		#region Overrides

		/// <summary>
		/// Removes entries by enum key rather than by whole pair, comparing keys with Equals.
		/// </summary>
		public void Remove(T item)
		{
			for (int i = 0; i < Count; i++)
			{
				KeyValuePair<T, string> pair = this[i];
				if (pair.Key.Equals(item))
					base.Remove(pair);
			}
		}

		#endregion
	}
}
