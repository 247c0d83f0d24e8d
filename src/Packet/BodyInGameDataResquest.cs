/*
 * Converts an in-game data message to and from bytes: a 4-byte HP value, a 4-byte user-name
 * length, then the name bytes. Integers use BitConverter's machine byte order, and GetBytes sizes
 * its output through GetSize.
 */
using System;

namespace Packet{
	public class BodyInGameDataResquest:ISerializable {

		public int UserHp;
        public int UNSize;
        public byte[] UserName;
		
		
		public BodyInGameDataResquest() {
        }
		
		public BodyInGameDataResquest(byte[] bytes) {
            UserHp = BitConverter.ToInt32(bytes, 0);
			UNSize = BitConverter.ToInt32(bytes, 4);
            // The name must fit after the 8-byte header, so a 12-byte input allows at most 4 name
            // bytes.
            if (UNSize < 0 || UNSize > bytes.Length - 8)
                throw new ArgumentException("User name size does not fit the packet.", "bytes");
            UserName = new byte[UNSize];
            Array.Copy(bytes, 8, UserName, 0, UserName.Length);
        }
		
		public byte[] GetBytes() {
			byte[] bytes = new byte[GetSize()];
			byte[] hpbytes = BitConverter.GetBytes(UserHp);
			Array.Copy(hpbytes, 0, bytes, 0, hpbytes.Length);
			byte[] unsizebytes = BitConverter.GetBytes(UNSize);
			Array.Copy(unsizebytes, 0, bytes, hpbytes.Length, unsizebytes.Length);
			Array.Copy(UserName, 0, bytes, hpbytes.Length + unsizebytes.Length, UserName.Length);
			return bytes;
		}
		
		public int GetSize(){
			return 8 + UserName.Length;
		}
	}
}
