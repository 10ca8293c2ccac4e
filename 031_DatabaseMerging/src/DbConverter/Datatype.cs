/*
 * Picks a value cleaner by type name and uses it to check one column value against the column's
 * metadata and to name the matching SQL column type. A caller asks the base class's getDataType
 * for a subclass instance, then calls Validate on it with a raw value and an IColumn. Each
 * Validate first turns an empty value into the column default, a fallback, or null, then checks
 * that the value parses for its type, and on failure puts in the default or a fallback. Whenever a
 * value is replaced, the instance's Changed flag is set. ToSQLDatatype gives the column type text
 * for a table definition.
 */
using System;
using System.Globalization;
using DbConverter.Databasetable;

namespace DbConverter
{
    /// <summary>
    /// Base Datatype class, this contains all parsing methods
    /// </summary>
    public class Datatype
    {
        /// <summary>
        /// Access direct database date 30-Dec-1899
        /// </summary>
        protected DateTime ACCESS_DEFAULT_DATE = new DateTime(1899, 12, 30);
        /// <summary>
        /// local member holding the datatype name last requested in getDataType()
        /// </summary>
        private string m_CurrentDatatype = string.Empty;
        /// <summary>
        /// local member which is set to changed when database itemvalue is adapted.
        /// </summary>
        private bool m_Changed = false;
        /// <summary>
        /// Set to true by the subclasses' Validate and NullValue whenever they replace a value. No
        /// shown code sets it back to false, so on one instance it reports whether any earlier call
        /// changed a value, unless a caller clears it through the setter.
        /// </summary>
        public bool Changed
        {
            get { return m_Changed; }
            set { m_Changed = value; }
        }

        /// <summary>
        /// returns derived database types 
        /// </summary>
        /// <param name="datatype"></param>
        /// <returns></returns>
        public Datatype getDataType(string datatype)
        {
            // Each call creates a new instance, so Changed is tracked on the returned object and
            // not on the object getDataType was called on.
            Datatype currentdatatype = null;
            // The name is recorded even when no case matches and null is returned.
            m_CurrentDatatype = datatype;

            // Matching is exact and case-sensitive, so "int32" gives null and the caller must
            // check for it. "Int16" and "Int32" both give Datatype_Long, which parses as Int64 and
            // maps to BIGINT. "Double" gives Datatype_Single, which maps to FLOAT.
            switch (datatype)
            {
                case "Boolean":
                    currentdatatype = new Datatype_Boolean();
                    break;
                case "String":
                    currentdatatype = new Datatype_String();
                    break;
                case "Double":
                case "Single":
                    currentdatatype = new Datatype_Single();
                    break;
                case "DateTime":
                    currentdatatype = new Datatype_DateTime();
                    break;
                case "Int16":
                case "Int32":
                case "Long":
                    currentdatatype = new Datatype_Long();
                    break;
                case "Byte[]":
                    currentdatatype = new Datatype_Image();
                    break;
                case "Decimal":
                    currentdatatype = new Datatype_Decimal();
                    break;
                default:
                    break;
            }
            return currentdatatype;
        }

        /// <summary>
        /// The base version ignores its input and returns a boxed 0. Only the subclasses do real
        /// checking.
        /// </summary>
        public virtual Object Validate(Object value, IColumn column_metadata)
        {
            Object returnvalue = 0;
            return returnvalue;
        }

        /// <summary>
        /// The base version has no type mapping and returns an empty string.
        /// </summary>
        public virtual string ToSQLDatatype(IColumn column)
        {
            string s = string.Empty;
            return s;
        }

        /// <summary>
        /// Wraps the string form of the value in single quotes, so 5 becomes '5'. A null
        /// concatenates as empty, which gives ''.
        /// </summary>
        internal object Quote(object value)
        {
            return "'" + value + "'";
        }
    }

    internal class Datatype_Boolean : Datatype
    {

        public Datatype_Boolean()
        {
        }

        public override Object Validate(object value, IColumn column_metadata)
        {
            // A null result from NullValue means a nullable column got an empty value, and the
            // text checks below are then skipped.
            Object returnvalue = NullValue(value, column_metadata);

            if (returnvalue != null)
            {
                // The text forms are compared in lower case, so "YES" or "True" become 1 and "No"
                // or "FALSE" become 0. These conversions do not set Changed.
                if (value.ToString().ToLower().Equals("yes") || value.ToString().ToLower().Equals("true"))
                {
                    returnvalue = 1;
                }
                else if(value.ToString().ToLower().Equals("no") || value.ToString().ToLower().Equals("false"))
                {
                    returnvalue = 0;
                }
                else if (!this.IsValidBoolean(returnvalue))
                {
                    if (!IsValidBoolean(column_metadata.DefaultValue))
                    {
                        returnvalue = 0;
                    }
                    else
                    {
                        returnvalue = column_metadata.DefaultValue;
                    }
                    base.Changed = true;
                }
                
            }
            return returnvalue;
        }

