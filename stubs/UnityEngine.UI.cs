// Stand-in for Unity's UI, event system and scene manager (UnityEngine.UI, .EventSystems, .SceneManagement):
// the members that the scripts call, holding their values; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        float fill = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = System.Math.Clamp(value, 0f, 1f); }
        public bool raycastTarget { get; set; } = true;
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    /// <summary>
    /// ScrollRect is empty here and scrolls nothing; Unity's moves its content by dragging and by
    /// the scroll wheel.
    /// </summary>
    public class ScrollRect : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Host.LoadAsync(sceneBuildIndex);
    }
}
