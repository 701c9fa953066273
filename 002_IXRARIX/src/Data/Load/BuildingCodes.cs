using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load
{
	/// <summary>
	/// The building codes and their load combination equations, read from the customer's copy of
	/// BuildingCodes.xml (written by the combination editor) when there is one, else from the one
	/// in the BuildingCodes folder beside the program.
	/// </summary>
	public class BuildingCodes
	{
		static BuildingCodes sCombos;

		readonly List<BuildingCode> mCodes;

		BuildingCodes(List<BuildingCode> codes)
		{
			mCodes = codes;
		}

		public static string FileName => Path.Combine(AppContext.BaseDirectory, "BuildingCodes", "BuildingCodes.xml");

		public static string CustomerFileName => DataFolders.GetCustomerFilePath("BuildingCodes.xml");

		public static BuildingCodes Combos
		{
			get
			{
				Debugging.AssertObject(sCombos, "Must load the building codes before using them.");
				return sCombos;
			}
		}

		/// <summary>
		/// Set by the user interface: shows the combination editor and tells whether the building
		/// codes were changed.
		/// </summary>
		public static Func<bool> ShowCombinationEditorCallback { get; set; }

		/// <summary>
		/// Shows the combination editor when the user interface has set one; true when the codes
		/// were changed, so their combinations must be made again.
		/// </summary>
		public static bool ShowCombinationEditor()
		{
			if (ShowCombinationEditorCallback == null)
			{
				Log.Information("No combination editor to show.");
				return false;
			}
			return ShowCombinationEditorCallback();
		}

		/// <summary>
		/// Reads the codes; a code that cannot be read is reported and left out, the rest are kept.
		/// </summary>
		public static IReadOnlyList<BaseDataError> LoadDatabase()
		{
			var errors = new List<BaseDataError>();
			var codes = new List<BuildingCode>();
			bool customer = File.Exists(CustomerFileName);
			string file = customer ? CustomerFileName : FileName;
			try
			{
				foreach (var element in XDocument.Load(file).Root.Elements("Code"))
				{
					string name = (string)element.Attribute("Name");
					try
					{
						if (string.IsNullOrWhiteSpace(name) || codes.Any(c => c.Name == name))
							throw new FormatException("A building code has no name or one used twice: '" + name + "'.");
						var type = (CombinationType)Enum.Parse(typeof(CombinationType), (string)element.Attribute("Type"));
						var equations = element.Elements("Combination").Select(e => new CodeEquation((string)e.Attribute("Equation") ?? "")).ToList();
						codes.Add(new BuildingCode(name, type, equations));
					}
					catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
					{
						errors.Add(new BaseDataError("The building code '" + name + "' could not be read: " + ex.Message, "Correct the building code file.", file, file, false, ex));
					}
				}
			}
			catch (Exception ex) when (ex is IOException || ex is XmlException || ex is UnauthorizedAccessException)
			{
				errors.Add(new BaseDataError("The building codes could not be read.", customer ? "Delete the file to go back to the shipped building codes." : "Reinstall the program.", file, file, true, ex));
			}
			sCombos = new BuildingCodes(codes);
			return errors;
		}

		/// <summary>
		/// The combination editor's OK: checks the equations as LoadDatabase does, each code's from
		/// the editor or else its own, and when all are good writes the codes to the customer's copy
		/// and takes them. Null when saved, else what is wrong.
		/// </summary>
		public static string SaveEquations(IReadOnlyDictionary<string, string[]> equations)
		{
			var codes = new List<BuildingCode>();
			foreach (var code in Combos.mCodes)
			{
				var texts = equations.TryGetValue(code.Name, out var edited) ? edited : code.EquationTexts.ToArray();
				try
				{
					codes.Add(new BuildingCode(code.Name, code.CombinationType, texts.Select(t => new CodeEquation(t)).ToList()));
				}
				catch (FormatException ex)
				{
					return code.Name + ": " + ex.Message;
				}
			}
			try
			{
				new XDocument(new XElement("BuildingCodes", codes.Select(c => new XElement("Code", new XAttribute("Name", c.Name), new XAttribute("Type", c.CombinationType),
					c.EquationTexts.Select(t => new XElement("Combination", new XAttribute("Equation", t))))))).Save(CustomerFileName);
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
				return "The building codes could not be saved to " + CustomerFileName + ": " + ex.Message;
			}
			sCombos = new BuildingCodes(codes);
			return null;
		}

		public IEnumerable<string> Names => mCodes.Select(c => c.Name);

		/// <summary>
		/// The code of that name, or null.
		/// </summary>
		public BuildingCode BuildingCode(string name) => mCodes.FirstOrDefault(c => c.Name == name);
	}
}