        /// <summary>
        /// The Equals tests match only the strings "0" and "1". A boxed integer 1 gives "1" through
        /// ToString, which bool.TryParse rejects, so it counts as invalid. bool.TryParse accepts
        /// only "true" or "false" in any case.
        /// </summary>
        private bool IsValidBoolean(Object value)
        {
            bool x = false;
            if (value.Equals("0") || value.Equals("1"))
            {
                return true;
            }
            if (!bool.TryParse(value.ToString(), out x))
            {
                return false;
            }
            return true;
        }

        private Object NullValue(Object value, IColumn column_metadata)
        {
            Object new_value = value;
            // An empty string on a column that disallows nulls becomes the default, or 0 when
            // there is none, and this is counted as a change. On a nullable column it becomes null
            // and is not counted as a change.
            if (new_value.Equals(null) || new_value.ToString().Equals(String.Empty))
            {
                if (!column_metadata.AllowDBNull)
                {
                    if (column_metadata.HasDefault)
                    {
                        new_value = column_metadata.DefaultValue;
                    }
                    else
                    {
                        new_value = 0;
                    }
                    base.Changed = true;
                }
                else
                {
                    new_value = null;
                }
            }
            return new_value;
        }

        public override string ToSQLDatatype(IColumn column)
        {
            return "BIT";
        }
    }

    internal class Datatype_String : Datatype
    {
        public Datatype_String()
        {
        }

        /// <summary>
        /// The value is normalised in three steps: empty handling, apostrophe replacement, then
        /// trimming. Trimming alone does not set Changed.
        /// </summary>
        public override Object Validate(object value, IColumn column_metadata)
        {
            Object inValue = value;

            // de Access representatie voor null String is """". Geen idee waarom MS dat doet; """", in een query is " dus waarvoor
            // het quote escape voornodig is? wel zo apart om hier met een C is Perl geschrijf af te komen
            if (value.Equals(@""""""))
            {
                inValue = @"''";
            }

            // On a non-nullable column without a default, an empty string becomes 0 here, and the
            // ToString below then returns it as the string "0".
            inValue = this.NullValue(inValue, column_metadata);
            object returnvalue = 0;
            if (inValue != null)
            {
                // As an example, "it's" becomes "it s" and sets Changed. "'abc" is left as it is,
                // because its first apostrophe is at index 0.
                if (this.RemovedReservedCharacters(inValue, out returnvalue))
                {
                    inValue = returnvalue;
                }
                inValue = inValue.ToString().Trim();
            }
            return inValue;

        }
        /// <summary>
        /// The whole string is rewritten only when the first apostrophe is past index 0. In that
        /// case every apostrophe becomes a space, so "a'b'c" gives "a b c". In "'a'b" the first one
        /// is at 0, so none is replaced.
        /// </summary>
        private bool RemovedReservedCharacters(Object inValue, out Object outValue)
        {
            string quote = '\''.ToString();
            outValue = 0;

            if (inValue.ToString().IndexOf(quote) > 0)
            {
                outValue = inValue.ToString().Replace("'", " ");
                base.Changed = true;
                return true;
            }
            return false;
        }

        private Object NullValue(Object value, IColumn column_metadata)
        {
            Object new_value = value;
            if (new_value.Equals(null) || new_value.ToString().Equals(String.Empty))
            {
                if (!column_metadata.AllowDBNull)
                {
                    if (column_metadata.HasDefault)
                    {
                        new_value = column_metadata.DefaultValue;
                    }
                    else
                    {
                        new_value = 0;
                    }
                    base.Changed = true;
                }
                else
                {
                    new_value = null;
                }
            }
            return new_value;
        }

