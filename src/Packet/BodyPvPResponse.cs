/*
 * Packs a 4-byte MatchFlag followed by a UserData tail that fills the rest of the body. The tail's
 * length is implied by the body length rather than stored.
 */
using UnityEngine;


namespace Packet
{
	public class BodyPvPResponse : ISerializable
	{
		public uint MatchFlag;
		public byte[] UserData;

		public BodyPvPResponse()
		{
			
		}
		
		public BodyPvPResponse(byte[] bytes)
		{
			MatchFlag =System.BitConverter.ToUInt32(bytes, 0);
			// For example, a 24-byte body leaves 20 bytes of UserData after the flag.
			UserData = new byte[bytes.Length-4];
			System.Array.Copy(bytes, 4, UserData, 0, UserData.Length);
		}
		
		public byte[] GetBytes()
		{
			byte[] bytes = new byte[GetSize()];
			
			byte[] matchFlagBytes = System.BitConverter.GetBytes(MatchFlag);
			
			
			System.Array.Copy(matchFlagBytes, 0, bytes, 0, matchFlagBytes.Length);
			System.Array.Copy(UserData, 0, bytes, matchFlagBytes.Length, UserData.Length);
			
			return bytes;
		}
		
		public int GetSize()
		{
			return sizeof(uint) + UserData.Length;
		}
	}
}
