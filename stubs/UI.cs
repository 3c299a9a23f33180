// Stand-in for the Unity engine's UI types (UnityEngine, UnityEngine.UI, UnityEngine.Events): the rect
// transform's pivot, texts with their font, images with their colour, and events. Nothing is drawn.
namespace UnityEngine {
    public class RectTransform : Transform {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }
}

namespace UnityEngine.UI {
    public class Text : MonoBehaviour {
        public Font font;
    }

    public class Image : MonoBehaviour {
        public Color color = Color.white;
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        UnityAction calls;

        public void AddListener(UnityAction call) {
            calls += call;
        }

        public void Invoke() {
            calls?.Invoke();
        }
    }
}
