/*
 * Marker for methods that holds no data; only its presence matters.
 */
namespace Lordavio.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class CxConsumerAttribute : System.Attribute
    {
        public CxConsumerAttribute()
        {

        }
    }
}
