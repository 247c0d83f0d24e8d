using System;
using System.IO;
using System.Text;
using Packet;
using Xunit;

namespace Game.Tests
{
	public class PacketTests
	{
		static Message Frame(uint type, ISerializable body)
		{
			return new Message { Header = new Header { MSGID = 7, MSGTYPE = type, BODYLEN = (uint)body.GetSize() }, Body = body };
		}

		[Fact]
		public void FramesSentOnAStreamAreReadBackWhole()
		{
			MemoryStream stream = new MemoryStream();
			MessageUtil.Send(stream, Frame(CONSTANTS.REQ_CONNECT, new BodyLoginRequest { UserName = Encoding.UTF8.GetBytes("amos") }));
			BodyCharMoveRequest move = new BodyCharMoveRequest { buffVector = new byte[12], SizeOfVector = 12, UserName = Encoding.UTF8.GetBytes("andra"), UNSize = 5, fTime = 99 };
			move.buffVector[4] = 3;
			MessageUtil.Send(stream, Frame(CONSTANTS.REQ_CHAR_MOVE, move));
			stream.Position = 0;

			Message login = MessageUtil.Receive(stream);
			Assert.Equal(CONSTANTS.REQ_CONNECT, login.Header.MSGTYPE);
			Assert.Equal("amos", Encoding.UTF8.GetString(((BodyLoginRequest)login.Body).UserName));

			BodyCharMoveRequest back = (BodyCharMoveRequest)MessageUtil.Receive(stream).Body;
			Assert.Equal(3, back.buffVector[4]);
			Assert.Equal("andra", Encoding.UTF8.GetString(back.UserName));
			Assert.Equal(99, back.fTime);
		}

		[Fact]
		public void AStreamThatClosesPartWayGivesNull()
		{
			MemoryStream whole = new MemoryStream();
			MessageUtil.Send(whole, Frame(CONSTANTS.REQ_CONNECT, new BodyLoginRequest { UserName = Encoding.UTF8.GetBytes("amos") }));
			byte[] bytes = whole.ToArray();

			Assert.Null(MessageUtil.Receive(new MemoryStream(bytes, 0, 6)));
			Assert.Null(MessageUtil.Receive(new MemoryStream(bytes, 0, bytes.Length - 1)));
		}

		[Fact]
		public void AnUnknownTypeIsRefused()
		{
			MemoryStream stream = new MemoryStream();
			MessageUtil.Send(stream, Frame(0x99, new BodyLoginRequest { UserName = new byte[2] }));
			stream.Position = 0;

			Exception e = Assert.Throws<Exception>(() => MessageUtil.Receive(stream));
			Assert.Contains("Unknown MSGTYPE", e.Message);
		}
	}
}
