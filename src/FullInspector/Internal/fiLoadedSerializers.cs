/*
 * Reports the FullSerializer metadata type as both the default serializer provider and the only
 * loaded one.
 */
using FullInspector.Serializers.FullSerializer;
using System;

namespace FullInspector.Internal {
    public class fiLoadedSerializers : fiILoadedSerializers {
        public Type DefaultSerializerProvider {
            get { return typeof(FullSerializerMetadata); }
        }

        public Type[] AllLoadedSerializerProviders {
            get { return new Type[] { typeof(FullSerializerMetadata) }; }
        }
    }
}
