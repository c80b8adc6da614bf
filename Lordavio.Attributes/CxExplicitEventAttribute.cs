/*
 * Attaches an event name to a class, one name per attribute instance.
 */
namespace Lordavio.Attributes
{
    /// <summary>
    /// AllowMultiple lets one class carry several of these, each with its own event name.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public class CxExplicitEventAttribute : System.Attribute
    {
        public string EventName { get; private set; }

        public CxExplicitEventAttribute(string eventName)
        {
            this.EventName = eventName;
        }
    }
}
