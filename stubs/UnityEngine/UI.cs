// Stand-in for the Unity engine (headless): canvas, camera, textures, UI holders, UnityEvent, pointer events, clicks.
//
// SCREEN <-> WORLD RULE (UI and cameras alike): one world unit is one screen pixel and the world origin is the
// screen centre:  world = screen - (Screen.width/2, Screen.height/2),  screen = world + (Screen.width/2, Screen.height/2).
// Canvases add no scale; cameras are ignored. ScreenPointToLocalPointInRectangle = rect.InverseTransformPoint(world);
// RectTransformUtility.WorldToScreenPoint(cam, worldPos) is the inverse used to aim taps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        // the enabled Camera on an object tagged "MainCamera" or named "Main Camera", else the first one
        public static Camera main
        {
            get
            {
                var cams = Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToList();
                // Unity's Camera.main matches only the MainCamera tag and returns null otherwise;
                // this stub also accepts the name and falls back to the first enabled camera.
                return cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera" || c.name == "Main Camera") ?? cams.FirstOrDefault();
            }
        }
        /// <summary>
        /// The z of the input point is dropped, so the result always lies at z = 0, whereas Unity
        /// uses z as the distance from the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => RectTransformUtility.ScreenToWorld(p);
    }

    public static class RectTransformUtility
    {
        internal static Vector3 ScreenToWorld(Vector2 s) => new Vector3(s.x - Screen.width / 2f, s.y - Screen.height / 2f, 0);
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x + Screen.width / 2f, worldPoint.y + Screen.height / 2f);
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(ScreenToWorld(screenPoint));
            // Always reports success, unlike Unity, which returns false when the point does not
            // reach the rectangle's plane.
            return true;
        }
    }

    public class Texture : Object
    {
        internal int w = 2, h = 2;
        public int width => w;
        public int height => h;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }
        // Takes the size from a PNG header; the pixels are not decoded.
        public bool LoadImage(byte[] bytes)
        {
            // JPEG data fails here and leaves an 8×8 size, although Unity's LoadImage also accepts
            // JPEG.
            if (bytes == null || bytes.Length < 24 || bytes[0] != 0x89 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G')
            { w = h = 8; return false; }
            w = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
            h = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { w = width; h = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; } = new Texture2D(2, 2);
        public Rect rect { get; private set; } = new Rect(0, 0, 2, 2);
        /// <summary>
        /// The pivot argument is dropped, whereas Unity stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // A listener from an object file: a method by name on a target object, with an optional fixed argument.
    internal class PersistentCall
    {
        public Object target;
        public string method, arg;
        public void Invoke(object[] eventArgs)
        {
            if (Object.IsDead(target)) return;
            var ms = Messages.FindAll(target.GetType(), method);
            int n = arg != null ? 1 : eventArgs?.Length ?? 0;
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == n) ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) { Debug.LogError("UnityEvent: no method " + method + " on " + target.GetType().Name); return; }
            object[] args = m.GetParameters().Length == 0 ? null : arg != null ? new object[] { arg } : (object[])eventArgs.Clone();
            Messages.Invoke(target, m, args);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistent = new List<PersistentCall>();
        internal List<Delegate> listeners = new List<Delegate>();
        internal UnityEventBase CloneRemapped(Dictionary<object, object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            e.persistent = persistent.Select(p => new PersistentCall
            { target = map.TryGetValue(p.target, out var t) ? (Object)t : p.target, method = p.method, arg = p.arg }).ToList();
            return e;
        }
        public void RemoveAllListeners() => listeners.Clear();
        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        protected void Remove(Delegate d) { int i = listeners.FindLastIndex(x => x.Equals(d)); if (i >= 0) listeners.RemoveAt(i); }
        protected Delegate[] Fire(object[] args)
        {
            foreach (var p in persistent.ToArray()) p.Invoke(args);
            return listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction l in Fire(null)) l(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 a) { foreach (UnityAction<T0> l in Fire(new object[] { a })) l(a); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
    }

    public class EventSystem : Behaviour { }

    // The harness' clicks (Engine.Click / Engine.HitTest).
    internal static class Pointer
    {
        internal static bool Blocked(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && (!g.interactable || !g.blocksRaycasts)) return true;
            return false;
        }

        // The IPointerClickHandlers (Button: onClick if interactable) on go or its nearest parent that has one.
        internal static bool Click(GameObject go, Vector2? screenPoint)
        {
            if (go == null || !go.activeInHierarchy) return false;
            Vector2 pos = screenPoint ?? RectTransformUtility.WorldToScreenPoint(null, go.transform.position);
            var data = new PointerEventData(null) { position = pos, pressPosition = pos };
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var hs = t.GetComponents<IPointerClickHandler>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (hs.Length == 0) continue;
                if (Blocked(t)) return false;
                foreach (var h in hs) h.OnPointerClick(data);
                return true;
            }
            return false;
        }

        // Topmost active Graphic with raycastTarget whose rect holds the point, inside every enabled Mask above it: a root Canvas' sorting layer
        // (any layer above "Default") and sortingOrder first, then draw order (later roots, siblings, children on top).
        internal static GameObject HitTest(Vector2 screenPoint)
        {
            Vector3 world = RectTransformUtility.ScreenToWorld(screenPoint);
            GameObject best = null; int bestOrder = int.MinValue;
            foreach (var root in Engine.LiveRoots()) Walk(root, 0, world, ref best, ref bestOrder);
            return best;
        }
        static void Walk(GameObject go, int order, Vector3 world, ref GameObject best, ref int bestOrder)
        {
            if (!go.activeSelf) return;
            var cv = go.GetComponent<Canvas>();
            if (cv != null && cv.enabled && (go.transform.parent == null || cv.overrideSorting)) order = (cv.sortingLayerName == "Default" ? 0 : 100000) + cv.sortingOrder;
            if (go.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.blocksRaycasts)) return;
            var gr = go.GetComponent<Graphic>();
            var rt = (RectTransform)go.transform;
            bool inside = rt.rect.Contains((Vector2)rt.InverseTransformPoint(world));
            if (!inside && go.GetComponent<Mask>() is Mask m && m.enabled) return;
            if (gr != null && gr.enabled && gr.raycastTarget && order >= bestOrder && rt.lossyScale.x != 0 && rt.lossyScale.y != 0 && inside)
            { best = go; bestOrder = order; }
            foreach (var ch in go.transform.children.ToArray()) Walk(ch.gameObject, order, world, ref best, ref bestOrder);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public override void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    public class ScrollRect : MonoBehaviour
    {
        /// <summary>
        /// Only stores the value: the content does not move and the value is not clamped, unlike
        /// Unity's ScrollRect.
        /// </summary>
        public float horizontalNormalizedPosition { get; set; }
    }

    public class CanvasScaler : MonoBehaviour
    {
        /// <summary>
        /// The default here is 1080×1920, whereas Unity's CanvasScaler defaults to 800×600.
        /// </summary>
        public Vector2 referenceResolution { get; set; } = new Vector2(1080, 1920);
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        /// <summary>
        /// Only stores the spacing; no children are arranged, unlike Unity's layout group.
        /// </summary>
        public float spacing { get; set; }
    }

    public class Mask : MonoBehaviour { }
}
