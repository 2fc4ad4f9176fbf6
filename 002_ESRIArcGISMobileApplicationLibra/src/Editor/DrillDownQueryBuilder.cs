using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
   // This structure will build a proper SQL query fromthe clauses being provided to the drill down tool.
   // It supports keeping track of ranges and eliminating redundant parts using rules such as:
   // 1)  Greater Than clauses mutually exclusive with Less Than clauses (the new clause wins)
   // 2)  Range values winning over the default (does a Contains())

   /// <summary>
   /// This class builds a query from the provided definition queries and conditions.
   /// </summary>
   internal class DrillDownQueryBuilder
   {
      /// <summary>
      /// Creates a new instance of this query builder.
      /// </summary>
      public DrillDownQueryBuilder()
      {
         // Conditions are grouped by key first, then by range category, so each key holds at most
         // one condition per category.
         m_dictionary = new Dictionary<string, Dictionary<RangeCategory, Condition>>();
      }

      /// <summary>
      /// Outer key is Condition.Key (the column name, or the static key when no column is set);
      /// inner key is the operator's range category.
      /// </summary>
      private Dictionary<string, Dictionary<RangeCategory, Condition>> m_dictionary;
      /// <summary>
      /// Never assigned here, so every part is joined with the default ClauseConnector value's
      /// text.
      /// </summary>
      private ClauseConnector m_partConnector;

      /// <summary>
      /// Checks if a condition with the specified column name is included in the Query Builder.
      /// </summary>
      /// <returns>True if a condition with the specified column name is included in the Query Builder and false otherwise.</returns>
      public bool ContainsKey(string columnName)
      {
         return m_dictionary.ContainsKey(columnName);
      }

      /// <summary>
      /// Removes the condition with the specified column name from the query.
      /// </summary>
      public void RemovePart(string columnName)
      {
         if (m_dictionary.ContainsKey(columnName))
         {
            m_dictionary.Remove(columnName);
         }
      }

      /// <summary>
      /// Clears the query of all conditions.
      /// </summary>
      public void Clear()
      {
         m_dictionary.Clear();
      }

      /// <summary>
      /// Adds a  condition part to the query.
      /// </summary>
      public void AddPart(Condition condition)
      {
         // Conditions for the same column share one inner dictionary; a condition with no column
         // and an empty key still gets its own entry under that key.
         string category = condition.Key;
         
         Dictionary <RangeCategory, Condition> existingDictionary;
         if (m_dictionary.ContainsKey(category))
            existingDictionary = m_dictionary[category];
         else
         {
            existingDictionary = new Dictionary<RangeCategory, Condition>();
            m_dictionary.Add(category, existingDictionary);
         }

         // Get the operator from that string
         RangeCategory rangeCategory = RangeCategory.NotSupported;
         // A condition built from a key and query has no operator, so it is filed under
         // NotSupported.
         if (condition.ActiveOperator != null)
            rangeCategory = condition.ActiveOperator.RangeCategory;

         // Check these two cases:
         // Case (1):  If this clause is for a range, we want to know whether the operator is > or <.
         //            We can only really do one sided-ranges, so remove defaults and use new value (Contains vs Between)
         // Case (2):  If the operator is > or <, we want to remove any NotSupported (default) ranges on this category. 
         //            We can really do one-sided ranges
         if (rangeCategory == RangeCategory.NotSupported)
         {
            // remove any ranges
            if (existingDictionary.ContainsKey(RangeCategory.GreaterThan))
               existingDictionary.Remove(RangeCategory.GreaterThan);
            // An equality-style condition replaces both one-sided bounds on this key, so at most
            // the new NotSupported entry is left.
            if (existingDictionary.ContainsKey(RangeCategory.LessThan))
               existingDictionary.Remove(RangeCategory.LessThan);
         }
         else if (rangeCategory == RangeCategory.GreaterThan)
         {
            // remove any other (i.e. non specific ranges)
            if (existingDictionary.ContainsKey(RangeCategory.NotSupported))
               existingDictionary.Remove(RangeCategory.NotSupported);
         }
         else if (rangeCategory == RangeCategory.LessThan)
         {
            // remove any other (i.e. non specific ranges)
            if (existingDictionary.ContainsKey(RangeCategory.NotSupported))
               existingDictionary.Remove(RangeCategory.NotSupported);
         }
         // The new condition always wins over an earlier one in the same category, e.g. adding "<
         // 10" after "< 20" keeps only "< 10", while a "> 5" added next keeps both sides of the
         // range.
         if (existingDictionary.ContainsKey(rangeCategory))
            existingDictionary[rangeCategory] = condition;
         else
            existingDictionary.Add(rangeCategory, condition);
      }

      /// <summary>
      /// Converts the contents of this HierarchyQueryBuilder to an SQL WHERE clause statement.
      /// </summary>
      public override string ToString()
      {
         StringBuilder sb = new StringBuilder();
         // Output order follows the dictionary's enumeration, so callers should not rely on the
         // order in which parts were added.
         foreach (Dictionary<RangeCategory, Condition> key in  m_dictionary.Values)
         {
            foreach (Condition condition in key.Values)
            {
               // The connector goes between parts only, never before the first one. An empty
               // builder returns an empty string.
               if (sb.Length > 0)
                  sb.Append(" " + m_partConnector.ToString() + " ");
               // A condition that renders empty (for example an unsupported date operator) still
               // gets a connector before it, which can leave a dangling connector.
               sb.Append(condition.ToString());
            }
         }
         return sb.ToString();
      }
   }

   /// <summary>
   /// A clause that has children (queries or contidions)
   /// </summary>
   internal class Clause : IClausePart
   {
      /// <summary>
      /// Parts are emitted in insertion order; each part's own Connector joins it to the part
      /// before it.
      /// </summary>
      private System.Collections.ObjectModel.Collection<IClausePart> m_parts = new System.Collections.ObjectModel.Collection<IClausePart>();
      private ClauseConnector m_connector;

      /// <summary>
      /// Adds a SQL clause part to the query.
      /// </summary>
      /// <param name="part">The IconditionPart to be added to the query.</param>
      public void AddPart(IClausePart part)
      {
         m_parts.Add(part);
      }

      /// <summary>
      /// Clears the query of all conditions.
      /// </summary>
      public void Clear()
      {
         m_parts.Clear();
      }

      /// <summary>
      /// How this clause  connects  to the proceeding clause.
      /// </summary>
      public ClauseConnector Connector
      {
         get
         {
            return m_connector;
         }
         set
         {
             m_connector = value;
         }
      }

      /// <QuarryXMLHelperfor description="ToString"/>
      public override string ToString()
      {
         StringBuilder sb = new StringBuilder();
         string text;

         foreach (IClausePart part in m_parts)
         {
            text = part.ToString();
            // Empty parts are skipped entirely, so they add neither text nor a connector. The
            // first part's connector is never written.
            if (text.Length > 0)
            {
               if (sb.Length > 0)
                  sb.Append(" " + part.Connector.ToString() + " ");

               sb.Append(text);
            }
         }

         // Wrapped in parentheses only when something was written, so an empty clause yields ""
         // rather than "()".
         if (sb.Length > 0)
         {
            sb.Insert(0, "(");
            sb.Append(")");
         }

         return sb.ToString();
      }
   }

   /// <summary>
   /// Represents a condition to add to a <see cref="T:Clause"/> in for drilldown.
   /// </summary>
   internal class Condition : IClausePart
   {
      private string m_key = string.Empty;
      private DataColumn m_dc;
      private ConditionOperator m_activeOperator;
      private object m_value;
      private string m_definedQuery;
      private ClauseConnector m_connector;

      /// <summary>
      /// Constructs a new instance of the Condition object.
      /// </summary>
      /// <param name="key">Key which identifies this condition.</param>
      /// <param name="query">The query stored by this condition.</param>
      public Condition(string key, string query)
      {
         m_key = key;
         m_definedQuery = query;
      }

      /// <summary>
      /// Constructs a new instance of the Condition object.
      /// </summary>
      /// <param name="dc">The <see cref="System.Data.DataColumn"/> to filter on</param>
      /// <param name="activeOperator"> The <see cref="ConditionOperator"/> to use in the condition expression.</param> 
      /// <param name="value">The value to check against in the condition expression.</param>
      public Condition(DataColumn dc, ConditionOperator activeOperator, object value) : this (dc, activeOperator, value, ClauseConnector.And)
      {}

      /// <summary>
      /// Constructs a new instance of the Condition object.
      /// </summary>
      /// <param name="dc">The <see cref="System.Data.DataColumn"/> to filter on</param>
      /// <param name="activeOperator"> The <see cref="ConditionOperator"/> to use in the condition expression.</param> 
      /// <param name="value">The value to check against in the condition expression.</param>
      /// <param name="connector">How this clause will be connected to the proceeding clause</param>
      public Condition(DataColumn dc, ConditionOperator activeOperator, object value, ClauseConnector connector)
      {
         m_dc = dc;
         m_activeOperator = activeOperator;
         m_value = value; 
         m_connector = connector;
      }

      /// <summary>
      /// Returns the <see cref="System.Data.DataColumn"/> this condition applies to.
      /// </summary>
      public DataColumn DataColumn
      {
         get
         {
            return m_dc;
         }
      }

      /// <summary>
      /// The key this condition uses to identify itself.  This could be a column name, field aggregate name, or a static name.
      /// </summary>
      public string Key
      {
         get 
         {
            // A column name takes precedence over the key passed to the key-and-query constructor.
            if (m_dc != null)
               return m_dc.ColumnName;
            else
               return m_key;
         }
      }

      /// <summary>
      /// Returns what operator to use. 
      /// </summary>
      public ConditionOperator ActiveOperator
      {
         get
         {
            return m_activeOperator;
         }
      }

      /// <summary>
      /// How this condition  connects  to the proceeding condition.
      /// </summary>
      public ClauseConnector Connector
      {
         get
         {
            return m_connector;
         }
         set
         {
            m_connector = value;
         }
      }

      /// <summary>
      /// Returns what value to check against in the condition expression.
      /// </summary>
      public object Value
      {
         get
         {
            return m_value;
         }
      }

      /// <summary>Returns the string representation of a Condition object. This can be used as a part of a complete SQL WHERE clause statement.</summary>
      /// 
      /// <returns>A string that contains a SQL WHERE clause statement.</returns>
      public override string ToString()
      {
         // A predefined query overrides any column, operator or value.
         if (!string.IsNullOrEmpty(m_definedQuery)) 
            return m_definedQuery;
         else
         {
            if (m_dc != null)
            {
               // Values are parsed with the UI culture but written with the US culture, so a "1,5"
               // typed under a comma-decimal culture becomes 1.5 in the expression.
               if (Utility.IsNumeric(m_dc.DataType))
               {
                  try
                  {
                     if (m_dc.DataType == typeof(Double))
                     {
                        System.Double num = Convert.ToDouble(m_value, CultureInfo.CurrentUICulture);
                        return "(" + m_dc.ColumnName + " " + m_activeOperator.ToString() + " " + num.ToString(ApplicationManager.EnglishUSCulture.NumberFormat) + ")";
                     }
                     else if (m_dc.DataType == typeof(Int32))
                     {
                        int num = Convert.ToInt32(m_value, CultureInfo.CurrentUICulture);
                        return "(" + m_dc.ColumnName + " " + m_activeOperator.ToString() + " " + num.ToString(ApplicationManager.EnglishUSCulture.NumberFormat) + ")";
                     }
                     else if (m_dc.DataType == typeof(Single))
                     {
                        float num = Convert.ToSingle(m_value, CultureInfo.CurrentUICulture);
                        return "(" + m_dc.ColumnName + " " + m_activeOperator.ToString() + " " + num.ToString(ApplicationManager.EnglishUSCulture.NumberFormat) + ")";
                     }
                     else if (m_dc.DataType == typeof(Int64))
                     {
                        long num = Convert.ToInt64(m_value, CultureInfo.CurrentUICulture);
                        return "(" + m_dc.ColumnName + " " + m_activeOperator.ToString() + " " + num.ToString(ApplicationManager.EnglishUSCulture.NumberFormat) + ")";
                     }
                     else if (m_dc.DataType == typeof(Int16))
                     {
                        short num = Convert.ToInt16(m_value, CultureInfo.CurrentUICulture);
                        return "(" + m_dc.ColumnName + " " + m_activeOperator.ToString() + " " + num.ToString(ApplicationManager.EnglishUSCulture.NumberFormat) + ")";
                     }
                     else if (m_dc.DataType == typeof(Decimal))
                     {
                        decimal num = Convert.ToDecimal(m_value, CultureInfo.CurrentUICulture);
                        return "(" + m_dc.ColumnName + " " + m_activeOperator.ToString() + " " + num.ToString(ApplicationManager.EnglishUSCulture.NumberFormat) + ")";
                     }
                     else
                     {
                        // Other numeric types fall through to the value's own ToString, which uses
                        // the current culture.
                        return "(" + m_dc.ColumnName + " " + m_activeOperator.ToString() + " " + m_value.ToString() + ")";
                     }
                  }
                  catch (Exception)
                  {
                     // If conversion fails the raw value is inserted unformatted, so the
                     // expression may still be rejected later.
                     return "(" + m_dc.ColumnName + " " + m_activeOperator.ToString() + " " + m_value.ToString() + ")";
                  }
               }
               else if ((m_dc.DataType == typeof(Boolean)))
               {
                  return "(" + m_dc.ColumnName + " " + m_activeOperator.ToString() + " " + m_value.ToString() + ")";
               }
               else if ((m_dc.DataType == typeof(DateTime)))
               {
                  System.IFormatProvider newUS = ApplicationManager.EnglishUSCulture.DateTimeFormat;
                  // "On" covers the whole day, e.g. 2 Mar 14:30 becomes 00:00:00 through 23:59:59
                  // of 2 Mar in the "u" format between # delimiters.
                  if (m_activeOperator == ConditionOperators.On)
                  {
                     // The value must be a boxed DateTime; any other type throws
                     // InvalidCastException here.
                     DateTime dt = (DateTime)m_value;
                     DateTime startDate = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
                     DateTime endDate = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59);

                     return "(" + m_dc.ColumnName + " >= #" + startDate.ToString("u", newUS) + "# AND " + m_dc.ColumnName + " <= #" + endDate.ToString("u", newUS) + "#)";
                  }
                  else if (m_activeOperator == ConditionOperators.After)
                  {
                     DateTime dt = (DateTime)m_value;
                     // "After" means strictly after the end of that day, so the chosen day itself
                     // is excluded.
                     DateTime endDate = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59);
                     return "(" + m_dc.ColumnName + " > #" + endDate.ToString("u", newUS) + "#)";
                  }
                  else if (m_activeOperator == ConditionOperators.Before)
                  {
                     DateTime dt = (DateTime)m_value;
                     // "Before" compares against midnight at the start of that day, so the chosen
                     // day itself is excluded.
                     DateTime startDate = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
                     return "(" + m_dc.ColumnName + " < #" + startDate.ToString("u", newUS) + "#)";
                  }
                  else
                     return string.Empty;
               }
               else if (m_activeOperator == ConditionOperators.Like)
               {
                  // Single quotes are doubled so the value stays inside the string literal; the %
                  // wildcards make it a contains match.
                  return "(" + m_dc.ColumnName + " " + m_activeOperator.ToString() + " '%" + m_value.ToString().Replace("'", "''") + "%')";
               }
               else
               {
                  // Text and other types are quoted as strings, with embedded quotes doubled.
                  return "(" + m_dc.ColumnName + " " + m_activeOperator.ToString() + " '" + m_value.ToString().Replace("'", "''") + "')";
               }
            }
            else
               return string.Empty;
         }
      }
   }

   /// <summary>
   /// Represents an operator to use in a condition in order to either filter or build a hierarchy using the drilldown module.
   /// </summary>
   internal class ConditionOperator
   {
      private string m_displayString;
      private string m_operatorString;
      private RangeCategory m_rangeCategory;

      /// <summary>Constructs a new instance of the ConditionOperator class.</summary>
      /// <param name="displayString">A display friendly string which is used while displaying the operator.</param>
      /// <param name="operatorString">The string used in case the operator is used to build a query string (to filter).</param>
      /// <param name="rangeCategory">The range category to which this particular operator's range belongs to.</param>
      public ConditionOperator(
                  string displayString,
                  string operatorString,
                  RangeCategory rangeCategory
         )
      {
         this.m_displayString = displayString;
         this.m_operatorString = operatorString;
         this.m_rangeCategory = rangeCategory;
      }

      /// <summary>Returns a display friendly string which is used while displaying the operator.</summary>
      public string DisplayString
      {
         get
         {
            return this.m_displayString;
         }
      }

      /// <summary>Returns the string used in case the operator is used to build a query string (to filter).</summary>
      public string OperatorString
      {
         get
         {
            return this.m_operatorString;
         }
      }

      /// <summary>Returns the range category to which this particular operator's range belongs to.</summary>
      public RangeCategory RangeCategory
      {
         get
         {
            return this.m_rangeCategory;
         }
      }

      /// <QuarryXMLHelperfor description="ToString"/>
      public override string ToString()
      {
         // The operator text goes straight into the filter expression, not the display string.
         return this.m_operatorString;
      }
   }

   /// <summary>Provides static members that are used by the drilldown tool for building filters with numeric fields.</summary>
   internal static class NumericOperators
   {
      private static List<ConditionOperator> m_operators;

      static NumericOperators()
      {
         // The list order here is the order operators are offered for numeric fields.
         m_operators = new List<ConditionOperator>(6);
         m_operators.Add(ConditionOperators.EqualsOperator);
         m_operators.Add(ConditionOperators.LessThan);
         m_operators.Add(ConditionOperators.LessThanOrEquals);
         m_operators.Add(ConditionOperators.GreaterThan);
         m_operators.Add(ConditionOperators.GreaterThanOrEquals);
         m_operators.Add(ConditionOperators.NotEquals);
      }

      /// <summary>Returns a list of all the operators that are applicable to the query building for numeric fields.</summary>
      public static List<ConditionOperator> Operators
      {
         get
         {
            return m_operators;
         }
      }
   }

   /// <summary>Provides static members that are used by the drilldown tool for building filters with date fields.</summary>
   internal static class DateOperators
   {
      private static List<ConditionOperator> m_operators;

      static DateOperators()
      {
         m_operators = new List<ConditionOperator>();
         m_operators.Add(ConditionOperators.On);
         m_operators.Add(ConditionOperators.Before);
         m_operators.Add(ConditionOperators.After);
      }

      /// <summary>Returns a list of all the operators that are applicable to the query building for Date fields.</summary>
      public static List<ConditionOperator> Operators
      {
         get
         {
            return m_operators;
         }
      }
   }

   /// <summary>Provides static members that help building queries for the drilldown module.</summary>
   internal static class ConditionOperators
   {
      /// <summary>
      /// The range category drives AddPart's replacement rules: NotSupported conditions displace
      /// any LessThan or GreaterThan ones on the same key.
      /// </summary>
      static ConditionOperator m_equals = new ConditionOperator(
            Properties.Resources.OperatorDisplayStringEquals,
            "=",
            RangeCategory.NotSupported
      );

      static ConditionOperator m_lessThan = new ConditionOperator(
            Properties.Resources.OperatorDisplayStringLessThan,
            "<",
            RangeCategory.LessThan
      );

      static ConditionOperator m_lessThanOrEquals = new ConditionOperator(
            Properties.Resources.OperatorDisplayStringLessThanOrEquals,
            "<=",
            RangeCategory.LessThan
      );

      static ConditionOperator m_greaterThan = new ConditionOperator(
            Properties.Resources.OperatorDisplayStringGreaterThan,
            ">",
            RangeCategory.GreaterThan
      );

      static ConditionOperator m_greaterThanOrEquals = new ConditionOperator(
            Properties.Resources.OperatorDisplayStringGreaterThanOrEquals,
            ">=",
            RangeCategory.GreaterThan
      );

      static ConditionOperator m_notEquals = new ConditionOperator(
            Properties.Resources.OperatorDisplayStringNotEquals,
            "<>",
            RangeCategory.NotSupported
      );

      static ConditionOperator m_like = new ConditionOperator(
            "Like",
            "LIKE",
            RangeCategory.NotSupported
      );

      /// <summary>
      /// Date operators are NotSupported, so they never coexist with numeric range conditions on
      /// the same key; Condition.ToString turns them into whole-day comparisons.
      /// </summary>
      static ConditionOperator m_on = new ConditionOperator(
            "On",
            "=",
            RangeCategory.NotSupported
      );

      static ConditionOperator m_before = new ConditionOperator(
            "Before",
            "<",
            RangeCategory.NotSupported
      );

      static ConditionOperator m_after = new ConditionOperator(
            "After",
            ">",
            RangeCategory.NotSupported
      );

      /// <summary>Returns an equal to operator.</summary>
      public static ConditionOperator EqualsOperator
      {
         get
         {
            return m_equals;
         }
      }

      /// <summary>
      /// Returns a less than operator.
      /// </summary>
      public static ConditionOperator LessThan
      {
         get
         {
            return m_lessThan;
         }
      }

      /// <summary>
      /// Returns a less than or equal to condition operator.
      /// </summary>
      public static ConditionOperator LessThanOrEquals
      {
         get
         {
            return m_lessThanOrEquals;
         }
      }

      /// <summary>
      /// Returns a greater than operator.
      /// </summary>
      public static ConditionOperator GreaterThan
      {
         get
         {
            return m_greaterThan;
         }
      }

      /// <summary>
      /// Returns a greater than or equal to operator.
      /// </summary>
      public static ConditionOperator GreaterThanOrEquals
      {
         get
         {
            return m_greaterThanOrEquals;
         }
      }

      /// <summary>
      /// Returns a not equal to operator.
      /// </summary>
      public static ConditionOperator NotEquals
      {
         get
         {
            return m_notEquals;
         }
      }

      /// <summary>
      /// Returns a like operator.
      /// </summary>
      public static ConditionOperator Like
      {
         get
         {
            return m_like;
         }
      }

      /// <summary>
      /// Returns an on operator.  This is used for dates, and becomes a BETWEEN start date and end date.
      /// </summary>
      public static ConditionOperator On
      {
         get
         {
            return m_on;
         }
      }

      /// <summary>
      /// Returns a before operator.  This is used for dates.
      /// </summary>
      public static ConditionOperator Before
      {
         get
         {
            return m_before;
         }
      }

      /// <summary>
      /// Returns an after operator.  This is used for dates.
      /// </summary>
      public static ConditionOperator After
      {
         get
         {
            return m_after;
         }
      }
   }
}
