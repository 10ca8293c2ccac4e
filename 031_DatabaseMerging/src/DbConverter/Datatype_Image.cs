/*
 * Checks binary column values during conversion. A null or empty value becomes the column default,
 * or an empty byte array, when the column allows no null, and the value is then marked changed.
 * Otherwise it becomes null. The SQL type is always IMAGE.
 */
using System;
using DbConverter.Databasetable;

namespace DbConverter
{
    /// <summary>
    /// Binary (Byte[]) values; any non-empty value is kept as it is
    /// </summary>
    internal class Datatype_Image : Datatype
    {
        public Datatype_Image()
        {
        }

        public override Object Validate(object value, IColumn column_metadata)
        {
            Object new_value = value;
            // A byte array's ToString is its type name and never empty, so a zero-length array is
            // kept as it is. Only null, or a value whose text is empty, gets here.
            if (new_value == null || new_value.ToString().Equals(String.Empty))
            {
                if (!column_metadata.AllowDBNull)
                {
                    if (column_metadata.HasDefault)
                    {
                        new_value = column_metadata.DefaultValue;
                    }
                    else
                    {
                        new_value = new byte[0];
                    }
                    // Set only when a value was substituted, not when null is kept.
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
            return "IMAGE";
        }
    }
}
