public enum SceneType
{
	Startup,
	ClickGame
}
