using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Units.Support;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Units
{
	/// <summary>
	/// Converts between the internal units (kip, inch, radian) and the display units of the current
	/// unit style, and writes values for inspectors, tool tips and reports. A display value is the
	/// internal value times the unit factor: 1 ksi shows as 144000 psf.
	/// </summary>
	public static class Unit
	{
		sealed class Option
		{
			public Option(string name, double factor)
			{
				Name = name;
				Factor = factor;
			}

			public string Name { get; }

			/// <summary>Display units per internal unit.</summary>
			public double Factor { get; }
		}

		sealed class Style
		{
			public Style(string name, IReadOnlyDictionary<ETUnit, Option> units)
			{
				Name = name;
				Units = units;
			}

			public string Name { get; }

			public IReadOnlyDictionary<ETUnit, Option> Units { get; }
		}

		const string SettingsFileName = "Units.xml";
		const double Inch = 0.0254;             // m
		const double Kip = 4.4482216152605;     // kN

		static readonly Dictionary<ETUnit, Option[]> sOptions = new Dictionary<ETUnit, Option[]>
		{
			{ ETUnit.UNITLESS_UNIT, Options(("", 1.0)) },
			{ ETUnit.LENGTH_SMALL_UNIT, Options(("in", 1.0), ("ft", 1.0 / 12.0), ("mm", 1000.0 * Inch), ("cm", 100.0 * Inch), ("m", Inch)) },
			{ ETUnit.LENGTH_LARGE_UNIT, Options(("ft", 1.0 / 12.0), ("in", 1.0), ("m", Inch), ("cm", 100.0 * Inch), ("mm", 1000.0 * Inch)) },
			{ ETUnit.FORCE_UNIT, Options(("kip", 1.0), ("lb", 1000.0), ("kN", Kip), ("N", 1000.0 * Kip)) },
			{ ETUnit.STRESS_UNIT, Options(("ksi", 1.0), ("psi", 1000.0), ("ksf", 144.0), ("MPa", Kip / (1000.0 * Inch * Inch)), ("kPa", Kip / (Inch * Inch))) },
			{ ETUnit.PRESSURE_UNIT, Options(("psf", 144000.0), ("ksf", 144.0), ("psi", 1000.0), ("ksi", 1.0), ("kPa", Kip / (Inch * Inch)), ("MPa", Kip / (1000.0 * Inch * Inch))) },
			{ ETUnit.MOMENT_UNIT, MomentOptions() },
			{ ETUnit.ROTATING_MOMENT_UNIT, MomentOptions() },
			{ ETUnit.LINEAR_FORCE_UNIT, Options(("k/ft", 12.0), ("k/in", 1.0), ("lb/ft", 12000.0), ("kN/m", Kip / Inch)) },
			{ ETUnit.LINEAR_MOMENT_UNIT, Options(("k-ft/ft", 1.0), ("k-in/ft", 12.0), ("lb-ft/ft", 1000.0), ("kN-m/m", Kip)) },
			{ ETUnit.AREA_SMALL_UNIT, Options(("in²", 1.0), ("mm²", System.Math.Pow(1000.0 * Inch, 2)), ("cm²", System.Math.Pow(100.0 * Inch, 2))) },
			{ ETUnit.AREA_LARGE_UNIT, Options(("ft²", 1.0 / 144.0), ("in²", 1.0), ("m²", Inch * Inch)) },
			{ ETUnit.SECTION_MODULUS_UNIT, Options(("in³", 1.0), ("mm³", System.Math.Pow(1000.0 * Inch, 3)), ("cm³", System.Math.Pow(100.0 * Inch, 3))) },
			{ ETUnit.INERTIA_UNIT, Options(("in⁴", 1.0), ("mm⁴", System.Math.Pow(1000.0 * Inch, 4)), ("cm⁴", System.Math.Pow(100.0 * Inch, 4))) },
			{ ETUnit.WARPING_CONSTANT_UNIT, Options(("in⁶", 1.0), ("mm⁶", System.Math.Pow(1000.0 * Inch, 6)), ("cm⁶", System.Math.Pow(100.0 * Inch, 6))) },
			{ ETUnit.ANGLE_UNIT, Options(("deg", 180.0 / System.Math.PI), ("rad", 1.0)) },
			{ ETUnit.DENSITY_UNIT, Options(("pci", 1000.0), ("kci", 1.0), ("pcf", 1728000.0), ("kcf", 1728.0), ("kN/m³", Kip / System.Math.Pow(Inch, 3))) },
			{ ETUnit.THERMAL_COEFFICIENT_UNIT, Options(("/°F", 1.0), ("/°C", 1.8)) },
		};

		static readonly Style[] sBuiltInStyles =
		{
			MakeStyle("US", new Dictionary<ETUnit, string>
			{
				{ ETUnit.UNITLESS_UNIT, "" }, { ETUnit.LENGTH_SMALL_UNIT, "in" }, { ETUnit.LENGTH_LARGE_UNIT, "ft" },
				{ ETUnit.FORCE_UNIT, "kip" }, { ETUnit.STRESS_UNIT, "ksi" }, { ETUnit.PRESSURE_UNIT, "psf" },
				{ ETUnit.MOMENT_UNIT, "k-ft" }, { ETUnit.ROTATING_MOMENT_UNIT, "k-ft" }, { ETUnit.LINEAR_FORCE_UNIT, "k/ft" },
				{ ETUnit.LINEAR_MOMENT_UNIT, "k-ft/ft" }, { ETUnit.AREA_SMALL_UNIT, "in²" }, { ETUnit.AREA_LARGE_UNIT, "ft²" },
				{ ETUnit.SECTION_MODULUS_UNIT, "in³" }, { ETUnit.INERTIA_UNIT, "in⁴" }, { ETUnit.WARPING_CONSTANT_UNIT, "in⁶" },
				{ ETUnit.ANGLE_UNIT, "deg" }, { ETUnit.DENSITY_UNIT, "pci" }, { ETUnit.THERMAL_COEFFICIENT_UNIT, "/°F" },
			}),
			MakeStyle("Metric", new Dictionary<ETUnit, string>
			{
				{ ETUnit.UNITLESS_UNIT, "" }, { ETUnit.LENGTH_SMALL_UNIT, "mm" }, { ETUnit.LENGTH_LARGE_UNIT, "m" },
				{ ETUnit.FORCE_UNIT, "kN" }, { ETUnit.STRESS_UNIT, "MPa" }, { ETUnit.PRESSURE_UNIT, "kPa" },
				{ ETUnit.MOMENT_UNIT, "kN-m" }, { ETUnit.ROTATING_MOMENT_UNIT, "kN-m" }, { ETUnit.LINEAR_FORCE_UNIT, "kN/m" },
				{ ETUnit.LINEAR_MOMENT_UNIT, "kN-m/m" }, { ETUnit.AREA_SMALL_UNIT, "mm²" }, { ETUnit.AREA_LARGE_UNIT, "m²" },
				{ ETUnit.SECTION_MODULUS_UNIT, "mm³" }, { ETUnit.INERTIA_UNIT, "mm⁴" }, { ETUnit.WARPING_CONSTANT_UNIT, "mm⁶" },
				{ ETUnit.ANGLE_UNIT, "deg" }, { ETUnit.DENSITY_UNIT, "kN/m³" }, { ETUnit.THERMAL_COEFFICIENT_UNIT, "/°C" },
			}),
		};

		static List<Style> sStyles = sBuiltInStyles.ToList();
		static Style sCurrent = sBuiltInStyles[0];
		static int sDecimals = 2;
		static string sSettingsPath;

		static Option[] Options(params (string Name, double Factor)[] options)
		{
			return options.Select(o => new Option(o.Name, o.Factor)).ToArray();
		}

		static Option[] MomentOptions()
		{
			return Options(("k-ft", 1.0 / 12.0), ("k-in", 1.0), ("lb-ft", 1000.0 / 12.0), ("kN-m", Kip * Inch));
		}

		static Style MakeStyle(string name, IReadOnlyDictionary<ETUnit, string> unitNames)
		{
			return new Style(name, unitNames.ToDictionary(p => p.Key, p => FindOption(p.Key, p.Value)));
		}

		static Option FindOption(ETUnit unit, string name)
		{
			return sOptions[unit].FirstOrDefault(o => o.Name == name)
				?? throw new ArgumentException($"'{name}' is not a unit of {unit}.");
		}

		/// <summary>
		/// Sets up the unit system: the built-in styles, then the customer's saved style choice,
		/// decimal places and own styles (Units.xml in the customer data folder). Later changes of
		/// style or precision are saved there.
		/// </summary>
		public static IReadOnlyList<BaseDataError> InitializeUnitsStystem()
		{
			var errors = new List<BaseDataError>();
			sStyles = sBuiltInStyles.ToList();
			sCurrent = sBuiltInStyles[0];
			sSettingsPath = DataFolders.GetCustomerFilePath(SettingsFileName);
			if (!File.Exists(sSettingsPath))
				return errors;

			try
			{
				var root = XDocument.Load(sSettingsPath).Root;
				foreach (var element in root.Elements("Style"))
				{
					var name = (string)element.Attribute("Name");
					var units = sBuiltInStyles[0].Units.ToDictionary(p => p.Key, p => p.Value);
					foreach (var unitElement in element.Elements("Unit"))
					{
						var unit = (ETUnit)Enum.Parse(typeof(ETUnit), (string)unitElement.Attribute("Type"));
						units[unit] = FindOption(unit, (string)unitElement.Attribute("Name"));
					}
					if (string.IsNullOrEmpty(name) || sStyles.Any(s => s.Name == name))
						throw new FormatException($"The unit style name '{name}' is empty or used twice.");
					sStyles.Add(new Style(name, units));
				}
				sCurrent = sStyles.FirstOrDefault(s => s.Name == (string)root.Attribute("Style")) ?? sCurrent;
				var decimals = (int?)root.Attribute("Decimals");
				if (decimals.HasValue)
					sDecimals = System.Math.Max(0, System.Math.Min(DisplayPrecision.MaxDecimals, decimals.Value));
			}
			catch (Exception e)
			{
				errors.Add(new BaseDataError("The unit settings could not be read: " + e.Message,
					"Delete the file to return to the standard unit styles", DataFolders.CustomerFolder, sSettingsPath, false, e));
			}
			return errors;
		}

		static void Save()
		{
			if (sSettingsPath == null)
				return;
			var root = new XElement("Units", new XAttribute("Style", sCurrent.Name), new XAttribute("Decimals", sDecimals));
			foreach (var style in sStyles.Except(sBuiltInStyles))
			{
				root.Add(new XElement("Style", new XAttribute("Name", style.Name),
					style.Units.Select(p => new XElement("Unit", new XAttribute("Type", p.Key), new XAttribute("Name", p.Value.Name)))));
			}
			try
			{
				new XDocument(root).Save(sSettingsPath);
			}
			catch (Exception e)
			{
				Log.Error("Could not save the unit settings to " + sSettingsPath + ": " + e.Message);
			}
		}

		public static IEnumerable<string> UnitStyleNames => sStyles.Select(s => s.Name).ToList();

		/// <summary>The name of the style in use; setting a name that is not a style throws.</summary>
		public static string UnitStyle
		{
			get => sCurrent.Name;
			set
			{
				sCurrent = sStyles.FirstOrDefault(s => s.Name == value)
					?? throw new ArgumentException($"'{value}' is not a unit style.");
				Save();
			}
		}

		/// <summary>The decimal places used where a caller asks for -1, from 0 to DisplayPrecision.MaxDecimals.</summary>
		public static int DisplayDecimalPlaces
		{
			get => sDecimals;
			set
			{
				if (value < 0 || value > DisplayPrecision.MaxDecimals)
					throw new ArgumentOutOfRangeException("value", value, $"Decimal places must be from 0 to {DisplayPrecision.MaxDecimals}.");
				sDecimals = value;
				Save();
			}
		}

		/// <summary>The name of the display unit of the current style ("ft", "kN").</summary>
		public static string showUnit(ETUnit unit)
		{
			return sCurrent.Units[unit].Name;
		}

		/// <summary>The names of the units a quantity can be shown in.</summary>
		public static IEnumerable<string> unitOptionNames(ETUnit unit)
		{
			return sOptions[unit].Select(o => o.Name);
		}

		/// <summary>Display units of the current style per internal unit.</summary>
		public static double unitFactor(ETUnit unit)
		{
			return sCurrent.Units[unit].Factor;
		}

		/// <summary>Display units per internal unit for the named unit; an unknown name throws.</summary>
		public static double unitFactor(ETUnit unit, string unitName)
		{
			return FindOption(unit, unitName).Factor;
		}

		/// <summary>An internal value in the display units of the current style.</summary>
		public static double ConvertToCurrent(double value, ETUnit unit)
		{
			return value * unitFactor(unit);
		}

		/// <summary>A value given in the display units of the current style, in internal units.</summary>
		public static double ToInternal(ETUnit unit, double value)
		{
			return value / unitFactor(unit);
		}

		/// <summary>The value in display units with the current decimal places and the unit name.</summary>
		public static string show(this ETUnit unit, double value)
		{
			return show(unit, value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
		}

		public static string ShowWithUnit(double value, ETUnit unit)
		{
			return show(unit, value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
		}

		public static string ShowNoUnit(double value, ETUnit unit)
		{
			return show(unit, value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
		}

		/// <summary>
		/// Writes an internal value in the display units of the current style. Decimals of -1
		/// mean DisplayDecimalPlaces.
		/// </summary>
		public static string show(ETUnit unit, double value, ETUnitFormat format, int decimals, ETShowUnit showUnit)
		{
			if (decimals < 0)
				decimals = sDecimals;
			var text = Format(ConvertToCurrent(value, unit), format, decimals);
			var name = Unit.showUnit(unit);
			return showUnit == ETShowUnit.SHOW_UNIT && name.Length > 0 ? text + " " + name : text;
		}

		static string Format(double value, ETUnitFormat format, int decimals)
		{
			var culture = CultureInfo.CurrentCulture;
			if (double.IsNaN(value) || double.IsInfinity(value))
				return value.ToString(culture);
			switch (format)
			{
				case ETUnitFormat.SCIENTIFIC_UNIT:
					return value.ToString("0." + new string('0', decimals) + "E+0", culture);
				case ETUnitFormat.NICE_UNIT:
					if (value != 0.0 && System.Math.Abs(value) < 0.5 * System.Math.Pow(10.0, -decimals))
						return value.ToString("G3", culture);
					break;
			}
			var text = value.ToString("F" + decimals, culture);
			// a value that rounds to zero is written without a sign
			return System.Math.Round(System.Math.Abs(value), decimals) == 0.0 ? text.TrimStart('-') : text;
		}
	}
}
