// Stand-in for Unity's event system (UnityEngine.EventSystems): the handler interfaces, raycasts
// against the UI, and the pointer input module that the start drives with presses, moves and
// releases, and with clicks on buttons.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;
        public GameObject pointerDrag;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        /// <summary>Active raycast targets containing the point, topmost first, skipping those
        /// under a CanvasGroup that blocks no raycasts.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            List<RaycastResult> hits = new List<RaycastResult>();
            foreach (Transform root in Engine.roots)
            {
                Collect(root, eventData.position, true, hits);
            }
            hits.Reverse();
            raycastResults.AddRange(hits);
        }

        static void Collect(Transform t, Vector2 point, bool blocks, List<RaycastResult> hits)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf)
            {
                return;
            }
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            blocks = blocks && (!group || group.blocksRaycasts);
            Graphic graphic = go.GetComponent<Graphic>();
            if (blocks && graphic && graphic.enabled && graphic.raycastTarget && ((RectTransform)t).Contains(point))
            {
                hits.Add(new RaycastResult { gameObject = go });
            }
            foreach (Transform child in t.children)
            {
                Collect(child, point, blocks, hits);
            }
        }

        /// <summary>
        /// The empty body keeps no selection and sends no select or deselect events, both of which
        /// Unity's EventSystem does.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
        }
    }

    /// <summary>The pointer: press at a point, move, release; and clicks on buttons.</summary>
    public static class InputModule
    {
        static PointerEventData data;
        static bool dragging;
        static List<GameObject> hovered = new List<GameObject>();

        public static void Press(Vector2 point)
        {
            data = new PointerEventData(EventSystem.current) { position = point };
            data.pointerDrag = HandlerAbove<IDragHandler>(TopAt(point));
            dragging = false;
            Hover();
        }

        /// <summary>The first move begins the drag; each move sends enter and exit, then OnDrag.</summary>
        public static void Move(Vector2 point)
        {
            data.position = point;
            // Unity's input module waits for the pointer to pass the EventSystem's drag threshold
            // and sends pointer down, up and click events; here the first move begins the drag at
            // once and none of those events are sent.
            if (data.pointerDrag && !dragging)
            {
                dragging = true;
                Send<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
            }
            Hover();
            if (dragging)
            {
                Send<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            }
        }

        /// <summary>OnDrop to the first handler on or above what is under the pointer, then OnEndDrag.</summary>
        public static void Release()
        {
            Hover();
            if (dragging)
            {
                Send<IDropHandler>(HandlerAbove<IDropHandler>(TopAt(data.position)), h => h.OnDrop(data));
                Send<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            }
            data.pointerDrag = null;
            dragging = false;
            foreach (GameObject go in hovered)
            {
                Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
            }
            hovered.Clear();
        }

        /// <summary>Runs the button's onClick when it is active and interactable.</summary>
        public static bool Click(GameObject go)
        {
            // The button is invoked directly, with no raycast and no CanvasGroup check, so a
            // covered button still fires here; in Unity a pointer click needs the press to land on
            // the button.
            Button button = go ? go.GetComponent<Button>() : null;
            if (!button || !button.enabled || !button.interactable || !go.activeInHierarchy)
            {
                return false;
            }
            button.onClick.Invoke();
            return true;
        }

        static GameObject TopAt(Vector2 point)
        {
            List<RaycastResult> hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = point }, hits);
            return hits.Count > 0 ? hits[0].gameObject : null;
        }

        /// <summary>Enter and exit for the object under the pointer and its parents, as it changes.</summary>
        static void Hover()
        {
            List<GameObject> chain = new List<GameObject>();
            for (GameObject go = TopAt(data.position); go; go = ParentOf(go))
            {
                chain.Add(go);
            }
            foreach (GameObject go in hovered)
            {
                if (!chain.Contains(go))
                {
                    Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
                }
            }
            foreach (GameObject go in chain)
            {
                if (!hovered.Contains(go))
                {
                    Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
                }
            }
            hovered = chain;
        }

        static GameObject ParentOf(GameObject go)
        {
            return go.transform.parent ? go.transform.parent.gameObject : null;
        }

        static GameObject HandlerAbove<T>(GameObject go)
        {
            for (; go; go = ParentOf(go))
            {
                if (go.GetComponent<T>() != null)
                {
                    return go;
                }
            }
            return null;
        }

        static void Send<T>(GameObject go, Action<T> handle)
        {
            if (!go || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is T handler && (!(c is Behaviour b) || b.enabled))
                {
                    handle(handler);
                }
            }
        }
    }
}
