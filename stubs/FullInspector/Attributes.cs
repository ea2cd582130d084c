// Stand-in for FullInspector's inspector attributes: plain markers the editor reads to lay out
// fields, properties and buttons; nothing here draws them.
using System;

namespace FullInspector
{
    public enum CommentType { None, Info, Warning }

    static class Targets
    {
        internal const AttributeTargets Members = AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method;
    }

    [AttributeUsage(Targets.Members)]
    public sealed class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class NotSerializedAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class InspectorButtonAttribute : Attribute { }

    [AttributeUsage(Targets.Members, AllowMultiple = true)]
    public sealed class InspectorCategoryAttribute : Attribute
    {
        public InspectorCategoryAttribute(string category) { }
    }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorCollapsedFoldoutAttribute : Attribute { }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorCollectionPagerAttribute : Attribute
    {
        public InspectorCollectionPagerAttribute(int pageMinimumCollectionLength) { }
    }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorCommentAttribute : Attribute
    {
        public InspectorCommentAttribute(CommentType type, string comment) { }
    }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorDisabledAttribute : Attribute { }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorDividerAttribute : Attribute { }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorHeaderAttribute : Attribute
    {
        public InspectorHeaderAttribute(string header) { }
    }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorHideIfAttribute : Attribute
    {
        public InspectorHideIfAttribute(string conditionalMemberName) { }
    }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorShowIfAttribute : Attribute
    {
        public InspectorShowIfAttribute(string conditionalMemberName) { }
    }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorHidePrimaryAttribute : Attribute { }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorIndentAttribute : Attribute { }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorMarginAttribute : Attribute
    {
        public InspectorMarginAttribute(int margin) { }
    }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorNameAttribute : Attribute
    {
        public InspectorNameAttribute(string displayName) { }
    }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorOrderAttribute : Attribute
    {
        public InspectorOrderAttribute(double order) { }
    }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorRangeAttribute : Attribute
    {
        /// <summary>
        /// The minimum and maximum are dropped here, unlike FullInspector's attribute, which keeps
        /// them for the inspector's slider. Like every constructor in this file that takes
        /// arguments, nothing passed in can be read back.
        /// </summary>
        public InspectorRangeAttribute(float min, float max) { }
    }

    [AttributeUsage(Targets.Members)]
    public sealed class InspectorTooltipAttribute : Attribute
    {
        public InspectorTooltipAttribute(string tooltip) { }
    }
}
