using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// The recently used project files, newest first, at most HistoryFileCount of them, kept one
	/// path per line in a text file.
	/// </summary>
	public class HistoryFiles
	{
		public static readonly IntPreference HistoryFileCount = new IntPreference( "Recent Files", 8, 1, 20 );

		readonly string mStoragePath;
		readonly List<string> mFiles = new List<string>();

		public HistoryFiles( string storagePath )
		{
			mStoragePath = storagePath;
			if( File.Exists( storagePath ) )
			{
				try
				{
					mFiles.AddRange( File.ReadAllLines( storagePath ).Where( l => l.Trim().Length > 0 ).Take( HistoryFileCount.IntValue ) );
				}
				catch( Exception e ) when( e is IOException || e is UnauthorizedAccessException )
				{
					Log.Warning( "Could not read the recent files from " + storagePath + ": " + e.Message );
				}
			}
		}

		public IReadOnlyList<string> Files => mFiles;

		/// <summary>
		/// Puts the file first; the oldest beyond the count drop off.
		/// </summary>
		public void Add( string path )
		{
			mFiles.RemoveAll( f => string.Equals( f, path, StringComparison.OrdinalIgnoreCase ) );
			mFiles.Insert( 0, path );
			if( mFiles.Count > HistoryFileCount.IntValue )
				mFiles.RemoveRange( HistoryFileCount.IntValue, mFiles.Count - HistoryFileCount.IntValue );
			Save();
		}

		public void Remove( string path )
		{
			if( mFiles.RemoveAll( f => string.Equals( f, path, StringComparison.OrdinalIgnoreCase ) ) > 0 )
				Save();
		}

		void Save()
		{
			try
			{
				Directory.CreateDirectory( Path.GetDirectoryName( mStoragePath ) );
				File.WriteAllLines( mStoragePath, mFiles );
			}
			catch( Exception e ) when( e is IOException || e is UnauthorizedAccessException )
			{
				Log.Warning( "Could not save the recent files to " + mStoragePath + ": " + e.Message );
			}
		}
	}
}
