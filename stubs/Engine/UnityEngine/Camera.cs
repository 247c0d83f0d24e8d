// Stand-in for UnityEngine.Camera: nothing is drawn; it keeps the settings the code reads and writes.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
					if (((Camera)o).tag == "MainCamera") return (Camera)o;
				return FindObjectOfType(typeof(Camera)) as Camera;
			}
		}
		public static Camera current { get { return main; } }
		public static Camera currentCamera { get { return main; } }

		public Color backgroundColor { get; set; } = Color.black;
		public float orthographicSize { get; set; } = 1f;
		public bool orthographic { get; set; }
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;

		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
		public Vector3 WorldToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
	}
}
