/*
 * Checks that RangeObservableCollection batches its change notifications. AddRange and RemoveRange
 * each raise one event. SyncRange raises nothing when the members are the same and one Reset when
 * they differ. Changes made while notifications are suspended come out as a single Add or Replace.
 * The file also round-trips DataProviderProperties through XmlFormatter and checks the flags read
 * by the averaging and fluctuation mode extensions.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Perception.Serialization;
using Xunit;

namespace Perception.PowerWizard.Interfaces.Tests
{
    /// <summary>
    /// The helpers of the contracts.
    /// </summary>
    public class HelperTests
    {
        [Fact]
        public void RangeChangesRaiseOneNotification()
        {
            RangeObservableCollection<int> collection = new RangeObservableCollection<int> { 1 };
            List<NotifyCollectionChangedEventArgs> events = new List<NotifyCollectionChangedEventArgs>();
            // Every event is recorded, so each step can assert exactly one event or none.
            collection.CollectionChanged += (s, e) => events.Add(e);

            collection.AddRange(new[] { 2, 3, 4 });
            // Assert.Single fails unless the three additions raised exactly one event.
            NotifyCollectionChangedEventArgs added = Assert.Single(events);
            Assert.Equal(NotifyCollectionChangedAction.Add, added.Action);
            Assert.Equal(new[] { 2, 3, 4 }, added.NewItems.Cast<int>());

            events.Clear();
            // Removing 1 and 3 from [1, 2, 3, 4] leaves [2, 4] and raises a single Remove.
            collection.RemoveRange(new[] { 1, 3 });
            Assert.Equal(NotifyCollectionChangedAction.Remove, Assert.Single(events).Action);
            Assert.Equal(new[] { 2, 4 }, collection);

            // The same members in another order: nothing to do, nothing raised.
            events.Clear();
            collection.SyncRange(new[] { 4, 2 });
            Assert.Empty(events);
            // Different members replace the contents, in the given order, with one Reset.
            collection.SyncRange(new[] { 5, 6 });
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(events).Action);
            Assert.Equal(new[] { 5, 6 }, collection);

            // Suspended changes come as one: additions only give Add, mixed ones Replace.
            events.Clear();
            collection.SuspendNotifications();
            collection.Add(7);
            collection.Add(8);
            Assert.Empty(events);
            collection.ResumeNotifications();
            // After 7 and 8 are added under suspension the collection is [5, 6, 7, 8], and
            // resuming raises one Add that carries both items.
            Assert.Equal(new[] { 7, 8 }, Assert.Single(events).NewItems.Cast<int>());
            events.Clear();
            collection.SuspendNotifications();
            // A removal and an addition under suspension make a mixed change, which is reported as
            // one Replace.
            collection.Remove(5);
            collection.Add(9);
            collection.ResumeNotifications();
            Assert.Equal(NotifyCollectionChangedAction.Replace, Assert.Single(events).Action);

            // Nothing changed while suspended: nothing raised.
            events.Clear();
            collection.SuspendNotifications();
            collection.ResumeNotifications();
            Assert.Empty(events);
        }

        [Fact]
        public void DataProviderPropertiesRoundTrip()
        {
            DataProviderProperties properties = new DataProviderProperties("Block1.in.P") { Text = "Active power, inverter input" };
            MemoryStream stream = new MemoryStream();
            new XmlFormatter().Serialize(stream, properties);
            // The stream is rewound so that deserialisation reads from the start.
            stream.Position = 0;

            // Deserialize returns an object, and IsType both checks the concrete type and casts
            // it.
            DataProviderProperties loaded = Assert.IsType<DataProviderProperties>(new XmlFormatter().Deserialize(stream));
            Assert.Equal("Block1.in.P", loaded.ID);
            Assert.Equal("Active power, inverter input", loaded.Text);
        }

        [Fact]
        public void ModesReadTheirDeclaredMembers()
        {
            // None disables averaging, Interval enables it but is not RTFDB averaging, and both
            // RTFDB modes are.
            Assert.False(PWAveragingMode.None.IsAveragingEnabled());
            Assert.True(PWAveragingMode.Interval.IsAveragingEnabled());
            Assert.False(PWAveragingMode.Interval.IsRTFDBAveraging());
            Assert.True(PWAveragingMode.RTFDBInterval.IsRTFDBAveraging());
            Assert.True(PWAveragingMode.RTFDBSamples.IsRTFDBAveraging());
            Assert.False(PWFluctuationMode.None.IsFluctuationEnabled());
            Assert.True(PWFluctuationMode.Interval.IsFluctuationEnabled());
            Assert.True(PWFluctuationMode.Samples.IsFluctuationEnabled());
        }
    }
}
