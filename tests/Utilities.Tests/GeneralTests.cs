using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Utilities.Collection;
using Utilities.Comparers;
using Utilities.DateTime;
using Utilities.Dictionary;
using Utilities.Encryption;
using Utilities.Enums;
using Utilities.ExtendedClasses;
using Utilities.Guids;
using Utilities.Numbers;
using Utilities.OperatingSystem;
using Xunit;

namespace Utilities.Tests
{
    public class GeneralTests
    {
        private enum Fruit
        {
            [Description("Green apple")]
            Apple,
            Banana
        }

        private class Item : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public void Change(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [Fact]
        public void In_TellsWhetherTheSetHoldsTheValue()
        {
            Assert.True("apple".In("apple", "banana"));
            Assert.False("orange".In("apple", "banana"));
        }

        [Fact]
        public void InlineEqualityComparer_DecidesDistinct()
        {
            var comparer = new InlineEqualityComparer<int>((x, y) => x == y);

            Assert.Equal(new[] { 1, 2 }, new[] { 1, 1, 2 }.Distinct(comparer));

            var ignoreCase = new InlineEqualityComparer<string>((x, y) => string.Equals(x, y, StringComparison.OrdinalIgnoreCase));
            Assert.Equal(new[] { "a", "b" }, new[] { "a", "A", "b" }.Distinct(ignoreCase));
        }

        [Fact]
        public void GetEpochTime_GivesUnixMillisecondsNow()
        {
            long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            long epoch = DateTimeHelper.GetEpochTime();

            Assert.InRange(epoch, before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        }

        [Fact]
        public void MergeLeft_LaterValuesWinAndSourcesStayUnchanged()
        {
            var first = new Dictionary<string, int> { { "a", 1 }, { "b", 1 } };
            var second = new Dictionary<string, int> { { "a", 2 } };
            var third = new Dictionary<string, int> { { "a", 3 }, { "c", 3 } };

            var merged = first.MergeLeft(second, third);

            Assert.Equal(new Dictionary<string, int> { { "a", 3 }, { "b", 1 }, { "c", 3 } }, merged);
            Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 1 } }, first);
            Assert.Equal(new Dictionary<string, int> { { "a", 2 } }, second);
        }

        [Fact]
        public void EncryptAndDecrypt_RoundTripAndRejectWrongPassword()
        {
            string encrypted = EncryptionHelper.Encrypt("Grüße, secret text", "password", "salt");

            Assert.NotEqual("Grüße, secret text", encrypted);
            Assert.Equal("Grüße, secret text", EncryptionHelper.Decrypt(encrypted, "password", "salt"));
            Assert.Equal(string.Empty, EncryptionHelper.Decrypt(encrypted, "wrong", "salt"));
            Assert.Equal(string.Empty, EncryptionHelper.Decrypt("not base64!", "password", "salt"));
        }

        [Fact]
        public void GetEnumDescription_UsesDescriptionElseName()
        {
            Assert.Equal("Green apple", EnumHelper.GetEnumDescription(Fruit.Apple));
            Assert.Equal("Banana", EnumHelper.GetEnumDescription(Fruit.Banana));
            Assert.Equal("5", EnumHelper.GetEnumDescription((Fruit)5));
        }

        [Fact]
        public void Listener_FollowsAddedItemsForTheNamedPropertyUntilRemoved()
        {
            var collection = new ObservableCollection<Item>();
            var listener = ObservableCollectionPropertyChangedListener.Create(collection, "Name");
            var senders = new List<object>();
            listener.PropertyChanged += (sender, e) => senders.Add(sender);
            var item = new Item();
            var other = new Item();

            collection.Add(item);
            collection.Add(other);
            item.Change("Name");
            item.Change("Size");
            Assert.Equal(new object[] { item }, senders);

            collection.Remove(item);
            item.Change("Name");
            collection.Clear();
            other.Change("Name");
            Assert.Single(senders);
        }

        [Fact]
        public void CombineGuids_PairEqualsArrayAndOrderMatters()
        {
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();

            Assert.Equal(GuidHelper.CombineGuids(new[] { first, second }), GuidHelper.CombineGuids(first, second));
            Assert.NotEqual(GuidHelper.CombineGuids(second, first), GuidHelper.CombineGuids(first, second));
        }

        [Fact]
        public void IsWithin_IncludesBothBounds()
        {
            Assert.True(5.IsWithin(5, 10));
            Assert.True(10.IsWithin(5, 10));
            Assert.False(11.IsWithin(5, 10));
        }

        [Fact]
        public void IsNumeric_AcceptsDigitsOnly()
        {
            Assert.True("0123".IsNumeric());
            Assert.False("-1".IsNumeric());
            Assert.False("1.5".IsNumeric());
        }

        [Fact]
        public void GetOSVersion_IsNotSetForAPlatformOutsideTheTable()
        {
            Assert.NotEqual(PlatformID.Win32NT, Environment.OSVersion.Platform);
            Assert.Equal(OSVersion.NOT_SET, OSVersionInfo.GetOSVersion());
        }
    }
}
