using FullInspector.Serializers.FullSerializer;

namespace FullInspector {
    /// <summary>
    /// MonoBehaviour that serializes itself and adds support for two-level
    /// inheritance (meaning classes such as SuperClass : BaseBehavior<fsSerializer> do not work). Any
    /// class serialized by serializer must derive from this class.
    /// </summary>
    public abstract class BaseBehavior : BaseBehavior<FullSerializerSerializer> { }
}