        /// <summary>
        /// Checks run in order, so a size above 32766 gives NTEXT even for columns named tid or
        /// comment. The name tests ignore case and ignore the size. For example, "TID" with size 10
        /// gives NVARCHAR (32), and "Name" with size 50 gives NVARCHAR (50).
        /// </summary>
        public override string ToSQLDatatype(IColumn column)
        {
            string s = string.Empty;

            if (column.ColumnSize > 32766)
            {
                s = "NTEXT";
            }
            else if (column.ColumnName.ToLower().Equals("tid"))
            {
                s = "NVARCHAR (32)";
            }
            else if (column.ColumnName.ToLower().Equals("comment"))
            {
                s = "NVARCHAR (4000)";
            }
            else
            {
                s = "NVARCHAR (" + column.ColumnSize + ")";
            }
            return s;
        }
    }

    internal class Datatype_Int16 : Datatype
    {
        public Datatype_Int16()
        {
        }

        /// <summary>
        /// A valid value is returned in the form it came in, not converted to Int16. Only a failed
        /// parse, such as "40000", which is out of range, brings in the default or 0.
        /// </summary>
        public override Object Validate(object value, IColumn column_metadata)
        {
            Object returnvalue = NullValue(value, column_metadata);

            if (returnvalue != null)
            {
                if (!this.IsValidInt16(returnvalue))
                {
                    if (!IsValidInt16(column_metadata.DefaultValue))
                    {
                        returnvalue = 0;
                    }
                    else
                    {
                        returnvalue = column_metadata.DefaultValue;
                    }
                    base.Changed = true;
                }
            }
            return returnvalue;
        }

        /// <summary>
        /// Works on the string form, so a boxed number and numeric text are judged the same way.
        /// </summary>
        private bool IsValidInt16(Object value)
        {
            Int16 x = 0;
            if (!Int16.TryParse(value.ToString(), out x))
            {
                return false;
            }
            return true;
        }

        private Object NullValue(Object value, IColumn column_metadata)
        {
            Object new_value = value;
            if (new_value.Equals(null) || new_value.ToString().Equals(String.Empty))
            {
                if (!column_metadata.AllowDBNull)
                {
                    if (column_metadata.HasDefault)
                    {
                        new_value = column_metadata.DefaultValue;
                    }
                    else
                    {
                        new_value = 0;
                    }
                    base.Changed = true;
                }
                else
                {
                    new_value = null;
                }
            }
            return new_value;
        }

        /// <summary>
        /// SMALLINT matches the Int16 range checked in Validate.
        /// </summary>
        public override string ToSQLDatatype(IColumn column)
        {

            return "SMALLINT";
        }
    }

    internal class Datatype_Int32 : Datatype
    {
        public Datatype_Int32()
        {
        }

        /// <summary>
        /// Same flow as the Int16 cleaner, with the Int32 range. For example, "3000000000" fails
        /// and is replaced.
        /// </summary>
        public override Object Validate(object value, IColumn column_metadata)
        {
            Object returnvalue = NullValue(value, column_metadata);

            if (returnvalue != null)
            {
                if (!this.IsValidInt32(returnvalue))
                {
                    if (!IsValidInt32(column_metadata.DefaultValue))
                    {
                        returnvalue = 0;
                    }
                    else
                    {
                        returnvalue = column_metadata.DefaultValue;
                    }
                    base.Changed = true;
                }
            }

            return returnvalue;
        }

        private bool IsValidInt32(Object value)
        {
            Int32 x = 0;
            if (!Int32.TryParse(value.ToString(), out x))
            {
                return false;
            }
            return true;
        }

        private Object NullValue(Object value, IColumn column_metadata)
        {
            Object new_value = value;
            if (new_value.Equals(null) || new_value.ToString().Equals(String.Empty))
            {
                if (!column_metadata.AllowDBNull)
                {
                    if (column_metadata.HasDefault)
                    {
                        new_value = column_metadata.DefaultValue;
                    }
                    else
                    {
                        new_value = 0;
                    }
                    base.Changed = true;
                }
                else
                {
                    new_value = null;
                }
            }
            return new_value;
        }

        public override string ToSQLDatatype(IColumn column)
        {
            return "INT";
        }
    }

    internal class Datatype_Single : Datatype
    {
        public Datatype_Single()
        {
        }

        /// <summary>
        /// Single.TryParse reads the text using the current culture, so whether "1,5" or "1.5"
        /// counts as valid depends on the machine's settings.
        /// </summary>
        public override Object Validate(object value, IColumn column_metadata)
        {
            Object returnvalue = NullValue(value, column_metadata);

            if (returnvalue != null)
            {
                if (!IsValidSingle(returnvalue))
                {
                    if (!IsValidSingle(column_metadata.DefaultValue))
                    {
                        returnvalue = 0;
                    }
                    else
                    {
                        returnvalue = column_metadata.DefaultValue;
                    }
                    base.Changed = true;
                }
            }

            return returnvalue;
        }

