/*
 * Serializes a status reply body as a length-prefixed buffStatus followed by a length-prefixed
 * UserName, with 4-byte integer prefixes in BitConverter's platform byte order. The constructor
 * checks each length against the bytes left before copying, and GetBytes writes the same two
 * sections back to back.
 */
using System;
using UnityEngine;

namespace Packet
{
	public class BodyCharStatusResponse : ISerializable
	{
		public int SizeOfStatus;
		public byte[] buffStatus;

		public int UNSize;
		public byte[] UserName;

		public BodyCharStatusResponse()
		{
			
		}
		
		public BodyCharStatusResponse(byte[] bytes)
		{
			SizeOfStatus = BitConverter.ToInt32(bytes, 0);
			// The status length must be non-negative and fit after its 4-byte prefix.
			if (SizeOfStatus < 0 || SizeOfStatus > bytes.Length - 4)
				throw new ArgumentOutOfRangeException("bytes");
			buffStatus = new byte[SizeOfStatus];
			Array.Copy(bytes, 4, buffStatus, 0, SizeOfStatus);

			UNSize = BitConverter.ToInt32(bytes, 4+SizeOfStatus);
			// For example, with 30 input bytes and SizeOfStatus 10, UNSize can be at most 30 - 8 -
			// 10 = 12. Bytes after the name are ignored.
			if (UNSize < 0 || UNSize > bytes.Length - 8 - SizeOfStatus)
				throw new ArgumentOutOfRangeException("bytes");
			UserName = new byte[UNSize];
			Array.Copy(bytes, 4+SizeOfStatus+4, UserName, 0, UNSize);
		}
		
		public byte[] GetBytes()
		{
			byte[] bytes = new byte[GetSize()];

			// The SizeOfStatus and UNSize fields are written as stored, so they must equal the
			// array lengths for a reader to find the name.
			byte[] sizeOfStatusBytes = BitConverter.GetBytes (SizeOfStatus);
			Array.Copy (sizeOfStatusBytes, 0, bytes, 0, sizeOfStatusBytes.Length);
			Array.Copy (buffStatus, 0, bytes, sizeOfStatusBytes.Length, buffStatus.Length);

			byte[] unSizeBytes = BitConverter.GetBytes(UNSize);
			Array.Copy(unSizeBytes, 0, bytes, sizeOfStatusBytes.Length + buffStatus.Length, unSizeBytes.Length);
			Array.Copy(UserName, 0, bytes, sizeOfStatusBytes.Length + buffStatus.Length + unSizeBytes.Length, UserName.Length);
			
			return bytes;
		}
		
		public int GetSize()
		{
			// Example: a 6-byte status and a 5-byte name give 4 + 6 + 4 + 5 = 19 bytes.
			return sizeof (int) +  buffStatus.Length + sizeof(int) + UserName.Length;
		}
	}
}
