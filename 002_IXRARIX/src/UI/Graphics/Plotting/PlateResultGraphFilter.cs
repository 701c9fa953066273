/*
 * Holds the single settings object behind the slab result diagrams: where the cut lies and which
 * results are plotted. Slice direction and location live on the instance and are set from a cut
 * line by SetLocation, while the plot count and each plot's result are static preferences that N,
 * Plots and PlotTypes read afresh on each access. The inspector-facing overrides supply the
 * direction choices, the enum map for the plot rows and the coordinate label, and SetDynamicValue
 * writes a row's new result back to its preference. Value and UnitOf turn a chosen result into a
 * number and its unit at a slab point.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Preferences;

namespace IXRARIX.UI.Graphics.Plotting
{
	/// <summary>
	/// Where the slab result diagrams cut the foundation and which results they show. The count
	/// and the result of each plot are user preferences, so they carry over between sessions.
	/// </summary>
	public class PlateResultGraphFilter : UIObject
	{
		/// <summary>
		/// Each member's integer value is what the preferences store and what Plots and
		/// SetDynamicValue convert to and from.
		/// </summary>
		public enum PlateResult
		{
			MomentX,
			MomentY,
			MomentXY,
			ShearX,
			ShearY,
			Displacement,
			BearingPressure
		}

		/// <summary>
		/// Indexed by the enum's integer value, as the preference defaults and SetDynamicValue use
		/// it.
		/// </summary>
		private static readonly string[] sResultNames = EnumHelpers.EnumerateEnum<PlateResult>().Select(r => r.GetNiceName()).ToArray();

		public static readonly IntPreference NPlots = new IntPreference("Plot Count", 3, 1, sResultNames.Length);
		public static readonly OptionPreference Plot1 = new OptionPreference("Plot 1", (int)PlateResult.MomentX, sResultNames);
		public static readonly OptionPreference Plot2 = new OptionPreference("Plot 2", (int)PlateResult.ShearX, sResultNames);
		public static readonly OptionPreference Plot3 = new OptionPreference("Plot 3", (int)PlateResult.BearingPressure, sResultNames);
		public static readonly OptionPreference Plot4 = new OptionPreference("Plot 4", (int)PlateResult.MomentY, sResultNames);
		public static readonly OptionPreference Plot5 = new OptionPreference("Plot 5", (int)PlateResult.ShearY, sResultNames);
		public static readonly OptionPreference Plot6 = new OptionPreference("Plot 6", (int)PlateResult.MomentXY, sResultNames);
		public static readonly OptionPreference Plot7 = new OptionPreference("Plot 7", (int)PlateResult.Displacement, sResultNames);

		/// <summary>
		/// Plots takes only the first N of these, so later preferences keep their values but are
		/// not shown.
		/// </summary>
		private static readonly OptionPreference[] sPlots = { Plot1, Plot2, Plot3, Plot4, Plot5, Plot6, Plot7 };
		private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mResultMap = MakeLazyMap(EnumHelpers.EnumerateEnum<PlateResult>(), r => r.GetNiceName());
		private static readonly Lazy<IReadOnlyList<string>> SliceOptions = new Lazy<IReadOnlyList<string>>(() => new[] { GLOBALX, GLOBALY });
		private static PlateResultGraphFilter mInstance;

		public const string GLOBALX = "Global X";
		public const string GLOBALY = "Global Y";

		[Browsable(false)]
		public static PlateResultGraphFilter Filter => mInstance ?? (mInstance = new PlateResultGraphFilter());

		private PlateResultGraphFilter()
		{
			// A default Line3D gives the starting direction and location through SetLocation's
			// rule.
			SetLocation(new Line3D());
		}

		/// <summary>
		/// A cut line running along global X places the slice by its Y; any other line makes a
		/// global Y slice placed by its X.
		/// </summary>
		public void SetLocation(ILine3D l)
		{
			// A line from (0,5,0) to (10,5,0) has equal Y, so a Global X slice at Y = 5; (2,0,0)
			// to (2,8,0) gives a Global Y slice at X = 2.
			bool xdir = DoubleUtility.Equals(l.StartPoint.Y, l.EndPoint.Y);
			IsXDirectionSliceDropdown = xdir ? GLOBALX : GLOBALY;
			Location = xdir ? l.StartPoint.Y : l.StartPoint.X;
		}

		public bool XDirectionSlice() => IsXDirectionSliceDropdown == GLOBALX;

		[DisplayName("Slice Direction")]
		[Category("Result Location")]
		[Description("The direction of the result display.")]
		[StringComboBox]
		public string IsXDirectionSliceDropdown { get; set; }

		[Description("The location of the result display.")]
		[Category("Result Location")]
		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		public double Location { get; set; }

		[Category("Plots")]
		[DisplayName("Count")]
		[IntValueRange(7, 1)]
		public int N
		{
			get { return NPlots.IntValue; }
			set
			{
				// Written only on a real change the preference accepts; categories are then
				// rebuilt because the number of plot rows changed.
				if (value != NPlots.IntValue && NPlots.SetValue(value.ToString()))
					InvalidateCategories();
			}
		}

		/// <summary>
		/// The result of each shown plot, keyed "Plot n".
		/// </summary>
		[Category("Plots")]
		public Dictionary<string, PlateResult> PlotTypes => Plots.Select((p, i) => ("Plot " + (i + 1), p)).ToDictionary(p => p.Item1, p => p.p);

		[Browsable(false)]
		public IReadOnlyList<PlateResult> Plots => sPlots.Take(N).Select(p => (PlateResult)p.CurrentOption).ToList();

		/// <summary>
		/// A result's value at a slab point, in internal units.
		/// </summary>
		internal static double Value(PlateResult result, IPlateResultLocation at)
		{
			switch (result)
			{
				case PlateResult.MomentX:
					return at[PlateGlobalForce.MomentX];
				case PlateResult.MomentY:
					return at[PlateGlobalForce.MomentY];
				case PlateResult.MomentXY:
					return at[PlateGlobalForce.MomentXY];
				case PlateResult.ShearX:
					return at[PlateGlobalForce.ShearX];
				case PlateResult.ShearY:
					return at[PlateGlobalForce.ShearY];
				case PlateResult.Displacement:
					return at[PlateDisplacement.GlobalZ];
				// The only member left is BearingPressure.
				default:
					return at.BearingPressure;
			}
		}

		internal static ETUnit UnitOf(PlateResult result)
		{
			switch (result)
			{
				case PlateResult.ShearX:
				case PlateResult.ShearY:
					return ETUnit.LINEAR_FORCE_UNIT;
				case PlateResult.Displacement:
					return ETUnit.LENGTH_SMALL_UNIT;
				case PlateResult.BearingPressure:
					return ETUnit.PRESSURE_UNIT;
				// MomentX, MomentY and MomentXY are moments per unit length.
				default:
					return ETUnit.LINEAR_MOMENT_UNIT;
			}
		}

		public override string DisplayName(string propertyName)
		{
			// The label names the coordinate the location holds: a Global X slice is placed by its
			// Y.
			if (propertyName == nameof(Location))
				return XDirectionSlice() ? "Y Coordinate" : "X Coordinate";
			return base.DisplayName(propertyName);
		}

		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			if (propertyName == nameof(IsXDirectionSliceDropdown))
				return SliceOptions.Value;
			return base.StringDropDownOptions(propertyName);
		}

		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName == nameof(PlotTypes))
				return mResultMap.Value;
			return base.EnumConverter(propertyName);
		}

		/// <summary>
		/// A plot's new result goes to its preference; the key is "Plot n".
		/// </summary>
		public override void SetDynamicValue(string propertyName, string key, object value)
		{
			if (propertyName == nameof(PlotTypes) && value is PlateResult result)
			{
				// "Plot 3" splits into two parts with n = 3 and sets sPlots[2]; keys of another
				// shape or outside 1 to 7 are skipped.
				var parts = key.Split(' ');
				if (parts.Length == 2 && int.TryParse(parts[1], out int n) && n >= 1 && n <= sPlots.Length)
					sPlots[n - 1].SetValue(sResultNames[(int)result]);
			}
			// The base call runs for every property, after any preference write.
			base.SetDynamicValue(propertyName, key, value);
		}
	}
}