        private bool IsValidSingle(Object value)
        {
            Single x = 0;
            if (!Single.TryParse(value.ToString(), out x))
            {
                return false;
            }
            return true;
        }

        private Object NullValue(Object value, IColumn column_metadata)
        {
            Object new_value = value;
            if (new_value.Equals(null) || new_value.ToString().Equals(String.Empty))
            {
                if (!column_metadata.AllowDBNull)
                {
                    if (column_metadata.HasDefault)
                    {
                        new_value = column_metadata.DefaultValue;
                    }
                    else
                    {
                        new_value = 0;
                    }
                    base.Changed = true;
                }
                else
                {
                    new_value = null;
                }
            }
            return new_value;
        }

        /// <summary>
        /// FLOAT is returned for the "Single" and "Double" names alike, since getDataType sends
        /// both here.
        /// </summary>
        public override string ToSQLDatatype(IColumn column)
        {
            return "FLOAT";
        }
    }

    internal class Datatype_Long : Datatype
    {
        public Datatype_Long()
        {
        }

        /// <summary>
        /// This is the cleaner that getDataType returns for "Int16", "Int32" and "Long". Any value
        /// that fits Int64 passes unchanged.
        /// </summary>
        public override Object Validate(object value, IColumn column_metadata)
        {
            Object returnvalue = NullValue(value, column_metadata);

            if (returnvalue != null)
            {
                if (!IsValidLong(returnvalue))
                {
                    if (!IsValidLong(column_metadata.DefaultValue))
                    {
                        returnvalue = 0;
                    }
                    else
                    {
                        returnvalue = column_metadata.DefaultValue;
                    }
                    base.Changed = true;
                }
            }

            return returnvalue;
        }

        private bool IsValidLong(Object value)
        {
            long x = 0;
            if (!Int64.TryParse(value.ToString(), out x))
            {
                return false;
            }
            return true;
        }

        private Object NullValue(Object value, IColumn column_metadata)
        {
            Object new_value = value;
            if (new_value.Equals(null) || new_value.ToString().Equals(String.Empty))
            {
                if (!column_metadata.AllowDBNull)
                {
                    if (column_metadata.HasDefault)
                    {
                        new_value = column_metadata.DefaultValue;
                    }
                    else
                    {
                        new_value = 0;
                    }
                    base.Changed = true;
                }
                else
                {
                    new_value = null;
                }
            }
            return new_value;
        }

        public override string ToSQLDatatype(IColumn column)
        {
            return "BIGINT";
        }
    }

    internal class Datatype_Double : Datatype
    {

        public Datatype_Double()
        {
        }

        /// <summary>
        /// Same flow as the Single cleaner, but it checks the wider Double range, and its type maps
        /// to REAL instead of FLOAT.
        /// </summary>
        public override Object Validate(object value, IColumn column_metadata)
        {
            Object returnvalue = NullValue(value, column_metadata);

            if (returnvalue != null)
            {
                if (!IsValidDouble(returnvalue))
                {
                    if (!IsValidDouble(column_metadata.DefaultValue))
                    {
                        returnvalue = 0;
                    }
                    else
                    {
                        returnvalue = column_metadata.DefaultValue;
                    }
                    base.Changed = true;
                }
            }

            return returnvalue;
        }

        private bool IsValidDouble(Object value)
        {
            double x = 0;
            if (!Double.TryParse(value.ToString(), out x))
            {
                return false;
            }
            return true;
        }


        private Object NullValue(Object value, IColumn column_metadata)
        {
            Object new_value = value;
            if (new_value.Equals(null) || new_value.ToString().Equals(String.Empty))
            {
                if (!column_metadata.AllowDBNull)
                {
                    if (column_metadata.HasDefault)
                    {
                        new_value = column_metadata.DefaultValue;
                    }
                    else
                    {
                        new_value = 0;
                    }
                    base.Changed = true;
                }
                else
                {
                    new_value = null;
                }
            }
            return new_value;
        }

        public override string ToSQLDatatype(IColumn column)
        {

            return "REAL";
        }
    }

    internal class Datatype_Decimal : Datatype
    {
        public Datatype_Decimal()
        {
        }

