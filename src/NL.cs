using UnityEngine;

/// <summary>
/// The game's logger: writes through Debug.
/// </summary>
public static class NL
{
	public static void Log( object message )
	{
		Debug.Log( message );
	}

	public static void Error( object message )
	{
		Debug.LogError( message );
	}
}
