/*
 * Turns a filter string into a chain of criteria and tests items against it. Each criterion holds
 * a property name (with at most one nested level), an operator, a comparison value and a connector
 * to the next criterion. The public constructor parses the string, builds the chain and copies the
 * first node into itself, so the instance becomes the head. MeetsFilterCriteria evaluates the head
 * by the runtime type of the property value, then folds in the rest of the chain by recursing
 * through the connectors. Property descriptors are resolved while parsing, so unknown property
 * names fail then.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Globalization;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// The Filter class facilitates data grid filtering by providing an encapsulation
    /// of a data filter where each filter criterion is a node in a linked list
    /// </summary>
    /// <typeparam name="T">The object type that matches the content of the filtered collection</typeparam>
    internal class Filter<T>
    {
        /// <summary>
        /// The property name as written, or the part before the dot once InitializeFilter has split
        /// it.
        /// </summary>
        private string m_propName;
        /// <summary>
        /// Second-level property, read from the value of m_propName. It is null when the name has
        /// no dot.
        /// </summary>
        private string m_nestedPropName;
        private string m_operand;
        private string m_comparisonValue;
        /// <summary>
        /// Compared to "and" or "or" ignoring case. It is empty when nothing followed the
        /// criterion.
        /// </summary>
        private string m_connector;
        // cache the PropertyDescriptor for the property from the type cache
        PropertyDescriptor m_propertyDescriptor;

        /// <summary>
        /// The next criterion in the chain. Null marks the end.
        /// </summary>
        private Filter<T> m_nextFilter;

        public Filter(string filterString)
        {
            // Captures the property (optionally with one dot), the operator, the value with
            // surrounding quotes and leading or trailing * and % stripped, and an optional
            // connector. For "Name like 'ab' and Size = '3'" it yields Name/like/ab/and, then
            // Size/=/3/(empty).
            Regex rx = new Regex(@"(?<property>\w*\.{0,1}\w*)\s*(?<operand>==|!=|like|LIKE|=)\s*['""]*\*?%?(?<comparisonValue>\w*!*=*\s*\w*)\*?%?['""]*\s*(?<connector>AND|and|And|OR|Or|or)*\s*"
                    , RegexOptions.ExplicitCapture);

            MatchCollection matches = rx.Matches(filterString);

            // While building, initialFilter is the tail that gets the next link and rootFilter is
            // the head.
            Filter<T> initialFilter = null;
            Filter<T> rootFilter = null;
            foreach (Match match in matches)
            {
                if (match.Success)
                {
                    Filter<T> currentFilter = new Filter<T>(
                               match.Groups["property"].Value,
                               match.Groups["operand"].Value,
                               match.Groups["comparisonValue"].Value,
                               match.Groups["connector"].Value);

                    if (initialFilter != null)
                    {
                        initialFilter.m_nextFilter = currentFilter;
                    }
                    initialFilter = currentFilter;

                    if (rootFilter == null)
                    {
                        rootFilter = currentFilter;
                    }
                }
                else
                {
                    throw new InvalidOperationException("Filter string is in an invalid format.");
                }
            }

            // The head's fields are copied into this instance, and the rest of the chain is
            // reached through the copied m_nextFilter.
            this.CopyPropertiesFrom(rootFilter);
        }

        private void CopyPropertiesFrom(Filter<T> rootFilter)
        {
            this.m_propName = rootFilter.m_propName;
            this.m_nestedPropName = rootFilter.m_nestedPropName;
            this.m_operand = rootFilter.m_operand;
            this.m_comparisonValue = rootFilter.m_comparisonValue;
            this.m_connector = rootFilter.m_connector;
            this.m_propertyDescriptor = rootFilter.m_propertyDescriptor;
            this.m_nextFilter = rootFilter.m_nextFilter;
        }


        /// <summary>
        /// Builds one criterion. Its descriptor is resolved immediately, so a bad property name
        /// throws while the string is parsed rather than while items are tested.
        /// </summary>
        private Filter(string property, string operand, string comparisonValue, string connector)
        {
            this.m_propName = property;
            this.m_operand = operand;
            this.m_comparisonValue = comparisonValue;
            if (m_comparisonValue == null)
            {
                m_comparisonValue = string.Empty;
            }
            this.m_connector = connector;
            InitializeFilter();
        }

        /// <summary>
        /// For example, "Owner.Name" becomes m_propName "Owner" and m_nestedPropName "Name". The
        /// IndexOf &gt; 0 test means a leading dot is not treated as nesting, and more than one dot
        /// throws NotSupportedException.
        /// </summary>
        private void InitializeFilter()
        {
            // first check if the property may be nested (i.e. span more than one level)
            if (m_propName.IndexOf('.') > 0)
            {
                string[] propSplit = m_propName.Split(new char[] { '.' });
                if (propSplit.Length != 2)
                {
                    throw new NotSupportedException("One 1 level of nesting is allowed when filtering properties.");
                }
                m_propName = propSplit[0];
                m_nestedPropName = propSplit[1];
            }

            // The name lookup on T returns null when there is no match, which leads to the
            // InvalidCastException below.
            m_propertyDescriptor = TypeDescriptor.GetProperties(typeof(T))[m_propName];
            if (m_propertyDescriptor == null)
            {
                throw new InvalidCastException("Property " + m_propName + " not found");
            }
        }

        /// <summary>
        /// The runtime type of the value picks the comparison family: integral, floating point,
        /// bool, or text for everything else, including null. An operator that the chosen family
        /// does not handle leaves the result false, so "like" on an int property never matches.
        /// </summary>
        public bool MeetsFilterCriteria(object item)
        {
            object value = this.m_propertyDescriptor.GetValue(item);
            bool thisFilterMeetsCriteria = false;

            if (!string.IsNullOrEmpty(m_nestedPropName) && value != null)
            {
                // The nested property is looked up on the value's runtime type. A null outer value
                // skips the lookup and is compared as an empty string.
                value = TypeDescriptor.GetProperties(value)[m_nestedPropName].GetValue(value);
            }

            // For values that are integral, use integral filtering
            if (value is short || value is byte || value is int || value is long)
            {
                long longVal = Convert.ToInt64(value);
                // The comparison text is parsed on every call with the current UI culture. Text
                // that is not a number throws a FormatException from Convert. For example, value 5
                // with "=" and "5" matches.
                long longComparison = Convert.ToInt64(m_comparisonValue, CultureInfo.CurrentUICulture.NumberFormat);

                if (m_operand == "==" || m_operand == "=")
                {
                    thisFilterMeetsCriteria = (longVal == longComparison);
                }
                else if (m_operand == "!=" || m_operand == "<>")
                {
                    thisFilterMeetsCriteria = (longVal != longComparison);
                }
                else if (m_operand == "<")
                {
                    thisFilterMeetsCriteria = (longVal < longComparison);
                }
                else if (m_operand == "<=")
                {
                    thisFilterMeetsCriteria = (longVal <= longComparison);
                }
                else if (m_operand == ">")
                {
                    thisFilterMeetsCriteria = (longVal > longComparison);
                }
                else if (m_operand == ">=")
                {
                    thisFilterMeetsCriteria = (longVal >= longComparison);
                }
            }
            else if (value is float || value is double || value is decimal)
            {
                // if the propery is of type float, double or decimal, then use filtering that is more specialized
                // for these types
                double dblValue = Convert.ToDouble(value);
                // Decimal values are converted to double, so equality is tested on the converted
                // doubles.
                double dblComparison = Convert.ToDouble(m_comparisonValue, CultureInfo.CurrentUICulture.NumberFormat);

                if (m_operand == "==" || m_operand == "=")
                {
                    thisFilterMeetsCriteria = (dblValue == dblComparison);
                }
                else if (m_operand == "!=" || m_operand == "<>")
                {
                    thisFilterMeetsCriteria = (dblValue != dblComparison);
                }
                else if (m_operand == "<")
                {
                    thisFilterMeetsCriteria = (dblValue < dblComparison);
                }
                else if (m_operand == "<=")
                {
                    thisFilterMeetsCriteria = (dblValue <= dblComparison);
                }
                else if (m_operand == ">")
                {
                    thisFilterMeetsCriteria = (dblValue > dblComparison);
                }
                else if (m_operand == ">=")
                {
                    thisFilterMeetsCriteria = (dblValue >= dblComparison);
                }
            }
            else if (value is bool)
            {
                bool boolVal = (bool)value;
                bool boolComparison = Convert.ToBoolean(m_comparisonValue, CultureInfo.CurrentUICulture.NumberFormat);

                if (m_operand == "==" || m_operand == "=")
                {
                    thisFilterMeetsCriteria = (boolVal == boolComparison);
                }
                else if (m_operand == "!=" || m_operand == "<>")
                {
                    thisFilterMeetsCriteria = (boolVal != boolComparison);
                }
            }
            else
            {
                // Null becomes an empty string, so a filter such as Name = '' matches items whose
                // Name is null.
                string stringVal = (value != null) ? value.ToString() : string.Empty;

                if (m_operand == "==" || m_operand == "=")
                {
                    // Plain string equality, so the match is case-sensitive.
                    thisFilterMeetsCriteria = (stringVal == m_comparisonValue);
                }
                else if (m_operand == "!=" || m_operand == "<>")
                {
                    thisFilterMeetsCriteria = (stringVal != m_comparisonValue);
                }
                else if (m_operand == "like" || m_operand == "LIKE")
                {
                    if (string.IsNullOrEmpty(m_comparisonValue))
                    {
                        thisFilterMeetsCriteria = true;
                    }
                    else
                    {
                        // A substring test that ignores case. For example, "Main Street" like
                        // "street" is true. Any * or % around the value was already stripped by
                        // the regex, so they are not wildcards here.
                        thisFilterMeetsCriteria = (stringVal.IndexOf(m_comparisonValue, StringComparison.InvariantCultureIgnoreCase) >= 0);
                    }
                }
            }

            // Evaluation groups to the right: "A and B or C" is computed as A && (B || C). The &&
            // and || short-circuit, so later criteria may not be evaluated. A connector that is
            // neither "and" nor "or" ignores the rest of the chain.
            if (m_nextFilter != null)
            {
                if (string.Compare(m_connector, "and", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    thisFilterMeetsCriteria = thisFilterMeetsCriteria && m_nextFilter.MeetsFilterCriteria(item);
                }
                else if (string.Compare(m_connector, "or", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    thisFilterMeetsCriteria = thisFilterMeetsCriteria || m_nextFilter.MeetsFilterCriteria(item);
                }
            }
            return thisFilterMeetsCriteria;
        }
    }
}
