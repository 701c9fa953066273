using System;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>The short symbol of a property in tables and drawings ("d", "tf").</summary>
	public class AbbreviationAttribute : Attribute
	{
		public AbbreviationAttribute(string abbreviation)
		{
			Abbreviation = abbreviation;
		}

		public string Abbreviation { get; }
	}
}
