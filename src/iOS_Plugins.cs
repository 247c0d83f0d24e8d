/*
 * Exposes native in-app purchase calls to C# as static methods, each of which skips the native
 * call when running in the macOS Unity editor, where these symbols are not linked.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class iOS_Plugins
{
	/// <summary>
	/// "__Internal" resolves the function from code linked into the app's own executable, as with
	/// statically linked iOS plugins.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _RegistProduct (string productIds);
	public static void RegistProduct(string productIds) {
		if( Application.platform == RuntimePlatform.OSXEditor )
			return;
		
		_RegistProduct(productIds);
	}

	[DllImport("__Internal")]
	private static extern void _BuyProduct (string productId);
	public static void BuyProduct(string productId) {
		if( Application.platform == RuntimePlatform.OSXEditor )
			return;
		
		_BuyProduct(productId);
	}

	/// <summary>
	/// Passes the outcome of a receipt check back to the native side.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _EndVerifyReceipt (bool isSuccess);
	public static void EndVerifyReceipt(bool isSuccess) {
		if( Application.platform == RuntimePlatform.OSXEditor )
			return;
		
		_EndVerifyReceipt(isSuccess);
	}

	[DllImport("__Internal")]
	private static extern void _GetIdentifier ();
	public static void GetIdentifier() {
		if( Application.platform == RuntimePlatform.OSXEditor )
			return;
		
		_GetIdentifier();
	}
}
