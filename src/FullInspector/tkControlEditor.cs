/*
 * Wraps a control tree with a debug flag and a context; construction numbers the controls through
 * InitializeId, starting from zero.
 */
namespace FullInspector {
    public class tkControlEditor {
        public bool Debug;
        public tkIControl Control;
        public object Context;

        public tkControlEditor(tkIControl control)
            : this(false, control) {
        }

        public tkControlEditor(bool debug, tkIControl control) {
            Debug = debug;
            Control = control;

            int id = 0;
            control.InitializeId(ref id);
        }
    }
}
