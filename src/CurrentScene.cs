/// <summary>
/// The scene the goods shop is opened from; it decides which screen is redrawn after a purchase.
/// </summary>
public enum CurrentScene
{
	MenuScene,
	GameScene,
	ClearScene,
}
