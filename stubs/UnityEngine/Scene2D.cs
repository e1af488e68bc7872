// Stand-in for the Unity engine's 2D rendering, camera, input, physics and audio components (headless: no screen,
// no pointer, no colliders hit, no sound device).
using System;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetMouseButtonDown(int button) => false;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public class Camera : Behaviour
    {
        static Camera mainCamera;

        // The engine keeps one camera that lives across scenes.
        public static Camera main
        {
            get
            {
                // Unity's Camera.main gives null when no enabled camera is tagged MainCamera; this
                // stub makes one on first read and reuses it until ResetMain.
                if (!mainCamera)
                {
                    var go = new GameObject("Main Camera");
                    go.dontDestroyOnLoad = true;
                    mainCamera = go.AddComponent<Camera>();
                }
                return mainCamera;
            }
        }

        internal static void ResetMain() => mainCamera = null;

        /// <summary>
        /// Returns the screen point unchanged, where Unity projects it through the camera's view;
        /// ScreenPointToRay likewise just points forward from it.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(pos, Vector3.forward);
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
    }

    public class Collider2D : Behaviour { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; }
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics2D
    {
        // Nothing to hit headless.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default;
    }

    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class TrailRenderer : Renderer { }

    // Plays nothing; records what it was told.
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] float m_Volume = 1f;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
