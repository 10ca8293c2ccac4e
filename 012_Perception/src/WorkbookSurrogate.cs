/*
 * Serialization surrogate for workbooks. Writing defers to the object's own
 * ISerializable.GetObjectData. Reading picks the concrete class from the stored WorkbookType and
 * builds a new instance through that class's (SerializationInfo, StreamingContext) constructor,
 * found by reflection.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;


namespace Perception
{
    internal class WorkbookSurrogate : ISerializationSurrogate
    {
        /// <summary>
        /// Looks up a constructor of any visibility taking exactly SerializationInfo and
        /// StreamingContext, and returns null when T has none.
        /// </summary>
        T DeserializeInstance<T> (SerializationInfo info, StreamingContext context)
        where T : Workbook
        {
            var flags = BindingFlags.Instance |
                        BindingFlags.Public |
                        BindingFlags.NonPublic |
                        BindingFlags.CreateInstance;
            var constructor =
                typeof(T).GetConstructor(
                    flags, null,
                    new[]{typeof(SerializationInfo), typeof(StreamingContext)},
                    null);
            if (constructor != null)
                return (T) constructor.Invoke(new Object[] { info, context });
            return default(T);
        }

        public void GetObjectData(Object obj, SerializationInfo info, StreamingContext context)
        {
             // Objects that are not ISerializable add nothing to info.
             if(!(obj is ISerializable))
                return;
            (obj as ISerializable)?.GetObjectData(info,context);
        }

        public Object SetObjectData(Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            if (!(obj is Workbook))
                return obj;

            Object value = null;

            switch (info.GetValue<WorkbookType>("WorkbookType", WorkbookType.Workbook))
            {
                case WorkbookType.PrimaryWorkbook:
                    value = DeserializeInstance<PrimaryWorkbook>(info, context);
                    break;
                case WorkbookType.Workbook:
                    value = DeserializeInstance<Workbook>(info, context);
                    break;
            }
            // Falls back to obj when no matching constructor exists or the WorkbookType matches
            // neither case.
            return value ?? obj;
        }
    }
}
