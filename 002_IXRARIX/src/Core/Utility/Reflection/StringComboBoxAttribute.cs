using System;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>
	/// Marks a string property whose property grid editor is a drop-down list of the owner's
	/// StringDropDownOptions for it.
	/// </summary>
	public class StringComboBoxAttribute : Attribute
	{
	}
}
