/*
 * Registers five kinds of preference under two categories, saves them, resets them to their
 * defaults and loads them again, so every saved value must survive the round trip. The finally
 * block deletes the settings folder under the user's application data, which is named from the
 * product and version "1".
 */
using System;
using System.IO;
using IXRARIX.Core.Units;
using IXRARIX.Data.Preferences;
using Xunit;

namespace IXRARIX.Tests.Data
{
	public class PreferenceTests
	{
		[Fact]
		public void SaveAndLoad()
		{
			// A fresh GUID keeps each run's folder separate, so no run reads settings saved by
			// another.
			string product = "PreferenceTests " + Guid.NewGuid().ToString( "N" );
			var flag = new BoolPreference( "Flag", true, BoolPreference.Display.YesNo );
			var count = new IntPreference( "Count", 2, 1, 5 );
			// Default 10 degrees and limits of 1 to 45 degrees, all in radians. SetValue takes
			// degrees, so 50 is refused and 30 loads back as pi/6.
			var angle = new PhysicalPreference( "Angle", 10 * Math.PI / 180, ETUnit.ANGLE_UNIT, Math.PI / 180, Math.PI / 4 );
			var size = new OptionPreference( "Size", 1, new[] { "Small", "Normal", "Large" } );
			var color = new ColorPreference( "Color", IXRARIXColor.White );
			try
			{
				var prefs = new UserPreferences( product, "1", "Preferences" );
				var first = prefs.AddCategory( "First" );
				first.AddPreference( flag );
				first.AddPreference( count );
				var second = prefs.AddCategory( "Second" );
				second.AddPreference( angle );
				second.AddPreference( size );
				second.AddPreference( color );

				Assert.False( count.SetValue( "6" ) );
				Assert.False( angle.SetValue( "50" ) );
				Assert.True( flag.SetValue( "no" ) );
				Assert.True( count.SetValue( "4" ) );
				Assert.True( angle.SetValue( "30" ) );
				Assert.True( size.SetValue( "Large" ) );
				color.ColorValue = IXRARIXColor.Tomato;
				prefs.Save();

				// After the reset the values come only from Load, not from what was still in
				// memory.
				first.ResetDefaults();
				second.ResetDefaults();
				Assert.Equal( 2, count.IntValue );
				prefs.Load();

				Assert.False( flag.BoolValue );
				Assert.Equal( 4, count.IntValue );
				Assert.Equal( Math.PI / 6, angle.DoubleValue, 12 );
				Assert.Equal( "Large", size.CurrentText );
				Assert.Equal( IXRARIXColor.Tomato.ToArgb(), color.ColorValue.ToArgb() );
			}
			finally
			{
				var folder = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "IXRARIX", product + " 1" );
				if( Directory.Exists( folder ) )
					Directory.Delete( folder, true );
			}
		}
	}
}
