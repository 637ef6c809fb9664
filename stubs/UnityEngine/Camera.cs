// Stand-in for the Unity engine (not the real engine): Camera as a plain pinhole (fov, Screen.width/height).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        // Unity 4 name of fieldOfView
        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

        // the enabled camera on an active object tagged "MainCamera"
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }

        // screen point -> direction in camera space with z = 1
        Vector3 LocalDir(Vector3 p)
        {
            float w = Screen.width, h = Screen.height, t = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((2f * p.x / w - 1f) * t * w / h, (2f * p.y / h - 1f) * t, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 d = transform.rotation * LocalDir(position);
            return new Ray(transform.position + d * nearClipPlane, d);
        }

        // z is the distance in front of the camera
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (LocalDir(position) * position.z);
        }
    }
}