        /// <summary>
        /// decimal.TryParse rejects values outside the decimal range and text that is not a number.
        /// A failure brings in a valid default, or 0 otherwise.
        /// </summary>
        public override Object Validate(object value, IColumn column_metadata)
        {
            Object returnvalue = NullValue(value, column_metadata);

            if (returnvalue != null)
            {
                if (!IsValidDecimal(returnvalue))
                {
                    if (!IsValidDecimal(column_metadata.DefaultValue))
                    {
                        returnvalue = 0;
                    }
                    else
                    {
                        returnvalue = column_metadata.DefaultValue;
                    }
                    base.Changed = true;
                }
            }

            return returnvalue;
        }

        private bool IsValidDecimal(Object value)
        {
            decimal x = 0;
            if (!decimal.TryParse(value.ToString(), out x))
            {
                return false;
            }
            return true;
        }

        private Object NullValue(Object value, IColumn column_metadata)
        {
            Object new_value = value;
            if (new_value.Equals(null) || new_value.ToString().Equals(String.Empty))
            {
                if (!column_metadata.AllowDBNull)
                {
                    if (column_metadata.HasDefault)
                    {
                        new_value = column_metadata.DefaultValue;
                    }
                    else
                    {
                        new_value = 0;
                    }
                    base.Changed = true;
                }
                else
                {
                    new_value = null;
                }
            }
            return new_value;
        }

        public override string ToSQLDatatype(IColumn column)
        {

            // Builds the type from the column's metadata. A precision of 18 and a scale of 4 give
            // "NUMERIC (18, 4)".
            return "NUMERIC (" + column.Numeric_Precision + ", " + column.Numeric_Scale + ")";
        }
    }

    internal class Datatype_DateTime : Datatype
    {
        public Datatype_DateTime()
        {
        }

        /// <summary>
        /// The value is parsed before any empty handling. An empty string fails the parse, so it
        /// takes the default branch below instead of reaching NullValue.
        /// </summary>
        public override Object Validate(object value, IColumn column_metadata)
        {
            Object outvalue = value;

            if (IsValidDateTime(outvalue))
            {
                // A value equal to the Access zero date, such as 30-12-1899 at midnight, becomes
                // null without setting Changed.
                if (Convert.ToDateTime(outvalue).Equals(this.ACCESS_DEFAULT_DATE))
                {
                    outvalue = null;
                }
                else
                {
                    outvalue = NullValue(value, column_metadata);
                }
            }
            else
            {
                // Text that does not parse becomes the column default if that parses as a date, or
                // null otherwise, and this is counted as a change.
                if (!IsValidDateTime(column_metadata.DefaultValue))
                {
                    outvalue = null;
                }
                else
                {
                    outvalue = column_metadata.DefaultValue;
                }
                base.Changed = true;
            }
            // Runs on every path, so it also sees the null and default values chosen above.
            outvalue = this.MakeSQLDateTime(outvalue);
            return outvalue;
        }

        /// <summary>
        /// Only DateTime instances are re-parsed. Strings and null pass through unchanged. The
        /// round trip through the general text format drops milliseconds, so 10:00:00.500 comes
        /// back as 10:00:00.
        /// </summary>
        private object MakeSQLDateTime(object val)
        {
            if (val is System.DateTime)
            {
                // The culture is built with user overrides enabled, so parsing follows the current
                // user's date settings.
                IFormatProvider provider = new CultureInfo(CultureInfo.CurrentCulture.Name, true);
                return DateTime.Parse(val.ToString(), provider);
            }
            return val;
        }

        private bool IsValidDateTime(Object value)
        {
            // Null is accepted as a valid date, so a null default counts as usable in Validate.
            if (value == null)
            {
                return true;
            }
            DateTime x = DateTime.Now;
            if (!DateTime.TryParse(value.ToString(), out x))
            {

                return false;
            }
            return true;
        }

        private Object NullValue(Object value, IColumn column_metadata)
        {
            Object new_value = value;
            // Unlike the numeric cleaners, the fallback when a non-nullable column has no default
            // is null, not 0.
            if (new_value.Equals(null) || new_value.ToString().Equals(String.Empty))
            {
                if (!column_metadata.AllowDBNull)
                {
                    if (column_metadata.HasDefault)
                    {
                        new_value = column_metadata.DefaultValue;
                    }
                    else
                    {
                        new_value = null;
                    }
                    base.Changed = true;
                }
                else
                {
                    new_value = null;
                }
            }
            return new_value;
        }

        public override string ToSQLDatatype(IColumn column)
        {
            return "DATETIME";
        }
    }
}
