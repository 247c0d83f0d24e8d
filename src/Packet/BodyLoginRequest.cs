/*
 * Treats the whole login body as raw UserName bytes with no length prefix. The constructor copies
 * its input, and GetBytes hands back the UserName array itself.
 */
using System;
using UnityEngine;

namespace Packet
{
	public class BodyLoginRequest : ISerializable
	{
		public byte[] UserName;
		public BodyLoginRequest()
		{

		}

		public BodyLoginRequest(byte[] bytes)
		{
			UserName = new byte[bytes.Length];
			bytes.CopyTo(UserName, 0);
		}

		public byte[] GetBytes()
		{
			return UserName;
		}

		public int GetSize()
		{
			return UserName.Length;
		}
	}
}
