// Stand-in for the Unity engine's UI (UnityEngine.UI, .Events, .EventSystems): texts, images, buttons, toggles,
// events, pointer triggers and the UI mesh. Nothing is drawn. Own code, only the members the game and host/ call.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Listeners added before a prefab is copied travel with the copy, pointed at the copied components.
    /// </summary>
    [Serializable]
    public class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() { calls.Clear(); }
        public int listenerCount { get { return calls.Count; } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke() { foreach (Delegate d in calls.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in calls.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData { }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    /// <summary>
    /// host/'s press and release reach the PointerDown and PointerUp entries.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public void Fire(EventTriggerType type)
        {
            foreach (Entry e in triggers) if (e.eventID == type) e.callback.Invoke(new BaseEventData());
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        [SerializeField] Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// host/'s tap: a click reaches an interactable button of an active object.
        /// </summary>
        public void Press()
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool _isOn;

        /// <summary>
        /// Turning a grouped toggle on turns the others of its group off; each change is reported.
        /// </summary>
        public bool isOn
        {
            get { return _isOn; }
            set {
                if (_isOn == value) return;
                _isOn = value;
                if (value && group != null) {
                    foreach (MonoBehaviour b in Engine.behaviours.ToArray()) {
                        if (b is Toggle t && t != this && t.group == group && !t.destroyed) t.isOn = false;
                    }
                }
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// host/'s tap: in a group it turns on, alone it flips.
        /// </summary>
        public void Press()
        {
            if (!interactable || !isActiveAndEnabled) return;
            isOn = group != null && !group.allowSwitchOff || !isOn;
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    /// <summary>
    /// A UI mesh: vertices and triangles.
    /// </summary>
    public class VertexHelper
    {
        readonly List<UIVertex> _verts = new List<UIVertex>();
        readonly List<int> _indices = new List<int>();

        public int currentVertCount { get { return _verts.Count; } }
        public void AddVert(UIVertex v) { _verts.Add(v); }
        public void AddTriangle(int a, int b, int c) { _indices.Add(a); _indices.Add(b); _indices.Add(c); }
        public void Clear() { _verts.Clear(); _indices.Clear(); }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in _indices) stream.Add(_verts[i]);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = _verts.Count;
            _verts.AddRange(verts);
            for (int i = 0; i < verts.Count; i++) _indices.Add(start + i);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
