// Stands in for UnityEngine.Resources and Unity's prefabs: a view (src/Resources/<path>.json, copied beside the
// build) or, without one, an object holding the MonoBehaviour named like the path's last segment.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The prefab template of the path (not in the scene, no lifecycle); Object.Instantiate makes live copies.</summary>
        public static Object Load(string path) { return Views.Template(path); }
    }

    /// <summary>Builds objects from views; see DESIGN.md "Views".</summary>
    internal class Views
    {
        const int MaxDepth = 3;   // levels of children made for left-out fields
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Type> types = new Dictionary<(string, Type), Type>();
        readonly List<(UnityEventBase, string)> events = new List<(UnityEventBase, string)>();

        internal static GameObject Template(string path)
        {
            if (!templates.TryGetValue(path, out GameObject t))
                templates[path] = t = Build(path);
            return t;
        }

        /// <summary>The view of the path, or the fallback; null when there is neither. Not live.</summary>
        internal static GameObject Build(string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (File.Exists(file))
                return new Views().Root(JsonDocument.Parse(File.ReadAllText(file)).RootElement, name);
            if (FindType(name, typeof(MonoBehaviour)) == null)
                return null;
            return new Views().Root(Holding(typeof(MonoBehaviour), name), name);
        }

        internal static Object Instantiate(Object original)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject ?? throw new ArgumentException("The Object you want to instantiate is null.");
            // Unity copies the original's current state and serialized field values; here an
            // object built from a view is rebuilt from that view, so changes made to the original
            // at run time are lost, and an object made by code gets fresh components with default
            // fields.
            GameObject copy = src.spec.HasValue ? new Views().Root(src.spec.Value, src.name) : Clone(src);
            copy.name = src.name + "(Clone)";
            GoLive(copy);
            return original is Component c ? copy.GetComponent(c.GetType()) : copy;
        }

        /// <summary>Puts a built object in the scene as a root, with Awake/OnEnable for its active parts.</summary>
        internal static void GoLive(GameObject go)
        {
            SetLive(go);
            EngineLoop.rootList.Add(go);
            if (go.activeInHierarchy)
                EngineLoop.Propagate(go, true);
        }
        static void SetLive(GameObject go)
        {
            go.live = true;
            foreach (Transform child in go.transform.children)
                SetLive(child.gameObject);
        }

        /// <summary>For objects made by code: the same names, tags, states and component types, fresh.</summary>
        static GameObject Clone(GameObject src)
        {
            GameObject go = new GameObject(src.name, false) { tag = src.tag, m_Active = src.m_Active };
            foreach (Component c in src.components)
                go.AddComponent(c.GetType());
            foreach (Transform child in src.transform.children)
                Clone(child.gameObject).transform.SetParent(go.transform);
            return go;
        }

        #region Building
        GameObject Root(JsonElement spec, string name)
        {
            GameObject root = Object(spec, name, null, 0);
            foreach ((UnityEventBase e, string target) in events)
            {
                // "GameObject.SetActive(false)": Unity's call with a bool on a GameObject, here the view's root.
                if (target.StartsWith("GameObject.SetActive("))
                {
                    e.AddPersistent(root, typeof(GameObject).GetMethod("SetActive"), bool.Parse(target.Substring(21).TrimEnd(')')));
                    continue;
                }
                int dot = target.LastIndexOf('.');
                Type t = FindType(target.Substring(0, dot), typeof(Component)) ?? throw new Exception("View " + name + ": no component type in " + target);
                Component c = root.GetComponentInChildren(t, true) ?? throw new Exception("View " + name + ": no " + t.Name + " for " + target);
                e.AddPersistent(c, EngineLoop.Method(c.GetType(), target.Substring(dot + 1)) ?? throw new Exception("View " + name + ": no method " + target));
            }
            return root;
        }

        GameObject Object(JsonElement spec, string name, Transform parent, int depth)
        {
            GameObject go = new GameObject(spec.TryGetProperty("name", out JsonElement n) ? n.GetString() : name, false);
            go.spec = spec;
            if (parent != null)
                go.transform.SetParent(parent);
            if (spec.TryGetProperty("tag", out JsonElement tag))
                go.tag = tag.GetString();
            if (spec.TryGetProperty("active", out JsonElement active))
                go.m_Active = active.GetBoolean();
            Dictionary<Component, JsonElement> given = new Dictionary<Component, JsonElement>();
            if (spec.TryGetProperty("components", out JsonElement comps))
                foreach (JsonProperty p in comps.EnumerateObject())
                {
                    Type t = FindType(p.Name, typeof(Component)) ?? throw new Exception("View " + name + ": no component type " + p.Name);
                    Component c = go.GetComponent(t);
                    given[c != null && c.GetType() == t ? c : go.AddComponent(t)] = p.Value;
                }
            if (spec.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray())
                    Object(child, "GameObject", go.transform, depth);
            foreach (Component c in go.components.ToArray())
                Fill(c, given.TryGetValue(c, out JsonElement f) ? f : (JsonElement?)null, go, depth);
            return go;
        }

        /// <summary>Sets the fields the view gives (by name, or "text" for m_Text); left-out serialized ones get Unity's defaults.</summary>
        void Fill(object target, JsonElement? fields, GameObject go, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly)
                        continue;
                    JsonElement v = default;
                    if (fields.HasValue && (fields.Value.TryGetProperty(f.Name, out v)
                        || f.Name.StartsWith("m_") && f.Name.Length > 2 && fields.Value.TryGetProperty(char.ToLower(f.Name[2]) + f.Name.Substring(3), out v)))
                        f.SetValue(target, Value(v, f.FieldType, f.Name, go, depth));
                    else if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(target) == null)
                        f.SetValue(target, Default(f.FieldType, f.Name, go, depth));
                }
        }

        object Default(Type t, string name, GameObject go, int depth)
        {
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            // Unity leaves an unassigned object reference null; here a child object holding the
            // type is made instead, up to MaxDepth levels down.
            if (IsRef(t))
                return depth < MaxDepth ? Child(null, name, t, go, depth + 1) : null;
            bool system = (t.Namespace ?? "").StartsWith("System") && !IsList(t);
            if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !system && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(t);
            return null;
        }

        object Value(JsonElement v, Type t, string name, GameObject go, int depth)
        {
            if (v.ValueKind == JsonValueKind.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t != typeof(string) && v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("@"))
                return TemplateRef(v.GetString().Substring(1), t);
            if (t == typeof(string))
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool))
                return v.GetBoolean();
            if (t.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal))
                return Convert.ChangeType(v.GetDecimal(), t);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                float[] n = v.EnumerateArray().Select(x => x.GetSingle()).Concat(new float[] { 0, 0, 0 }).ToArray();
                if (t == typeof(Vector2))
                    return new Vector2(n[0], n[1]);
                if (t == typeof(Vector3))
                    return new Vector3(n[0], n[1], n[2]);
                return new Color(n[0], n[1], n[2], v.GetArrayLength() > 3 ? n[3] : 1);
            }
            if (t == typeof(Sprite))
                return Sprite.Blank(v.GetString());
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                UnityEventBase e = (UnityEventBase)Activator.CreateInstance(t);
                foreach (JsonElement target in v.EnumerateArray())
                    events.Add((e, target.GetString()));
                return e;
            }
            if (t.IsArray || IsList(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JsonElement x in v.EnumerateArray())
                    list.Add(Value(x, et, name + list.Count, go, depth));
                if (!t.IsArray)
                    return list;
                Array array = Array.CreateInstance(et, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (IsRef(t))
                return Child(v, name, t, go, depth);
            object o = Activator.CreateInstance(t);
            Fill(o, v, go, depth);
            return o;
        }

        /// <summary>A child named after the field, holding the field's type (or the subclass its view names).</summary>
        object Child(JsonElement? spec, string name, Type t, GameObject owner, int depth)
        {
            GameObject child = Object(spec ?? Holding(t, null), name, owner.transform, depth);
            if (t == typeof(GameObject))
                return child;
            if (typeof(Transform).IsAssignableFrom(t))
                return child.transform;
            Component c = child.GetComponent(t);
            if (c == null)
            {
                c = child.AddComponent(t);
                Fill(c, null, child, depth);
            }
            return c;
        }

        static object TemplateRef(string path, Type t)
        {
            GameObject tpl = Template(path) ?? throw new Exception("View: no prefab " + path);
            if (t.IsAssignableFrom(typeof(GameObject)))
                return tpl;
            if (typeof(Transform).IsAssignableFrom(t))
                return tpl.transform;
            return tpl.GetComponent(t);
        }

        /// <summary>The view of an object holding the component type, or a bare one.</summary>
        static JsonElement Holding(Type t, string typeName)
        {
            if (typeName == null && t != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(t))
                typeName = t.FullName;
            return JsonDocument.Parse(typeName == null ? "{}" : "{\"components\":{\"" + typeName + "\":{}}}").RootElement;
        }

        static bool IsRef(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract; }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        #endregion

        /// <summary>A concrete type of that name (or full name) deriving baseType, in any loaded assembly.</summary>
        internal static Type FindType(string name, Type baseType)
        {
            if (types.TryGetValue((name, baseType), out Type found))
                return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try
                {
                    all = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types;
                }
                found = all.FirstOrDefault(t => t != null && (t.Name == name || t.FullName == name) && baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
                if (found != null)
                    return types[(name, baseType)] = found;
            }
            return null;
        }
    }
}
