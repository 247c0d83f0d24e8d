/*
 * Serializes a chat broadcast body as a length-prefixed UserName followed by a length-prefixed
 * CBuffer, with 4-byte prefixes in BitConverter's platform byte order. The constructor validates
 * each length against the bytes still left, and GetBytes writes the sections in the same order.
 */
using System;
using UnityEngine;

namespace Packet
{
	public class ChatBroadBodyResponse : ISerializable
	{
		public int UNSize;
		public byte[] UserName;
		
		public int CBSize;
		public byte[] CBuffer;

		public ChatBroadBodyResponse()
		{
			
		}
		
		public ChatBroadBodyResponse(byte[] bytes)
		{
			UNSize = BitConverter.ToInt32(bytes, 0);
			// The name length must be non-negative and fit after the first 4-byte prefix.
			if (UNSize < 0 || UNSize > bytes.Length - 4)
				throw new ArgumentOutOfRangeException("bytes");
			UserName = new byte[UNSize];
			Array.Copy(bytes, 4, UserName, 0, UNSize);
			
			CBSize = BitConverter.ToInt32(bytes, 4 + UNSize);
			// The text must fit after both prefixes and the name. For example, with 40 input bytes
			// and UNSize 7, CBSize can be at most 25.
			if (CBSize < 0 || CBSize > bytes.Length - 8 - UNSize)
				throw new ArgumentOutOfRangeException("bytes");
			CBuffer = new byte[CBSize];
			
			// The text begins after the name and both 4-byte prefixes. With UNSize 7, that is
			// offset 15.
			Array.Copy(bytes, 8 + UNSize, CBuffer, 0, CBSize);
		}
		
		public byte[] GetBytes()
		{
			byte[] bytes = new byte[GetSize()];
			
			byte[] unSizeBytes = BitConverter.GetBytes(UNSize);
			Array.Copy(unSizeBytes, 0, bytes, 0, unSizeBytes.Length);
			Array.Copy(UserName, 0, bytes, unSizeBytes.Length, UserName.Length);
			
			// UNSize and CBSize are written as stored and must equal the array lengths for the
			// constructor to read this output back.
			byte[] cbSizeBytes = BitConverter.GetBytes(CBSize);
			Array.Copy(cbSizeBytes, 0, bytes, unSizeBytes.Length + UserName.Length, cbSizeBytes.Length);
			
			Array.Copy(CBuffer, 0, bytes, unSizeBytes.Length + UserName.Length + cbSizeBytes.Length, CBuffer.Length);
			
			return bytes;
		}
		
		public int GetSize()
		{
			return sizeof(int) + UserName.Length + sizeof(int) + CBuffer.Length;
		}
	}
}
