// Part of the stand-in for the GIS server's SOAP end points: the attribute filter of a query (a SQL where clause:
// comparisons, LIKE, IN, BETWEEN, IS [NOT] NULL, AND/OR/NOT, parentheses), evaluated against a stored feature.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    internal class WhereClause
    {
        private readonly List<string> tokens = new List<string>();
        private int position;

        /// <summary>Compiles a where clause; the result tests a feature given a reader of its field values
        /// (null for a missing field value). An empty clause keeps every feature.</summary>
        public static Func<Func<string, object>, bool> Compile(string where)
        {
            if (string.IsNullOrEmpty(where) || where.Trim().Length == 0)
                return row => true;
            WhereClause parser = new WhereClause(where);
            Func<Func<string, object>, object> test = parser.Or();
            if (parser.position != parser.tokens.Count)
                throw new ArgumentException("Invalid where clause near '" + parser.tokens[parser.position] + "'.");
            return row => Equals(test(row), true);
        }

        private WhereClause(string where)
        {
            Regex token = new Regex(@"\s*('([^']|'')*'|[0-9]+(\.[0-9]+)?([eE][-+]?[0-9]+)?|[A-Za-z_][A-Za-z0-9_.]*|<>|!=|<=|>=|[-+*/=<>(),])");
            int at = 0;
            while (at < where.Length)
            {
                if (where.Substring(at).Trim().Length == 0)
                    break;
                Match m = token.Match(where, at);
                if (!m.Success || m.Index != at)
                    throw new ArgumentException("Invalid where clause: " + where);
                tokens.Add(m.Groups[1].Value);
                at += m.Length;
            }
        }

        private string Peek { get { return position < tokens.Count ? tokens[position] : ""; } }

        private bool Take(string word)
        {
            if (string.Equals(Peek, word, StringComparison.OrdinalIgnoreCase))
            {
                position++;
                return true;
            }
            return false;
        }

        private void Expect(string word)
        {
            if (!Take(word))
                throw new ArgumentException("Invalid where clause: '" + word + "' expected.");
        }

        private Func<Func<string, object>, object> Or()
        {
            var left = And();
            while (Take("OR"))
            {
                var a = left; var b = And();
                left = row => Equals(a(row), true) || Equals(b(row), true);
            }
            return left;
        }

        private Func<Func<string, object>, object> And()
        {
            var left = Not();
            while (Take("AND"))
            {
                var a = left; var b = Not();
                left = row => Equals(a(row), true) && Equals(b(row), true);
            }
            return left;
        }

        private Func<Func<string, object>, object> Not()
        {
            // NOT turns every false result into true, including one that came from a null
            // comparison, so NOT x = 5 keeps a feature whose x is null. Under SQL's three-valued
            // logic, such a test is unknown and the row is left out.
            if (Take("NOT"))
            {
                var a = Not();
                return row => !Equals(a(row), true);
            }
            return Predicate();
        }

        private Func<Func<string, object>, object> Predicate()
        {
            var left = Operand();
            bool negate = Take("NOT");
            if (Take("LIKE"))
            {
                var pattern = Operand();
                return row =>
                {
                    object v = left(row), p = pattern(row);
                    if (v == null || p == null) return false;
                    string regex = "^" + Regex.Escape(Convert.ToString(p, CultureInfo.InvariantCulture)).Replace("%", ".*").Replace("_", ".") + "$";
                    return Regex.IsMatch(Convert.ToString(v, CultureInfo.InvariantCulture), regex, RegexOptions.Singleline) != negate;
                };
            }
            if (Take("IN"))
            {
                Expect("(");
                var items = new List<Func<Func<string, object>, object>> { Operand() };
                while (Take(","))
                    items.Add(Operand());
                Expect(")");
                // A null value compares to no item, so x NOT IN (...) is true for a feature whose
                // x is null. SQL makes that test unknown and leaves the row out.
                return row =>
                {
                    object v = left(row);
                    foreach (var item in items)
                        if (Compare(v, item(row)) == 0)
                            return !negate;
                    return negate;
                };
            }
            if (Take("BETWEEN"))
            {
                var low = Operand();
                Expect("AND");
                var high = Operand();
                return row =>
                {
                    object v = left(row);
                    return (Compare(v, low(row)) >= 0 && Compare(v, high(row)) <= 0) != negate;
                };
            }
            if (negate)
                throw new ArgumentException("Invalid where clause: NOT must precede LIKE, IN or BETWEEN.");
            if (Take("IS"))
            {
                bool not = Take("NOT");
                Expect("NULL");
                return row => (left(row) == null) != not;
            }
            string op = Peek;
            if (op == "=" || op == "<>" || op == "!=" || op == "<" || op == ">" || op == "<=" || op == ">=")
            {
                position++;
                var right = Operand();
                return row =>
                {
                    int? c = Compare(left(row), right(row));
                    if (c == null) return false;
                    switch (op)
                    {
                        case "=": return c == 0;
                        case "<": return c < 0;
                        case ">": return c > 0;
                        case "<=": return c <= 0;
                        case ">=": return c >= 0;
                        default: return c != 0;
                    }
                };
            }
            return left;
        }

        private Func<Func<string, object>, object> Operand()
        {
            var left = Term();
            while (Peek == "+" || Peek == "-")
            {
                string op = tokens[position++];
                var a = left; var b = Term();
                left = row => Arithmetic(op, a(row), b(row));
            }
            return left;
        }

        private Func<Func<string, object>, object> Term()
        {
            var left = Factor();
            while (Peek == "*" || Peek == "/")
            {
                string op = tokens[position++];
                var a = left; var b = Factor();
                left = row => Arithmetic(op, a(row), b(row));
            }
            return left;
        }

        private Func<Func<string, object>, object> Factor()
        {
            if (position >= tokens.Count)
                throw new ArgumentException("Invalid where clause: unexpected end.");
            string t = tokens[position++];
            if (t == "(")
            {
                var inner = Or();
                Expect(")");
                return inner;
            }
            if (t == "-")
            {
                var a = Factor();
                return row => Arithmetic("-", 0.0, a(row));
            }
            if (t.StartsWith("'"))
            {
                string text = t.Substring(1, t.Length - 2).Replace("''", "'");
                return row => text;
            }
            double number;
            if (char.IsDigit(t[0]) && double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return row => number;
            if (string.Equals(t, "NULL", StringComparison.OrdinalIgnoreCase))
                return row => null;
            if ((string.Equals(t, "UPPER", StringComparison.OrdinalIgnoreCase) || string.Equals(t, "LOWER", StringComparison.OrdinalIgnoreCase)) && Peek == "(")
            {
                position++;
                var a = Or();
                Expect(")");
                bool upper = string.Equals(t, "UPPER", StringComparison.OrdinalIgnoreCase);
                return row =>
                {
                    object v = a(row);
                    if (v == null) return null;
                    string s = Convert.ToString(v, CultureInfo.InvariantCulture);
                    return upper ? s.ToUpperInvariant() : s.ToLowerInvariant();
                };
            }
            string field = t;
            return row => row(field);
        }

        private static object Arithmetic(string op, object a, object b)
        {
            double? x = Number(a), y = Number(b);
            if (x == null || y == null)
                return null;
            switch (op)
            {
                case "+": return x + y;
                case "-": return x - y;
                case "*": return x * y;
                default: return x / y;
            }
        }

        private static double? Number(object v)
        {
            if (v == null || v is string || v is DateTime)
            {
                double d;
                if (v is string && double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d;
                return null;
            }
            return Convert.ToDouble(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Numbers compare as numbers, anything else as text; null when either side is null.</summary>
        private static int? Compare(object a, object b)
        {
            if (a == null || b == null)
                return null;
            double? x = Number(a), y = Number(b);
            if (x != null && y != null)
                return x.Value.CompareTo(y.Value);
            return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
        }
    }
}
