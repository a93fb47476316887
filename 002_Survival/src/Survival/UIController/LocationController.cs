/*
 * Declares an empty class that has no fields, methods or behaviour.
 */
namespace Survival.UIController
{
    public class LocationController
    {
    }
}
