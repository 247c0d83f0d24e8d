/*
 * Carries one 4-byte unsigned MSGID as the reply body. It is read from the first four input bytes
 * and written into an array exactly GetSize long.
 */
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

		public BodyLoginResponse (byte[] bytes)
		{
			// Input bytes after the first four are ignored.
			MSGID = BitConverter.ToUInt32 (bytes, 0);
		}

		public byte[] GetBytes ()
		{
			byte[] bytes = new byte[GetSize ()];
			byte[] msgIdBytes = BitConverter.GetBytes (MSGID);

			Array.Copy (msgIdBytes, 0, bytes, 0, msgIdBytes.Length);

			return bytes;
		}

		public int GetSize ()
		{
			return sizeof(uint);
		}
	}
}
