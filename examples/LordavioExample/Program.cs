// Example of the Lordavio libraries: reads CxBindingConverter<T>'s component metadata, describes the
// component in a ComponentPacket, connects a consumer to its declared event, converts a list and
// sorts the SortableBindingList that the consumer receives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Lordavio.Attributes;
using Lordavio.Converters;
using Lordavio.Designer.Common;
using Lordavio.EventArgs;

namespace LordavioExample
{
    /// <summary>
    /// Stock is nullable so that the sort output shows where items with no stock go.
    /// </summary>
    public class Part
    {
        public string Name { get; set; }
        public int? Stock { get; set; }

        public override string ToString()
        {
            // A null Stock prints as empty parentheses, for example "nut()".
            return Name + "(" + Stock + ")";
        }
    }

    static class Program
    {
        static void Main()
        {
            Type type = typeof(CxBindingConverter<Part>);
            // If the attribute is missing, the cast yields null and the next line throws.
            var name = (CxComponentNameAttribute)Attribute.GetCustomAttribute(type, typeof(CxComponentNameAttribute));
            // The location "8, 8" and size "32, 32" come back out through the Location and Size
            // properties printed below.
            var packet = new ComponentPacket("converter1", name.ComponentName, type.Assembly.GetName().Name, type, "8, 8", "32, 32");
            Console.WriteLine("Component {0}: {1} from {2} at {3}, size {4}", packet.Name, packet.ComponentName, packet.AssemblyName, packet.Location, packet.Size);
            // Prints one line per attribute on each public member, for example
            // "CxConsumerAttribute OnConvertToSortedBindingList".
            foreach (MemberInfo member in type.GetMembers())
                foreach (object tag in member.GetCustomAttributes(false).Where(a => a is CxConsumerAttribute || a is CxEventAttribute || a is CxComponentPropertyAttribute))
                    Console.WriteLine("{0} {1}", tag.GetType().Name, member.Name);

            var converter = new CxBindingConverter<Part>();
            IBindingList sorted = null;
            foreach (CxExplicitEventAttribute declared in Attribute.GetCustomAttributes(type, typeof(CxExplicitEventAttribute)))
            {
                Console.WriteLine("Event {0}", declared.EventName);
                // FindEvent returns null when no EventHelper<IEnumerable> field has that name, and
                // then Connect throws. The handler keeps the list the consumer receives.
                EventHelpers.FindEvent<IEnumerable>(converter, declared.EventName).Connect((sender, args) => sorted = (IBindingList)args.Data);
            }

            var parts = new List<Part> { new Part { Name = "bolt", Stock = 40 }, new Part { Name = "nut" }, new Part { Name = "gear", Stock = 7 } };
            // sorted is dereferenced right after this call, so the program relies on the event
            // firing during it.
            converter.OnConvertToSortedBindingList(null, new CxEventArgs<IEnumerable>(parts));

            PropertyDescriptor stock = TypeDescriptor.GetProperties(typeof(Part))["Stock"];
            foreach (ListSortDirection direction in new[] { ListSortDirection.Ascending, ListSortDirection.Descending })
            {
                // Ascending prints "nut(), gear(7), bolt(40)", with the null stock first.
                // Descending reverses it to "bolt(40), gear(7), nut()".
                sorted.ApplySort(stock, direction);
                Console.WriteLine("{0} by Stock: {1}", direction, string.Join(", ", sorted.Cast<Part>()));
            }
        }
    }
}
