/*
 * Converts a move request body to and from one flat byte array: a 4-byte SizeOfVector, that many
 * buffVector bytes, a 4-byte UNSize, that many UserName bytes, then an 8-byte fTime, with all
 * integers in the platform byte order that BitConverter uses. The byte constructor walks that
 * layout from offset 0, and GetBytes rebuilds it into an array exactly GetSize bytes long.
 */
using System;
using UnityEngine;

namespace Packet
{
	public class BodyCharMoveRequest : ISerializable
	{
		public int SizeOfVector;
		public byte[] buffVector;
		
		public int UNSize;
		public byte[] UserName;
		
		public long fTime;
		
		public BodyCharMoveRequest()
		{
		
		}
		
		public BodyCharMoveRequest(byte[] bytes)
		{
			SizeOfVector = BitConverter.ToInt32(bytes, 0);
			// A negative length, or one longer than the bytes after the 4-byte prefix, is rejected
			// before anything is allocated or copied.
			if (SizeOfVector < 0 || SizeOfVector > bytes.Length - 4)
				throw new ArgumentOutOfRangeException("bytes");
			buffVector = new byte[SizeOfVector];
            Array.Copy(bytes, 4, buffVector, 0, SizeOfVector);
			
			UNSize = BitConverter.ToInt32(bytes, 4+SizeOfVector);
			// The name must fit after both 4-byte prefixes and the vector. For example, with 40
			// input bytes and SizeOfVector 12, UNSize can be at most 40 - 8 - 12 = 20.
			if (UNSize < 0 || UNSize > bytes.Length - 8 - SizeOfVector)
				throw new ArgumentOutOfRangeException("bytes");
			UserName = new byte[UNSize];
            Array.Copy(bytes, 4 + SizeOfVector+4, UserName, 0, UNSize);
			
			// If fewer than eight bytes remain after the name, BitConverter.ToInt64 throws. Any
			// bytes past those eight are ignored.
			fTime = BitConverter.ToInt64(bytes, 4+SizeOfVector+4+UNSize);
		}
		
		public byte[] GetBytes()
		{
			byte[] bytes = new byte[GetSize()];
			
			// The prefix is taken from the SizeOfVector field, but the copy uses
			// buffVector.Length. The two must match, or the constructor reads the output at the
			// wrong offsets; the same holds for UNSize and UserName.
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
			// Example: a 12-byte vector and a 5-byte name give 4 + 12 + 4 + 5 + 8 = 33 bytes.
			return sizeof (int) +  buffVector.Length + sizeof(int) + UserName.Length + sizeof(long);
		}
	}
}
