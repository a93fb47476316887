using Acme.Analytics;

namespace Manufactures
{
    /// <summary>
    /// Produces its recipe's result from nothing over time into its output.
    /// </summary>
    public class Fabric : Manufacture
    {
        public Fabric(string name, AnalyticsManager analytics) : base(name, analytics, null)
        {
        }
    }
}
