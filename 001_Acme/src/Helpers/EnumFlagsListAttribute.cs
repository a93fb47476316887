/*
 * An empty Unity PropertyAttribute with no fields, used only to tag serialized fields.
 */
using UnityEngine;

namespace Acme.Helpers
{
    public class EnumFlagsListAttribute : PropertyAttribute
    {
    }
}
