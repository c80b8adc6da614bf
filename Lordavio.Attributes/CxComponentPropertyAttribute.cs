/*
 * Marker for properties that holds no data, so only its presence matters.
 */
namespace Lordavio.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class CxComponentPropertyAttribute : System.Attribute
    {
        public CxComponentPropertyAttribute()
        {

        }
    }
}
