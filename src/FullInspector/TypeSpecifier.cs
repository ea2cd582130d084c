using System;

namespace FullInspector {
    /// <summary>
    /// TypeSpecifier is phantom type. It is used solely as a marker to indicate that
    /// a specific type is being targeted. This is done through implicit conversions
    /// between TypeSpecier and Type. This class exists because the FI 2.0 compiler is
    /// not powerful enough to perform this conversion.
    /// </summary>
    public class TypeSpecifier<TBaseType> {
        public Type Type;

        public TypeSpecifier() {
        }

        public TypeSpecifier(Type type) {
            Type = type;
        }

        /// <summary>
        /// Converting a null specifier throws NullReferenceException.
        /// </summary>
        public static implicit operator Type(TypeSpecifier<TBaseType> specifier) {
            return specifier.Type;
        }

        public static implicit operator TypeSpecifier<TBaseType>(Type type) {
            return new TypeSpecifier<TBaseType> {
                Type = type
            };
        }

        /// <summary>
        /// Equality and hashing use only Type, so specifiers for the same Type act as one
        /// dictionary key.
        /// </summary>
        public override bool Equals(object obj) {
            var entry = obj as TypeSpecifier<TBaseType>;
            return entry != null && (Type == entry.Type);
        }

        public override int GetHashCode() {
            return Type.GetHashCode();
        }
    }
}
