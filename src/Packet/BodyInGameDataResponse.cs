/*
 * Serializes an in-game data reply as a 4-byte UserHp, a 4-byte UNSize, and then that many
 * UserName bytes, in BitConverter's platform byte order.
 */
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
			UserHp = BitConverter.ToInt32(bytes, 0);

			UNSize = BitConverter.ToInt32(bytes, 4);
			// The name starts at fixed offset 8, after UserHp and UNSize. For example, with 20
			// input bytes, UNSize can be at most 12.
			if (UNSize < 0 || UNSize > bytes.Length - 8)
				throw new ArgumentOutOfRangeException("bytes");
			UserName = new byte[UNSize];
			Array.Copy(bytes, 8, UserName, 0, UserName.Length);
		}
		
		public byte[] GetBytes()
		{
			byte[] bytes = new byte[GetSize()];
			
			byte[] hpBytes = BitConverter.GetBytes(UserHp);
			Array.Copy(hpBytes, 0, bytes, 0, hpBytes.Length);
			
			// UNSize is written as stored, so it must equal UserName.Length for the offsets to
			// line up on the reading side.
			byte[] unSizeBytes = BitConverter.GetBytes(UNSize);
			Array.Copy(unSizeBytes, 0, bytes, hpBytes.Length, unSizeBytes.Length);
			
			Array.Copy(UserName, 0, bytes, hpBytes.Length + unSizeBytes.Length, UserName.Length);
			
			return bytes;
		}
		
		public int GetSize()
		{
			return sizeof(int) + sizeof(int) + UserName.Length;
		}
	}
}
