using System;
using System.Collections.Generic;
using System.IO;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// A program's preferences in named categories, kept in a file of the user's application data
	/// folder, IXRARIX\product major\storage.xml, so each major version keeps its own values.
	/// </summary>
	public class UserPreferences
	{
		public static readonly PhysicalPreference GraphicPrintResolution = new PhysicalPreference( "Graphic Print Resolution", 300, ETUnit.UNITLESS_UNIT, 72, 1200 );

		readonly List<IPreferenceCategory> mCategories = new List<IPreferenceCategory>();
		readonly IPreferenceStorage mStorage;

		public UserPreferences( string productName, string majorVersion, string storageName )
		{
			var folder = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "IXRARIX", productName + " " + majorVersion );
			mStorage = new PreferenceFile( Path.Combine( folder, storageName + ".xml" ) );
		}

		public IReadOnlyList<IPreferenceCategory> Categories => mCategories;

		public IPreferenceCategory AddCategory( string name )
		{
			var category = new PreferenceCategory( name );
			mCategories.Add( category );
			return category;
		}

		/// <summary>
		/// Without a stored file every preference keeps its default.
		/// </summary>
		public void Load()
		{
			if( !mStorage.Open( true ) )
				return;
			foreach( var category in mCategories )
				category.Load( mStorage );
			mStorage.Close();
		}

		public void Save()
		{
			if( !mStorage.Open( false ) )
				return;
			foreach( var category in mCategories )
				category.Save( mStorage );
			mStorage.Close();
		}
	}
}
