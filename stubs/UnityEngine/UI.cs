// Stand-in for the Unity engine's UI, events, scenes and audio mixer namespaces: state and events, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => (listeners ??= new List<UnityAction>()).Add(call);
        public void Invoke() { foreach (var l in (listeners ?? new List<UnityAction>()).ToList()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => (listeners ??= new List<UnityAction<T0>>()).Add(call);
        public void Invoke(T0 arg0) { foreach (var l in (listeners ?? new List<UnityAction<T0>>()).ToList()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform => (RectTransform)transform;
        protected virtual void OnPopulateMesh(VertexHelper toFill) { }
    }

    public class VertexHelper { }
    public struct TextGenerationSettings { }

    public abstract class MaskableGraphic : Graphic { }

    public class TextGenerator
    {
        public int characterCount { get; internal set; }
        /// <summary>
        /// Ignores settings and lays nothing out, unlike Unity; characterCount is just the string's
        /// length, e.g. 5 for "hello".
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings) { characterCount = str.Length; return true; }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font;
        public int fontSize = 14;
        /// <summary>
        /// An estimate, unlike Unity, which measures with the font: half the font size per
        /// character of the longest line, e.g. fontSize 14 and "abcd\nab" give 14 × 0.5 × 4 = 28.
        /// </summary>
        public float preferredWidth => fontSize * 0.5f * m_Text.Split('\n').Max(l => l.Length);
        public TextGenerator cachedTextGenerator => new TextGenerator { characterCount = m_Text.Length };
        /// <summary>
        /// Returns default and ignores extents, unlike Unity, which fills the settings from this
        /// Text.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => default;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        [HideInInspector] ToggleGroup m_Group;   // not filled: a toggle is in a group only where the scene or the code puts it
        bool m_IsOn;
        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group?.m_Toggles.Remove(this); m_Group = value; value?.m_Toggles.Add(this); if (m_IsOn) value?.NotifyOn(this); }
        }
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.m_Toggles.All(t => t == this || !t.m_IsOn)) return;
                m_IsOn = value;
                if (value) m_Group?.NotifyOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff;
        internal void NotifyOn(Toggle on)
        {
            bool keep = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var t in m_Toggles.ToList()) if (t != on) t.isOn = false;
            allowSwitchOff = keep;
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        string m_Text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit;
        public Text textComponent;
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        Vector2 m_Normalized = new Vector2(0, 1);
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal, vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 normalizedPosition
        {
            get => m_Normalized;
            set
            {
                if (m_Normalized == value) return;
                m_Normalized = value;
                // The content, anchored at its pivot, moves by the part of it that the viewport hides: at 1 its top is in
                // view, at 0 its bottom (and its left and right edges likewise).
                if (content != null)
                {
                    var window = (viewport ?? (RectTransform)transform).sizeDelta;
                    var p = content.anchoredPosition;
                    if (horizontal) p.x = (content.pivot.x - value.x) * Math.Max(0, content.sizeDelta.x - window.x);
                    if (vertical) p.y = (content.pivot.y - value.y) * Math.Max(0, content.sizeDelta.y - window.y);
                    content.anchoredPosition = p;
                }
                onValueChanged.Invoke(value);
            }
        }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => normalizedPosition = new Vector2(m_Normalized.x, value); }
    }

    public class LayoutElement : UIBehaviour
    {
        public float minHeight = -1, preferredHeight = -1;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true, childForceExpandHeight = true;
    }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    /// <summary>
    /// Empty in this stub: unlike Unity, it never resizes its RectTransform to fit its content.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour { }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Empty body: unlike Unity, no layout is recalculated, so sizes stay as they were set.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int top, bottom;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public Scene(string name) { this.name = name; }
        public GameObject[] GetRootGameObjects()
        {
            var n = name;
            return StandIn.Engine.AllObjects().Where(g => g.transform.parent == null && g.m_Scene == n).ToArray();
        }
    }

    public static class SceneManager
    {
        public static int sceneCount => StandIn.Engine.LoadedScenes.Count;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => StandIn.Engine.QueueLoad(sceneName, mode == LoadSceneMode.Additive);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => StandIn.Engine.Unload(sceneName);
        public static Scene GetSceneByName(string name) => new Scene(StandIn.Engine.LoadedScenes.Contains(name) ? name : null);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

// src/ only imports this namespace; an (internal) type makes it exist for other assemblies.
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
