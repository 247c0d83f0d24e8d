/*
 * Converts a response carrying one unsigned 32-bit flag to and from exactly 4 bytes, in
 * BitConverter's machine byte order.
 */
using System;

namespace Packet{
	public class BodyMatchSuFaResponse:ISerializable {
		public uint Flag;

		
		public BodyMatchSuFaResponse() {
        }
		
		public BodyMatchSuFaResponse(byte[] bytes) {
            Flag = BitConverter.ToUInt32(bytes, 0);
        }
		
		public byte[] GetBytes() {
			byte[] bytes = new byte[GetSize()];
			byte[] flagBytes = BitConverter.GetBytes(Flag);
			Array.Copy(flagBytes, 0, bytes, 0, flagBytes.Length);
			return bytes;
		}
		
		public int GetSize(){
			return 4;
		}
	}
}
