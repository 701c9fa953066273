using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load
{
	/// <summary>
	/// Names and kinds of the load sources and the names of the combination types.
	/// </summary>
	public static class LoadUtilities
	{
		public const LoadSource LastLoadSource = LoadSource.Special_2;

		static readonly double sSkew = Math.Sqrt(0.5);

		static readonly Dictionary<LoadSource, (string Short, string Long)> sNames = new Dictionary<LoadSource, (string, string)>
		{
			{ LoadSource.Dead_Loads, ("D", "Dead Loads") },
			{ LoadSource.Live_Loads, ("L", "Live Loads") },
			{ LoadSource.Roof_Live_Loads, ("Lr", "Roof Live Loads") },
			{ LoadSource.Snow_Loads, ("S", "Snow Loads") },
			{ LoadSource.Rain_Loads, ("R", "Rain Loads") },
			{ LoadSource.Wind_PlusX, ("W+X", "Wind +X") },
			{ LoadSource.Wind_MinusX, ("W-X", "Wind -X") },
			{ LoadSource.Wind_PlusY, ("W+Y", "Wind +Y") },
			{ LoadSource.Wind_MinusY, ("W-Y", "Wind -Y") },
			{ LoadSource.Wind_PlusX_PlusY, ("W+X+Y", "Wind +X+Y") },
			{ LoadSource.Wind_PlusX_MinusY, ("W+X-Y", "Wind +X-Y") },
			{ LoadSource.Wind_MinusX_PlusY, ("W-X+Y", "Wind -X+Y") },
			{ LoadSource.Wind_MinusX_MinusY, ("W-X-Y", "Wind -X-Y") },
			{ LoadSource.Seismic, ("E", "Seismic") },
			{ LoadSource.EQ_Load_Final_Horiz1, ("Ex", "Seismic X") },
			{ LoadSource.EQ_Load_Final_Horiz2, ("Ey", "Seismic Y") },
			{ LoadSource.Earth_Pressure, ("H", "Lateral Earth Pressure") },
			{ LoadSource.Fluid_Pressure, ("F", "Fluid Pressure") },
			{ LoadSource.Special_1, ("Sp1", "Special 1") },
			{ LoadSource.Special_2, ("Sp2", "Special 2") },
			{ LoadSource.EQ_Load_Horiz_ASD, ("Ea", "Seismic (ASD Level)") },
			{ LoadSource.EQ_Load_Horiz_LRFD, ("Es", "Seismic (Strength Level)") },
			{ LoadSource.EQ_Factors_Rho, ("Erho", "Seismic (Redundancy Applied)") },
		};

		static readonly Dictionary<CombinationType, string> sTypeNames = new Dictionary<CombinationType, string>
		{
			{ CombinationType.Strength, "Strength" },
			{ CombinationType.Allowable, "Allowable" },
			{ CombinationType.AllowableAndDeflections, "Allowable and Deflections" },
			{ CombinationType.Deflections, "Deflections" },
			{ CombinationType.NoDesign, "No Design" },
		};

		/// <summary>
		/// The sources a service case can be given, Dead_Loads to LastLoadSource.
		/// </summary>
		public static IEnumerable<LoadSource> Sources
		{
			get
			{
				for (LoadSource ls = LoadSource.Dead_Loads; ls <= LastLoadSource; ls++)
					yield return ls;
			}
		}

		public static string LoadSourceNameShort(this LoadSource source) => sNames[source].Short;

		public static string LoadSourceNameLong(this LoadSource source) => sNames[source].Long;

		/// <summary>
		/// The source whose long name, short name or enum name is the text (case ignored), or null.
		/// </summary>
		public static LoadSource? FindLoadSourceFromName(string name)
		{
			string text = name?.Trim();
			foreach (var pair in sNames)
			{
				if (string.Equals(pair.Value.Long, text, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(pair.Value.Short, text, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(pair.Key.ToString(), text, StringComparison.OrdinalIgnoreCase))
				{
					return pair.Key;
				}
			}
			return null;
		}

		public static bool IsWind(this LoadSource source) => source >= LoadSource.Wind_PlusX && source <= LoadSource.Wind_MinusX_MinusY;

		public static bool IsSeismic(this LoadSource source)
		{
			switch (source)
			{
				case LoadSource.Seismic:
				case LoadSource.EQ_Load_Final_Horiz1:
				case LoadSource.EQ_Load_Final_Horiz2:
				case LoadSource.EQ_Load_Horiz_ASD:
				case LoadSource.EQ_Load_Horiz_LRFD:
				case LoadSource.EQ_Factors_Rho:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The wind sources that blow at 45 degrees between the axes.
		/// </summary>
		public static bool IsSkewedDirectionLoadSource(this LoadSource source) => source >= LoadSource.Wind_PlusX_PlusY && source <= LoadSource.Wind_MinusX_MinusY;

		/// <summary>
		/// Sources whose loads act in one set horizontal direction, given by SourceDirectionVector.
		/// </summary>
		public static bool IsDirectionalSource(this LoadSource source) => SourceDirectionVector(source).Length.NotZero();

		/// <summary>
		/// The unit direction of a directional source; zero for the others.
		/// </summary>
		public static IVector3D SourceDirectionVector(this LoadSource source)
		{
			switch (source)
			{
				case LoadSource.Wind_PlusX:
				case LoadSource.EQ_Load_Final_Horiz1:
					return ImmutableVector.GlobalX;
				case LoadSource.Wind_MinusX:
					return new ImmutableVector(-1, 0, 0);
				case LoadSource.Wind_PlusY:
				case LoadSource.EQ_Load_Final_Horiz2:
					return ImmutableVector.GlobalY;
				case LoadSource.Wind_MinusY:
					return new ImmutableVector(0, -1, 0);
				case LoadSource.Wind_PlusX_PlusY:
					return new ImmutableVector(sSkew, sSkew, 0);
				case LoadSource.Wind_PlusX_MinusY:
					return new ImmutableVector(sSkew, -sSkew, 0);
				case LoadSource.Wind_MinusX_PlusY:
					return new ImmutableVector(-sSkew, sSkew, 0);
				case LoadSource.Wind_MinusX_MinusY:
					return new ImmutableVector(-sSkew, -sSkew, 0);
				default:
					return ImmutableVector.Zero;
			}
		}

		public static string CombinationTypeName(CombinationType type) => sTypeNames[type];

		/// <summary>
		/// The combination type whose name (as CombinationTypeName gives it) or enum name is the text,
		/// case and spaces ignored; null when none is.
		/// </summary>
		public static CombinationType? Parse(string text)
		{
			string key = Squeeze(text);
			foreach (var pair in sTypeNames)
			{
				if (string.Equals(Squeeze(pair.Value), key, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(pair.Key.ToString(), key, StringComparison.OrdinalIgnoreCase))
				{
					return pair.Key;
				}
			}
			return null;
		}

		static string Squeeze(string text) => new string((text ?? "").Where(c => !char.IsWhiteSpace(c)).ToArray());
	}
}
