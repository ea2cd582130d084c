// Stand-in for PlayMaker's action attributes: plain markers the editor reads.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// PlayMaker's own enum has many more categories than these four.
    /// </summary>
    public enum ActionCategory { GameObject, Transform, TransformSingle, Debug }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { }

        public ActionCategoryAttribute(ActionCategory category) { }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    public enum UIHint { None, Variable, Layer, Tag, FsmBool, Animation, ScriptComponent }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public readonly UIHint hint;

        public UIHintAttribute(UIHint hint) => this.hint = hint;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ArrayEditorAttribute : Attribute
    {
        public readonly VariableType variableType;

        /// <summary>
        /// Only the variable type is kept here. PlayMaker's attribute also keeps the element name
        /// and the size limits, which this constructor drops.
        /// </summary>
        public ArrayEditorAttribute(VariableType variableType, string elementName = "", int fixedSize = 0, int minSize = 0, int maxSize = 65536)
            => this.variableType = variableType;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HasFloatSliderAttribute : Attribute
    {
        public HasFloatSliderAttribute(float minValue, float maxValue) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public ActionSectionAttribute(string section) { }
    }

    /// <summary>Shows two parallel arrays (the marked one and the next) as one list of pairs.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CompoundArrayAttribute : Attribute
    {
        public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName) { }
    }

    /// <summary>The type of Object an FsmObject field takes.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ObjectTypeAttribute : Attribute
    {
        public ObjectTypeAttribute(Type objectType) { }
    }

    /// <summary>The field's label in the editor.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TitleAttribute : Attribute
    {
        public TitleAttribute(string text) { }
    }

    /// <summary>The component the target GameObject must have.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(Type type) { }
    }
}
