using System;
using System.Reflection;


[Serializable]
public abstract class DefBase : IDefinition {

	// Sets the property of that name (the defs' setters are private) to the parsed cell value, converted to the property's type
	public void SetProperty (string name, object value) {
		PropertyInfo property = GetType().GetProperty(name);
		property.GetSetMethod(true).Invoke(this, new object[] { Convert.ChangeType(value, property.PropertyType) });
	}

	// Called once the def data is loaded: work out values kept beside the parsed ones
	public virtual void CacheValues () {
	}
}
