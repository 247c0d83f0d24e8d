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
		
		/// <summary>
		/// Layout: 4-byte match flag, then everything after it as user data.
		/// </summary>
		public BodyPvPResponse(byte[] bytes)
		{
			MatchFlag =System.BitConverter.ToUInt32(bytes, 0);
			// A body under 4 bytes throws here; an exactly 4-byte body leaves UserData empty.
			UserData = new byte[bytes.Length-4];
			System.Array.Copy(bytes, 4, UserData, 0, UserData.Length);
		}
		
		public byte[] GetBytes()
		{
			byte[] tmp = new byte[GetSize()];
			
			byte[] _tmp = System.BitConverter.GetBytes(MatchFlag);
			
			
			System.Array.Copy(_tmp, 0, tmp, 0, _tmp.Length);
			System.Array.Copy(UserData, 0, tmp, _tmp.Length, UserData.Length);
			
			return tmp;
		}
		
		public int GetSize()
		{
			return sizeof(uint) + UserData.Length;
		}
	}
}
