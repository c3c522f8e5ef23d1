// Plain stand-in for UnityEngine.EventSystems' EventSystem and input modules (part of Unity's UI package): keeps the selection and the object under the pointer, and delivers pointer and selection events for real; the host says where the pointer is (SetPointerOver), clicks objects (Click) and starts drags on them (BeginDrag).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        // Selection and pointer state are shared so the static helpers work without an EventSystem in the scene.
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();
        private static GameObject s_Selected;
        private static GameObject s_PointerOver;
        private static bool s_Selecting;
        private static GameObject s_Dragged;

        // The first enabled EventSystem, or null when the scene has none.
        public static EventSystem current
        {
            get { return s_Enabled.Count > 0 ? s_Enabled[0] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return s_Selected; }
        }

        internal static GameObject selectedObject
        {
            get { return s_Selected; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Enabled.Add(this);
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            Select(selected, null);
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            Select(selected, pointer);
        }

        // Deselects the old object and selects the new one; a selection made from inside OnSelect/OnDeselect is ignored.
        internal static void Select(GameObject selected, BaseEventData eventData)
        {
            if (s_Selecting || selected == s_Selected)
            {
                return;
            }
            s_Selecting = true;
            try
            {
                BaseEventData data = eventData ?? new BaseEventData(current);
                GameObject previous = s_Selected;
                s_Selected = selected;
                ExecuteEvents.Execute(previous, data, ExecuteEvents.deselectHandler);
                ExecuteEvents.Execute(selected, data, ExecuteEvents.selectHandler);
            }
            finally
            {
                s_Selecting = false;
            }
        }

        public bool IsPointerOverGameObject()
        {
            return IsUIObject(s_PointerOver);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return IsUIObject(s_PointerOver);
        }

        // The UI objects under the pointer: the pointer object and its UI parents, nearest first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject go in Chain(s_PointerOver))
            {
                if (IsUIObject(go))
                {
                    raycastResults.Add(new RaycastResult { gameObject = go });
                }
            }
        }

        // Host entry: the pointer is now over target (null: over nothing). Sends pointer exit to the objects
        // left and pointer enter to the objects entered, from the object up to the common parent.
        public static void SetPointerOver(GameObject target)
        {
            if (target == s_PointerOver)
            {
                return;
            }
            List<GameObject> oldChain = Chain(s_PointerOver);
            List<GameObject> newChain = Chain(target);
            s_PointerOver = target;
            PointerEventData data = new PointerEventData(current) { pointerEnter = target };
            foreach (GameObject go in oldChain)
            {
                if (!newChain.Contains(go))
                {
                    ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
                }
            }
            foreach (GameObject go in newChain)
            {
                if (!oldChain.Contains(go))
                {
                    ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
                }
            }
        }

        // Host entry: a click (left unless told) on target at the pointer's position, as a real pointer click: enter, down, up and
        // click. Down and click go to the nearest handler on the target or its parents; pressing outside the selection deselects it.
        public static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return;
            }
            SetPointerOver(target);
            PointerEventData data = new PointerEventData(current)
            {
                button = button,
                position = Input.mousePosition,
                pointerEnter = target
            };
            bool held = Input.HoldMouseButton((int)button, true);
            try
            {
                if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != s_Selected)
                {
                    Select(null, data);
                }
                GameObject press = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
                if (press == null)
                {
                    press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
                }
                data.pointerPress = press;
                ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
                if (press != null && press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
                {
                    ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);
                }
            }
            finally
            {
                if (held)
                {
                    Input.HoldMouseButton((int)button, false);
                }
            }
        }

        // Host entry: the left button pressed on target and a drag begun on its nearest drag handler; each frame while
        // the button stays down sends that handler a drag at the pointer, and the button's release an end drag.
        public static void BeginDrag(GameObject target)
        {
            SetPointerOver(target);
            Input.SetMouseButton(0, true);
            s_Dragged = ExecuteEvents.ExecuteHierarchy(target, Pointer(), ExecuteEvents.beginDragHandler);
        }

        private void Update()
        {
            if (s_Dragged == null || this != current)
            {
                return;
            }
            if (Input.GetMouseButton(0))
            {
                ExecuteEvents.Execute(s_Dragged, Pointer(), ExecuteEvents.dragHandler);
            }
            else
            {
                ExecuteEvents.Execute(s_Dragged, Pointer(), ExecuteEvents.endDragHandler);
                s_Dragged = null;
            }
        }

        private static PointerEventData Pointer()
        {
            return new PointerEventData(current) { position = Input.mousePosition, pointerEnter = s_PointerOver };
        }

        private static bool IsUIObject(GameObject go)
        {
            return go != null && go.activeInHierarchy && go.GetComponent<RectTransform>() != null;
        }

        private static List<GameObject> Chain(GameObject go)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            return chain;
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }
    }

    public class StandaloneInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();
    }
}
