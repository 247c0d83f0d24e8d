/*
 * Sends a whole message to a stream and receives one back. Receive reads until the 12-byte header
 * is complete, then reads exactly BODYLEN more bytes, then picks the body type from MSGTYPE and
 * parses the bytes with that type's constructor. A stream that ends partway through a message
 * yields null, while a BODYLEN above int.MaxValue or an unknown MSGTYPE throws.
 */
using System;
using System.IO;

namespace Packet
{
	public class MessageUtil
	{
		public MessageUtil()
		{

		}

		/// <summary>
		/// Writes header and body in one call. The receiving side reads exactly Header.BODYLEN body
		/// bytes, so BODYLEN must be set to Body.GetSize() before sending.
		/// </summary>
		public static void Send(Stream writer, Message msg)
		{
			writer.Write(msg.GetBytes(), 0, msg.GetSize());
		}

		public static Message Receive(Stream reader)
		{
			System.Console.WriteLine("대기1\n");
			// header부터 scan
			int offset = 0;
			// Twelve bytes, the same size as Header.GetSize().
			int remain = sizeof(uint) * 3; 
			byte[] bytes = new byte[remain];
			Header header;
			while (remain > 0)
			{
				// header buffer 
				System.Console.WriteLine("대기2\n");
				byte[] readBuffer = new byte[remain];
				// Read may return fewer bytes than requested, so the loop repeats until the header
				// is full. A return of 0 means the stream has ended.
				int readSize = reader.Read(readBuffer, 0, remain);
				// scan Pipe 
				if (readSize == 0)
					return null;

				// CopyTo copies the whole readBuffer, which has exactly remain bytes, so it fits in the
				// room left.
				readBuffer.CopyTo(bytes, offset);

				// Zero bytes copied past readSize on a short read are overwritten by the next
				// pass, which writes from the advanced offset.
				offset += readSize;
				remain -= readSize;
			}

			header = new Header(bytes);

			// message Body read;
			if (header.BODYLEN > int.MaxValue)
				throw new Exception(string.Format("Invalid BODYLEN : {0}", header.BODYLEN));
			// This cast cannot overflow, because values above int.MaxValue were rejected just
			// above.
			remain = (int)header.BODYLEN;

			// body는 실제로 수신된 만큼만 버퍼에 쌓는다
			MemoryStream bodyStream = new MemoryStream();
			// Example: BODYLEN 10000 gives a 4096-byte chunk, and reads are capped at 4096, 4096
			// and then 1808 bytes. BODYLEN 0 creates an empty chunk, skips the loop and leaves an
			// empty body array.
			byte[] chunk = new byte[Math.Min(remain, 4096)];

			while (remain > 0)
			{
				System.Console.WriteLine("대기3\n");
				int readSize = reader.Read(chunk, 0, Math.Min(remain, chunk.Length));

				if (readSize == 0)
					return null;

				bodyStream.Write(chunk, 0, readSize);

				remain -= readSize;
			}

			bytes = bodyStream.ToArray();

			ISerializable bodyMessage = null;
			// Length-check exceptions thrown by a body constructor are not caught here and reach
			// the caller of Receive.
			switch (header.MSGTYPE)
			{
			case CONSTANTS.REQ_CONNECT:
				bodyMessage = new BodyLoginRequest(bytes);
				break;
			case CONSTANTS.REQ_PVP_MATCHING:
				bodyMessage = new BodyPvPRequest(bytes);
				break;
			case CONSTANTS.CHAT_SEND_DATA:
				bodyMessage = new ChatBodyRequest(bytes);
				break;
			case CONSTANTS.REQ_LOGOUT:
				bodyMessage = new BodyLogoutRequest(bytes);
				break;
			case CONSTANTS.REQ_CHAR_MOVE:
				bodyMessage = new BodyCharMoveRequest(bytes);
				break;

			case CONSTANTS.REQ_CHAR_STATUS:
				bodyMessage = new BodyCharStatusResquest(bytes);
				break;
			case CONSTANTS.REQ_INGAME_DATA:
				bodyMessage = new BodyInGameDataResquest(bytes);
				break;


			case CONSTANTS.RESP_CONNECT:
				bodyMessage = new BodyLoginResponse(bytes);
				break;
			case CONSTANTS.RESP_PVP_MATCHING:
				bodyMessage = new BodyPvPResponse(bytes);
				break;
			case CONSTANTS.CHAT_BROAD_DATA:
				bodyMessage = new ChatBroadBodyResponse(bytes);
				break;
			case CONSTANTS.RESP_CHAR_MOVE:
				bodyMessage = new BodyCharMoveResponse(bytes);
				break;
			case CONSTANTS.RESP_MATCH_SUCCESS_FAIL:
				bodyMessage = new BodyMatchSuFaResponse(bytes);
				break;

			case CONSTANTS.RESP_CHAR_STATUS:
				bodyMessage = new BodyCharStatusResponse(bytes);
				break;

			case CONSTANTS.RESP_INGAME_DATA:
				bodyMessage = new BodyInGameDataResponse(bytes);
				break;


			default:
				throw new Exception(string.Format("Unknown MSGTYPE : {0}", header.MSGTYPE));
			}

			Message msg = new Message() { Header = header, Body = bodyMessage };
			return msg;
		}
	}
}
