// Stand-in for FullInspector's tk controls: the control base whose Edit, GetHeight and ShouldShow
// the editor calls (Edit and GetHeight hand on to the control's DoEdit and DoGetHeight), the
// control interface and the context types; nothing is drawn.
using UnityEngine;

namespace FullInspector
{
    public interface tkIControl
    {
        /// <summary>Takes ids for the control and those under it, counting up from nextId.</summary>
        void InitializeId(ref int nextId);
    }

    public interface tkContextLabelRequest
    {
        GUIContent Label { get; set; }
    }

    public abstract class tkControl<T, TContext>
    {
        public virtual bool ShouldShow(T obj, TContext context, fiGraphMetadata metadata) => true;

        public T Edit(Rect rect, T obj, TContext context, fiGraphMetadata metadata) => DoEdit(rect, obj, context, metadata);

        public float GetHeight(T obj, TContext context, fiGraphMetadata metadata) => DoGetHeight(obj, context, metadata);

        protected abstract T DoEdit(Rect rect, T obj, TContext context, fiGraphMetadata metadata);

        protected abstract float DoGetHeight(T obj, TContext context, fiGraphMetadata metadata);
    }

    /// <summary>The controls for editing a T in a TContext.</summary>
    public class tk<T, TContext> { }
}
