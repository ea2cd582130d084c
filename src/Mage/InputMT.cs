namespace UnityEngine {
    /// <summary>
    /// The framework's multitouch-safe input (MAGE_MT), for scenes made for one pointer: the mouse,
    /// or the first finger, and its buttons, read as Input reads them.
    /// </summary>
    public static class InputMT {
        public static Vector3 mousePosition {
            get { return Input.mousePosition; }
        }

        public static bool GetMouseButton(int button) {
            return Input.GetMouseButton(button);
        }

        public static bool GetMouseButtonDown(int button) {
            return Input.GetMouseButtonDown(button);
        }

        /// <summary>Released this frame; the first button when none is named.</summary>
        public static bool GetMouseButtonUp(int button = 0) {
            return Input.GetMouseButtonUp(button);
        }
    }
}
