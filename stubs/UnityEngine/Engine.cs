// Stand-in for the Unity engine's player loop and scene loader: life cycle calls by reflection, coroutines, Invoke,
// deferred Destroy, Instantiate (deep copy of an object tree), scenes built from the Player's scene table, and the
// stand-in of the scene deserializer that fills serialized fields as a scene file would have. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>An object of a scene in the Player's table: its path, its scripts and the fields the scene sets.</summary>
    public class SceneObject
    {
        public string Path;
        public string[] Components = new string[0];
        public Dictionary<string, object> Fields = new Dictionary<string, object>();
        public bool Active = true;
        /// <summary>Events the scene wires to a public method of the script: "field.event" (or "Type.field.event") -> "Method".</summary>
        public Dictionary<string, string> Listeners = new Dictionary<string, string>();
    }

    public static class Engine
    {
        public const string DontDestroyScene = "DontDestroyOnLoad";
        public static readonly Dictionary<string, List<SceneObject>> SceneTable = new Dictionary<string, List<SceneObject>>();
        public static string ActiveScene = "";
        public static readonly List<string> LoadedScenes = new List<string>();
        public static int FrameCount;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(float time, Object obj)> toDestroy = new List<(float, Object)>();
        static readonly List<(MonoBehaviour mb, string method, float time, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(string name, bool additive, AsyncOperation op)> pendingLoads = new List<(string, bool, AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void Register(GameObject go)
        {
            go.m_Scene = ActiveScene;
            objects.Add(go);
        }

        public static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.m_Destroyed).ToList();

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject)) return AllObjects().Where(g => g.activeInHierarchy);
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components)
                .Where(c => !c.m_Destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)).Cast<Object>();
        }

        internal static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in AllObjects().Where(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]))
                {
                    var t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        internal static IEnumerable<GameObject> Descendants(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            yield return go;
            foreach (var child in go.transform.m_Children.ToList())
                foreach (var d in Descendants(child.gameObject, includeInactive)) yield return d;
        }

        public static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if ((m = t.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1)) != null) break;
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message method (Awake, Start, Update, ...) the way the engine does; exceptions are logged.</summary>
        internal static object Call(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            // Each MonoBehaviour of the object gets the message, and no error is logged when none
            // has the method; Unity's SendMessage logs an error by default when nothing receives
            // it.
            foreach (var c in go.m_Components.OfType<MonoBehaviour>().ToList()) Call(c, name, value);
        }

        // ---- life cycle ----

        static bool suspended;

        internal static Component AddComponent(GameObject go, Type type, bool fromScene, HashSet<Type> path = null)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !go.m_Components.Any(c => !c.m_Destroyed && req.IsInstanceOfType(c)))
                        AddComponent(go, req, fromScene, path);
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.m_GameObject = go;
            go.m_Components.Add(comp);
            if (fromScene) Fill(comp, path ?? new HashSet<Type>());
            if (!suspended && go.activeInHierarchy) Activate(comp);
            return comp;
        }

        /// <summary>An engine or UI component the scene would have held; a script of the game's own is never made here:
        /// the engine answers null for one the object does not hold (the scene table places those).</summary>
        internal static Component CreateMissing(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.Assembly != typeof(Engine).Assembly) return null;
            return AddComponent(go, type, true);
        }

        internal static Transform CreateChild(Transform parent, string name)
        {
            var go = new GameObject(name) { m_FromScene = true };
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.m_Destroyed) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            if (mb.m_EnabledSelf && !mb.m_Enabled1 && mb.gameObject.activeInHierarchy) { mb.m_Enabled1 = true; Call(mb, "OnEnable"); }
        }

        static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour mb) || !mb.m_Enabled1) return;
            mb.m_Enabled1 = false;
            Call(mb, "OnDisable");
        }

        internal static void SetEnabledState(Behaviour b, bool enabled)
        {
            if (enabled) Activate(b); else Deactivate(b);
        }

        /// <summary>Runs Awake/OnEnable or OnDisable for a tree whose active-in-hierarchy state may have changed.</summary>
        internal static void ActiveChanged(GameObject go, bool before)
        {
            if (suspended || go.activeInHierarchy == before) return;
            bool now = go.activeInHierarchy;
            foreach (var g in Descendants(go, true).ToList())
            {
                if (g.activeInHierarchy != now) continue;
                foreach (var c in g.m_Components.ToList())
                {
                    if (now) Activate(c);
                    else { Deactivate(c); if (c is MonoBehaviour mb) StopCoroutines(mb, x => true); }
                }
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.m_Owner == owner && which(c)).ToList()) { co.m_Done = true; coroutines.Remove(co); }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.m_Wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return Time.time >= co.m_WaitUntil;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return FrameCount > co.m_WaitFrame;
            }
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Owner == null || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; break; }
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; break; }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) co.m_Done = true;
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = current;
                co.m_WaitFrame = FrameCount;
                if (current is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
            coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
                if (!co.m_Done && Ready(co, endOfFrame)) Step(co);
        }

        internal static void Invoke(MonoBehaviour mb, string method, float time, float repeat) => invokes.Add((mb, method, Time.time + time, repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method));

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            toDestroy.Add((Time.time + t, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in Descendants(go, true).Reverse().ToList())
                {
                    foreach (var c in g.m_Components.ToList())
                    {
                        if (g.activeInHierarchy) Deactivate(c);
                        if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnDestroy");
                        if (c is MonoBehaviour m2) { StopCoroutines(m2, x => true); CancelInvoke(m2, null); }
                        c.m_Destroyed = true;
                    }
                    g.m_Destroyed = true;
                    objects.Remove(g);
                }
                go.transform.m_Parent?.m_Children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c.gameObject.activeInHierarchy) Deactivate(c);
                if (c is MonoBehaviour mb) { if (mb.m_Awoken) Call(mb, "OnDestroy"); StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        // ---- instantiate ----

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component)) return original.CloneAsset();
            var srcRoot = (original as GameObject) ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(GameObject src, GameObject dst)>();
            bool wasSuspended = suspended;
            suspended = true;
            GameObject CopyTree(GameObject src, Transform dstParent)
            {
                var dst = new GameObject(src.name) { m_ActiveSelf = src.m_ActiveSelf, m_FromScene = src.m_FromScene, tag = src.tag, layer = src.layer };
                map[src] = dst;
                map[src.transform] = dst.transform;
                if (dstParent != null) dst.transform.SetParent(dstParent, false);
                pairs.Add((src, dst));
                foreach (var c in src.m_Components.Skip(1))
                {
                    if (c.m_Destroyed) continue;
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.m_GameObject = dst;
                    dst.m_Components.Add(copy);
                    map[c] = copy;
                }
                foreach (var child in src.transform.m_Children.ToList()) CopyTree(child.gameObject, dst.transform);
                return dst;
            }
            var root = CopyTree(srcRoot, parent);
            root.name = srcRoot.name + "(Clone)";
            foreach (var (src, dst) in pairs)
            {
                CopyTransform(src.transform, dst.transform);
                for (int i = 1, j = 1; i < src.m_Components.Count; i++)
                {
                    if (src.m_Components[i].m_Destroyed) continue;
                    CopyFields(src.m_Components[i], dst.m_Components[j++], map);
                }
            }
            suspended = wasSuspended;
            if (!suspended && root.activeInHierarchy) ActiveChanged(root, false);
            return (Object)map[original];
        }

        static void CopyTransform(Transform s, Transform d)
        {
            d.localPosition = s.localPosition; d.localScale = s.localScale; d.localRotation = s.localRotation;
            if (s is RectTransform rs && d is RectTransform rd)
            {
                rd.sizeDelta = rs.sizeDelta; rd.anchorMin = rs.anchorMin; rd.anchorMax = rs.anchorMax;
                rd.pivot = rs.pivot; rd.offsetMin = rs.offsetMin; rd.offsetMax = rs.offsetMax;
            }
        }

        static IEnumerable<FieldInfo> InstanceFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All)) if (!f.IsStatic && !f.IsInitOnly) yield return f;
        }

        /// <summary>Serialized as a scene stores it: public or [SerializeField], not [NonSerialized]; the engine's own
        /// components keep all their state.</summary>
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
            (f.DeclaringType.Assembly == typeof(Engine).Assembly && f.DeclaringType.Namespace?.StartsWith("UnityEngine") == true
             || f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in InstanceFields(src.GetType()))
                if (IsSerialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v.GetType().IsValueType) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (v.GetType().IsSerializable && v.GetType().GetConstructor(Type.EmptyTypes) != null && !(v is Delegate))
            {
                var copy = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }

        // ---- the stand-in of the scene deserializer ----

        /// <summary>Fills each serialized reference field still null as the scene file would have filled it.</summary>
        internal static void Fill(object target, HashSet<Type> path)
        {
            var owner = target as Component;
            path = new HashSet<Type>(path) { target.GetType() };
            foreach (var f in InstanceFields(target.GetType()))
            {
                if (owner != null && IsSerialized(f) && f.GetValue(target) is Array slots && typeof(Component).IsAssignableFrom(f.FieldType.GetElementType()))
                    for (int i = 0; i < slots.Length; i++)  // an array the code sized: the scene fills each slot with a child
                        if (slots.GetValue(i) == null && !path.Contains(f.FieldType.GetElementType()))
                        {
                            var slot = new GameObject(f.Name + i) { m_FromScene = true };
                            slot.transform.SetParent(owner.transform, false);
                            slots.SetValue(AddComponent(slot, f.FieldType.GetElementType(), true, path), i);
                        }
                if (!IsSerialized(f) || f.IsDefined(typeof(HideInInspector), true)) continue;
                var current = f.GetValue(target);
                // A game's plain class that the scene table already set some fields of gets the rest filled.
                if (current != null && owner != null && current.GetType().IsSerializable && current.GetType().Assembly != typeof(Engine).Assembly
                    && !current.GetType().IsValueType && !(current is IEnumerable) && !(current is Object)) FillPlain(current, owner, path);
                if (current != null) continue;
                var ft = f.FieldType;
                var label = f.Name.TrimStart('<').Split('>')[0];  // an auto-property's backing field: the property's name
                object value = null;
                bool prefab = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                if (ft == typeof(string)) value = "";
                else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                else if (owner == null && (typeof(Component).IsAssignableFrom(ft) || ft == typeof(GameObject))) continue;
                else if (!prefab && Enclosing(owner, ft) is Component up) value = up;
                else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    // A child named after the field that the scene table made is the one the field holds.
                    var go = prefab ? null : owner.transform.m_Children.FirstOrDefault(c => c.name == f.Name)?.gameObject;
                    var held = go?.m_Components.FirstOrDefault(c => !c.m_Destroyed && ft.IsInstanceOfType(c));
                    if (held == null && ft != typeof(GameObject) && (ft.IsAbstract || path.Contains(ft))) continue;
                    if (go == null) go = new GameObject(f.Name) { m_FromScene = true };
                    if (prefab) { go.m_IsAsset = true; go.m_Scene = null; }
                    else go.transform.SetParent(owner.transform, false);
                    value = ft == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(ft) ? go.transform : (object)(held ?? AddComponent(go, ft, true, path));
                }
                else if (ft == typeof(Sprite)) value = new Sprite { name = label };
                else if (ft == typeof(Texture2D) || ft == typeof(Texture)) value = new Texture2D(2, 2) { name = label };
                else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(ft);
                    ((Object)value).name = label;
                }
                else if (!ft.IsValueType && !ft.IsAbstract && ft.IsSerializable && !path.Contains(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(ft);
                    if (owner != null) FillPlain(value, owner, path);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        /// <summary>A game script that the owner's object or an enclosing one holds: the scene points a row's or panel's
        /// reference to its screen, panel or list there.</summary>
        static Component Enclosing(Component owner, Type ft)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(ft) || ft.Assembly == typeof(Engine).Assembly) return null;
            for (var t = owner.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.m_Components) if (c != owner && !c.m_Destroyed && ft.IsInstanceOfType(c)) return c;
            return null;
        }

        static void FillPlain(object value, Component owner, HashSet<Type> path)
        {
            // A plain [Serializable] class: its own reference fields hang their objects under the owning component.
            path = new HashSet<Type>(path) { value.GetType() };
            foreach (var f in InstanceFields(value.GetType()))
            {
                if (!IsSerialized(f) || f.GetValue(value) != null) continue;
                var ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(value, "");
                else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !path.Contains(ft))
                {
                    var go = owner.transform.m_Children.FirstOrDefault(c => c.name == f.Name)?.gameObject ?? new GameObject(f.Name) { m_FromScene = true };
                    go.transform.SetParent(owner.transform, false);
                    f.SetValue(value, ft == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(ft) ? go.transform
                        : go.m_Components.FirstOrDefault(c => !c.m_Destroyed && ft.IsInstanceOfType(c)) ?? AddComponent(go, ft, true, path));
                }
                else if (ft == typeof(Sprite)) f.SetValue(value, new Sprite { name = f.Name });
            }
        }

        // ---- scenes ----

        public static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null);

        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            if (!SceneTable.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            pendingLoads.Add((name, additive, op));
            return op;
        }

        internal static AsyncOperation Unload(string name)
        {
            var op = new AsyncOperation();
            // The scene's root objects are destroyed at once, and the operation is already
            // complete when it is returned; Unity's UnloadSceneAsync finishes in a later frame.
            foreach (var g in AllObjects().Where(g => g.transform.parent == null && g.m_Scene == name).ToList()) DestroyNow(g);
            LoadedScenes.Remove(name);
            op.Complete();
            return op;
        }

        static void LoadNow(string name, bool additive)
        {
            if (!additive)
            {
                foreach (var g in AllObjects().Where(g => g.transform.parent == null && g.m_Scene != DontDestroyScene && !g.m_IsAsset).ToList()) DestroyNow(g);
                LoadedScenes.Clear();
                ActiveScene = name;
            }
            LoadedScenes.Add(name);
            var previous = ActiveScene;
            ActiveScene = name;
            suspended = true;
            var made = new List<GameObject>();
            // Every script of the scene is there before any is filled, so fills find what the table made.
            var built = new List<(Component c, SceneObject so)>();
            foreach (var so in SceneTable[name]) Build(so, name, made, built);
            foreach (var (c, _) in built) Fill(c, new HashSet<Type>());
            foreach (var (c, so) in built) foreach (var kv in so.Listeners) Listen(c, so, kv.Key, kv.Value);
            suspended = false;
            foreach (var root in made.Where(g => g.transform.parent == null)) ActiveChanged(root, false);
            if (additive) ActiveScene = previous;
        }

        /// <summary>Makes one object of a scene as the scene file would: its path, scripts, fields set, the rest filled.</summary>
        static void Build(SceneObject so, string scene, List<GameObject> made, List<(Component c, SceneObject so)> built)
        {
            var t = PathOf(so.Path, scene, made);
            if (!so.Active) t.gameObject.m_ActiveSelf = false;
            foreach (var typeName in so.Components)
            {
                var type = FindType(typeName);
                if (type == null) { Debug.LogError("The referenced script (" + typeName + ") on this Behaviour is missing!"); continue; }
                // A script already made for a field of another (the deserializer stand-in) gets this entry's fields.
                var comp = t.gameObject.m_Components.FirstOrDefault(c => c.GetType() == type) ?? AddComponent(t.gameObject, type, false);
                foreach (var kv in so.Fields)
                {
                    // "field", "Type.field" or a path into a nested object: "Type.field.inner".
                    var parts = kv.Key.Split('.').ToList();
                    if (so.Components.Contains(parts[0])) { if (parts[0] != typeName) continue; parts.RemoveAt(0); }
                    object target = comp;
                    for (int i = 0; target != null && i < parts.Count; i++)
                    {
                        // A field, or the value behind a property (a RectTransform's "pivot").
                        var f = InstanceFields(target.GetType()).FirstOrDefault(x => x.Name == parts[i] || x.Name == "<" + parts[i] + ">k__BackingField");
                        if (f == null) break;
                        if (kv.Value is Newtonsoft.Json.Linq.JArray refs)
                        {
                            f.SetValue(target, f.FieldType == typeof(Vector2) ? new Vector2((float)refs[0], (float)refs[1]) : SceneRefs(refs, f.FieldType, scene, made));
                            break;
                        }
                        if (i < parts.Count - 1) { var inner = f.GetValue(target) ?? Activator.CreateInstance(f.FieldType, true); f.SetValue(target, inner); target = inner; }
                        else f.SetValue(target, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, Convert.ToInt32(kv.Value))
                            : kv.Value is string s && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) ? SceneRef(s, f.FieldType, scene, made)
                            : Convert.ChangeType(kv.Value, f.FieldType));
                    }
                }
                built.Add((comp, so));
            }
        }

        /// <summary>A reference field set by the scene: a script name is a prefab holding that script; else the path of an
        /// object of the scene (the reference is to that object or its component of the field's type).</summary>
        static object SceneRef(string value, Type ft, string scene, List<GameObject> made)
        {
            var type = FindType(value);
            var t = type != null ? AddComponent(new GameObject(value) { m_FromScene = true, m_IsAsset = true, m_Scene = null }, type, true).transform
                : PathOf(value, scene, made);
            return ft == typeof(GameObject) ? t.gameObject : typeof(Transform).IsAssignableFrom(ft) ? t : (object)t.gameObject.GetComponent(ft);
        }

        /// <summary>A list or array field set by the scene: the objects at the paths listed.</summary>
        static IList SceneRefs(Newtonsoft.Json.Linq.JArray paths, Type ft, string scene, List<GameObject> made)
        {
            var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
            var list = ft.IsArray ? Array.CreateInstance(et, paths.Count) : (IList)Activator.CreateInstance(ft);
            for (int i = 0; i < paths.Count; i++)
                if (ft.IsArray) list[i] = SceneRef((string)paths[i], et, scene, made); else list.Add(SceneRef((string)paths[i], et, scene, made));
            return list;
        }

        /// <summary>The object at path in scene; the objects along it that do not exist yet are made.</summary>
        static Transform PathOf(string path, string scene, List<GameObject> made)
        {
            Transform t = null;
            foreach (var part in path.Split('/'))
            {
                var next = t == null
                    ? AllObjects().FirstOrDefault(g => g.transform.parent == null && g.m_Scene == scene && g.name == part)?.transform
                    : t.m_Children.FirstOrDefault(c => c.name == part);
                if (next == null) { next = new GameObject(part) { m_FromScene = true }.transform; next.SetParent(t, false); next.gameObject.m_Scene = scene; made.Add(next.gameObject); }
                t = next;
            }
            return t;
        }
        /// <summary>A persistent listener of the scene file: the event at PATH from the script calls its public METHOD.</summary>
        static void Listen(Component comp, SceneObject so, string path, string method)
        {
            var parts = path.Split('.').ToList();
            if (so.Components.Contains(parts[0])) { if (parts[0] != comp.GetType().Name) return; parts.RemoveAt(0); }
            object ev = comp;
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            foreach (var p in parts) ev = ev?.GetType().GetField(p, all)?.GetValue(ev) ?? ev?.GetType().GetProperty(p, all)?.GetValue(ev);
            var add = ev?.GetType().GetMethod("AddListener");
            var m = comp.GetType().GetMethod(method, Type.EmptyTypes);
            if (add == null || m == null) { Debug.LogError("Scene listener " + path + " -> " + method + " not found"); return; }
            var call = (UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), comp, m);
            var pt = add.GetParameters()[0].ParameterType;
            // Only a public parameterless method can be wired, and an event with an argument has
            // that argument dropped; Unity's persistent listeners can also pass the event's own
            // argument or a fixed value.
            add.Invoke(ev, new object[] { pt.IsGenericType ? typeof(Engine).GetMethod(nameof(IgnoreArg), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(pt.GetGenericArguments()).Invoke(null, new object[] { call }) : call });
        }
        static UnityEngine.Events.UnityAction<T> IgnoreArg<T>(UnityEngine.Events.UnityAction call) => _ => call();

        /// <summary>Makes an object in the active scene as a scene file would, and wakes it.</summary>
        public static GameObject Create(SceneObject so)
        {
            var made = new List<GameObject>();
            suspended = true;
            var built = new List<(Component c, SceneObject so)>();
            Build(so, ActiveScene, made, built);
            foreach (var (c, _) in built) Fill(c, new HashSet<Type>());
            foreach (var (c, o) in built) foreach (var kv in o.Listeners) Listen(c, o, kv.Key, kv.Value);
            suspended = false;
            foreach (var root in made.Where(g => g.transform.parent == null)) ActiveChanged(root, false);
            return made.FirstOrDefault();
        }

        // ---- the frame ----

        public static void Frame()
        {
            Time.Advance();
            FrameCount++;
            MainThread.RunPending();
            foreach (var (name, additive, op) in pendingLoads.ToList()) { pendingLoads.RemoveAt(0); LoadNow(name, additive); op.Complete(); }
            var behaviours = AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components).OfType<MonoBehaviour>().ToList();
            foreach (var mb in behaviours)
                if (!mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            // FixedUpdate is never called in this loop, unlike Unity, which calls it on its fixed
            // time step.
            foreach (var mb in behaviours) if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) Call(mb, "Update");
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.mb == null) continue;
                if (inv.repeat >= 0) invokes.Add((inv.mb, inv.method, Time.time + inv.repeat, inv.repeat));
                Call(inv.mb, inv.method);
            }
            RunCoroutines(false);
            foreach (var mb in behaviours) if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) Call(mb, "LateUpdate");
            // OnGUI runs once a frame here, while Unity calls it several times a frame, once for
            // each GUI event such as layout and repaint.
            foreach (var mb in behaviours) if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) Call(mb, "OnGUI");
            RunCoroutines(true);
            foreach (var d in toDestroy.Where(d => d.time <= Time.time).ToList()) { toDestroy.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
        }

        public static void ApplicationFocus(bool focus)
        {
            foreach (var mb in AllObjects().SelectMany(g => g.m_Components).OfType<MonoBehaviour>().ToList()) Call(mb, "OnApplicationFocus", focus);
        }

        /// <summary>Destroys every object and forgets all state: a new start of the player.</summary>
        public static void Reset()
        {
            foreach (var g in AllObjects().Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear(); coroutines.Clear(); toDestroy.Clear(); invokes.Clear(); pendingLoads.Clear(); LoadedScenes.Clear();
            ActiveScene = "";
        }
    }
}
