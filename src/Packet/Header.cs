/*
 * Serializes the fixed 12-byte message header: three unsigned 32-bit values, MSGID at offset 0,
 * MSGTYPE at 4 and BODYLEN at 8, in BitConverter's platform byte order. The byte constructor reads
 * the same offsets from the first 12 bytes of its input.
 */
using System;

namespace Packet
{
	public class Header : ISerializable
	{
		public Header()
		{

		}

		public Header(byte[] bytes)
		{
			MSGID = BitConverter.ToUInt32(bytes, 0);
			MSGTYPE = BitConverter.ToUInt32(bytes, 4);
			BODYLEN = BitConverter.ToUInt32(bytes, 8);
		}

		public uint MSGID {get; set; }
		public uint MSGTYPE {get; set;}
		public uint BODYLEN {get; set;}

		public byte[] GetBytes()
		{
			byte[] bytes = new byte[GetSize()];
	
			byte[] fieldBytes = BitConverter.GetBytes(MSGID);
			Array.Copy(fieldBytes, 0, bytes, 0, fieldBytes.Length);

			fieldBytes = BitConverter.GetBytes(MSGTYPE);
			Array.Copy(fieldBytes, 0, bytes, 4, fieldBytes.Length);

			fieldBytes = BitConverter.GetBytes(BODYLEN);
			Array.Copy(fieldBytes, 0, bytes, 8, fieldBytes.Length);
			
			return bytes;
		}

		public int GetSize()
		{
			return sizeof(uint) * 3;
		}
	}
}
