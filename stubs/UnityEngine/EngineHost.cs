// Stand-in for the Unity engine: the scene and its frame loop, which the host (the example, the
// tests) drives one frame at a time, and the engine's calls into the scripts by their names:
// Start, Update, coroutines, LateUpdate and the mouse messages. Also Time, Application, Debug
// and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Every frame is this long, so Time.time and Time.deltaTime follow the frame count.
        /// </summary>
        public const float FRAME_STEP = 1f / 60f;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Routine> _routines = new List<Routine>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static GameObject _gObjMouseOver;
        private static GameObject _gObjMouseDown;
        private static int _frameCount;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float resumeAt;
        }

        public static int frameCount
        {
            get { return _frameCount; }
        }

        /// <summary>
        /// Coroutines started and not yet finished.
        /// </summary>
        public static int coroutineCount
        {
            get { return _routines.Count; }
        }

        /// <summary>
        /// Runs one frame: Start for what came alive, the mouse messages, Update, the coroutines
        /// that are due, then LateUpdate.
        /// </summary>
        public static void RunFrame()
        {
            _frameCount++;
            Time.time = _frameCount * FRAME_STEP;
            Time.deltaTime = FRAME_STEP;
            Input.BeginFrame();

            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (Component component in SceneComponents())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && IsAlive(behaviour))
                {
                    behaviours.Add(behaviour);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (IsAlive(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    SendMessage(behaviour, "Start");
                }
            }
            SendMouseMessages();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (IsAlive(behaviour))
                {
                    SendMessage(behaviour, "Update");
                }
            }
            RunCoroutines();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (IsAlive(behaviour))
                {
                    SendMessage(behaviour, "LateUpdate");
                }
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Destroys every object of the scene and sets time, input and the quit flag back to
        /// their start, for a fresh scene.
        /// </summary>
        public static void ClearScene()
        {
            foreach (GameObject gObj in _objects.ToArray())
            {
                gObj.LeaveScene();
            }
            _objects.Clear();
            _routines.Clear();
            _gObjMouseOver = null;
            _gObjMouseDown = null;
            _frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Application.quitRequested = false;
            Input.Reset();
        }

        /// <summary>
        /// The components of type T on the scene's objects, in the order they were made.
        /// </summary>
        public static T[] FindAll<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in SceneComponents())
            {
                if (component is T)
                {
                    found.Add((T)(object)component);
                }
            }
            return found.ToArray();
        }

        internal static void Register(GameObject gObj)
        {
            _objects.Add(gObj);
        }

        internal static void Unregister(GameObject gObj)
        {
            _objects.Remove(gObj);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return _objects.ToArray();
        }

        internal static IEnumerable<Component> SceneComponents()
        {
            foreach (GameObject gObj in _objects.ToArray())
            {
                foreach (Component component in gObj.components.ToArray())
                {
                    yield return component;
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine();
            routine.owner = owner;
            routine.body = body;
            // Like the engine, a coroutine runs at once up to its first yield.
            if (Step(routine))
            {
                _routines.Add(routine);
            }
        }

        /// <summary>
        /// Calls the script's method of that name, public or not, if it has one. An exception in
        /// it is logged and the frame goes on, as in the engine.
        /// </summary>
        internal static void SendMessage(Component component, string methodName)
        {
            MethodInfo method = FindMethod(component.GetType(), methodName);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.ToString());
            }
        }

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            string key = type.FullName + "." + methodName;
            MethodInfo method;
            if (_methods.TryGetValue(key, out method))
            {
                return method;
            }
            for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            _methods[key] = method;
            return method;
        }

        private static bool IsAlive(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.awakened && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// OnMouseOver and OnMouseExit go to the object whose collider lies first under the
        /// pointer, OnMouseDown to it when the left button goes down, and OnMouseUp to that same
        /// object when the button comes up.
        /// </summary>
        private static void SendMouseMessages()
        {
            Camera camera = Camera.main;
            GameObject gObjOver = null;
            if (camera != null)
            {
                Collider2D collider = Physics2D.OverlapPoint(camera.ScreenToWorldPoint(Input.mousePosition));
                gObjOver = collider != null ? collider.gameObject : null;
            }
            if (_gObjMouseOver != null && _gObjMouseOver != gObjOver)
            {
                SendToAll(_gObjMouseOver, "OnMouseExit");
            }
            _gObjMouseOver = gObjOver;
            if (gObjOver != null)
            {
                SendToAll(gObjOver, "OnMouseOver");
                if (Input.GetMouseButtonDown(0))
                {
                    _gObjMouseDown = gObjOver;
                    SendToAll(gObjOver, "OnMouseDown");
                }
            }
            if (_gObjMouseDown != null && Input.GetMouseButtonUp(0))
            {
                SendToAll(_gObjMouseDown, "OnMouseUp");
                _gObjMouseDown = null;
            }
        }

        private static void SendToAll(GameObject gObj, string methodName)
        {
            foreach (Component component in gObj.components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && IsAlive(behaviour))
                {
                    SendMessage(behaviour, methodName);
                }
            }
        }

        /// <summary>
        /// Resumes each coroutine whose wait is over, from the frame after it yielded; a
        /// coroutine of a destroyed or inactive object ends.
        /// </summary>
        private static void RunCoroutines()
        {
            foreach (Routine routine in _routines.ToArray())
            {
                if (!IsAlive(routine.owner))
                {
                    _routines.Remove(routine);
                }
                else if (_frameCount > routine.frame && Time.time >= routine.resumeAt && !Step(routine))
                {
                    _routines.Remove(routine);
                }
            }
        }

        private static bool Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.frame = _frameCount;
            routine.resumeAt = Time.time + (wait != null ? wait.seconds : 0f);
            return true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// Raised by Quit, for the host to end the game.
        /// </summary>
        public static bool quitRequested { get; internal set; }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
