using System;
using UnityEngine;

namespace Packet
{
	public class BodyInGameDataResponse : ISerializable
	{
		public int UserHp;
		public int UNSize;
		public byte[] UserName;

		public BodyInGameDataResponse()
		{
			
		}
		
		public BodyInGameDataResponse(byte[] bytes)
		{
			// Layout: int hp at 0, int name length at 4, name bytes from 8.
			UserHp = BitConverter.ToInt32(bytes, 0);

			UNSize = BitConverter.ToInt32(bytes, 4);
			// The name length must fit in what follows the 8-byte prefix, or Array.Copy would read
			// past the end.
			if (UNSize < 0 || UNSize > bytes.Length - 8)
				throw new ArgumentOutOfRangeException("bytes");
			UserName = new byte[UNSize];
			Array.Copy(bytes, 8, UserName, 0, UserName.Length);
		}
		
		public byte[] GetBytes()
		{
			byte[] tmp = new byte[GetSize()];
			
			byte[] _tmp = BitConverter.GetBytes(UserHp);
			Array.Copy(_tmp, 0, tmp, 0, _tmp.Length);
			
			byte[] _tmp2 = BitConverter.GetBytes(UNSize);
			Array.Copy(_tmp2, 0, tmp, _tmp.Length, _tmp2.Length);
			
			Array.Copy(UserName, 0, tmp, _tmp.Length + _tmp2.Length, UserName.Length);
			
			return tmp;
		}
		
		public int GetSize()
		{
			// For example, a 5-byte name gives 4 + 4 + 5 = 13 bytes.
			return sizeof(int) + sizeof(int) + UserName.Length;
		}
	}
}
