// Stand-in for Unity's GUIContent, the content of an inspector or GUI label: only the type is
// named (by FullInspector's tk context); nothing is drawn.
namespace UnityEngine
{
    public class GUIContent { }
}
