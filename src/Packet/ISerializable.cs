namespace Packet
{
	/// <summary>
	/// A frame part that writes itself as bytes: the header, each body and the whole message.
	/// </summary>
	public interface ISerializable
	{
		byte[] GetBytes();
		int GetSize();
	}
}
