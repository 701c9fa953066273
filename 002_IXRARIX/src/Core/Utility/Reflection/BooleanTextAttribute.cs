using System;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>The words a property grid shows for the two values of a bool property ("Yes", "No").</summary>
	public class BooleanTextAttribute : Attribute
	{
		public BooleanTextAttribute(string trueText, string falseText)
		{
			TrueText = trueText;
			FalseText = falseText;
		}

		public string TrueText { get; }

		public string FalseText { get; }
	}
}
