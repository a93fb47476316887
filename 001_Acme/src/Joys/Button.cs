/*
 * Holds three public press-state flags that other code sets and reads directly.
 */
namespace Acme.Joys
{
    public class Button
    {
        public bool JustPressed;
        public bool Pressed;
        public bool Released;
    }
}
