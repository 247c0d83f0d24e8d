/*
 * Holds the chat body as one raw CBuffer with no prefix. The constructor and GetBytes each copy
 * into a fresh array, so neither the caller's input nor the returned array shares storage with
 * CBuffer.
 */
using System;
using UnityEngine;

namespace Packet
{
	public class ChatBodyRequest : ISerializable
	{
		public byte[] CBuffer;

		public ChatBodyRequest()
		{
			
		}
		
		public ChatBodyRequest(byte[] bytes)
		{
			CBuffer = new byte[bytes.Length];
			
			Array.Copy(bytes, 0, CBuffer, 0, bytes.Length);
		}
		
		public byte[] GetBytes()
		{
			byte[] bytes = new byte[GetSize()];
			
			Array.Copy(CBuffer, 0, bytes, 0, CBuffer.Length);
			
			return bytes;
		}
		
		public int GetSize()
		{
			return CBuffer.Length;
		}
	}
}
