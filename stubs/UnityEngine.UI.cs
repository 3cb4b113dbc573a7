// Stand-in for Unity's UI module (UnityEngine.UI and UnityEngine.EventSystems), which no registry serves:
// the components hold their settings and draw nothing; a host clicks a button by invoking its onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { public Color color = Color.white; public bool raycastTarget = true; }
    public class Image : Graphic { public enum Type { Simple } public Sprite sprite; public Type type; public float pixelsPerUnitMultiplier = 1; public bool preserveAspect; }
    public class Selectable : MonoBehaviour { public Graphic targetGraphic; public Navigation navigation; public ColorBlock colors; public bool interactable = true; }
    public class Button : Selectable { public UnityEvent onClick { get; } = new(); }
    public struct Navigation { public enum Mode { None } public Mode mode; }
    public struct ColorBlock { public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor; public float colorMultiplier, fadeDuration; }
    public class Scrollbar : Selectable { public enum Direction { BottomToTop } public RectTransform handleRect; public Direction direction; }
    public class RectMask2D : MonoBehaviour { }
    public class GraphicRaycaster : Behaviour { }
    public class CanvasScaler : MonoBehaviour { public enum ScaleMode { ScaleWithScreenSize } public enum ScreenMatchMode { Expand } public ScaleMode uiScaleMode; public Vector2 referenceResolution; public ScreenMatchMode screenMatchMode; }

    public class ScrollRect : MonoBehaviour
    {
        public enum MovementType { Clamped }
        public enum ScrollbarVisibility { AutoHide }
        public RectTransform content, viewport;
        public bool horizontal = true;
        public MovementType movementType;
        public float scrollSensitivity = 1;
        public Scrollbar verticalScrollbar;
        public ScrollbarVisibility verticalScrollbarVisibility;
        public Vector2 velocity;
        /// <summary>
        /// Velocity never decays here, since nothing moves the list.
        /// </summary>
        public void StopMovement() => velocity = Vector2.zero;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }
        private void Awake() => current = this;
        /// <summary>
        /// Only stores the object; Unity's EventSystem also sends deselect and select events to the
        /// old and new selection.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}
