/*
 * Creates the scene objects that the builders in Scenes and Robots share, each placed by local
 * position under an optional parent and returned so calls can be chained. Go makes a plain object,
 * and Add puts a component on it. Ui makes an object with a RectTransform, which is what Label and
 * Button build on. Button gives every button a Text child holding its caption, which the console
 * loop reads back to find it. With runs a setup action on any value and returns that value, so a
 * new component can be set up inside one expression.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Small helpers the scene builders share: plain objects, UI labels and buttons, boxes.
    /// </summary>
    public static class Build
    {
        public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            // The parent is set before localPosition so the coordinates are read relative to it;
            // with a null parent they act as world coordinates.
            go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component
        {
            return Go(name, parent, x, y, z).AddComponent<T>();
        }

        public static GameObject Ui(string name, Transform parent, float x = 0, float y = 0)
        {
            // The RectTransform is added at creation, which is what lets Button cast go.transform
            // to RectTransform.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static Text Label(Transform parent, string name, string text = "")
        {
            var label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// A button whose caption is its name on screen; its onClick calls what the scene wires.
        /// </summary>
        public static Button Button(Transform parent, string caption, UnityAction click, float y = 0)
        {
            var go = Ui(caption, parent, 0, y);
            ((RectTransform)go.transform).sizeDelta = new Vector2(200, 40);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            // A null click leaves onClick empty; ChooseCourse and ChooseAI pass null and add their
            // own listener afterwards.
            if (click != null)
            {
                button.onClick.AddListener(click);
            }

            var colors = go.AddComponent<GaldeRio.ButtonColorAddon>();
            colors.NormalColor = Color.white;
            colors.HilightColor = Color.yellow;
            colors.PressedColor = Color.green;
            colors.DisabledColor = Color.gray;
            // The caption lives on a child object, so GetComponentInChildren on the button finds
            // it.
            Label(go.transform, "Caption", caption);
            return button;
        }

        /// <summary>A solid or trigger box; arena geometry goes on Arena.ArenaLayer.</summary>
        public static Collider Box(string name, Transform parent, Vector3 position, Vector3 size, int layer = 0, bool trigger = false)
        {
            var box = Add<Collider>(name, parent, position.x, position.y, position.z);
            box.size = size;
            box.isTrigger = trigger;
            box.gameObject.layer = layer;
            return box;
        }

        public static Material Material(params (string name, Color color)[] colors)
        {
            var material = new Material();
            // Pairs are set in order, so a later pair with the same property name overwrites an
            // earlier one.
            foreach (var (name, color) in colors)
            {
                material.SetColor(name, color);
            }

            return material;
        }

        /// <summary>
        /// Works on any type, not only components, so materials and other values can be set inline
        /// too.
        /// </summary>
        public static T With<T>(this T target, Action<T> set)
        {
            set(target);
            return target;
        }
    }
}
