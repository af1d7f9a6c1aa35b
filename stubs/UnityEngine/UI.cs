// Stand-in for the game engine (see README): UI controls and events only hold their values; the
// host clicks a button by invoking its onClick.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public struct ColorBlock
    {
        public float fadeDuration;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { fadeDuration = 0.1f };
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) l();
        }

        /// <summary>A copy of the same type whose listeners are passed through remap.</summary>
        internal UnityEvent Copy(Func<UnityAction, UnityAction> remap)
        {
            var e = (UnityEvent)Activator.CreateInstance(GetType());
            e.listeners = listeners.Select(remap).ToList();
            return e;
        }
    }
}
