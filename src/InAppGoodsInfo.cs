/// <summary>
/// Purchase entry with a pay code, event pricing fields and a float iOS price.
/// </summary>
public class InAppGoodsInfo
{
	public int nOriginIndex;
	public string stringPayCode = string.Empty;
	public int nEventType;
	public int nEventRate;
	public int nEventPrice;
	public float _iosPrice;
	public int nEventReward;
}
