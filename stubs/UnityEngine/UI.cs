// Stand-in for the Unity engine (not Unity's code): the UI components that src/ reads, and the
// namespaces that src/ imports without using a member of them.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class SceneManagementNamespace { }
}

namespace UnityEngine.EventSystems
{
    internal static class EventSystemsNamespace { }
}
