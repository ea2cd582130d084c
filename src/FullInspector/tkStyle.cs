using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// tkStyle performs a visual effects on a control. You should call Activate before
    /// performing the edit operation and call Deactivate after the edit operation.
    /// Note that multiple calls to Activate may be made on the same object, so check
    /// for this case if necessary.
    /// </summary>
    public abstract class tkStyle<T, TContext> {
        public abstract void Activate(T obj, TContext context);
        /// <summary>
        /// Deactivate must undo what Activate changed, even when Activate ran more than once.
        /// </summary>
        public abstract void Deactivate(T obj, TContext context);
    }
}
