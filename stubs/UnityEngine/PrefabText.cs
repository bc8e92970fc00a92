// Part of the engine stand-in for Unity: stands in for Unity's prefab assets. Reads the plain text prefab format
// of Resources/**/*.prefab into a template GameObject (never in the scene; Instantiate copies it).
//
// Syntax (one entry per line; blank lines and lines starting with # or // are ignored):
//   Line 1                    Components of the root object: type names separated by commas and/or spaces,
//                             resolved by simple or full name over all loaded assemblies
//                             ("CButtonControl, UIButton, BoxCollider"). May be "GameObject" for none, or left
//                             out (the first line is then an entry). The root is named after the file.
//   child/path: A, B          Creates the child at that path below the root (and any missing objects on the way)
//                             and adds components A and B (a type already on that object is not added again).
//   member = value            Sets a serialized field (public or [SerializeField]) or a settable property on the
//                             first root component that has it. Values: numbers (invariant; 0x.. for hex),
//                             true/false, enum names (A|B for flags), strings (as written, or "quoted" with
//                             \n \t \" \\ escapes), vectors "x y z" or "(x, y, z)", quaternions "x y z" (Euler) or
//                             "x y z w", colors "r g b [a]" (0-1; 0-255 for Color32) or #RRGGBB[AA], rects
//                             "x y w h", arrays/lists of those separated by commas, "null", and #child/path (an
//                             object of this prefab: the GameObject, or its component of the member's type;
//                             "#" alone is the root).
//   child/path.member = value The same on the child's components. The longest part before a '.' that names an
//                             existing child (declared on an earlier line) is the child path; the rest is the
//                             member chain. When no child matches, the whole chain starts at the root.
//   a.b.c = value             Member chains go into [Serializable] classes and structs (created when null).
//   member[N]                 Makes the array or List<T> N long. Elements of a Component or GameObject type get a
//                             child object named "member[i]" carrying that type (address it as member[i]/... or
//                             member[i].field); [Serializable] elements are new instances.
//   member[i] = value         Sets one element (the collection grows when needed).
//   member: @Path/To/Prefab   A reference loaded through Resources.Load (a prefab template, or its component of
//                             the member's type, or a text asset, or a blank art placeholder).
//   child/path.member: @Path  The same on a child; also member[i]: @Path.
//   active = false            When no component has that member: the object's activeSelf. Also layer = N|Name.
//
// After the file: every serialized field declared in a game assembly (not the UnityEngine/NGUI/Plugins
// stand-ins) that the file left unset is filled as an authored prefab would have it: a Component field gets the
// direct child named after the field (created when missing) carrying that component, a GameObject field that
// child object, a [Serializable] class field a new instance, a string "", an array or list an empty one.
// Components created this way are filled the same way, at most 3 levels deep and never with a type already on
// the way down. This happens once, when the template is loaded.
//
// Example (Resources/Windows/EWINDOW_LOGIN.prefab):
//   CLoginWindow
//   m_LabelInformation: UILabel
//   m_LabelInformation.text = Connecting...
//   m_BtnStart: CButtonControl, UIButton, BoxCollider
//   m_BtnStart/Label: UILabel
//   m_BtnStart/Label.text = "Start"
//   m_ServerCells[2]
//   m_Background: @Altas/LoginBackground
//   Popup: UISprite
//   Popup.active = false

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    internal static class PrefabText
    {
        const int MaxFillDepth = 3;
        internal static readonly HashSet<string> FillSkipAssemblies = new HashSet<string> { "UnityEngine", "NGUI", "Plugins" };

        sealed class Ctx
        {
            public GameObject Root;
            public string File;
            public int Line;
            readonly Dictionary<object, HashSet<string>> m_Set = new Dictionary<object, HashSet<string>>(ReferenceEqualityComparer.Instance);
            public void MarkSet(object owner, string member)
            {
                HashSet<string> s;
                if (!m_Set.TryGetValue(owner, out s)) m_Set[owner] = s = new HashSet<string>();
                s.Add(member);
            }
            public bool IsSet(object owner, string member) { HashSet<string> s; return m_Set.TryGetValue(owner, out s) && s.Contains(member); }
            public void Warn(string message) { Debug.LogWarning(File + ":" + Line + ": " + message); }
        }

        internal static GameObject Parse(string text, string name, string file, Action<GameObject> onRootCreated)
        {
            GameObject root = GameObject.CreateAsset(name);
            if (onRootCreated != null) onRootCreated(root);
            Ctx ctx = new Ctx { Root = root, File = file };
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            bool first = true;
            for (int i = 0; i < lines.Length; i++)
            {
                ctx.Line = i + 1;
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) continue;
                try
                {
                    if (first)
                    {
                        first = false;
                        if (line.IndexOfAny(new[] { '=', ':', '[' }) < 0) { AddComponents(root, line, ctx); continue; }
                    }
                    Entry(line, ctx);
                }
                catch (Exception e) { ctx.Warn(e.Message); }
            }
            ctx.Line = 0;
            foreach (GameObject g in new List<GameObject>(root.Subtree(true)))
                foreach (Component c in g.m_Components.ToArray())
                    if (!(c is Transform)) FillObject(c, g, 0, new List<Type> { c.GetType() }, ctx);
            return root;
        }

        static readonly Regex s_Length = new Regex(@"^(.+)\[(\d+)\]$");

        static void Entry(string line, Ctx ctx)
        {
            int eq = line.IndexOf('='), colon = line.IndexOf(':');
            if (eq > 0 && (colon < 0 || eq < colon))
            {
                string rhs = line.Substring(eq + 1).Trim();
                Assign(line.Substring(0, eq).Trim(), t => ParseValue(rhs, t, ctx), ctx);
                return;
            }
            if (colon > 0)
            {
                string lhs = line.Substring(0, colon).Trim(), rhs = line.Substring(colon + 1).Trim();
                if (rhs.StartsWith("@"))
                {
                    string path = rhs.Substring(1).Trim();
                    Assign(lhs, t => LoadRef(path, t, ctx), ctx);
                }
                else AddComponents(FindOrCreatePath(ctx.Root, lhs), rhs, ctx);
                return;
            }
            Match m = s_Length.Match(line);
            if (m.Success) { ArrayLength(m.Groups[1].Value.Trim(), int.Parse(m.Groups[2].Value), ctx); return; }
            throw new FormatException("cannot read line: " + line);
        }

        // ---- objects and components ----
        static GameObject FindOrCreatePath(GameObject root, string path)
        {
            GameObject g = root;
            foreach (string part in path.Split('/'))
            {
                if (part.Trim().Length == 0) continue;
                g = FindOrCreateChild(g, part.Trim());
            }
            return g;
        }
        static GameObject FindOrCreateChild(GameObject parent, string name)
        {
            foreach (Transform c in parent.transform.m_Children) if (c.name == name) return c.gameObject;
            GameObject g = GameObject.CreateAsset(name);
            g.transform.SetParentRaw(parent.transform);
            return g;
        }
        static void AddComponents(GameObject go, string list, Ctx ctx)
        {
            foreach (string n in list.Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (n == "GameObject" || n == "Transform") continue;
                Type t = ResolveType(n);
                if (t == null) { ctx.Warn("unknown component type '" + n + "'"); continue; }
                bool present = false;
                foreach (Component c in go.m_Components) if (c.GetType() == t) present = true;
                if (!present) go.AddComponent(t);
            }
        }

        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static bool s_ReferencesLoaded;
        internal static Type ResolveType(string name)
        {
            Type t;
            if (s_Types.TryGetValue(name, out t)) return t;
            if (!s_ReferencesLoaded)
            {
                s_ReferencesLoaded = true;
                Assembly entry = Assembly.GetEntryAssembly();
                if (entry != null)
                    foreach (AssemblyName an in entry.GetReferencedAssemblies())
                        try { Assembly.Load(an); } catch (Exception) { }
            }
            Type best = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type c in types)
                {
                    if (c == null || !typeof(Component).IsAssignableFrom(c) || c.IsAbstract) continue;
                    if (c.FullName == name) { best = c; break; }
                    if (c.Name == name && (best == null || string.IsNullOrEmpty(c.Namespace))) best = c;
                }
                if (best != null && best.FullName == name) break;
            }
            if (best != null) s_Types[name] = best;
            return best;
        }

        // ---- members ----
        static readonly Dictionary<(Type, string), MemberInfo> s_Members = new Dictionary<(Type, string), MemberInfo>();
        static MemberInfo FindMember(Type type, string name)
        {
            MemberInfo m;
            if (s_Members.TryGetValue((type, name), out m)) return m;
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, F);
                if (f != null && !f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) m = f;
            }
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, F);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) m = p;
            }
            s_Members[(type, name)] = m;
            return m;
        }
        static Type TypeOf(MemberInfo m) { return m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType; }
        static object Get(MemberInfo m, object o) { return m is FieldInfo ? ((FieldInfo)m).GetValue(o) : ((PropertyInfo)m).CanRead ? ((PropertyInfo)m).GetValue(o) : null; }
        static void Set(MemberInfo m, object o, object v) { if (m is FieldInfo) ((FieldInfo)m).SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v); }

        static void SplitSegment(string seg, out string name, out int index)
        {
            index = -1;
            name = seg.Trim();
            int b = name.IndexOf('[');
            if (b > 0 && name.EndsWith("]"))
            {
                index = int.Parse(name.Substring(b + 1, name.Length - b - 2));
                name = name.Substring(0, b).Trim();
            }
        }

        // Splits "child/path.member.chain" into the target object and the member chain.
        static GameObject Resolve(string lhs, Ctx ctx, out string chain)
        {
            for (int i = lhs.LastIndexOf('.'); i > 0; i = lhs.LastIndexOf('.', i - 1))
            {
                Transform t = ctx.Root.transform.Find(lhs.Substring(0, i).Trim());
                if (t != null) { chain = lhs.Substring(i + 1).Trim(); return t.gameObject; }
            }
            if (lhs.Contains("/")) throw new FormatException("no child '" + lhs + "' (declare it with 'path: Component' first, then use path.member)");
            chain = lhs;
            return ctx.Root;
        }

        static void Assign(string lhs, Func<Type, object> make, Ctx ctx)
        {
            string chain;
            GameObject go = Resolve(lhs, ctx, out chain);
            string[] segs = chain.Split('.');
            string first, dummy; int idx;
            SplitSegment(segs[0], out first, out idx);
            foreach (Component c in go.m_Components)
                if (FindMember(c.GetType(), first) != null) { SetPath(c, segs, 0, make, ctx); return; }
            if (segs.Length == 1 && idx < 0 && first == "active") { go.SetActiveRaw((bool)make(typeof(bool))); return; }
            if (segs.Length == 1 && idx < 0 && first == "layer")
            {
                dummy = (string)make(typeof(string));
                int n;
                go.layer = int.TryParse(dummy, out n) ? n : LayerMask.NameToLayer(dummy);
                return;
            }
            throw new MissingMemberException("no component on '" + go.name + "' has a member '" + first + "'");
        }

        static void SetPath(object owner, string[] segs, int i, Func<Type, object> make, Ctx ctx)
        {
            string name; int index;
            SplitSegment(segs[i], out name, out index);
            MemberInfo m = FindMember(owner.GetType(), name);
            if (m == null) throw new MissingMemberException(owner.GetType().Name + " has no member '" + name + "'");
            Type mt = TypeOf(m);
            bool last = i == segs.Length - 1;
            ctx.MarkSet(owner, name);
            if (index < 0)
            {
                if (last) { Set(m, owner, make(mt)); return; }
                object cur = Get(m, owner);
                cur = Descend(cur, mt, name);
                SetPath(cur, segs, i + 1, make, ctx);
                Set(m, owner, cur);
                return;
            }
            Type et = Serialization.ElementType(mt);
            if (et == null) throw new FormatException("'" + name + "' is not an array or list");
            IList coll = Grow(Get(m, owner), mt, index + 1);
            Set(m, owner, coll);
            if (last) coll[index] = make(et);
            else
            {
                object cur = Descend(coll[index], et, name + "[" + index + "]");
                SetPath(cur, segs, i + 1, make, ctx);
                coll[index] = cur;
            }
        }
        static object Descend(object cur, Type t, string what)
        {
            if (cur is Object && (Object)cur == null) cur = null;
            if (cur != null) return cur;
            if (typeof(Object).IsAssignableFrom(t)) throw new NullReferenceException("'" + what + "' is not set yet");
            return Serialization.NewInstance(t);
        }
        static IList Grow(object current, Type collType, int length)
        {
            Type et = Serialization.ElementType(collType);
            if (collType.IsArray)
            {
                Array old = current as Array;
                if (old != null && old.Length >= length) return old;
                Array a = Array.CreateInstance(et, length);
                if (old != null) Array.Copy(old, a, old.Length);
                return a;
            }
            IList list = current as IList ?? (IList)Activator.CreateInstance(collType);
            while (list.Count < length) list.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
            return list;
        }

        static void ArrayLength(string lhs, int n, Ctx ctx)
        {
            string chain;
            GameObject go = Resolve(lhs, ctx, out chain);
            string[] segs = chain.Split('.');
            string fieldName = segs[segs.Length - 1].Trim();
            Assign(lhs, t =>
            {
                Type et = Serialization.ElementType(t);
                if (et == null) throw new FormatException("'" + fieldName + "' is not an array or list");
                IList coll = t.IsArray ? (IList)Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < n; i++)
                {
                    object e = NewElement(et, go, fieldName + "[" + i + "]");
                    if (t.IsArray) coll[i] = e; else coll.Add(e);
                }
                return coll;
            }, ctx);
        }
        static object NewElement(Type et, GameObject go, string childName)
        {
            if (et == typeof(GameObject)) return FindOrCreateChild(go, childName);
            if (typeof(Component).IsAssignableFrom(et))
            {
                if (et.IsAbstract) return null;
                GameObject child = FindOrCreateChild(go, childName);
                return child.GetComponent(et) ?? child.AddComponent(et);
            }
            if (typeof(Object).IsAssignableFrom(et)) return null;
            return Serialization.NewInstance(et);
        }

        static object LoadRef(string path, Type t, Ctx ctx)
        {
            Object o = t == typeof(Object) || t == typeof(GameObject) ? Resources.Load(path, typeof(GameObject)) ?? Resources.Load(path) : Resources.Load(path, t);
            if (o == null) ctx.Warn("reference @" + path + " (" + t.Name + ") not found");
            return o;
        }

        // ---- values ----
        static object ParseValue(string s, Type t, Ctx ctx)
        {
            if (s == "null" && !t.IsValueType) return null;
            Type inner = Nullable.GetUnderlyingType(t);
            if (inner != null) return ParseValue(s, inner, ctx);
            if (s.StartsWith("#") && (t == typeof(GameObject) || t == typeof(Object) || typeof(Component).IsAssignableFrom(t)))
            {
                string p = s.Substring(1).Trim();
                Transform tr = p.Length == 0 || p == "." ? ctx.Root.transform : ctx.Root.transform.Find(p);
                if (tr == null) throw new FormatException("no object at " + s);
                if (t == typeof(GameObject) || t == typeof(Object)) return tr.gameObject;
                Component c = tr.gameObject.GetComponent(t);
                if (c == null) throw new FormatException("no " + t.Name + " on " + s);
                return c;
            }
            if (t == typeof(string) || t == typeof(object)) return Unquote(s);
            if (t == typeof(bool))
            {
                string l = s.ToLowerInvariant();
                if (l == "true" || l == "1") return true;
                if (l == "false" || l == "0") return false;
                throw new FormatException("not a bool: " + s);
            }
            if (t.IsEnum) return Enum.Parse(t, s.Replace('|', ','), true);
            if (t == typeof(char)) return Unquote(s)[0];
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                    return Convert.ChangeType(Convert.ToUInt64(s.Substring(2), 16), t, CultureInfo.InvariantCulture);
                return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(Vector2)) { float[] f = Floats(s, 2, 2); return new Vector2(f[0], f[1]); }
            if (t == typeof(Vector3)) { float[] f = Floats(s, 2, 3); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f); }
            if (t == typeof(Vector4)) { float[] f = Floats(s, 4, 4); return new Vector4(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Quaternion)) { float[] f = Floats(s, 3, 4); return f.Length == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Rect)) { float[] f = Floats(s, 4, 4); return new Rect(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Color) || t == typeof(Color32))
            {
                Color c;
                if (s.StartsWith("#"))
                {
                    string h = s.Substring(1);
                    if (h.Length != 6 && h.Length != 8) throw new FormatException("color needs #RRGGBB or #RRGGBBAA: " + s);
                    Func<int, float> b = k => Convert.ToInt32(h.Substring(k, 2), 16) / 255f;
                    c = new Color(b(0), b(2), b(4), h.Length == 8 ? b(6) : 1f);
                }
                else
                {
                    float[] f = Floats(s, 3, 4);
                    float scale = t == typeof(Color32) ? 1f / 255f : 1f;
                    c = new Color(f[0] * scale, f[1] * scale, f[2] * scale, f.Length > 3 ? f[3] * scale : 1f);
                }
                return t == typeof(Color32) ? (object)(Color32)c : c;
            }
            Type et = Serialization.ElementType(t);
            if (et != null)
            {
                string[] parts = s.Length == 0 ? new string[0] : s.Split(',');
                IList coll = t.IsArray ? (IList)Array.CreateInstance(et, parts.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < parts.Length; i++)
                {
                    object e = ParseValue(parts[i].Trim(), et, ctx);
                    if (t.IsArray) coll[i] = e; else coll.Add(e);
                }
                return coll;
            }
            throw new FormatException("cannot read a " + t.Name + " from '" + s + "'");
        }
        static float[] Floats(string s, int min, int max)
        {
            string[] parts = s.Trim('(', ')', ' ').Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < min || parts.Length > max) throw new FormatException("expected " + min + (max > min ? "-" + max : "") + " numbers: " + s);
            float[] r = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++) r[i] = float.Parse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture);
            return r;
        }
        static string Unquote(string s)
        {
            if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
            StringBuilder sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length - 1)
                {
                    char n = s[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        // ---- fill of unset fields ----
        static bool IsNullObject(object v) { return v == null || (v is Object && (Object)v == null); }

        static void FillObject(object owner, GameObject go, int depth, List<Type> chain, Ctx ctx)
        {
            foreach (FieldInfo f in Serialization.Fields(owner.GetType()))
            {
                if (FillSkipAssemblies.Contains(f.DeclaringType.Assembly.GetName().Name)) continue;
                if (ctx.IsSet(owner, f.Name)) continue;
                Type ft = f.FieldType;
                object v = f.GetValue(owner);
                if (ft == typeof(string)) { if (v == null) f.SetValue(owner, ""); continue; }
                if (ft.IsArray) { if (v == null) f.SetValue(owner, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
                if (Serialization.IsList(ft)) { if (v == null) f.SetValue(owner, Activator.CreateInstance(ft)); continue; }
                if (ft == typeof(GameObject)) { if (IsNullObject(v)) f.SetValue(owner, FindOrCreateChild(go, f.Name)); continue; }
                if (typeof(Component).IsAssignableFrom(ft))
                {
                    if (!IsNullObject(v) || ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) continue;
                    if (depth >= MaxFillDepth || chain.Contains(ft)) continue;
                    GameObject child = FindOrCreateChild(go, f.Name);
                    Component comp = child.GetComponent(ft);
                    bool created = comp == null;
                    if (created) comp = child.AddComponent(ft);
                    f.SetValue(owner, comp);
                    if (created) FillObject(comp, child, depth + 1, new List<Type>(chain) { ft }, ctx);
                    continue;
                }
                if (!ft.IsValueType && Serialization.IsSerializableClassOrStruct(ft))
                {
                    if (v == null) { v = Serialization.NewInstance(ft); f.SetValue(owner, v); }
                    if (depth < MaxFillDepth && !chain.Contains(ft)) FillObject(v, go, depth + 1, new List<Type>(chain) { ft }, ctx);
                }
            }
        }
    }
}
