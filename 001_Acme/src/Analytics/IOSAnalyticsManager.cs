/*
 * Declares a class whose only member is an empty constructor.
 */
namespace Acme.Analytics
{
    public class IOSAnalyticsManager
    {
        public IOSAnalyticsManager()
        {
            
        }
    }
}
