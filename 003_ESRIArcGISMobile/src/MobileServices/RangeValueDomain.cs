/*
 * Holds a named range domain whose bounds come from a native domain handle, and tests proposed
 * values against those bounds.
 */
using System;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
	public class RangeValueDomain : IDomain
	{
		internal RangeValueDomain(string name)
		{
			m_name = name;
		}

		internal void Initialize(NativeFieldType fieldType, IntPtr domainHandle)
		{
			MinimumValue = MobileCoreApi.RangeDomain_GetMinValue(domainHandle);
			MaximumValue = MobileCoreApi.RangeDomain_GetMaxValue(domainHandle);
		}

		private string m_name;
		public string Name
		{
			get { return m_name; }
		}

		private object m_minValue;
		public object MinimumValue
		{
			get { return m_minValue; }
			internal set { m_minValue = value; }
		}

		private object m_maxValue;
		public object MaximumValue
		{
			get { return m_maxValue; }
			internal set { m_maxValue = value; }
		}

		public bool Validate(object proposedValue)
		{
			// A value passes when minimum ≤ value ≤ maximum, so both ends are inclusive. Each
			// comparison is made by the bound's own IComparable.
			IComparable minComparable = MinimumValue as IComparable;
			if (minComparable.CompareTo(proposedValue) > 0)
				return false;
			IComparable maxComparable = MaximumValue as IComparable;
			if (maxComparable.CompareTo(proposedValue) < 0)
				return false;
			return true;
		}
	}
}
