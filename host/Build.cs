using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandIn;

namespace Host
{
    /// <summary>
    /// Plainest working objects in place of Unity's scene and prefab files. A component added here
    /// gets what Unity's loader would give it (empty lists and arrays, new serializable class
    /// instances, empty strings), and each engine-typed reference that is still empty (GameObject,
    /// Transform, Text, Image, CanvasGroup, Animator, ...) gets a child object of that name; game
    /// components, prefabs and data are wired by the builders themselves.
    /// </summary>
    public static class Build
    {
        static Sprite s_blank;

        /// <summary>A blank placeholder for missing art.</summary>
        public static Sprite Blank
        {
            get
            {
                if (s_blank == null)
                    s_blank = Sprite.Create(new Texture2D(4, 4, TextureFormat.ARGB32, false), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4);
                return s_blank;
            }
        }

        public static GameObject Obj(string name, Transform parent = null, bool ui = false)
        {
            bool isUi = ui || (parent != null && parent is RectTransform);
            GameObject go = isUi ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        public static GameObject Obj(string name, Component parent, bool ui = false)
        {
            return Obj(name, parent != null ? parent.transform : null, ui);
        }

        /// <summary>Adds T to the object and fills it as a loaded scene would.</summary>
        public static T Add<T>(GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null || typeof(T) == typeof(Transform))
                component = go.AddComponent<T>();
            Fill(component);
            return component;
        }

        /// <summary>A new child object holding T.</summary>
        public static T Child<T>(string name, Transform parent, bool ui = false) where T : Component
        {
            return Add<T>(Obj(name, parent, ui || IsUi(typeof(T))));
        }

        public static T Child<T>(string name, Component parent, bool ui = false) where T : Component
        {
            return Child<T>(name, parent.transform, ui);
        }

        /// <summary>A prefab or other asset: built outside every scene, copied by Instantiate.</summary>
        public static GameObject Prefab(string name, Action<GameObject> fill, bool ui = false)
        {
            return Engine.Asset(() =>
            {
                GameObject go = Obj(name, null, ui);
                fill(go);
                return go;
            });
        }

        public static T Prefab<T>(string name, Action<T> fill = null, bool ui = false) where T : Component
        {
            T component = null;
            Prefab(name, go =>
            {
                component = Add<T>(go);
                fill?.Invoke(component);
            }, ui || IsUi(typeof(T)));
            return component;
        }

        /// <summary>A ScriptableObject asset, filled as Unity's loader would.</summary>
        public static T Data<T>(Action<T> fill = null) where T : ScriptableObject
        {
            return Engine.Asset(() =>
            {
                T data = ScriptableObject.CreateInstance<T>();
                FillDefaults(data);
                fill?.Invoke(data);
                return data;
            });
        }

        /// <summary>The scene's event system, which UI code reaches through EventSystem.current.</summary>
        public static EventSystem Events()
        {
            return Obj("EventSystem").AddComponent<EventSystem>();
        }

        /// <summary>Marks a UI object as under the pointer within a screen rectangle.</summary>
        public static T Hit<T>(T component, Rect screenRect) where T : Component
        {
            UIHost.SetHitArea(component.gameObject, screenRect);
            return component;
        }

        public static void Fill(Component component)
        {
            FillDefaults(component);
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                if (!IsLeaf(field.FieldType) || field.GetValue(component) as UnityEngine.Object != null)
                    continue;
                field.SetValue(component, MakeLeaf(field.FieldType, field.Name, component.transform));
            }
        }

        static void FillDefaults(object target)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                object value = field.GetValue(target);
                if (value != null)
                    continue;
                if (type == typeof(string))
                    field.SetValue(target, string.Empty);
                else if (type.IsArray)
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(target, Activator.CreateInstance(type));
                else if (type == typeof(Sprite))
                    field.SetValue(target, Blank);
                else if (type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type)
                         && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    object inner = Activator.CreateInstance(type);
                    FillDefaults(inner);
                    field.SetValue(target, inner);
                }
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object)
                 && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized)
                        continue;
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                        yield return field;
                }
            }
        }

        /// <summary>Engine types that a scene holds as plain child objects.</summary>
        static bool IsLeaf(Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform))
                return true;
            return typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Component).Assembly
                   && !type.IsAbstract && type != typeof(Camera);
        }

        static bool IsUi(Type type)
        {
            return type == typeof(RectTransform) || type == typeof(CanvasGroup) || type == typeof(Canvas)
                   || typeof(UIBehaviour).IsAssignableFrom(type);
        }

        static object MakeLeaf(Type type, string name, Transform parent)
        {
            GameObject go = Obj(name, parent, IsUi(type));
            if (type == typeof(GameObject))
                return go;
            if (type == typeof(Transform) || type == typeof(RectTransform))
                return go.transform;
            return typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
        }
    }
}
