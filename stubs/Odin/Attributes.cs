// Stand-in for the Odin inspector attributes: editor-only drawing hints, they do nothing here.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class TableListAttribute : Attribute
    {
        /// <summary>
        /// Only IsReadOnly is kept, while Odin's TableListAttribute has more settings.
        /// </summary>
        public bool IsReadOnly;
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool ShowIndexLabels;
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        public float Order;

        public PropertyOrderAttribute(float order)
        {
            Order = order;
        }
    }
}
