/*
 * Tests the property bag, the overrider that copies chosen names, and the extension methods that
 * read and write a source's properties. The bag's rules are checked: one property per name,
 * 1-based indexes that close up after a delete, and change notifications raised by value changes.
 * The overrider reads through to the original except for the names it is told to copy.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Perception.DataSrc.Core.Extensions;
using RecordingInterface;
using Xunit;

namespace Perception.DataSrc.Core.Tests
{
    [Collection("Engine")]
    public class PropertyTests
    {
        /// <summary>
        /// Adding a property gives it no value, so the helper sets the value through the returned
        /// property.
        /// </summary>
        static IProperty Add(IProperties bag, string name, object value)
        {
            IProperty p;
            bag.AddProperty(name, out p);
            p.Value = value;
            return p;
        }

        [Fact]
        public void Bag_KeepsOnePropertyPerNameAndRelaysItsChanges()
        {
            IProperties bag = new DataSrcProperties();
            var changes = new List<string>();
            ((INotifyPropertyChanged)bag).PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            IProperty a = Add(bag, "A", 1), b = Add(bag, "B", 2);
            IProperty again;
            // Adding a name that already exists returns the property that is already there, so the
            // count stays at two.
            bag.AddProperty("A", out again);
            // An empty name produces no property at all.
            bag.AddProperty("", out IProperty none);

            Assert.Same(a, again);
            Assert.Null(none);
            // Indexes start at 1, so B is at 2 and index 0 gives null.
            Assert.Same(b, bag[2]);
            Assert.Null(bag[0]);
            Assert.Equal(2, b.Index);
            Assert.Equal(new[] { "A", "B" }, (string[])bag.Names);
            // Only the two value assignments raise a change; adding a property, or adding a name
            // again, raises none.
            Assert.Equal(new[] { "Value", "Value" }, changes);
            a.Delete();
            Assert.Equal(1, bag.Count);
            // Deleting A moves B down from index 2 to index 1.
            Assert.Equal(1, b.Index);
        }

        [Fact]
        public void Overrider_ReadsThroughAndCopiesForcedNames()
        {
            IProperties original = new DataSrcProperties();
            Add(original, "A", 1);
            Add(original, "B", 2);
            // "B" is a forced name: the overrider keeps its own copy of B, so writes to it never
            // reach the original.
            IProperties over = new DataSrcPropertiesOverrider(original, "B");

            Assert.Same(original["A"], over["A"]);
            Assert.NotSame(original["B"], over["B"]);
            over["B"].Value = 3;
            Assert.Equal(2, original["B"].Value);
            Assert.Equal(3, over["B"].Value);

            IProperty c;
            over.AddProperty("C", out c);
            // A name that is not forced goes into the original bag, which then holds A, B and C.
            Assert.Same(original["C"], c);
            Assert.Equal(3, over.Count);
        }

        [Fact]
        public void Extensions_ReadAndWriteTheSourcesProperties()
        {
            var source = new TestSource("Ext");
            // A null source, or a value that is not numeric, gives NaN rather than an exception; a
            // float value is widened to double.
            Assert.True(double.IsNaN(((IDataSrc)null).GetDoubleValue()));
            source.CurrentValue = "abc";
            Assert.True(double.IsNaN(source.GetDoubleValue()));
            source.CurrentValue = 2.5f;
            Assert.Equal(2.5, source.GetDoubleValue());

            Color color;
            // With no PrimaryColor property, the call returns false and gives Transparent.
            Assert.False(source.GetPrimaryColor(out color));
            Assert.Equal(Color.Transparent, color);
            Assert.Equal("", source.GetNumberFormatting());
            Assert.Equal("", source.GetRecordingName());
            Assert.True(source.SetNumberFormatting("0.000"));
            // Setting the same format a second time reports no change.
            Assert.False(source.SetNumberFormatting("0.000"));
            Assert.Equal("0.000", source.GetNumberFormatting());

            // 0x0000FF is read with red in the low byte, as in a Win32 COLORREF, so it gives red
            // and not blue.
            Add(source.Bag, "PrimaryColor", 0x0000FF);
            Assert.True(source.GetPrimaryColor(out color));
            Assert.Equal(Color.Red.ToArgb(), color.ToArgb());
            Assert.True(PoolEntryEx.GetPoolEntry(Engine.U1).DataSource.GetPrimaryColor(out color));
        }
    }
}
