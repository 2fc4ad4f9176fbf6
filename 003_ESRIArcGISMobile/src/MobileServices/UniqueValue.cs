/*
 * Parses a renderer's unique-value string into a read-only map from column index to typed value.
 * The constructor splits the string on the renderer's column delimiter, pairs each piece in order
 * with the renderer's column indexes, and converts each piece to its column's data type. The
 * dictionary interface then offers lookups only, and every mutating member throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Data;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
	#region UniqueValue class

	/// <summary>
	/// Class that represents a unique value of a field used by the <see cref="UniqueValueRenderer"/> to perform the renderer of the features in the <see cref="FeatureLayer"/>
	/// </summary>
	public sealed class UniqueValue : IDictionary<int, object>
	{
		public const string NullString = "<Null>";

		private UniqueValueRenderer m_renderer;
		private Dictionary<int, object> m_values;
		private string m_valueString;

		internal UniqueValue(UniqueValueRenderer renderer, string valueString)
		{
			m_renderer = renderer;
			m_valueString = valueString;

			int indexCount = m_renderer.ColumnIndexes.Count;

			m_values = new Dictionary<int, object>(indexCount);

			string[] values;
			Regex r;
			if (indexCount > 1)
			{
				// The capturing group makes Regex.Split keep each delimiter as its own element, so
				// the loop below must skip those; e.g. "A|1" with delimiter "|" splits into "A",
				// "|", "1".
				r = new Regex("(" + Regex.Escape(m_renderer.ColumnDelimiter) + ")");
				values = r.Split(valueString);
			}
			else
			{
				values = new string[1] { valueString };
			}

			// cnt1 walks every split piece, while cnt2 advances only on value pieces and so
			// selects the next column index.
			for (int cnt1 = 0, cnt2 = 0, len = values.Length; cnt1 < len; cnt1++)
			{
				if (string.Compare(values[cnt1], m_renderer.ColumnDelimiter, false) == 0)
					continue;

				// More value pieces than columns throws; fewer pieces leave the remaining columns
				// with no entry.
				if (cnt2 >= indexCount)
					throw new InvalidOperationException("Invalid value, verify if the value contains the field delimiter.");

				// A column index repeated in ColumnIndexes makes the second Add throw
				// ArgumentException.
				int index = m_renderer.ColumnIndexes[cnt2++];

				DataColumn column = m_renderer.Layer.Columns[index];

				// The null marker is matched without regard to case and stored as DBNull.
				if (string.Compare(values[cnt1], NullString, true) == 0)
				{
					m_values.Add(index, DBNull.Value);
					continue;
				}

				// A piece that cannot be converted to the column's type is stored as DBNull
				// instead of failing the whole value.
				try
				{
					object value = Convert.ChangeType(values[cnt1], column.DataType, CultureInfo.InvariantCulture);
					m_values.Add(index, value);
				}
				catch
				{
					m_values.Add(index, DBNull.Value);
				}
			}
		}
		public object this[string columnName]
		{
			// A name missing from the layer's columns gives index -1, which has no entry, so the
			// lookup throws KeyNotFoundException.
			get { return this[m_renderer.Layer.Columns.IndexOf(columnName)]; }
		}

		public override string ToString()
		{
			return m_valueString;
		}

		#region IDictionary implementation

		void IDictionary<int, object>.Add(int key, object value)
		{
			throw new NotSupportedException();
		}

		public bool ContainsKey(int key)
		{
			return m_values.ContainsKey(key);
		}

		public ICollection<int> Keys
		{
			get { return m_values.Keys; }
		}

		bool IDictionary<int, object>.Remove(int key)
		{
			throw new NotSupportedException();
		}

		public bool TryGetValue(int key, out object value)
		{
			return m_values.TryGetValue(key, out value);
		}

		public ICollection<object> Values
		{
			get { return m_values.Values; }
		}

		public object this[int key]
		{
			get { return m_values[key]; }
			set { throw new NotSupportedException(); }
		}

		void ICollection<KeyValuePair<int, object>>.Add(KeyValuePair<int, object> item)
		{
			throw new NotSupportedException();
		}

		void ICollection<KeyValuePair<int, object>>.Clear()
		{
			throw new NotSupportedException();
		}

		bool ICollection<KeyValuePair<int, object>>.Contains(KeyValuePair<int, object> item)
		{
			return (m_values as ICollection<KeyValuePair<int, object>>).Contains(item);
		}

		void ICollection<KeyValuePair<int, object>>.CopyTo(KeyValuePair<int, object>[] array, int arrayIndex)
		{
			(m_values as ICollection<KeyValuePair<int, object>>).CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return m_values.Count; }
		}

		bool ICollection<KeyValuePair<int, object>>.IsReadOnly
		{
			get { return true; }
		}

		bool ICollection<KeyValuePair<int, object>>.Remove(KeyValuePair<int, object> item)
		{
			throw new NotSupportedException();
		}

		public IEnumerator<KeyValuePair<int, object>> GetEnumerator()
		{
			return m_values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_values.GetEnumerator();
		}

		#endregion

	}
	#endregion

}
