/*
 * Tests CxBindingConverter<Item> by connecting to its "Converted" event, feeding data through
 * OnConvertToSortedBindingList, and checking the SortableBindingList the consumer receives,
 * including sorting, IsSorted and ListChanged. One test also runs the example program and checks
 * its printed lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Lordavio.Converters;
using Lordavio.EventArgs;
using Xunit;

namespace Tests
{
    public class ConverterTests
    {
        public class Item
        {
            public int? Key { get; set; }
            public string Tag { get; set; }
        }

        /// <summary>
        /// The single sort key used below. It is nullable, so null ordering can be checked.
        /// </summary>
        static readonly PropertyDescriptor Key = TypeDescriptor.GetProperties(typeof(Item))["Key"];

        static SortableBindingList<Item> Convert(IEnumerable data)
        {
            var converter = new CxBindingConverter<Item>();
            object sender = null;
            SortableBindingList<Item> received = null;
            // The connection is found by reflection on the converter's fields. The sender
            // assertion below shows that the converter itself is passed as sender.
            EventHelpers.FindEvent<IEnumerable>(converter, "Converted").Connect((s, args) =>
            {
                sender = s;
                received = (SortableBindingList<Item>)args.Data;
            });
            converter.OnConvertToSortedBindingList(null, new CxEventArgs<IEnumerable>(data));
            Assert.Same(converter, sender);
            return received;
        }

        /// <summary>
        /// A null Key joins as an empty entry, so nulls, 1 and 3 print as ",,1,3".
        /// </summary>
        static string Keys(IEnumerable<Item> items) => string.Join(",", items.Select(i => i.Key));

        [Fact]
        public void ExampleDescribesTheComponentAndPrintsBothOrders()
        {
            string output = Programs.Run("LordavioExample.exe");
            Assert.Contains("Component converter1: Lordavio.Converters.CxBindingConverter from Lordavio.Converters", output);
            Assert.Contains("CxConsumerAttribute OnConvertToSortedBindingList", output);
            Assert.Contains("Ascending by Stock: nut(), gear(7), bolt(40)", output);
            Assert.Contains("Descending by Stock: bolt(40), gear(7), nut()", output);
        }

        [Fact]
        public void ConsumerReceivesASortableListOverTheItemsGiven()
        {
            var items = new List<Item> { new Item { Key = 2 }, new Item { Key = 1 } };
            var list = Convert(items);
            // The items and their order are compared by reference, since Item keeps default
            // equality.
            Assert.Equal(items, list.ToList());
            Assert.True(((IBindingList)list).SupportsSorting);
        }

        [Fact]
        public void SortsByAPropertyWithNullsFirstAscendingAndLastDescendingAndResetsBoundViews()
        {
            IBindingList list = Convert(new List<Item> { new Item { Key = 3 }, new Item { Key = null }, new Item { Key = 1 }, new Item { Key = null } });
            var changes = new List<ListChangedType>();
            list.ListChanged += (s, e) => changes.Add(e.ListChangedType);

            // Sorting 3, null, 1, null ascending gives null, null, 1, 3.
            list.ApplySort(Key, ListSortDirection.Ascending);
            Assert.Equal(",,1,3", Keys(list.Cast<Item>()));
            Assert.True(list.IsSorted);
            // Assert.Single also requires that the sort raised exactly one ListChanged event.
            Assert.Equal(ListChangedType.Reset, Assert.Single(changes));

            list.ApplySort(Key, ListSortDirection.Descending);
            Assert.Equal("3,1,,", Keys(list.Cast<Item>()));
            Assert.True(list.IsSorted);

            // Only SortProperty is checked after RemoveSort, not the item order.
            list.RemoveSort();
            Assert.Null(list.SortProperty);
        }

        [Fact]
        public void IsSortedCountsEqualNeighboursAsSorted()
        {
            // Sorting 2, 1, 2 gives 1, 2, 2, which still counts as sorted with equal neighbours.
            IBindingList list = Convert(new List<Item> { new Item { Key = 2 }, new Item { Key = 1 }, new Item { Key = 2 } });
            list.ApplySort(Key, ListSortDirection.Ascending);
            Assert.True(list.IsSorted);

            // Replacing the first item gives 5, 2, 2, so IsSorted reflects the current contents,
            // not only the last ApplySort.
            list[0] = new Item { Key = 5 };
            Assert.False(list.IsSorted);
        }

        [Fact]
        public void DataThatIsNotAListThrows()
        {
            // An Item[] is given here. The same items in a List<Item> convert without error.
            Assert.Throws<InvalidCastException>(() => Convert(new[] { new Item() }));
        }
    }
}
