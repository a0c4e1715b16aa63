// Stand-in for UnityEngine's built-in components (the engine is not to be had): Camera, Collider,
// Renderer with its Material, AudioSource. They only keep their state.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        /// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Object lObject in Engine.FindComponents(typeof(Camera), false))
                {
                    Camera lCamera = (Camera)lObject;
                    if (lCamera.enabled && lCamera.gameObject.tag == "MainCamera")
                    {
                        return lCamera;
                    }
                }
                return null;
            }
        }

        /// <summary>Screen pixels to world units for an orthographic camera (z is added to the camera's).</summary>
        public Vector3 ScreenToWorldPoint(Vector3 aScreen)
        {
            Vector3 lCenter = transform.position;
            return new Vector3(lCenter.x + (aScreen.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                               lCenter.y + (aScreen.y / Screen.height * 2f - 1f) * orthographicSize,
                               lCenter.z + aScreen.z);
        }
    }

    /// <summary>A click area; the host clicks only items whose collider is enabled.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        private Material[] mMaterials;

        public Material[] materials
        {
            get { return mMaterials ?? (mMaterials = new Material[] { new Material() }); }
        }
    }

    /// <summary>Keeps what it was told: playing, mute.</summary>
    public class AudioSource : Behaviour
    {
        public bool mute;
        private bool mPlaying;

        public bool isPlaying
        {
            get { return mPlaying; }
        }

        public void Play()
        {
            mPlaying = true;
        }

        public void Stop()
        {
            mPlaying = false;
        }
    }
}
