/*
 * Attribute that tags a class with a name string, set once through the constructor.
 */
namespace Lordavio.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class CxComponentNameAttribute : System.Attribute
    {
        /// <summary>
        /// Private setter, so only the constructor assigns the name.
        /// </summary>
        public string ComponentName { get; private set; }
        public CxComponentNameAttribute(string componentName)
        {
            this.ComponentName = componentName;
        }
    }
}
