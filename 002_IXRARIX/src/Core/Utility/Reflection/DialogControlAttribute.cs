using System;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>
	/// Marks a property that a property grid shows as a button; the button calls the owner's
	/// ShowDialog for the property.
	/// </summary>
	public class DialogControlAttribute : Attribute
	{
	}
}
