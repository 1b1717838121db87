using System;

/// <summary>
/// Creates a user defined property. During runtime this property will appear below the dropdown menu that
/// contains all registered GameObject components.
/// </summary>
[AttributeUsage( AttributeTargets.Property )]
public class UserDefinedProperty : Attribute
{
	/// <summary>
	/// Marker attribute only; it carries no data, so its presence is the whole meaning.
	/// </summary>
	public UserDefinedProperty ()
	{
		
	}
}
