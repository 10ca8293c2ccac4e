/*
 * Checks the Datatype validators that getDataType looks up by name. It covers how Validate coerces
 * a value using the column's nullability and default and sets Changed, and how ToSQLDatatype turns
 * a column into a SQL type string. Column is a settable IColumn whose unset values (not nullable,
 * no default, size 0, DBNull default) serve as the plain case, so each assertion sets only the
 * properties it depends on. The Validate helper makes a new validator on every call, so the
 * Changed flag from one case cannot carry into the next.
 */
using System;
using DbConverter;
using DbConverter.Databasetable;
using Xunit;

namespace DatabaseMerging.Tests
{
    public class DatatypeTests
    {
        private class Column : IColumn
        {
            public string ColumnName { get; set; } = "Value";
            public int ColumnSize { get; set; }
            public bool AllowDBNull { get; set; }
            public bool HasDefault { get; set; }
            public object DefaultValue { get; set; } = DBNull.Value;
            public int Numeric_Precision { get; set; }
            public int Numeric_Scale { get; set; }
        }

        /// <summary>Validates one value with a fresh validator and tells whether it was changed.</summary>
        private static object Validate(string type, object value, Column column, out bool changed)
        {
            // getDataType returns null for a name it does not map (see Guid below), so an unmapped
            // type name here fails on the next line with a NullReferenceException.
            Datatype datatype = new Datatype().getDataType(type);
            object result = datatype.Validate(value, column);
            changed = datatype.Changed;
            return result;
        }

        [Fact]
        public void Validate_CoercesValuesAndFlagsChanges()
        {
            bool changed;
            // Boolean words become the integers 1 and 0, not bool values, so the expected values
            // are ints.
            Assert.Equal(1, Validate("Boolean", "Yes", new Column(), out changed));
            Assert.Equal(0, Validate("Boolean", "FALSE", new Column(), out changed));
            // An apostrophe inside the text is replaced by a space and Changed is set, but a
            // leading apostrophe is kept and Changed stays false.
            Assert.Equal("O Brien", Validate("String", "O'Brien", new Column(), out changed));
            Assert.True(changed);
            Assert.Equal("'quoted", Validate("String", "'quoted", new Column(), out changed));
            Assert.False(changed);
            // Decimal text passes through as the same string rather than being converted to a
            // number.
            Assert.Equal("2.5", Validate("Decimal", "2.5", new Column(), out changed));
            Assert.False(changed);
            Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), Validate("DateTime", new DateTime(2020, 5, 6, 7, 8, 9), new Column(), out changed));
            // This early DateTime is returned as null for a nullable column, while the ordinary
            // DateTime above comes back unchanged.
            Assert.Null(Validate("DateTime", new DateTime(1899, 12, 30), new Column { AllowDBNull = true }, out changed));
        }

        [Fact]
        public void Validate_EmptyValue_GivesDefaultZeroOrNullByColumn()
        {
            bool changed;
            // For each of these types, an empty value on a non-nullable column gives the column
            // default as given, the string "1", and sets Changed. A nullable column gives null
            // even when it has a default, so null wins over the default.
            foreach (string type in new[] { "Boolean", "String", "Long", "Byte[]" })
            {
                Assert.Equal("1", Validate(type, "", new Column { HasDefault = true, DefaultValue = "1" }, out changed));
                Assert.True(changed);
                Assert.Null(Validate(type, "", new Column { AllowDBNull = true, HasDefault = true, DefaultValue = "1" }, out changed));
            }
            // With neither a default nor nullability, an empty value gives the type's zero: the
            // string "0" or an empty byte array. DateTime has no zero, so it gives null even on
            // this non-nullable column.
            Assert.Equal("0", Validate("String", "", new Column(), out changed));
            Assert.Equal(new byte[0], Validate("Byte[]", "", new Column(), out changed));
            Assert.Null(Validate("DateTime", "", new Column(), out changed));
        }

        [Fact]
        public void Validate_InvalidValue_GivesValidDefaultElseZeroOrNull()
        {
            bool changed;
            // An invalid value falls back to DefaultValue even though HasDefault is false, but
            // only when the default is itself valid for the type. "1" passes as a Boolean, while
            // "x" fails and falls through to int 0.
            Assert.Equal("1", Validate("Boolean", "maybe", new Column { DefaultValue = "1" }, out changed));
            Assert.True(changed);
            Assert.Equal(0, Validate("Boolean", "maybe", new Column { DefaultValue = "x" }, out changed));
            // "1.5" is not a valid Int32, so the valid default "7" is returned unchanged, still as
            // a string.
            Assert.Equal("7", Validate("Int32", "1.5", new Column { DefaultValue = "7" }, out changed));
            Assert.Equal(0, Validate("Double", "abc", new Column(), out changed));
            Assert.True(changed);
            // DateTime falls back to a DateTime default, and to null, not a zero, when the default
            // is not a date.
            Assert.Equal(new DateTime(2001, 2, 3), Validate("DateTime", "no date", new Column { DefaultValue = new DateTime(2001, 2, 3) }, out changed));
            Assert.Null(Validate("DateTime", "no date", new Column { DefaultValue = "x" }, out changed));
        }

        [Fact]
        public void ToSQLDatatype_MapsEachTypeToItsDdl()
        {
            Func<string, IColumn, string> ddl = (type, column) => new Datatype().getDataType(type).ToSQLDatatype(column);
            Assert.Equal("BIT", ddl("Boolean", new Column()));
            // String size normally follows ColumnSize, but the column name can override it: TID is
            // capped at 32, and Comment is raised to 4000 when its size is smaller. A Comment
            // column of 40000 exceeds the NVARCHAR limit and becomes NTEXT.
            Assert.Equal("NVARCHAR (50)", ddl("String", new Column { ColumnSize = 50 }));
            Assert.Equal("NVARCHAR (32)", ddl("String", new Column { ColumnName = "TID", ColumnSize = 255 }));
            Assert.Equal("NVARCHAR (4000)", ddl("String", new Column { ColumnName = "Comment", ColumnSize = 255 }));
            Assert.Equal("NTEXT", ddl("String", new Column { ColumnName = "Comment", ColumnSize = 40000 }));
            // Int16 is widened to BIGINT rather than mapped to a small integer type.
            Assert.Equal("BIGINT", ddl("Int16", new Column()));
            Assert.Equal("FLOAT", ddl("Double", new Column()));
            // Decimal takes its precision and scale from the column, giving NUMERIC (18, 4) here.
            Assert.Equal("NUMERIC (18, 4)", ddl("Decimal", new Column { Numeric_Precision = 18, Numeric_Scale = 4 }));
            Assert.Equal("DATETIME", ddl("DateTime", new Column()));
            Assert.Equal("IMAGE", ddl("Byte[]", new Column()));
            Assert.Null(new Datatype().getDataType("Guid"));
        }
    }
}
