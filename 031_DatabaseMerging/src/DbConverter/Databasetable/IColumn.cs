using System;

namespace DbConverter.Databasetable
{
    /// <summary>
    /// Metadata of a source table column, as Datatype.Validate and Datatype.ToSQLDatatype read it
    /// </summary>
    public interface IColumn
    {
        string ColumnName { get; }
        int ColumnSize { get; }
        bool AllowDBNull { get; }
        bool HasDefault { get; }
        Object DefaultValue { get; }
        int Numeric_Precision { get; }
        int Numeric_Scale { get; }
    }
}
