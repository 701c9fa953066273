/*
 * Loads the shipped slab bar patterns into a static store that the program reads through DB.
 * LoadPatterns skips and reports each Pattern element with an unreadable size or a spacing that is
 * not above zero. It keeps the rest once each, sorted by area per unit width. LoadPatterns must
 * run before DB is read. When the file cannot be read, the store stays unset and IsLoaded stays
 * false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Concrete;

namespace IXRARIX.Design.Plates.Concrete.Database
{
	/// <summary>
	/// The slab bar patterns shipped in RebarPatterns/SlabRebarPatterns.xml beside the program
	/// (a bar size and a spacing in inches per pattern), ordered by area per unit width.
	/// </summary>
	public class SlabRebarPatterns
	{
		/// <summary>
		/// Null until LoadPatterns gets past reading the file; each later successful read replaces
		/// it whole.
		/// </summary>
		private static SlabRebarPatterns sDB;

		private readonly List<SlabRebarSet> mPatterns;

		private SlabRebarPatterns(List<SlabRebarSet> patterns)
		{
			mPatterns = patterns;
		}

		public static string FileName => Path.Combine(AppContext.BaseDirectory, "RebarPatterns", "SlabRebarPatterns.xml");

		public static bool IsLoaded => sDB != null;

		public static SlabRebarPatterns DB
		{
			get
			{
				Debugging.AssertObject(sDB, "Must load the slab rebar patterns before using them.");
				return sDB;
			}
		}

		public IReadOnlyList<SlabRebarSet> Patterns => mPatterns;

		/// <summary>
		/// Reads the pattern file; patterns that cannot be read are reported and the rest kept.
		/// </summary>
		public static IReadOnlyList<BaseDataError> LoadPatterns()
		{
			var errors = new List<BaseDataError>();
			var patterns = new List<SlabRebarSet>();
			string file = FileName;
			try
			{
				foreach (var e in XDocument.Load(file).Root.Elements("Pattern"))
				{
					var size = Rebar.Parse((string)e.Attribute("Size"));
					// The invariant culture makes a spacing such as "4.5" read the same under any
					// regional settings.
					bool spacingOk = double.TryParse((string)e.Attribute("Spacing"), NumberStyles.Float, CultureInfo.InvariantCulture, out double spacing);
					if (size == null || !spacingOk || spacing <= 0)
					{
						errors.Add(new BaseDataError("A slab bar pattern could not be read: " + e, "Correct the pattern file.", file, file, false, null));
						continue;
					}
					patterns.Add(new SlabRebarSet(size.Value, spacing));
				}
			}
			catch (Exception ex) when (ex is IOException || ex is System.Xml.XmlException || ex is UnauthorizedAccessException)
			{
				errors.Add(new BaseDataError("The slab bar patterns could not be read.", "Reinstall the program.", Path.GetDirectoryName(file), file, true, ex));
				// Returning here leaves sDB as it was, so a failed first load keeps IsLoaded
				// false.
				return errors;
			}
			// A file with no readable patterns is reported, yet an empty store is still set, so
			// IsLoaded becomes true.
			if (patterns.Count == 0)
			{
				errors.Add(new BaseDataError("No slab bar patterns were found.", "Reinstall the program.", Path.GetDirectoryName(file), file, true, null));
			}
			// Distinct drops repeats as SlabRebarSet equality judges them; ordering by area puts
			// the lightest pattern first.
			sDB = new SlabRebarPatterns(patterns.Distinct().OrderBy(p => p.AreaPerInch).ToList());
			return errors;
		}
	}
}
