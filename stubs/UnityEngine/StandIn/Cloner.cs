// Stand-in for Unity's Instantiate: deep copy of a hierarchy (or a ScriptableObject) under Unity's serialization rules, references into the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Events;

namespace UnityStandIn
{
    internal static class Cloner
    {
        static readonly Assembly s_Stubs = typeof(UnityEngine.Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Plans = new Dictionary<Type, FieldInfo[]>();
        const int MaxDepth = 10;

        internal static UnityEngine.Object Instantiate(UnityEngine.Object original, Transform parent, (Vector3 pos, Quaternion rot)? place)
        {
            if (!UnityEngine.Object.IsLive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<UnityEngine.Object, UnityEngine.Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null)
            {
                var copy = (UnityEngine.Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.m_Name = original.m_Name + "(Clone)";
                if (copy is ScriptableObject) { Messages.Call(copy, "Awake"); Messages.Call(copy, "OnEnable"); }
                return copy;
            }

            GameObject root;
            Lifecycle.BeginBuild();
            try
            {
                var pairs = new List<(Component src, Component dst)>();
                root = CloneTree(source, null, map, pairs);
                root.m_Name = source.m_Name + "(Clone)";
                foreach (var (src, dst) in pairs) CopyComponent(src, dst, map);
                Transform st = source.m_Transform, rt = root.m_Transform;
                if (parent != null) Lifecycle.Reparent(rt, parent, false);      // keeps the original's local values
                else { rt.position = st.position; rt.rotation = st.rotation; }
                if (place.HasValue) { rt.position = place.Value.pos; rt.rotation = place.Value.rot; }
            }
            finally { Lifecycle.EndBuild(); }
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<UnityEngine.Object, UnityEngine.Object> map, List<(Component, Component)> pairs)
        {
            var go = src.m_Transform is RectTransform ? new GameObject(src.m_Name, typeof(RectTransform)) : new GameObject(src.m_Name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            if (parent != null) Lifecycle.Reparent(go.m_Transform, parent, false);
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component copy = c is Transform ? go.m_Transform : Lifecycle.CreateComponent(go, c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.m_Transform.m_Children) CloneTree(child.m_GameObject, go.m_Transform, map, pairs);
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            if (src is Transform st)
            {
                var dt = (Transform)dst;
                dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            }
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            CopyFields(src, dst, map, 0);
        }

        static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static bool IsEngineBase(Type t) => t == typeof(UnityEngine.Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);
        static bool IsStub(Type t) => t.Assembly == s_Stubs;

        // Fields copied for this type: stub classes copy every instance field not [NonSerialized];
        // game classes copy what Unity serializes (public or [SerializeField], not readonly/[NonSerialized], serializable type).
        static FieldInfo[] Plan(Type type)
        {
            if (s_Plans.TryGetValue(type, out var plan)) return plan;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (IsStub(t)) { if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f); continue; }
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (Serializable(f.FieldType, true)) list.Add(f);
                }
            return s_Plans[type] = list.ToArray();
        }

        static bool Serializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(UnityEngine.Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return Serializable(t.GetElementType(), false);
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], false);
            if (IsStub(t)) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true;
        }

        static void CopyFields(object src, object dst, Dictionary<UnityEngine.Object, UnityEngine.Object> map, int depth)
        {
            foreach (var f in Plan(dst.GetType()))
            {
                object value = f.GetValue(src);
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                {
                    var target = (UnityEventBase)f.GetValue(dst) ?? (value == null ? null : (UnityEventBase)New(value.GetType()));
                    target?.StandInCopyFrom((UnityEventBase)value, o => o is UnityEngine.Object u && map.TryGetValue(u, out var c) ? c : o);
                    f.SetValue(dst, target);
                    continue;
                }
                f.SetValue(dst, Copy(value, f.FieldType, IsStub(f.DeclaringType), map, depth));
            }
        }

        static object Copy(object value, Type declared, bool stub, Dictionary<UnityEngine.Object, UnityEngine.Object> map, int depth)
        {
            if (value == null)
            {
                if (stub) return null;
                if (declared == typeof(string)) return "";                    // Unity deserialises null strings as empty
                if (typeof(UnityEngine.Object).IsAssignableFrom(declared) || depth >= MaxDepth) return null;
                if (declared.IsArray) return Array.CreateInstance(declared.GetElementType(), 0);
                return declared.IsClass && !declared.IsAbstract ? New(declared) : null;  // nor null lists or classes
            }
            if (value is UnityEngine.Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (depth >= MaxDepth) return stub ? value : null;
            if (value is Array arr)
            {
                var et = t.GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Copy(arr.GetValue(i), et, stub, map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) copy.Add(Copy(item, et, stub, map, depth + 1));
                return copy;
            }
            if (t.IsValueType && IsStub(t)) return value;                   // Unity structs
            if (stub)
            {
                if (value is IDictionary dict && t.IsGenericType)
                {
                    var copy = (IDictionary)Activator.CreateInstance(t);
                    foreach (DictionaryEntry e in dict) copy[e.Key] = e.Value is UnityEngine.Object u && map.TryGetValue(u, out var m) ? m : e.Value;
                    return copy;
                }
                // A stub field's class object that is not [Serializable] is shared by reference
                // between original and copy, unlike Unity, where an instantiated engine component
                // keeps its own state apart from the original.
                if (!t.IsDefined(typeof(SerializableAttribute), false)) return value;
            }
            return Fill(New(stub || declared.IsAbstract || declared == typeof(object) ? t : declared), value, map, depth);
        }

        // Copies the serialized fields of a [Serializable] class or struct into a fresh instance.
        static object Fill(object copy, object src, Dictionary<UnityEngine.Object, UnityEngine.Object> map, int depth)
        {
            CopyFields(src, copy, map, depth + 1);
            return copy;
        }
    }
}
