using Acme.Analytics;
using Things.Models;

namespace Manufactures
{
    /// <summary>
    /// A fabric that also keeps the floating items its collector caught.
    /// </summary>
    public class Collector : Fabric
    {
        public Collector(string name, AnalyticsManager analytics) : base(name, analytics)
        {
        }

        /// <summary>Puts caught items into the output, as far as they fit.</summary>
        public void OnCollect(Item item, int count)
        {
            if (item != null && count > 0)
            {
                PutToOutput(item, count);
            }
        }
    }
}
