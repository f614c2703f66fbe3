// Stand-in for the Unity engine: renderers, sprites, the Animator's parameters and the camera's
// maths. Nothing is drawn: a renderer only keeps what is set on it and its bounds, and an Animator
// only keeps its parameters (no clips).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite _sprite;
        private Color _color = Color.white;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// The sprite's size, scaled with the object, centred on its position; no size without
        /// a sprite.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 size = _sprite != null ? _sprite.size : new Vector2();
                return new Bounds(transform.position, new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), 0f));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        private Material _material;

        public Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material();
                }
                return _material;
            }
            set { _material = value; }
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureScale = new Vector2(1f, 1f);
    }

    /// <summary>
    /// One frame of a sprite sheet, 100 pixels to the world unit.
    /// </summary>
    public class Sprite : Object
    {
        public const float PIXELS_PER_UNIT = 100f;

        private Vector2 _size;

        internal Sprite(string name, float widthPixels, float heightPixels)
        {
            this.name = name;
            _size = new Vector2(widthPixels / PIXELS_PER_UNIT, heightPixels / PIXELS_PER_UNIT);
        }

        internal Vector2 size
        {
            get { return _size; }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> _integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            _integers[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            _integers.TryGetValue(name, out value);
            return value;
        }
    }

    /// <summary>
    /// An orthographic camera over a fixed screen of 1280 by 720 pixels; rect is its viewport, as
    /// parts of the screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public const float SCREEN_WIDTH = 1280f;
        public const float SCREEN_HEIGHT = 720f;

        private float _orthographicSize = 5f;
        private Rect _rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>
        /// The enabled camera tagged "MainCamera" on an active object, or null.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in EngineHost.FindAll<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Half the height of the view, in world units.
        /// </summary>
        public float orthographicSize
        {
            get { return _orthographicSize; }
            set { _orthographicSize = value; }
        }

        public Rect rect
        {
            get { return _rect; }
            set { _rect = value; }
        }

        public float aspect
        {
            get { return (_rect.width * SCREEN_WIDTH) / (_rect.height * SCREEN_HEIGHT); }
        }

        /// <summary>
        /// Pixels to world; z is the distance in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cameraPos = transform.position;
            float x = ((position.x - _rect.x * SCREEN_WIDTH) / (_rect.width * SCREEN_WIDTH) * 2f - 1f) * _orthographicSize * aspect;
            float y = ((position.y - _rect.y * SCREEN_HEIGHT) / (_rect.height * SCREEN_HEIGHT) * 2f - 1f) * _orthographicSize;
            return new Vector3(cameraPos.x + x, cameraPos.y + y, cameraPos.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cameraPos = transform.position;
            float x = _rect.x * SCREEN_WIDTH + ((position.x - cameraPos.x) / (_orthographicSize * aspect) + 1f) / 2f * _rect.width * SCREEN_WIDTH;
            float y = _rect.y * SCREEN_HEIGHT + ((position.y - cameraPos.y) / _orthographicSize + 1f) / 2f * _rect.height * SCREEN_HEIGHT;
            return new Vector3(x, y, position.z - cameraPos.z);
        }
    }
}
