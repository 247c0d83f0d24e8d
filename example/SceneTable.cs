// The host's scene table: each scene the game loads, with the object that holds its start class. A scene
// joins the table once its start class is in the build.
using UnityEngine;

namespace Start
{
	public static class SceneTable
	{
		public static void Register()
		{
		}
	}
}
