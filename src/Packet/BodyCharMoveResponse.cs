/*
 * Uses the same layout as the move request, for the reply direction: SizeOfVector and buffVector,
 * UNSize and UserName, then an 8-byte fTime. The byte constructor reads this layout and GetBytes
 * writes it, with integers in BitConverter's platform byte order.
 */
using System;
using UnityEngine;

namespace Packet
{
	public class BodyCharMoveResponse : ISerializable
	{
		public int SizeOfVector;
		public byte[] buffVector;
		
		public int UNSize;
		public byte[] UserName;
		
		public long fTime;
		
		public BodyCharMoveResponse()
		{
		
		}
		
		public BodyCharMoveResponse(byte[] bytes)
		{
			SizeOfVector = BitConverter.ToInt32(bytes, 0);
			// Checked before allocating: the vector length cannot be negative or exceed what
			// follows its 4-byte prefix.
			if (SizeOfVector < 0 || SizeOfVector > bytes.Length - 4)
				throw new ArgumentOutOfRangeException("bytes");
			buffVector = new byte[SizeOfVector];
			Array.Copy(bytes, 4, buffVector, 0, SizeOfVector);
			
			UNSize = BitConverter.ToInt32(bytes, 4+SizeOfVector);
			// The name has to fit after two prefixes and the vector. For example, a 50-byte body
			// with SizeOfVector 20 allows UNSize up to 22.
			if (UNSize < 0 || UNSize > bytes.Length - 8 - SizeOfVector)
				throw new ArgumentOutOfRangeException("bytes");
			UserName = new byte[UNSize];
			Array.Copy(bytes, 4+SizeOfVector+4, UserName, 0, UNSize);
			
			// fTime starts right after the name. If fewer than eight bytes are left there,
			// BitConverter.ToInt64 throws.
			fTime = BitConverter.ToInt64(bytes, 4+SizeOfVector+4+UNSize);
		}
		
		public byte[] GetBytes()
		{
			byte[] bytes = new byte[GetSize()];
			
			// The stored SizeOfVector and UNSize are written as they are, so each must equal its
			// array's length for the written offsets to parse back.
			byte[] sizeOfVectorBytes = BitConverter.GetBytes(SizeOfVector);
			Array.Copy(sizeOfVectorBytes, 0, bytes, 0, sizeOfVectorBytes.Length);
			Array.Copy(buffVector, 0, bytes, sizeOfVectorBytes.Length, buffVector.Length);
			
			byte[] unSizeBytes = BitConverter.GetBytes(UNSize);
			Array.Copy(unSizeBytes, 0, bytes, sizeOfVectorBytes.Length + buffVector.Length, unSizeBytes.Length);
			Array.Copy(UserName, 0, bytes, sizeOfVectorBytes.Length + buffVector.Length + unSizeBytes.Length, UserName.Length);
			
			byte[] timeBytes = BitConverter.GetBytes(fTime);
			Array.Copy(timeBytes, 0, bytes, sizeOfVectorBytes.Length + buffVector.Length +unSizeBytes.Length + UserName.Length, timeBytes.Length);
			
			return bytes;
		}
		
		public int GetSize()
		{
			// Example: an 8-byte vector and a 4-byte name give 4 + 8 + 4 + 4 + 8 = 28 bytes.
			return sizeof (int) +  buffVector.Length + sizeof(int) + UserName.Length + sizeof(long);
		}
	}
}
