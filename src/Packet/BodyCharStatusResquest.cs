/*
 * Converts a character-status message to and from bytes laid out as a 4-byte status length, the
 * status bytes, a 4-byte user-name length and the user-name bytes. The byte-array constructor
 * reads that layout and rejects lengths that overrun the input. GetBytes rebuilds the layout into
 * a buffer sized by GetSize, using BitConverter's machine byte order.
 */
using System;

namespace Packet{
	public class BodyCharStatusResquest:ISerializable {

		public int SizeOfStatus;
		public byte[] buffStatus;

		public int UNSize;
        public byte[] UserName;
		
		
		public BodyCharStatusResquest() {
        }
		
		public BodyCharStatusResquest(byte[] bytes) {
			SizeOfStatus = BitConverter.ToInt32(bytes, 0);
            // Subtracting 8 leaves room for both length prefixes, so a 20-byte input allows at
            // most 12 status bytes.
            if (SizeOfStatus < 0 || SizeOfStatus > bytes.Length - 8)
                throw new ArgumentException("Status size does not fit the packet.", "bytes");
            buffStatus = new byte[SizeOfStatus];
            Array.Copy(bytes, 4, buffStatus, 0, SizeOfStatus);
			UNSize = BitConverter.ToInt32(bytes, 4 + SizeOfStatus);
            // With 20 bytes and a 5-byte status, the name may hold at most 7 bytes.
            if (UNSize < 0 || UNSize > bytes.Length - 8 - SizeOfStatus)
                throw new ArgumentException("User name size does not fit the packet.", "bytes");
            UserName = new byte[UNSize];
            Array.Copy(bytes, 4+SizeOfStatus+4, UserName, 0, UNSize);
        }
		
		public byte[] GetBytes() {
			byte[] bytes = new byte[GetSize()];
			byte[] sizeOfStatusByte = BitConverter.GetBytes(SizeOfStatus);
			Array.Copy(sizeOfStatusByte, 0, bytes, 0, sizeOfStatusByte.Length);
			Array.Copy(buffStatus, 0, bytes, sizeOfStatusByte.Length, buffStatus.Length);
			byte[] unsizebytes = BitConverter.GetBytes(UNSize);
			Array.Copy(unsizebytes, 0, bytes, sizeOfStatusByte.Length+ buffStatus.Length, unsizebytes.Length);
			Array.Copy(UserName, 0, bytes, sizeOfStatusByte.Length + buffStatus.Length + unsizebytes.Length, UserName.Length);
			return bytes;
		}
		
		public int GetSize(){
			return 4 + buffStatus.Length+ 4 + UserName.Length;
		}
	}
}
