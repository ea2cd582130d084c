using FullInspector.Serializers.FullSerializer;

namespace FullInspector {
    /// <summary>
    /// ScriptableObject that serializes itself and adds support for two-level
    /// inheritance (meaning classes such as ScriptableObject : BaseScriptableObject do not work). Any
    /// class serialized by the serialization system that uses fs must derive from
    /// this class.
    /// </summary>
    public abstract class BaseScriptableObject : BaseScriptableObject<FullSerializerSerializer> { }
}
