/*
 * Marker for events that holds no data; only its presence matters.
 */
namespace Lordavio.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Event)]
    public class CxEventAttribute : System.Attribute
    {

        public CxEventAttribute()
        {

        }
    }
}
