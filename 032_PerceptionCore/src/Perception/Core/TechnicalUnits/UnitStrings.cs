/*
 * Holds the unit texts the program knows and the prefixes each may take, as one shared instance
 * created on first use. The constructor loads the list from the XML file in the data folder. When
 * that file is missing or cannot be read, it uses the built-in list instead. It then forwards the
 * collection's change events as its own. Lookup by unit text is exact and case-sensitive.
 */
namespace Perception.Core.TechnicalUnits
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Perception.Core.FileSystem;

    /// <summary>
    /// The unit texts the program knows, with the prefixes each may take. They are read from
    /// UnitStrings.xml in the program's data folder
    /// (&lt;UnitStrings&gt;&lt;UnitString Units="V" EngineeringAllowed="BOTH"/&gt;...), and without that
    /// file from the built-in list. Units that are not listed may take every prefix.
    /// </summary>
    public class UnitStrings : INotifyCollectionChanged
    {
        public const string FileName = "UnitStrings.xml";

        /// <summary>
        /// Lazy creates the instance once on first access, even when several threads ask at the
        /// same time. The file is read then and not again.
        /// </summary>
        private static readonly Lazy<UnitStrings> s_instance = new Lazy<UnitStrings>(() => new UnitStrings(Path.Combine(Folders.CommonApplicationData, FileName)));

        private readonly ObservableCollection<UnitString> m_collection = new ObservableCollection<UnitString>();

        protected UnitStrings(string file)
        {
            foreach (UnitString unit in Load(file))
            {
                m_collection.Add(unit);
            }
            // Subscribed after loading, so the initial units raise no CollectionChanged. Forwarded
            // events name this object as the sender instead of the inner collection.
            m_collection.CollectionChanged += (sender, e) => CollectionChanged?.Invoke(this, e);
        }

        public static UnitStrings Instance
        {
            get { return s_instance.Value; }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// The known units; adding one raises CollectionChanged.
        /// </summary>
        public ObservableCollection<UnitString> Collection
        {
            get { return m_collection; }
        }

        /// <summary>
        /// The entry of the unit text, or null.
        /// </summary>
        public UnitString this[string units]
        {
            // With ordinal comparison, "v" does not find "V". When a text appears twice, the first
            // entry wins. Each call walks the list from the start.
            get { return m_collection.FirstOrDefault(u => string.Equals(u.Units, units, StringComparison.Ordinal)); }
        }

        private static UnitString[] Load(string file)
        {
            if (File.Exists(file))
            {
                try
                {
                    // A missing EngineeringAllowed attribute counts as BOTH, and names match
                    // regardless of case, so "both" also works. An unknown name, or a document
                    // without a root, throws here and is caught below. A missing Units attribute
                    // gives an entry with null Units.
                    return XDocument.Load(file).Root.Elements("UnitString")
                        .Select(e => new UnitString((string)e.Attribute("Units"),
                            (AllowEngineeringUnits)Enum.Parse(typeof(AllowEngineeringUnits), (string)e.Attribute("EngineeringAllowed") ?? "BOTH", true)))
                        .ToArray();
                }
                catch (Exception ex)
                {
                    // After a failed read, the error is logged and the built-in list is used, so
                    // the program still has units.
                    Diagnostics.DiagnosticsLogger.ReportException(ex);
                }
            }
            // Built-in list: rpm may take only kilo and mega, while %, dB and the degree units are
            // marked Other.
            return new[]
            {
                new UnitString("V", AllowEngineeringUnits.BOTH),
                new UnitString("A", AllowEngineeringUnits.BOTH),
                new UnitString("W", AllowEngineeringUnits.BOTH),
                new UnitString("VA", AllowEngineeringUnits.BOTH),
                new UnitString("var", AllowEngineeringUnits.BOTH),
                new UnitString("Wh", AllowEngineeringUnits.BOTH),
                new UnitString("Hz", AllowEngineeringUnits.BOTH),
                new UnitString("s", AllowEngineeringUnits.BOTH),
                new UnitString("Ohm", AllowEngineeringUnits.BOTH),
                new UnitString("N", AllowEngineeringUnits.BOTH),
                new UnitString("Nm", AllowEngineeringUnits.BOTH),
                new UnitString("rpm", AllowEngineeringUnits.KiloAndMegaAllowed),
                new UnitString("%", AllowEngineeringUnits.Other),
                new UnitString("dB", AllowEngineeringUnits.Other),
                new UnitString("\u00B0", AllowEngineeringUnits.Other),
                new UnitString("\u00B0C", AllowEngineeringUnits.Other),
                new UnitString("\u00B0F", AllowEngineeringUnits.Other),
            };
        }
    }
}
