using System;

namespace Packet
{
	/// <summary>
	/// Message type codes; each side chooses the body parser by this value.
	/// </summary>
	public class CONSTANTS
	{
		public const uint	REQ_CONNECT = 0x00000001;			//	BodyLoginRequest	요청 msg:	REQ_CONNECT	
		public const uint	RESP_CONNECT = 0x00000002;			//	BodyLoginResponse	응답 msg:	RESP_CONNECT
		public const uint	REQ_PVP_MATCHING = 0x00000003;		//	BodyPvPRequest		요청 msg:	REQ_PVP_MATCHING
		public const uint	RESP_PVP_MATCHING = 0x00000004;		//	BodyPvPResponse		응답 msg:	RESP_PVP_MATCHING		
		public const uint	CHAT_SEND_DATA = 0x00000005;		//	ChatBodyRequest		요청 msg: 	CHAT_SEND_DATA
		public const uint	CHAT_BROAD_DATA = 0x00000006;		//	ChatBroadBodyResponse	응답 msg:	CHAT_BROAD_DATA
		public const uint	REQ_LOGOUT = 0x00000007;			//	BodyLogoutRequest	요청 msg:	REQ_LOGOUT		
		public const uint	REQ_CHAR_MOVE = 0x00000008;			//	BodyCharMoveRequest	요청 msg:	REQ_CHAR_MOVE	
		public const uint	RESP_CHAR_MOVE = 0x00000009;		//	BodyCharMoveResponse	응답 msg:	RESP_CHAR_MOVE	
		public const uint	RESP_MATCH_SUCCESS_FAIL = 0x0000000A;	//	BodyMatchSuFaResponse	응답 msg:	RESP_MATCH_SUCCESS_FAIL

		public const uint REQ_CHAR_STATUS = 0x0000000B;			//	BodyCharStatusResquest	요청 msg:	REQ_CHAR_STATUS
		public const uint RESP_CHAR_STATUS = 0x0000000C;		//	BodyCharStatusResponse	응답 msg:	RESP_CHAR_STATUS
		public const uint REQ_INGAME_DATA = 0x0000000D;			//	BodyInGameDataResquest	요청 msg:	REQ_INGAME_DATA
		public const uint RESP_INGAME_DATA = 0x0000000E;		//	BodyInGameDataResponse	응답 msg:	RESP_INGAME_DATA
	}
	
	/// <summary>
	/// A frame is the header followed directly by the body bytes.
	/// </summary>
	public class Message : ISerializable
	{
		public Message()
		{
		}

		public Header Header { get; set; }
		public ISerializable Body { get; set; }
	
		public byte[] GetBytes()
		{
			byte[] bytes = new byte[GetSize()];

			// The body goes right after the 12 header bytes; Header.BODYLEN must already equal
			// Body.GetSize() for the reader to split frames.
			Header.GetBytes().CopyTo(bytes, 0);
			Body.GetBytes().CopyTo(bytes, Header.GetSize());

			return bytes;
		}

		public int GetSize()
		{
			// Both Header and Body must be set, or this throws.
			return Header.GetSize() + Body.GetSize();
		}

	}
}
