/*
 * Declares the per-item foldout expansion state, plus the provider, hidden storage component and
 * serializer types that bind it to persistent editor storage.
 */
using FullInspector.Internal;
using System;
using UnityEngine;

namespace FullInspector.Internal {
    [Serializable]
    public class tkFoldoutMetadata : IGraphMetadataItemPersistent {
        /// <summary>
        /// Is the foldout group expanded?
        /// </summary>
        public bool IsExpanded;

        /// <summary>
        /// Only collapsed foldouts are serialized; expanded entries are left out of storage.
        /// </summary>
        bool IGraphMetadataItemPersistent.ShouldSerialize() {
            return IsExpanded == false;
        }
    }
}

namespace FullInspector.Internal {
    public class tkFoldoutMetadataProvider : fiPersistentEditorStorageMetadataProvider<tkFoldoutMetadata, tkFoldoutGraphMetadataSerializer> {}
}

namespace FullInspector.Internal {
    [AddComponentMenu("")]
    public class tkFoldoutMetadataStorageComponent : fiBaseStorageComponent<tkFoldoutGraphMetadataSerializer> {}
}

namespace FullInspector.Internal {
    [Serializable]
    public class tkFoldoutGraphMetadataSerializer : fiGraphMetadataSerializer<tkFoldoutMetadata> {}
}
