/*
 * Fixes FullSerializer as the serializer, so subclasses give only the instance type.
 */
using FullInspector.Serializers.FullSerializer;

namespace FullInspector {
    public abstract class SharedInstance<T> : SharedInstance<T, FullSerializerSerializer> { }
}
