using System;

namespace Packet
{
	/// <summary>
	/// Fixed 12-byte frame header of id, type and body length, each 4 bytes in host byte order.
	/// </summary>
	public class Header : ISerializable
	{
		public Header()
		{

		}

		public Header(byte[] bytes)
		{
			// The offsets 0, 4 and 8 must match GetBytes.
			MSGID = BitConverter.ToUInt32(bytes, 0);
			MSGTYPE = BitConverter.ToUInt32(bytes, 4);
			BODYLEN = BitConverter.ToUInt32(bytes, 8);
		}

		public uint MSGID {get; set; }
		public uint MSGTYPE {get; set;}
		public uint BODYLEN {get; set;}

		public byte[] GetBytes()
		{
			byte[] tmp = new byte[GetSize()];
	
			byte[] _tmp = BitConverter.GetBytes(MSGID);
			Array.Copy(_tmp, 0, tmp, 0, _tmp.Length);

			_tmp = BitConverter.GetBytes(MSGTYPE);
			Array.Copy(_tmp, 0, tmp, 4, _tmp.Length);

			// BODYLEN is written as set; it is not computed from any body.
			_tmp = BitConverter.GetBytes(BODYLEN);
			Array.Copy(_tmp, 0, tmp, 8, _tmp.Length);
			
			return tmp;
		}

		public int GetSize()
		{
			return sizeof(uint) * 3;
		}
	}
}
