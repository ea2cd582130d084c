using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// Provides a way for tk to be downcasted. To downcast is that you have a tk<T> and
    /// would like to convert it to a tk<object>.
    /// </summary>
    public class tkTypeProxy<TFrom, TContextFrom, TTo, TContextTo> : tkControl<TTo, TContextTo> {
        private tkControl<TFrom, TContextFrom> _control;

        public tkTypeProxy(tkControl<TFrom, TContextFrom> control) {
            _control = control;
        }

        /// <summary>
        /// Unchecked runtime cast: a value of the wrong type throws InvalidCastException while
        /// drawing.
        /// </summary>
        private static T Cast<T>(object val) {
            return (T)val;
        }

        public override bool ShouldShow(TTo obj, TContextTo context, fiGraphMetadata metadata) {
            return _control.ShouldShow(Cast<TFrom>(obj), Cast<TContextFrom>(context), metadata);
        }

        protected override TTo DoEdit(Rect rect, TTo obj, TContextTo context, fiGraphMetadata metadata) {
            // The wrapped control's result goes back through the same cast, so it must also be a
            // TTo.
            return Cast<TTo>(_control.Edit(rect, Cast<TFrom>(obj), Cast<TContextFrom>(context), metadata));
        }

        protected override float DoGetHeight(TTo obj, TContextTo context, fiGraphMetadata metadata) {
            return _control.GetHeight(Cast<TFrom>(obj), Cast<TContextFrom>(context), metadata);
        }
    }
}
