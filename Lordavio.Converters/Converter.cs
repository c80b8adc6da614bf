/*
 * Wraps an incoming list in a sortable binding list and sends that list out through a "Converted"
 * event. CxBindingConverter creates the event when it is constructed, and its consumer method
 * fires the event once for each incoming list. SortableBindingList sorts its items in place by one
 * property and direction, keeps both for later, and works out whether the list is sorted by
 * checking the current order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Lordavio.Converters
{
    using EventArgs;
    using Attributes;

    [CxComponentNameAttribute("Lordavio.Converters.CxBindingConverter")]
    [CxExplicitEventAttribute("Converted")]
    public class CxBindingConverter<T> : Interfaces.ICxBusinessComponentClass
    {
        protected EventHelper converted;

        public CxBindingConverter()
        {
            // The converter must exist before anything can fire or subscribe to this event.
            converted = EventHelpers.CreateEvent<IEnumerable>(this, "Converted");
        }

        [CxConsumer()]
        public void OnConvertToSortedBindingList(object sender, CxEventArgs<IEnumerable> args)
        {
            // args.Data must be a List<T>, or the cast throws; the binding list wraps that list
            // rather than copying it, so sorting later reorders the sender's list too.
            SortableBindingList<T> bindingList = new SortableBindingList<T>((List<T>)args.Data);

            converted.Fire(bindingList);
        }
    }

    public class SortableBindingList<T> : BindingList<T>
    {
        /// <summary>
        /// Starts out as Ascending, the enum's default, until a sort is applied or removed.
        /// </summary>
        ListSortDirection sortDirection;
        PropertyDescriptor sortProperty;

        public SortableBindingList(IList<T> items)
            : base(items)
        {
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get
            {
                // Compares each neighbouring pair, so a list with zero or one item counts as
                // sorted.
                for (int i = 0; i < this.Items.Count - 1; i++)
                {
                    T item = this.Items[i];
                    T nextItem = this.Items[i + 1];

                    var prop = SortPropertyCore;
                    // With no sort property set, no pair is checked and the list is reported as
                    // sorted.
                    if (prop != null)
                    {
                        var leftFieldValue = item == null ? null : prop.GetValue(item);
                        var rightFieldValue = nextItem == null ? null : prop.GetValue(nextItem);

                        int result;
                        if (leftFieldValue == null)
                        {
                            result = rightFieldValue == null ? 0 : (-1);
                        }
                        else if (rightFieldValue == null)
                        {
                            result = (+1);
                        }
                        else
                        {
                            // Comparer.Default throws if neither value can be compared, as with
                            // plain objects that lack IComparable.
                            result = Comparer.Default.Compare(leftFieldValue, rightFieldValue);
                        }

                        if (SortDirectionCore == ListSortDirection.Descending)
                        {
                            // For example, Descending with 3 then 2 gives +1, which becomes -1, so
                            // this pair counts as sorted.
                            result *= (-1);
                        }

                        // Every neighbouring pair must compare lower or equal, so two equal
                        // neighbours, e.g. 1 and 1, still count as sorted.
                        if (result > 0)
                        {
                            return false;
                        }
                    }


                }
                return true;
            }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirection; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortProperty; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // These are stored before sorting because the comparison delegate and IsSortedCore
            // both read them.
            sortProperty = prop;
            sortDirection = direction;

            // This cast only works because the constructor is always given a List<T>.
            List<T> list = (List<T>)Items;

            list.Sort(delegate(T lhs, T rhs)
            {
                if (sortProperty != null)
                {
                    var leftFieldValue = lhs == null ? null : sortProperty.GetValue(lhs);
                    var rightFieldValue = rhs == null ? null : sortProperty.GetValue(rhs);

                    int result;
                    // A null item or null value sorts first when ascending and last when
                    // descending, since the sign flip below applies to it as well; two nulls
                    // compare equal.
                    if (leftFieldValue == null)
                    {
                        result = rightFieldValue == null ? 0 : (-1);
                    }
                    else if (rightFieldValue == null)
                    {
                        result = (+1);
                    }
                    else
                    {
                        result = Comparer.Default.Compare(leftFieldValue, rightFieldValue);
                    }

                    if (sortDirection == ListSortDirection.Descending)
                    {
                        result *= (-1);
                    }

                    return result;
                }
                else
                {
                    // With no property, every pair compares equal and List.Sort may still reorder
                    // them.
                    return 0;
                }
            });

            // The list was reordered in place, so bound views must read it again.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// Clears the sort settings but leaves the items in their sorted order, and raises no
        /// change event.
        /// </summary>
        protected override void RemoveSortCore()
        {
            sortDirection = ListSortDirection.Ascending;
            sortProperty = null;
        }
    }


}
