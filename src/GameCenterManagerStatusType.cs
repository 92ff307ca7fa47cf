/// <summary>
/// Sign-in state an IGameCenterManager reports through GetStatus.
/// </summary>
public enum GameCenterManagerStatusType
{
	SignedOut,
	SigningIn,
	SignedIn
}
