// Stand-in for the Unity engine: objects, game objects and their components, and the transform
// hierarchy. It keeps the engine's plain rules (a destroyed object tests false, a component comes
// alive with Awake and OnEnable on an active object) and nothing more.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's objects, kept to plain rules: scene objects are registered with EngineHost, and
    /// Awake and OnEnable are sent when a component comes alive. Nothing is sent on deactivation,
    /// disabling or destruction, unlike Unity, which sends OnDisable and OnDestroy.
    /// </summary>
    public class Object
    {
        private string _name = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// As in the engine, a destroyed object tests false like a missing one.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        /// <summary>
        /// So a destroyed object also equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
            {
                return !a && !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Reference equality only, so a destroyed object does not Equals null here, unlike Unity,
        /// whose Equals treats it as null the way == does.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies a game object with its children, components and their public fields into the
        /// scene, under its name with "(Clone)" added.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be cloned here, and a component throws an
            // InvalidCastException; Unity clones the component's game object and returns the
            // copied component.
            GameObject copy = ((GameObject)original).CloneTree();
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.EnterScene();
            copy.Activate();
            return copy;
        }

        /// <summary>
        /// Takes a game object out of the scene and off its parent, as the engine does.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Destruction happens at once, and anything but a GameObject is ignored, unlike Unity,
            // which waits for the end of the frame and removes a component passed to it.
            GameObject gObj = obj as GameObject;
            if (gObj != null)
            {
                gObj.LeaveScene();
                gObj.transform.SetParent(null);
            }
        }

        /// <summary>
        /// The first component of that type on an active object of the scene, or null.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Component component in EngineHost.SceneComponents())
            {
                if (type.IsInstanceOfType(component) && component.gameObject.activeInHierarchy)
                {
                    return component;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;
        private string _tag = "Untagged";
        private int _layer;
        internal bool inScene;

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>
        /// Creates the object in the scene; a RectTransform among the types takes the place of
        /// the plain Transform, as in the engine.
        /// </summary>
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            EnterScene();
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        /// <summary>
        /// An object outside the scene, such as a prefab's template.
        /// </summary>
        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            Attach(rectTransform ? new RectTransform() : new Transform());
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is accepted, unlike Unity, which throws on a tag that is not defined.
            set { _tag = value; }
        }

        public int layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return _activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            // Deactivating sends nothing, unlike Unity, which sends OnDisable to the enabled
            // behaviours.
            _activeSelf = value;
            if (!wasActive && activeInHierarchy)
            {
                Activate();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = Attach((Component)Activator.CreateInstance(type));
            if (inScene && activeInHierarchy)
            {
                component.Wake();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in _components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Searches this object, then its active children depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectComponents(found);
            return found.ToArray();
        }

        /// <summary>
        /// Finds an active object of the scene by its name.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject gObj in EngineHost.SceneObjects())
            {
                // Names are matched whole, so a path with "/" finds nothing here, unlike Unity's
                // GameObject.Find, which follows it.
                if (gObj.name == name && gObj.activeInHierarchy)
                {
                    return gObj;
                }
            }
            return null;
        }

        internal List<Component> components
        {
            get { return _components; }
        }

        internal Component Attach(Component component)
        {
            component.owner = this;
            _components.Add(component);
            return component;
        }

        private void CollectComponents<T>(List<T> found)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component component in _components)
            {
                if (component is T)
                {
                    found.Add((T)(object)component);
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.CollectComponents(found);
            }
        }

        internal void EnterScene()
        {
            inScene = true;
            EngineHost.Register(this);
            foreach (Transform child in transform)
            {
                child.gameObject.EnterScene();
            }
        }

        internal void LeaveScene()
        {
            destroyed = true;
            inScene = false;
            foreach (Component component in _components)
            {
                component.destroyed = true;
            }
            EngineHost.Unregister(this);
            foreach (Transform child in transform)
            {
                child.gameObject.LeaveScene();
            }
        }

        /// <summary>
        /// Brings the components of an active object and its active children alive.
        /// </summary>
        internal void Activate()
        {
            if (!inScene || !activeInHierarchy)
            {
                return;
            }
            foreach (Component component in _components.ToArray())
            {
                component.Wake();
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Activate();
            }
        }

        /// <summary>
        /// A copy outside the scene: scripts get their public fields, the engine's own components
        /// also their public properties.
        /// </summary>
        internal GameObject CloneTree()
        {
            GameObject copy = new GameObject(name, transform is RectTransform);
            copy._tag = _tag;
            copy._layer = _layer;
            copy._activeSelf = _activeSelf;
            copy.transform.CopyFrom(transform);
            for (int i = 1; i < _components.Count; i++)
            {
                Component source = _components[i];
                Component component = copy.Attach((Component)Activator.CreateInstance(source.GetType()));
                CopyMembers(source, component);
            }
            foreach (Transform child in transform)
            {
                child.gameObject.CloneTree().transform.SetParent(copy.transform);
            }
            return copy;
        }

        private static void CopyMembers(Component source, Component target)
        {
            Type type = source.GetType();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Every public field is copied by reference, so lists and arrays are shared, and a
                // field pointing into the source tree still points there. Unity copies only
                // serialized fields, deep-copies lists and arrays, and remaps such references to
                // the clone.
                field.SetValue(target, field.GetValue(source));
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                Type declaring = property.DeclaringType;
                if (property.CanRead && property.CanWrite && declaring.Assembly == typeof(Object).Assembly && declaring != typeof(Object) && declaring != typeof(Component))
                {
                    property.SetValue(target, property.GetValue(source));
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awakened;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }

        /// <summary>
        /// Awake once, then OnEnable each time the component comes alive enabled.
        /// </summary>
        internal void Wake()
        {
            if (!(this is MonoBehaviour))
            {
                return;
            }
            if (!awakened)
            {
                awakened = true;
                EngineHost.SendMessage(this, "Awake");
            }
            if (((Behaviour)this).enabled)
            {
                EngineHost.SendMessage(this, "OnEnable");
            }
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            // Only stores the flag, unlike Unity, which sends OnEnable or OnDisable when it
            // changes on an active object.
            set { _enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            EngineHost.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// Position, scale and rotation relative to the parent; children move with their parent.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Vector3 _localPosition;
        private Vector3 _localScale = new Vector3(1f, 1f, 1f);
        private Quaternion _localRotation = Quaternion.identity;
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get
            {
                if (_parent == null)
                {
                    return _localPosition;
                }
                return _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, _localPosition);
            }
            set
            {
                if (_parent == null)
                {
                    _localPosition = value;
                    return;
                }
                Vector3 local = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
                Vector3 scale = _parent.lossyScale;
                _localPosition = new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        internal Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        /// <summary>
        /// Setting the parent keeps the world position and rotation, as the engine does.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                SetParent(value);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        /// <summary>
        /// A child by name, or a path of names separated by "/"; null when there is none.
        /// </summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found._children.Find(child => child.name == part);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }

        internal void SetParent(Transform newParent)
        {
            // Keeps the local values, so the world position follows the new parent, unlike Unity's
            // public SetParent, which keeps the world position by default.
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = newParent;
            if (_parent != null)
            {
                _parent._children.Add(this);
            }
        }

        internal virtual void CopyFrom(Transform source)
        {
            _localPosition = source._localPosition;
            _localScale = source._localScale;
            _localRotation = source._localRotation;
        }

        private static float Divide(float value, float by)
        {
            return by == 0f ? 0f : value / by;
        }
    }

    /// <summary>
    /// A transform with a size; its rect is centred on its position.
    /// </summary>
    public class RectTransform : Transform
    {
        private Vector2 _sizeDelta;

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Rect rect
        {
            // Always centred, with sizeDelta as the size, unlike Unity, where the rect also
            // depends on the pivot and the anchors.
            get { return new Rect(_sizeDelta.x / -2f, _sizeDelta.y / -2f, _sizeDelta.x, _sizeDelta.y); }
        }

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            _sizeDelta = ((RectTransform)source)._sizeDelta;
        }
    }
}
