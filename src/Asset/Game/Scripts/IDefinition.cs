/// <summary>
/// Anything whose properties can be set by name from an untyped value.
/// </summary>
public interface IDefinition
{
	void SetProperty( string name, object value );
}
