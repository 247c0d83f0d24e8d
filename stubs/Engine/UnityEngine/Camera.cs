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

		public Color backgroundColor { get; set; } = Color.black;
		public float orthographicSize { get; set; } = 1f;
		public float depth { get; set; }

		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
	}
}
