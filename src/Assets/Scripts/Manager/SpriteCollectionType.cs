/// <summary>
/// Two kinds of sprite collection: Ui and Planet.
/// </summary>
public enum SpriteCollectionType
{
	Ui,
	Planet
}
