/// <summary>
/// Scene kinds the game knows; there is only ClickGame.
/// </summary>
public enum SceneType
{
	ClickGame
}
