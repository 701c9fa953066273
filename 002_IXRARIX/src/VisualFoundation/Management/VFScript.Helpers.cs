/*
 * Helper members for the scripting class: shared script options with assembly references and
 * default imports, name-based lookups over data collections, add-result messages, and links into
 * the command help.
 */
using IXRARIX.Core;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using Microsoft.CodeAnalysis.Scripting;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using Color = System.Windows.Media.Color;
using DrawingColor = System.Drawing.Color;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using MessageBox = System.Windows.MessageBox;

namespace IXRARIX.VisualFoundation.Management
{
	/// <summary>
	/// Exposes programmatic automation capabilities for VF.
	/// </summary>
	public partial class VFScript : IScript
	{
		/// <summary>
		/// Assumes a successful add appends the new item at the end; with added true, items must be
		/// non-empty, since Last throws otherwise.
		/// </summary>
		private static string AddMessage<T>(bool added, IEnumerable<T> items)
			where T : BaseData
			=> !added ? "Add Failed" : items.Last().Name;

		/// <summary>
		/// Uses exact, case-sensitive string equality; among duplicate names the first match wins,
		/// and null is returned when none match.
		/// </summary>
		private static T Find<T>(string name, IEnumerable<T> items)
			where T : BaseData => items.FirstOrDefault(j => j.Name == name);

		/// <summary>
		/// Read from the controller on each access rather than cached.
		/// </summary>
		private static IReadOnlyProject Project => VF.Controller.Project;

		/// <summary>
		/// Runs once before first use; scripts can then use this assembly's types and the listed
		/// namespaces without qualification.
		/// </summary>
		static VFScript() => mOptions = ScriptOptions.Default.AddReferences(Assembly.GetExecutingAssembly()).WithImports("IXRARIX.VisualFoundation.Management", "System", "System.Linq", "System.IO", "System.Collections.Generic");

		/// <summary>
		/// For example, arg "Run" becomes "#Commands.html#Run".
		/// </summary>
		static internal void LaunchCommandHelp(string arg) => LaunchHelp("#Commands.html#" + arg);

		/// <summary>
		/// Gets a slab rebar set.
		/// </summary>
		/// <param name="x">rebar database name and thickness.</param>
		Return<SlabRebarSet> GetRebar((string rebarName, double thickness) x) => GetSet(x.rebarName, x.thickness);
	}
}
