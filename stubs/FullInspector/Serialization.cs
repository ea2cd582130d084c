// Stand-in for FullInspector's serialization bases and its FullSerializer back end: the bases
// that settings assets, behaviours and plain objects derive from, and the serializer and metadata
// types named as their type arguments. Loading an asset's values is the Resources stand-in's work
// (JSON into its fields), so the bases add nothing to UnityEngine's.
using System;
using UnityEngine;

namespace FullInspector
{
    public class FullSerializerSerializer { }

    public abstract class BaseScriptableObject<TSerializer> : ScriptableObject { }

    public abstract class BaseBehavior<TSerializer> : MonoBehaviour { }

    /// <summary>A plain (non-Unity) object whose fields FullInspector serializes.</summary>
    [Serializable]
    public abstract class BaseObject { }

    public abstract class SharedInstance<T, TSerializer> : ScriptableObject { }

    public class fiGraphMetadata { }
}

namespace FullInspector.Serializers.FullSerializer
{
    public class FullSerializerMetadata { }
}

namespace FullInspector.Internal
{
    public interface fiILoadedSerializers
    {
        Type DefaultSerializerProvider { get; }

        Type[] AllLoadedSerializerProviders { get; }
    }

    /// <summary>Editor metadata that can tell whether it needs to be written out.</summary>
    public interface IGraphMetadataItemPersistent
    {
        bool ShouldSerialize();
    }

    public class fiPersistentEditorStorageMetadataProvider<TItem, TGraphSerializer> { }

    public class fiBaseStorageComponent<TGraphSerializer> : MonoBehaviour { }

    [Serializable]
    public class fiGraphMetadataSerializer<TItem> { }
}
