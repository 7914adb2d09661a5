// Stand-in for the Unity engine: the host's side of it. It keeps the scene's objects, runs the loop one
// fixed step at a time, clones objects for Instantiate, loads the scenes the host registers by name,
// holds the input keys and records gizmo lines. Not the engine's code; written from what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

using UnityEngine.AI;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly Dictionary<string, Action>            s_Scenes       = new Dictionary<string, Action>();
        private static readonly List<Component>                       s_Components   = new List<Component>();
        private static readonly List<Object>                          s_DestroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages     = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<Coroutine>                       s_Coroutines   = new List<Coroutine>();
        private static List<MonoBehaviour> s_PendingAwake;
        private static string              s_RequestedScene;
        private static bool                s_InStep;
        private static bool                s_Destroying;
        private static int                 s_Steps;

        internal static readonly HashSet<KeyCode> s_HeldKeys = new HashSet<KeyCode>();

        /// <summary>
        /// Where Debug.Log lines and sounds are printed.
        /// </summary>
        public static TextWriter output = Console.Out;

        public static string activeScene   { get; private set; }
        public static bool   quitRequested { get; internal set; }

        /// <summary>
        /// A scene's builder makes its objects as the scene file would; their Awake runs after it returns.
        /// </summary>
        public static void RegisterScene(string p_Name, Action p_Builder)
        {
            s_Scenes[p_Name] = p_Builder;
        }

        public static void HoldKeys(params KeyCode[] p_Keys)
        {
            s_HeldKeys.Clear();
            s_HeldKeys.UnionWith(p_Keys);
        }

        /// <summary>
        /// Makes the object tree an asset: it takes no part in the loop and only serves Instantiate.
        /// </summary>
        public static void MakePrefab(GameObject p_Root)
        {
            var t_Objects = new List<Transform>();
            CollectInChildren(p_Root, t_Objects, false);
            foreach (var t_Transform in t_Objects)
            {
                t_Transform.gameObject.m_IsAsset = true;
                foreach (var t_Component in t_Transform.gameObject.m_Components)
                {
                    s_Components.Remove(t_Component);
                    if (t_Component is MonoBehaviour t_Behaviour)
                    {
                        s_PendingAwake?.Remove(t_Behaviour);
                    }
                }
            }
        }

        /// <summary>
        /// One fixed step: pending Starts, FixedUpdate, nav agents, WaitForFixedUpdate coroutines, Update,
        /// the other coroutines, destruction, then a requested scene load.
        /// </summary>
        public static void Step()
        {
            s_InStep = true;
            try
            {
                s_Steps++;
                // Each call runs exactly one FixedUpdate and one Update, with Time.time set to
                // steps times fixedDeltaTime; in Unity a frame may run several FixedUpdates or
                // none, and Time.time follows frame time.
                Time.time = s_Steps * Time.fixedDeltaTime;
                var t_Snapshot = s_Components.ToArray();
                foreach (var t_Component in t_Snapshot)
                {
                    if (t_Component is MonoBehaviour t_Behaviour && Live(t_Behaviour) && t_Behaviour.enabled && t_Behaviour.m_Awoken
                        && !t_Behaviour.m_Started && !t_Behaviour.gameObject.m_PendingDestroy)
                    {
                        t_Behaviour.m_Started = true;
                        Call(t_Behaviour, "Start");
                    }
                }

                CallStarted(s_Components.ToArray(), "FixedUpdate");
                foreach (var t_Component in s_Components.ToArray())
                {
                    if (t_Component is NavMeshAgent t_Agent && Live(t_Agent) && t_Agent.enabled)
                    {
                        t_Agent.Move(Time.fixedDeltaTime);
                    }
                }

                ResumeCoroutines(true);
                CallStarted(s_Components.ToArray(), "Update");
                ResumeCoroutines(false);
                ProcessDestroyQueue();
            }
            finally
            {
                s_InStep = false;
            }

            if (s_RequestedScene != null)
            {
                var t_Scene = s_RequestedScene;
                s_RequestedScene = null;
                LoadNow(t_Scene);
            }
        }

        /// <summary>
        /// One scene-view drawing pass: the gizmo lines each live object drew.
        /// </summary>
        public static Dictionary<GameObject, List<(Vector3 from, Vector3 to)>> DrawGizmos()
        {
            var t_Drawn = new Dictionary<GameObject, List<(Vector3 from, Vector3 to)>>();
            foreach (var t_Component in s_Components.ToArray())
            {
                if (t_Component is MonoBehaviour t_Behaviour && Live(t_Behaviour))
                {
                    Gizmos.s_Lines.Clear();
                    Call(t_Behaviour, "OnDrawGizmos");
                    // OnDrawGizmosSelected is called for every live behaviour here; Unity calls it
                    // only for selected objects.
                    Call(t_Behaviour, "OnDrawGizmosSelected");
                    if (Gizmos.s_Lines.Count > 0)
                    {
                        if (!t_Drawn.TryGetValue(t_Behaviour.gameObject, out var t_Lines))
                        {
                            t_Drawn[t_Behaviour.gameObject] = t_Lines = new List<(Vector3 from, Vector3 to)>();
                        }

                        t_Lines.AddRange(Gizmos.s_Lines);
                    }
                }
            }

            return t_Drawn;
        }

        internal static void RequestScene(string p_Name)
        {
            if (!s_Scenes.ContainsKey(p_Name))
            {
                throw new ArgumentException("Scene '" + p_Name + "' couldn't be loaded: it is not registered.");
            }

            // Outside a step the scene loads at once in this stub; Unity's LoadScene always
            // completes in the next frame.
            if (s_InStep)
            {
                s_RequestedScene = p_Name;
            }
            else
            {
                LoadNow(p_Name);
            }
        }

        private static void LoadNow(string p_Name)
        {
            // Every root object is destroyed; in Unity, objects marked DontDestroyOnLoad survive a
            // single-mode load.
            foreach (var t_Component in s_Components.ToArray())
            {
                if (t_Component is Transform t_Transform && t_Transform.parent == null)
                {
                    Destroy(t_Transform.gameObject);
                }
            }

            activeScene    = p_Name;
            s_PendingAwake = new List<MonoBehaviour>();
            try
            {
                s_Scenes[p_Name]();
            }
            finally
            {
                var t_Pending = s_PendingAwake;
                s_PendingAwake = null;
                foreach (var t_Behaviour in t_Pending)
                {
                    Wake(t_Behaviour);
                }
            }
        }

        internal static void Register(GameObject p_Object)
        {
            s_Components.Add(p_Object.transform);
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (var t_Component in s_Components.ToArray())
            {
                if (Live(t_Component))
                {
                    yield return t_Component;
                }
            }
        }

        private static bool Live(Component p_Component)
        {
            return !p_Component.m_Destroyed && !p_Component.gameObject.m_IsAsset && p_Component.gameObject.activeInHierarchy;
        }

        internal static Component AddComponent(GameObject p_Object, Type p_Type, bool p_Wake)
        {
            var t_Component = (Component)Activator.CreateInstance(p_Type);
            t_Component.m_GameObject = p_Object;
            p_Object.m_Components.Add(t_Component);
            if (!p_Object.m_IsAsset)
            {
                s_Components.Add(t_Component);
            }

            if (p_Wake && t_Component is MonoBehaviour t_Behaviour)
            {
                Wake(t_Behaviour);
            }

            return t_Component;
        }

        /// <summary>
        /// Awake then OnEnable, at once for a live object; deferred while a scene builder runs.
        /// </summary>
        private static void Wake(MonoBehaviour p_Behaviour)
        {
            if (s_PendingAwake != null)
            {
                s_PendingAwake.Add(p_Behaviour);
            }
            else if (!p_Behaviour.m_Awoken && Live(p_Behaviour))
            {
                p_Behaviour.m_Awoken = true;
                Call(p_Behaviour, "Awake");
                if (p_Behaviour.enabled)
                {
                    Call(p_Behaviour, "OnEnable");
                }
            }
        }

        internal static void SetActive(GameObject p_Object, bool p_Active)
        {
            bool t_WasActive = p_Object.activeInHierarchy;
            p_Object.m_ActiveSelf = p_Active;
            if (p_Object.m_IsAsset || t_WasActive == p_Object.activeInHierarchy)
            {
                return;
            }

            var t_Behaviours = new List<MonoBehaviour>();
            CollectInChildren(p_Object, t_Behaviours, p_Active);
            foreach (var t_Behaviour in t_Behaviours)
            {
                // Deactivation only stops coroutines here; Unity also calls OnDisable on each
                // enabled behaviour.
                if (!p_Active)
                {
                    StopCoroutines(t_Behaviour);
                }
                else if (!t_Behaviour.m_Awoken)
                {
                    Wake(t_Behaviour);
                }
                else if (t_Behaviour.enabled)
                {
                    Call(t_Behaviour, "OnEnable");
                }
            }
        }

        internal static void CollectInChildren<T>(GameObject p_Object, List<T> p_Found, bool p_ActiveOnly)
        {
            if (p_ActiveOnly && !p_Object.activeInHierarchy)
            {
                return;
            }

            foreach (var t_Component in p_Object.m_Components)
            {
                if (t_Component is T t_Match)
                {
                    p_Found.Add(t_Match);
                }
            }

            foreach (var t_Child in p_Object.transform.m_Children.ToArray())
            {
                CollectInChildren(t_Child.gameObject, p_Found, p_ActiveOnly);
            }
        }

        private static void CallStarted(Component[] p_Components, string p_Message)
        {
            foreach (var t_Component in p_Components)
            {
                if (t_Component is MonoBehaviour t_Behaviour && Live(t_Behaviour) && t_Behaviour.m_Started && t_Behaviour.enabled)
                {
                    Call(t_Behaviour, p_Message);
                }
            }
        }

        private static void Call(MonoBehaviour p_Behaviour, string p_Message)
        {
            var t_Key = (p_Behaviour.GetType(), p_Message);
            if (!s_Messages.TryGetValue(t_Key, out var t_Method))
            {
                for (var t_Type = t_Key.Item1; t_Method == null && t_Type != typeof(MonoBehaviour); t_Type = t_Type.BaseType)
                {
                    t_Method = t_Type.GetMethod(p_Message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }

                s_Messages[t_Key] = t_Method;
            }

            if (t_Method == null)
            {
                return;
            }

            object t_Result;
            try
            {
                // An exception thrown by a message escapes the whole step here; Unity logs it and
                // goes on with the remaining behaviours.
                t_Result = t_Method.Invoke(p_Behaviour, null);
            }
            catch (TargetInvocationException t_Exception)
            {
                ExceptionDispatchInfo.Capture(t_Exception.InnerException).Throw();
                throw;
            }

            if (t_Result is IEnumerator t_Routine)
            {
                StartCoroutine(p_Behaviour, t_Routine);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour p_Owner, IEnumerator p_Routine)
        {
            var t_Coroutine = new Coroutine(p_Owner, p_Routine);
            s_Coroutines.Add(t_Coroutine);
            Run(t_Coroutine);
            return t_Coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour p_Owner)
        {
            foreach (var t_Coroutine in s_Coroutines)
            {
                if (t_Coroutine.m_Owner == (object)p_Owner)
                {
                    t_Coroutine.m_Done = true;
                }
            }
        }

        /// <summary>
        /// Runs to the next wait. A yielded IEnumerator runs to its end before the outer one goes on.
        /// </summary>
        private static void Run(Coroutine p_Coroutine)
        {
            while (!p_Coroutine.m_Done)
            {
                var  t_Top = p_Coroutine.m_Stack.Peek();
                bool t_Moved;
                try
                {
                    t_Moved = t_Top.MoveNext();
                }
                catch
                {
                    p_Coroutine.m_Done = true;
                    throw;
                }

                if (p_Coroutine.m_Done)
                {
                    return;
                }

                if (!t_Moved)
                {
                    p_Coroutine.m_Stack.Pop();
                    p_Coroutine.m_Done = p_Coroutine.m_Stack.Count == 0;
                    continue;
                }

                if (t_Top.Current is IEnumerator t_Nested)
                {
                    p_Coroutine.m_Stack.Push(t_Nested);
                    continue;
                }

                p_Coroutine.m_Wait = t_Top.Current;
                if (t_Top.Current is WaitForSeconds t_Seconds)
                {
                    p_Coroutine.m_ResumeTime = Time.time + t_Seconds.m_Seconds;
                }

                return;
            }
        }

        private static bool Ready(Coroutine p_Coroutine, bool p_FixedPhase)
        {
            if (p_Coroutine.m_Done || p_FixedPhase != p_Coroutine.m_Wait is WaitForFixedUpdate)
            {
                return false;
            }

            switch (p_Coroutine.m_Wait)
            {
                case WaitForSeconds _:
                    return Time.time >= p_Coroutine.m_ResumeTime - 0.0001f;
                case AsyncOperation t_Operation:
                    return t_Operation.isDone;
                case Coroutine t_Other:
                    return t_Other.m_Done;
                default:
                    return true;
            }
        }

        private static void ResumeCoroutines(bool p_FixedPhase)
        {
            var t_Ready = s_Coroutines.FindAll(p_Coroutine => Ready(p_Coroutine, p_FixedPhase));
            foreach (var t_Coroutine in t_Ready)
            {
                if (!t_Coroutine.m_Done)
                {
                    Run(t_Coroutine);
                }
            }

            s_Coroutines.RemoveAll(p_Coroutine => p_Coroutine.m_Done);
        }

        internal static void Destroy(Object p_Object)
        {
            if (p_Object == null || p_Object.m_PendingDestroy)
            {
                return;
            }

            p_Object.m_PendingDestroy = true;
            s_DestroyQueue.Add(p_Object);
            // Outside a step the object is removed immediately; Unity's Destroy always waits until
            // after the current Update loop.
            if (!s_InStep)
            {
                ProcessDestroyQueue();
            }
        }

        private static void ProcessDestroyQueue()
        {
            if (s_Destroying)
            {
                return;
            }

            s_Destroying = true;
            try
            {
                while (s_DestroyQueue.Count > 0)
                {
                    var t_Object = s_DestroyQueue[0];
                    s_DestroyQueue.RemoveAt(0);
                    if (t_Object is GameObject t_GameObject)
                    {
                        DestroyObject(t_GameObject);
                    }
                    else
                    {
                        DestroyComponent((Component)t_Object);
                    }
                }
            }
            finally
            {
                s_Destroying = false;
            }
        }

        private static void DestroyObject(GameObject p_Object)
        {
            if (p_Object.m_Destroyed)
            {
                return;
            }

            p_Object.m_PendingDestroy = true;
            foreach (var t_Component in p_Object.m_Components.ToArray())
            {
                DestroyComponent(t_Component);
            }

            foreach (var t_Child in p_Object.transform.m_Children.ToArray())
            {
                DestroyObject(t_Child.gameObject);
            }

            p_Object.transform.m_Parent?.m_Children.Remove(p_Object.transform);
            p_Object.m_Destroyed = true;
        }

        private static void DestroyComponent(Component p_Component)
        {
            if (p_Component.m_Destroyed)
            {
                return;
            }

            p_Component.m_PendingDestroy = true;
            // Destruction calls OnDestroy without OnDisable here; Unity first calls OnDisable on
            // an enabled behaviour of an active object.
            if (p_Component is MonoBehaviour t_Behaviour)
            {
                StopCoroutines(t_Behaviour);
                if (t_Behaviour.m_Awoken)
                {
                    Call(t_Behaviour, "OnDestroy");
                }
            }

            p_Component.m_Destroyed = true;
            s_Components.Remove(p_Component);
            if (!(p_Component is Transform))
            {
                p_Component.gameObject.m_Components.Remove(p_Component);
            }
        }

        /// <summary>
        /// Copies the whole tree as the engine does from serialized state: new component instances, their
        /// public and [SerializeField] fields copied, references inside the tree pointing at the copies.
        /// </summary>
        internal static Object Clone(Object p_Original, Vector3? p_Position, Quaternion? p_Rotation, Transform p_Parent)
        {
            var t_Root  = p_Original as GameObject ?? ((Component)p_Original).gameObject;
            var t_Map   = new Dictionary<Object, Object>();
            var t_Pairs = new List<(Component, Component)>();
            var t_Copy  = CloneTree(t_Root, p_Parent, t_Map, t_Pairs);
            t_Copy.name = t_Root.name + "(Clone)";
            foreach (var (t_Source, t_Target) in t_Pairs)
            {
                CopyFields(t_Source, t_Target, t_Map);
            }

            if (p_Position.HasValue)
            {
                t_Copy.transform.position = p_Position.Value;
                t_Copy.transform.rotation = p_Rotation.Value;
            }

            foreach (var (_, t_Target) in t_Pairs)
            {
                if (t_Target is MonoBehaviour t_Behaviour)
                {
                    Wake(t_Behaviour);
                }
            }

            return t_Map[p_Original];
        }

        private static GameObject CloneTree(GameObject p_Source, Transform p_Parent, Dictionary<Object, Object> p_Map, List<(Component, Component)> p_Pairs)
        {
            var t_Copy = new GameObject(p_Source.name) { layer = p_Source.layer };
            t_Copy.m_ActiveSelf              = p_Source.m_ActiveSelf;
            t_Copy.transform.localPosition = p_Source.transform.localPosition;
            t_Copy.transform.localRotation = p_Source.transform.localRotation;
            t_Copy.transform.localScale    = p_Source.transform.localScale;
            t_Copy.transform.SetParent(p_Parent, false);
            p_Map[p_Source]           = t_Copy;
            p_Map[p_Source.transform] = t_Copy.transform;
            foreach (var t_Component in p_Source.m_Components)
            {
                if (!(t_Component is Transform))
                {
                    var t_Target = AddComponent(t_Copy, t_Component.GetType(), false);
                    p_Map[t_Component] = t_Target;
                    p_Pairs.Add((t_Component, t_Target));
                }
            }

            foreach (var t_Child in p_Source.transform.m_Children)
            {
                CloneTree(t_Child.gameObject, t_Copy.transform, p_Map, p_Pairs);
            }

            return t_Copy;
        }

        private static void CopyFields(object p_Source, object p_Target, Dictionary<Object, Object> p_Map)
        {
            for (var t_Type = p_Source.GetType(); t_Type != typeof(Object) && t_Type != typeof(object); t_Type = t_Type.BaseType)
            {
                foreach (var t_Field in t_Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool t_Serialized = t_Field.IsPublic || t_Field.IsDefined(typeof(SerializeField), true);
                    if (t_Serialized && !t_Field.IsDefined(typeof(NonSerializedAttribute), false) && !t_Field.IsInitOnly
                        && TryCopyValue(t_Field.GetValue(p_Source), t_Field.FieldType, p_Map, out var t_Value))
                    {
                        t_Field.SetValue(p_Target, t_Value);
                    }
                }
            }
        }

        private static bool TryCopyValue(object p_Value, Type p_Type, Dictionary<Object, Object> p_Map, out object p_Copy)
        {
            p_Copy = p_Value;
            if (typeof(Delegate).IsAssignableFrom(p_Type))
            {
                return false;
            }

            // A null field of a [Serializable] class stays null in the copy; Unity's serializer
            // fills such a field with a new instance.
            if (p_Value == null || p_Type.IsValueType || p_Value is string)
            {
                return true;
            }

            if (p_Value is Object t_Object)
            {
                p_Copy = p_Map.TryGetValue(t_Object, out var t_Mapped) ? t_Mapped : t_Object;
                return true;
            }

            if (p_Type.IsArray)
            {
                var t_Source  = (Array)p_Value;
                var t_Element = p_Type.GetElementType();
                var t_Array   = Array.CreateInstance(t_Element, t_Source.Length);
                for (var i = 0; i < t_Source.Length; i++)
                {
                    if (TryCopyValue(t_Source.GetValue(i), t_Element, p_Map, out var t_Item))
                    {
                        t_Array.SetValue(t_Item, i);
                    }
                }

                p_Copy = t_Array;
                return true;
            }

            if (p_Type.IsGenericType && p_Type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var t_Element = p_Type.GetGenericArguments()[0];
                var t_List    = (IList)Activator.CreateInstance(p_Type);
                foreach (var t_Item in (IList)p_Value)
                {
                    t_List.Add(TryCopyValue(t_Item, t_Element, p_Map, out var t_Copy) ? t_Copy : null);
                }

                p_Copy = t_List;
                return true;
            }

            if (p_Type.IsDefined(typeof(SerializableAttribute), false))
            {
                p_Copy = Activator.CreateInstance(p_Type, true);
                CopyFields(p_Value, p_Copy, p_Map);
                return true;
            }

            return false;
        }
    }
}
