// Stand-in for Unity's UI components (UnityEngine.UI): the types the scripts name.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }

    public class Image : Graphic { }
}
