// Stand-in for Unity's Camera and CameraClearFlags: a perspective camera mapping between world and screen pixels (no rendering).
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;

        private bool customProjection;
        private Matrix4x4 projection;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public float aspect => Screen.width / (float)Screen.height;

        /// <summary>Computed from fieldOfView, aspect and the clip planes until set.</summary>
        public Matrix4x4 projectionMatrix
        {
            get => customProjection ? projection : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            set { projection = value; customProjection = true; }
        }

        /// <summary>Pixels from the bottom-left; z is the distance along the view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(new Vector3(v.x, v.y, -v.z));
            return new Vector3((ndc.x + 1f) * 0.5f * Screen.width, (ndc.y + 1f) * 0.5f * Screen.height, v.z);
        }

        /// <summary>Ray from the near plane through a screen pixel (the projection read as an on- or off-centre perspective).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Matrix4x4 p = projectionMatrix;
            float nx = 2f * position.x / Screen.width - 1f, ny = 2f * position.y / Screen.height - 1f;
            Vector3 d = transform.rotation * new Vector3((nx + p.m02) / p.m00, (ny + p.m12) / p.m11, 1f);
            return new Ray(transform.position + d * nearClipPlane, d);
        }
    }
}
