using System;
using System.Reflection;

namespace Lordavio.Interfaces
{
    /// <summary>
    /// Marks a class as a business component.
    /// </summary>
    public interface ICxBusinessComponentClass
    {
    }
}

namespace Lordavio.EventArgs
{
    /// <summary>
    /// Arguments of a component event: the data that the event was fired with.
    /// </summary>
    public class CxEventArgs<T> : System.EventArgs
    {
        public T Data { get; private set; }

        public CxEventArgs(T data)
        {
            this.Data = data;
        }
    }

    /// <summary>
    /// One named event of a component; Fire calls every connected consumer with the component as
    /// sender.
    /// </summary>
    public abstract class EventHelper
    {
        public object Component { get; private set; }
        public string Name { get; private set; }

        protected EventHelper(object component, string name)
        {
            this.Component = component;
            this.Name = name;
        }

        public abstract void Fire(object data);
    }

    public class EventHelper<T> : EventHelper
    {
        private EventHandler<CxEventArgs<T>> consumers;

        public EventHelper(object component, string name)
            : base(component, name)
        {
        }

        public void Connect(EventHandler<CxEventArgs<T>> consumer)
        {
            consumers += consumer;
        }

        public override void Fire(object data)
        {
            EventHandler<CxEventArgs<T>> handlers = consumers;
            if (handlers != null)
            {
                handlers(Component, new CxEventArgs<T>((T)data));
            }
        }
    }

    public static class EventHelpers
    {
        public static EventHelper CreateEvent<T>(object component, string name)
        {
            return new EventHelper<T>(component, name);
        }

        /// <summary>
        /// Finds the component's event of that name among its EventHelper fields, or null.
        /// </summary>
        public static EventHelper<T> FindEvent<T>(object component, string name)
        {
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    EventHelper<T> helper = field.GetValue(component) as EventHelper<T>;
                    if (helper != null && helper.Name == name)
                    {
                        return helper;
                    }
                }
            }
            return null;
        }
    }
}
