using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// What a scene file would hold, made in code: GameObjects with their components, UI widgets laid out
    /// in screen pixels under an overlay canvas, and blank placeholder art.
    /// </summary>
    public static class Build
    {
        static Sprite s_blank;

        /// <summary>The placeholder for every picture the scenes and prefabs show.</summary>
        public static Sprite Blank
        {
            get { return s_blank ?? (s_blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)); }
        }

        public static GameObject Node(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        public static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 40)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            RectTransform rt = (RectTransform)go.transform;
            rt.SetParent(parent, false);
            rt.localPosition = new Vector3(x, y, 0);
            rt.sizeDelta = new Vector2(width, height);
            return go;
        }

        /// <summary>An overlay canvas at the screen's origin (UI positions are pixels) with its EventSystem.</summary>
        public static Transform Canvas()
        {
            GameObject go = new GameObject("Canvas", typeof(RectTransform));
            go.AddComponent<Canvas>();
            ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            return go.transform;
        }

        public static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
        {
            Text t = Ui(name, parent, x, y).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>A dropdown holding its entries, as the scene file lists them.</summary>
        public static Dropdown Choice(string name, Transform parent, float x, float y, params string[] entries)
        {
            Dropdown d = Ui(name, parent, x, y, 300, 40).AddComponent<Dropdown>();
            d.AddOptions(new List<string>(entries));
            return d;
        }

        public static Image Picture(string name, Transform parent, float x = 0, float y = 0)
        {
            Image img = Ui(name, parent, x, y).AddComponent<Image>();
            img.sprite = Blank;
            return img;
        }

        /// <summary>A button with its Image and a child "Text"; onClick is wired as a scene file wires it.</summary>
        public static T Button<T>(string name, Transform parent, UnityAction onClick, string label = null, float x = 0, float y = 0) where T : Button
        {
            GameObject go = Ui(name, parent, x, y, 160, 50);
            Image img = go.AddComponent<Image>();
            img.sprite = Blank;
            T button = go.AddComponent<T>();
            button.targetGraphic = img;
            if (onClick != null)
                button.onClick.AddPersistentListener(onClick);
            Label("Text", go.transform, label ?? name);
            return button;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick, string label = null, float x = 0, float y = 0)
        {
            return Button<Button>(name, parent, onClick, label, x, y);
        }

        public static AudioClip Sound(string name)
        {
            return AudioClip.Create(name, 44100, 1, 44100, false);
        }
    }
}
