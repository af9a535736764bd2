// Stand-in for UnityEngine.Resources: assets built lazily by the host's registered builders, cached until Engine.Reset.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Resources
    {
        internal static readonly Dictionary<string, Func<Object>> s_Builders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly List<ResourceRequest> s_Requests = new List<ResourceRequest>();

        internal static void Reset()
        {
            foreach (var o in s_Cache.Values) MarkAssetDestroyed(o);
            s_Cache.Clear(); s_Requests.Clear();
        }
        static void MarkAssetDestroyed(Object o)
        {
            if (o is GameObject go) { foreach (var c in go.m_Components) c.m_Destroyed = true; foreach (var t in go.m_Transform.m_Children) MarkAssetDestroyed(t.m_GameObject); }
            if (o != null) o.m_Destroyed = true;
        }

        public static Object Load(string path)
        {
            if (s_Cache.TryGetValue(path, out var cached) && Object.IsLive(cached)) return cached;
            if (!s_Builders.TryGetValue(path, out var build)) return null;
            var asset = Lifecycle.InAssetMode(build);
            if (asset != null && asset.m_Name == "") asset.m_Name = path.Substring(path.LastIndexOf('/') + 1);
            s_Cache[path] = asset;
            UnityStandIn.Engine.RaiseResourceLoaded(path);
            return asset;
        }

        // As Unity: a component type T gives that component of a prefab's root object.
        public static T Load<T>(string path) where T : Object
        {
            var asset = Load(path);
            if (asset is T t) return t;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(object)Lookup.First(go, typeof(T));
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The asset is loaded at once, and the request turns done only when the frame loop
            // next completes requests, unlike Unity, which loads it in the background.
            var request = new ResourceRequest { m_Asset = Load<T>(path) };
            s_Requests.Add(request);
            return request;
        }

        internal static void CompleteRequests()
        {
            foreach (var r in s_Requests) r.m_Done = true;
            s_Requests.Clear();
        }
    }
}
