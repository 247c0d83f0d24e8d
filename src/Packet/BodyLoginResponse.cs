using System;
using UnityEngine;

namespace Packet
{
	public class BodyLoginResponse : ISerializable
	{
		public uint MSGID;

		public BodyLoginResponse ()
		{
		}

		/// <summary>
		/// The body is a single 4-byte value; a shorter body throws in ToUInt32.
		/// </summary>
		public BodyLoginResponse (byte[] bytes)
		{
			MSGID = BitConverter.ToUInt32 (bytes, 0);
		}

		public byte[] GetBytes ()
		{
			byte[] tmp = new byte[GetSize ()];
			byte[] _tmp = BitConverter.GetBytes (MSGID);

			Array.Copy (_tmp, 0, tmp, 0, _tmp.Length);

			return tmp;
		}

		public int GetSize ()
		{
			// Always 4 bytes.
			return sizeof(uint);
		}
	}
}
