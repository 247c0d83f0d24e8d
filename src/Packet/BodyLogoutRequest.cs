/*
 * Treats the whole logout body as raw UserName bytes with no length prefix. The constructor copies
 * its input, and GetBytes returns the UserName array itself.
 */
using System;
using UnityEngine;

namespace Packet
{
	public class BodyLogoutRequest : ISerializable
	{
		public byte[] UserName;
		public BodyLogoutRequest()
		{

		}

		public BodyLogoutRequest(byte[] bytes)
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
