using System;

namespace Manufactures
{
    /// <summary>
    /// Fuel time in seconds that a heated station burns while it produces.
    /// </summary>
    public class Heat
    {
        public int Amount { get; private set; }

        public Heat(int amount)
        {
            Amount = amount;
        }

        public void Consume(int seconds)
        {
            Amount = Math.Max(0, Amount - seconds);
        }
    }
}
