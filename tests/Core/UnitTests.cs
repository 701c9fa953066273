using System;
using System.Globalization;
using IXRARIX.Core.Units;
using Xunit;

namespace IXRARIX.Tests.Core
{
	public class UnitTests
	{
		[Fact]
		public void ConversionRoundTrips()
		{
			// US style (the default): -50 psf is -50 / 144000 ksi inside
			Assert.Equal(-0.000347222, Unit.ToInternal(ETUnit.PRESSURE_UNIT, -50.0), 9);
			Assert.Equal(-50.0, Unit.ConvertToCurrent(Unit.ToInternal(ETUnit.PRESSURE_UNIT, -50.0), ETUnit.PRESSURE_UNIT), 12);
			Assert.Equal(2.5, Unit.ConvertToCurrent(30.0, ETUnit.LENGTH_LARGE_UNIT), 12);     // 30 in = 2.5 ft
			Assert.Equal(10.0, Unit.ConvertToCurrent(120.0, ETUnit.MOMENT_UNIT), 12);         // 120 k-in = 10 k-ft
			Assert.Equal(100.0, Unit.ToInternal(ETUnit.DENSITY_UNIT, 100.0) * 1000.0, 12);   // 100 pci = 0.1 kci
			Assert.Equal(90.0, Unit.ConvertToCurrent(Math.PI / 2, ETUnit.ANGLE_UNIT), 12);
			// metric factors: 1 ksi = 6.894757 MPa, 1 kip-in = 0.1129848 kN-m, 1 in = 25.4 mm
			Assert.Equal(6.894757, Unit.unitFactor(ETUnit.STRESS_UNIT, "MPa"), 6);
			Assert.Equal(0.1129848, Unit.unitFactor(ETUnit.MOMENT_UNIT, "kN-m"), 7);
			Assert.Equal(25.4, Unit.unitFactor(ETUnit.LENGTH_SMALL_UNIT, "mm"), 12);
			Assert.Throws<ArgumentException>(() => Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT, "furlong"));
			Assert.Throws<ArgumentException>(() => Unit.UnitStyle = "no such style");
		}

		[Fact]
		public void DisplayFormats()
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Assert.Equal("2.50 ft", Unit.show(ETUnit.LENGTH_LARGE_UNIT, 30.0, ETUnitFormat.NICE_UNIT, 2, ETShowUnit.SHOW_UNIT));
			Assert.Equal("-50.0", Unit.show(ETUnit.PRESSURE_UNIT, -50.0 / 144000.0, ETUnitFormat.FIXED_UNIT, 1, ETShowUnit.NO_UNIT));
			// a value too small for the decimals keeps three significant digits
			Assert.Equal("0.000347 ksi", Unit.show(ETUnit.STRESS_UNIT, 0.000347222, ETUnitFormat.NICE_UNIT, 2, ETShowUnit.SHOW_UNIT));
			// a negative value that rounds to zero has no sign
			Assert.Equal("0.00", Unit.show(ETUnit.UNITLESS_UNIT, -0.001, ETUnitFormat.FIXED_UNIT, 2, ETShowUnit.SHOW_UNIT));
			Assert.Equal("1.235E+3", Unit.show(ETUnit.UNITLESS_UNIT, 1234.5, ETUnitFormat.SCIENTIFIC_UNIT, 3, ETShowUnit.NO_UNIT));
			// the short form uses the current decimal places and names the unit
			Assert.Equal(12.5.ToString("F" + Unit.DisplayDecimalPlaces) + " kip", ETUnit.FORCE_UNIT.show(12.5));
		}
	}
}
