// Stand-in for the Unity engine: the prefab text loader (what a GameObject bundle holds).
//
// Format:
//   # comment lines start with '#'; empty lines are ignored
//   home_panel RectTransform(sizeDelta=720:1280)
//     btn_start RectTransform Image Button
//       Text RectTransform Text(text=Start;fontSize=30)
//     mark RectTransform Image inactive
//   ball_10001 layer=12 Rigidbody2D(gravityScale=0) CircleCollider2D(radius=0.1) SpriteRenderer
//
// - One node per line; depth = leading spaces / 2 (a tab counts as 2 spaces); the first line is
//   the root, every later line must be deeper than the root.
// - Token 1 is the node name (no spaces). Other tokens, separated by spaces:
//     inactive         the node starts SetActive(false)
//     layer=N          GameObject.layer
//     pos=x:y[:z]      localPosition (applied after the node's components)
//     TypeName         add a component
//     TypeName(f=v;g=w)  add a component and set public fields / settable properties (or
//                      [SerializeField] fields) by name
// - `RectTransform` as a component makes the node's transform a RectTransform (its values can be
//   set the same way, e.g. RectTransform(anchorMin=0:0;anchorMax=1:1;sizeDelta=0:0)).
// - Component types are looked up by simple name among the stand-in's types (UnityEngine,
//   UnityEngine.UI, UnityEngine.Video, ...) first, then among the Component subclasses of every
//   loaded assembly (e.g. WAtlas, Trigger2DDivertor). An unknown type is logged and skipped.
// - Values convert by the target's type: int, float, bool (true/false), string (as written; no
//   spaces, `_` stays), Vector2 `x:y`, Vector3 `x:y[:z]`; arrays of those `a|b|c`; Sprite /
//   Texture / AudioClip / Material / other blank asset types: a blank named placeholder (Sprite[]
//   `a|b|c` makes named Sprites).
//   A GameObject or Component field takes the name of a node of the same prefab (searched below
//   the node first, then in the whole prefab), e.g. ScrollRect(content=Content;viewport=Viewport).
// - Components are added as on a prefab asset: no Awake/OnEnable until the prefab is
//   instantiated (RequireComponent is honoured).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity loads prefabs from its own serialized asset data and links object references by
    /// identity. This loader matches GameObject and Component fields by node name instead, so two
    /// nodes with the same name make the reference resolve to whichever one FindNode reaches first.
    /// </summary>
    internal static class PrefabLoader
    {
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
        private static int _assemblyCount;

        private sealed class PendingReference
        {
            public object target;
            public MemberInfo member;
            public Type type;
            public string[] names;
            public Transform near;
        }

        public static GameObject Load(string text, string source)
        {
            GameObject root = null;
            List<GameObject> stack = new List<GameObject>();
            List<PendingReference> references = new List<PendingReference>();
            int lineNumber = 0;
            foreach (string rawLine in text.Replace("\r", "").Split('\n'))
            {
                lineNumber++;
                string line = rawLine.Replace("\t", "  ");
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#"))
                {
                    continue;
                }
                int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                string[] tokens = trimmed.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                GameObject go = new GameObject(tokens[0], true);
                if (root == null)
                {
                    root = go;
                    stack.Add(go);
                }
                else
                {
                    depth = Math.Max(depth, 1);
                    if (depth > stack.Count)
                    {
                        Warn(source, lineNumber, "indented too deep; placed under the previous node");
                        depth = stack.Count;
                    }
                    Transform parent = stack[depth - 1].transform;
                    go.transform.parentField = parent;
                    parent.children.Add(go.transform);
                    stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(go);
                }
                ApplyTokens(go, tokens, source, lineNumber, references);
            }
            if (root == null)
            {
                Debug.LogError("Prefab text is empty: " + source);
                return null;
            }
            foreach (PendingReference r in references)
            {
                ResolveReference(root, r, source);
            }
            return root;
        }

        private static void Warn(string source, int line, string message)
        {
            Debug.LogError("Prefab " + source + ":" + line + ": " + message);
        }

        private static void ApplyTokens(GameObject go, string[] tokens, string source, int line, List<PendingReference> references)
        {
            string pos = null;
            for (int i = 1; i < tokens.Length; i++)
            {
                string token = tokens[i];
                if (token == "inactive")
                {
                    go.activeSelfField = false;
                }
                else if (token.StartsWith("layer="))
                {
                    go.layer = int.Parse(token.Substring(6), CultureInfo.InvariantCulture);
                }
                else if (token.StartsWith("pos="))
                {
                    pos = token.Substring(4);
                }
                else
                {
                    AddComponent(go, token, source, line, references);
                }
            }
            if (pos != null)
            {
                go.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3));
            }
        }

        private static void AddComponent(GameObject go, string token, string source, int line, List<PendingReference> references)
        {
            string typeName = token;
            string args = null;
            int open = token.IndexOf('(');
            if (open >= 0)
            {
                if (!token.EndsWith(")"))
                {
                    Warn(source, line, "missing ')' in " + token);
                    return;
                }
                typeName = token.Substring(0, open);
                args = token.Substring(open + 1, token.Length - open - 2);
            }
            Type type = FindType(typeName);
            if (type == null)
            {
                Warn(source, line, "unknown component " + typeName);
                return;
            }
            Component component;
            if (type == typeof(Transform))
            {
                component = go.transform;
            }
            else if (type == typeof(RectTransform))
            {
                component = go.MakeRectTransform();
            }
            else
            {
                component = go.AddComponent(type);
            }
            if (component == null || string.IsNullOrEmpty(args))
            {
                return;
            }
            foreach (string assignment in args.Split(';'))
            {
                if (assignment.Length == 0)
                {
                    continue;
                }
                int eq = assignment.IndexOf('=');
                if (eq <= 0)
                {
                    Warn(source, line, "expected field=value in " + token);
                    continue;
                }
                SetMember(component, assignment.Substring(0, eq), assignment.Substring(eq + 1), go.transform, source, line, references);
            }
        }

        private static void SetMember(object target, string name, string value, Transform node, string source, int line, List<PendingReference> references)
        {
            MemberInfo member = FindMember(target.GetType(), name);
            if (member == null)
            {
                Warn(source, line, target.GetType().Name + " has no field " + name);
                return;
            }
            Type type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
            Type element = ElementType(type);
            if (IsSceneReference(type) || (element != null && IsSceneReference(element)))
            {
                references.Add(new PendingReference { target = target, member = member, type = type, names = value.Split('|'), near = node });
                return;
            }
            try
            {
                SetValue(target, member, Convert(value, type));
            }
            catch (Exception e)
            {
                Warn(source, line, "bad value '" + value + "' for " + name + ": " + e.Message);
            }
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (bool ignoreCase in new[] { false, true })
            {
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (PropertyInfo p in t.GetProperties(flags | BindingFlags.DeclaredOnly))
                    {
                        if (string.Equals(p.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)
                            && p.CanWrite && p.GetSetMethod(false) != null && p.GetIndexParameters().Length == 0)
                        {
                            return p;
                        }
                    }
                    foreach (FieldInfo f in t.GetFields(flags | BindingFlags.DeclaredOnly))
                    {
                        if (string.Equals(f.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)
                            && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                        {
                            return f;
                        }
                    }
                }
            }
            return null;
        }

        private static void SetValue(object target, MemberInfo member, object value)
        {
            if (member is FieldInfo f)
            {
                f.SetValue(target, value);
            }
            else
            {
                ((PropertyInfo)member).SetValue(target, value);
            }
        }

        private static bool IsSceneReference(Type t)
        {
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetElementType();
            }
            return null;
        }

        private static void ResolveReference(GameObject root, PendingReference r, string source)
        {
            Type element = ElementType(r.type) ?? r.type;
            List<object> found = new List<object>();
            foreach (string n in r.names)
            {
                Transform node = FindNode(r.near, n) ?? FindNode(root.transform, n);
                object value = node == null ? null : element == typeof(GameObject) ? (object)node.go : node.go.GetComponent(element);
                if (value == null)
                {
                    Debug.LogError("Prefab " + source + ": no node '" + n + "' with a " + element.Name);
                }
                found.Add(value);
            }
            SetValue(r.target, r.member, MakeCollection(r.type, element, found));
        }

        private static object MakeCollection(Type type, Type element, List<object> items)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            return items.Count > 0 ? items[0] : null;
        }

        private static Transform FindNode(Transform t, string n)
        {
            if (t.name == n)
            {
                return t;
            }
            foreach (Transform child in t.children)
            {
                Transform found = FindNode(child, n);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal static object Convert(string value, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string))
            {
                return value;
            }
            if (type == typeof(int))
            {
                return int.Parse(value, inv);
            }
            if (type == typeof(float))
            {
                return float.Parse(value, inv);
            }
            if (type == typeof(double))
            {
                return double.Parse(value, inv);
            }
            if (type == typeof(long))
            {
                return long.Parse(value, inv);
            }
            if (type == typeof(bool))
            {
                return value == "1" || bool.Parse(value);
            }
            Type element = ElementType(type);
            if (element != null)
            {
                List<object> items = new List<object>();
                foreach (string part in value.Split('|'))
                {
                    items.Add(Convert(part, element));
                }
                return MakeCollection(type, element, items);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                string[] parts = value.Split(':');
                float[] n = new float[3];
                for (int i = 0; i < parts.Length && i < 3; i++)
                {
                    n[i] = float.Parse(parts[i], inv);
                }
                if (type == typeof(Vector2))
                {
                    return new Vector2(n[0], n[1]);
                }
                return new Vector3(n[0], n[1], n[2]);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Type made = type == typeof(Texture) ? typeof(Texture2D) : type;
                Object placeholder = made == typeof(Texture2D) ? new Texture2D(0, 0)
                    : made == typeof(Material) ? new Material((Shader)null)
                    : (Object)Activator.CreateInstance(made, true);
                placeholder.name = value;
                return placeholder;
            }
            throw new FormatException("no conversion to " + type.Name);
        }

        /// <summary>
        /// Unity finds a script component through its script asset, not its class name. This lookup
        /// goes by simple name only, with the engine assembly searched first and the first type
        /// seen kept. Two Component classes with the same name in different namespaces therefore
        /// cannot both be added from prefab text.
        /// </summary>
        private static Type FindType(string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (Types.Count == 0 || assemblies.Length != _assemblyCount)
            {
                Types.Clear();
                _assemblyCount = assemblies.Length;
                Assembly engine = typeof(Object).Assembly;
                foreach (Type t in engine.GetTypes())
                {
                    if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !Types.ContainsKey(t.Name))
                    {
                        Types[t.Name] = t;
                    }
                }
                foreach (Assembly a in assemblies)
                {
                    if (a == engine || a.IsDynamic)
                    {
                        continue;
                    }
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = Array.FindAll(e.Types, x => x != null);
                    }
                    foreach (Type t in types)
                    {
                        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && !Types.ContainsKey(t.Name))
                        {
                            Types[t.Name] = t;
                        }
                    }
                }
            }
            Type found;
            return Types.TryGetValue(name, out found) ? found : null;
        }
    }
}
