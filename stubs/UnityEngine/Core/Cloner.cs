// Stand-in for Unity's Instantiate: clones a GameObject hierarchy, copying serialized fields and re-pointing
// references that lie inside the copied hierarchy to their counterparts in the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    static class Cloner
    {
        /// <summary>
        /// Nested serializable classes stop being copied at this depth, while Unity's serializer
        /// allows a depth of 10.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        sealed class RefComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) => ReferenceEquals(a, b);
            public int GetHashCode(Object o) => RuntimeHelpers.GetHashCode(o);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>(new RefComparer());
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(source, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            root.name = source.name + "(Clone)";
            Transform rt = root.m_Transform, st = source.m_Transform;
            if (parent) rt.SetParent(parent, false);
            if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
            else if (parent && worldStays) { rt.position = st.position; rt.rotation = st.rotation; }
            root.m_ActiveSelf = source.m_ActiveSelf;
            EngineLoop.RefreshTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.m_Transform is RectTransform, parent != null && src.m_ActiveSelf) { tag = src.tag, layer = src.layer };
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            CopyTransform(src.m_Transform, go.m_Transform);
            if (parent != null) go.m_Transform.SetParent(parent, false);
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                Component copy;
                try { copy = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (Exception e) { Debug.LogException(e.InnerException ?? e); continue; }
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.m_Transform.m_Children) CloneTree(child.m_GameObject, go.m_Transform, map, pairs);
            return go;
        }

        static void CopyTransform(Transform s, Transform d)
        {
            d.m_LocalPosition = s.m_LocalPosition;
            d.m_LocalRotation = s.m_LocalRotation;
            d.m_LocalScale = s.m_LocalScale;
            if (s is RectTransform sr && d is RectTransform dr)
            {
                dr.m_AnchorMin = sr.m_AnchorMin; dr.m_AnchorMax = sr.m_AnchorMax;
                dr.m_AnchoredPosition = sr.m_AnchoredPosition; dr.m_SizeDelta = sr.m_SizeDelta; dr.m_Pivot = sr.m_Pivot;
            }
        }

        // Instance fields that are public or [SerializeField], not [NonSerialized], not readonly, declared on t.
        static FieldInfo[] FieldsOf(Type t)
        {
            if (s_Fields.TryGetValue(t, out var f)) return f;
            var list = new List<FieldInfo>();
            foreach (var fi in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!fi.IsInitOnly && !fi.IsNotSerialized && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)))
                    list.Add(fi);
            return s_Fields[t] = list.ToArray();
        }

        static bool IsEngineBase(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object) || t == typeof(ValueType);

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in FieldsOf(t))
                    if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out object v)) f.SetValue(dst, v);
        }

        // As Unity's serializer leaves them: serialized strings, lists, arrays and serializable classes are never null.
        internal static void FillDefaults(object obj, int depth = 0)
        {
            for (Type t = obj.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in FieldsOf(t))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(ft) || !Copyable(ft)) continue;
                    if (ft == typeof(string)) f.SetValue(obj, "");
                    else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (IsSerializableClass(ft) && depth < MaxDepth && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        FillDefaults(value, depth + 1);
                        f.SetValue(obj, value);
                    }
                }
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");

        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value is Object o && map.TryGetValue(o, out Object mapped)) result = mapped;
                return true;
            }
            // A struct field is copied as a whole even when its type is not [Serializable], while
            // Unity's serializer skips such a field and leaves the clone's own value.
            if (type.IsValueType)
            {
                if (value != null && depth < MaxDepth && type.IsSerializable && !(type.Namespace ?? "").StartsWith("System"))
                {
                    object boxed = RuntimeHelpers.GetObjectValue(value);
                    CopyFields(value, boxed, map, depth + 1);
                    result = boxed;
                }
                return true;
            }
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                if (type.GetArrayRank() != 1 || !Copyable(et)) return false;
                if (value == null) return true;
                var src = (Array)value;
                var arr = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++) if (TryCopy(src.GetValue(i), et, map, depth, out object e)) arr.SetValue(e, i);
                result = arr;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                if (!Copyable(et)) return false;
                if (value == null) return true;
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(TryCopy(item, et, map, depth, out object e) ? e : item);
                result = list;
                return true;
            }
            if (IsSerializableClass(type))
            {
                if (depth >= MaxDepth) return false;
                if (value == null) return true;
                // The copy takes the value's runtime type, so a derived instance stays derived,
                // while Unity's serializer without SerializeReference rebuilds it as the field's
                // declared type and drops the derived fields.
                Type rt = value.GetType();
                object copy;
                try { copy = Activator.CreateInstance(rt, true); }
                catch (MissingMethodException) { copy = FormatterServices.GetUninitializedObject(rt); }
                CopyFields(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        static bool Copyable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t)
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]));
    }
}
