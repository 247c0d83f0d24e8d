/*
 * Packs a 4-byte reqFlag followed by a UserData tail that runs to the end of the body. No length
 * is stored, so the tail's size comes from the total body length.
 */
using UnityEngine;


namespace Packet
{
	public class BodyPvPRequest : ISerializable
	{
		public uint reqFlag;
		public byte[] UserData;

		public BodyPvPRequest()
		{
			
		}
		
		public BodyPvPRequest(byte[] bytes)
		{
			reqFlag =System.BitConverter.ToUInt32(bytes, 0);
			// Everything after the flag becomes UserData. For example, a 30-byte body yields 26
			// bytes.
			UserData = new byte[bytes.Length - sizeof(uint)];
			System.Array.Copy(bytes, 4, UserData, 0, UserData.Length);

		}
		
		public byte[] GetBytes()
		{
			byte[] bytes = new byte[GetSize()];
			
			byte[] reqFlagBytes = System.BitConverter.GetBytes(reqFlag);
			
			
			System.Array.Copy(reqFlagBytes, 0, bytes, 0, reqFlagBytes.Length);
			System.Array.Copy(UserData, 0, bytes, reqFlagBytes.Length, UserData.Length);
			
			return bytes;
		}
		
		public int GetSize()
		{
			return sizeof(uint) + UserData.Length;
		}
	}
}
