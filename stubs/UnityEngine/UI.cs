// Stand-in for Unity's UI: CanvasGroup and RectTransformUtility (UnityEngine), and the UnityEngine.UI
// components, which hold the values the game sets (nothing is drawn).
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    /// <summary>Plain stand-in for screen mapping: a world point's screen point is its (x, y).</summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return new Vector2(worldPoint.x, worldPoint.y);
        }

        /// <summary>The screen point relative to the rect's world (x, y).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 origin = rect.position;
            localPoint = new Vector2(screenPoint.x - origin.x, screenPoint.y - origin.y);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }
}
