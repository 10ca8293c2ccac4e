/*
 * Base for named-item collections, built on EventListBase. It resolves names through the abstract
 * GetItemByName and generates unique names by asking the derived IsUniqueName about candidates
 * with an increasing numeric suffix. GetNameAndNumber splits a trailing digit run off a name so
 * that numbering continues from it, keeping its zero padding.
 */
using System;
using System.Collections.ObjectModel;

using Perception.Common;

using PerceptionCommon;


namespace Perception
{
    [Serializable]
    internal abstract class ItemManagerBase<T> : EventListBase<T>, IManager<T>
    {
        #region -- member functions -------------------------------------------

        public T this[string Name]
        {
            get
            {
                return GetItemByName(Name);
            }
        }

        public ItemManagerBase()
            : base(10)
        {

        }

        /// <summary>
        /// Scans from the end for the trailing digit run. Example: "Item_007" gives baseName
        /// "Item_", seqNumber 7 and digits 3. An all-digit name such as "123" keeps baseName "123".
        /// A run too long for int leaves seqNumber 0 while digits still counts the run.
        /// </summary>
        private void GetNameAndNumber(string fullName, out string baseName, out int seqNumber, out int digits)
        {
            baseName = fullName;
            seqNumber = 0;
            digits = 0;
            string buffer = string.Empty;


            for (int i = fullName.Length - 1; i >= 0; i--)
            {
                if (char.IsDigit(fullName, i))
                {
                    buffer = fullName[i] + buffer;
                    digits++;
                }
                else
                {
                    baseName = fullName.Substring(0, i + 1);
                    break;
                }
            }
            int result;
            if (int.TryParse(buffer, out result))
            {
                seqNumber = result;
            }
        }

        #region ** IManager<T> **

        public abstract bool IsUniqueName(string Name);

        public abstract bool IsUniqueName(string Name, T Item);

        /// <summary>
        /// Example: "Item_007" taken gives format "000" and tries "Item_008", then "Item_009".
        /// "Sensor" taken gets an underscore and tries "Sensor_1".
        /// </summary>
        public virtual string CreateUniqueName(string prefix)
        {
            if (IsUniqueName(prefix)) return prefix;

            int seqNumber;
            int digits;
            string baseName;

            GetNameAndNumber(prefix, out baseName, out seqNumber, out digits);
            if (!baseName.EndsWith("_"))
            {
                baseName = baseName + "_";
            }
            int i = seqNumber;
            string format = string.Empty;
            for (int j = 0; j < digits; j++)
            {
                format += "0";
            }
            while (!IsUniqueName(prefix))
            {
                i++;
                prefix = baseName + i.ToString(format);
            }
            return prefix;
        }

        /// <summary>
        /// Without a {0} placeholder this falls back to CreateUniqueName. Example: "Channel{0}"
        /// tries "Channel", then "Channel2", "Channel3" and so on, passing item to each uniqueness
        /// check.
        /// </summary>
        public virtual string CreateUniqueNameWithPlaceHolder(string prefix, T item)
        {
            if (string.IsNullOrEmpty(prefix)) return this.CreateUniqueName(prefix);
            if (!prefix.Contains(@"{0}")) return this.CreateUniqueName(prefix);

            string name = string.Format(prefix, string.Empty);
            if (IsUniqueName(name, item))
            {
                return name;
            }
            int i = 2;
            do
            {
                name = string.Format(prefix, i.ToString());
                i++;
            } while (!IsUniqueName(name, item));
            return name;
        }

        /// <summary>
        /// Numbering applies to the prefix only, with postFix appended to each candidate. Example:
        /// "Run1" plus ".dat" taken gives "Run_2.dat", because the base gets an underscore.
        /// </summary>
        public virtual string CreateUniqueName(string prefix, string postFix)
        {
            string name = prefix + postFix;
            if (IsUniqueName(name)) return name;

            int seqNumber;
            int digits;
            string baseName;

            GetNameAndNumber(prefix, out baseName, out seqNumber, out digits);
            if (!baseName.EndsWith("_"))
            {
                baseName = baseName + "_";
            }
            int i = seqNumber;
            string format = string.Empty;
            for (int j = 0; j < digits; j++)
            {
                format += "0";
            }
            while (!IsUniqueName(name))
            {
                ++i;
                prefix = baseName + i.ToString(format);
                name = prefix + postFix;
            }
            return name;
        }

        public abstract ReadOnlyCollection<E> GetAllOfType<E>() where E : T;

        protected abstract T GetItemByName(string Name);

        #endregion

        #endregion
    }
}
