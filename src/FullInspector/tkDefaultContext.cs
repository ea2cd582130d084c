/*
 * Supplies a default context carrying a label, and a tk shorthand that uses it.
 */
using UnityEngine;

namespace FullInspector {
    public class tkDefaultContext : tkContextLabelRequest {
        public GUIContent Label { get; set; }
    }

    public class tk<T> : tk<T, tkDefaultContext> { }
}
