using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// The report styles: the built-in ones, read from every XML file of the database folder
	/// beside the program, and the customer's own, kept in ReportStyles.xml in the folder of that
	/// name under the customer's data folder. Each file holds style elements named ElementName.
	/// </summary>
	public abstract class BaseReportStyleManager
	{
		protected const string ElementName = "Report";

		protected readonly List<BaseTextReport> mCustomerReports = new List<BaseTextReport>();
		protected readonly List<BaseTextReport> mIXRARIXReports = new List<BaseTextReport>();

		/// <summary>
		/// The customer's style file, where SaveUserChanges writes.
		/// </summary>
		protected FileInfo mUserPath;

		protected bool mIsDirty;

		readonly string mDatabaseFolder;

		protected BaseReportStyleManager( string databaseFolder )
		{
			mDatabaseFolder = databaseFolder;
		}

		public IReadOnlyList<BaseTextReport> CustomerList => mCustomerReports;

		public IReadOnlyList<BaseTextReport> IXRARIXList => mIXRARIXReports;

		/// <summary>
		/// Takes the styles of one file's root element.
		/// </summary>
		protected abstract void SetData( bool user, XElement parent, FileInfo fileInfo );

		/// <summary>
		/// Null when the style was added or replaced, else why not.
		/// </summary>
		public abstract string AddOrUpdateStyle( ITextReport style );

		/// <summary>
		/// Reads the built-in and then the customer's styles; a file that cannot be read is
		/// reported and skipped.
		/// </summary>
		protected IReadOnlyList<BaseDataError> ReadDatabase()
		{
			var errors = new List<BaseDataError>();
			var folder = new DirectoryInfo( Path.Combine( AppContext.BaseDirectory, mDatabaseFolder ) );
			if( folder.Exists )
			{
				foreach( var file in folder.GetFiles( "*.xml" ).OrderBy( f => f.Name, StringComparer.OrdinalIgnoreCase ) )
					Read( false, file, errors );
			}
			var user = new FileInfo( Path.Combine( DataFolders.CustomerFolder, mDatabaseFolder, "ReportStyles.xml" ) );
			if( user.Exists )
				Read( true, user, errors );
			mUserPath ??= user;
			return errors;
		}

		void Read( bool user, FileInfo file, List<BaseDataError> errors )
		{
			try
			{
				SetData( user, XDocument.Load( file.FullName ).Root, file );
			}
			catch( Exception e ) when( e is IOException || e is XmlException || e is UnauthorizedAccessException )
			{
				errors.Add( new BaseDataError( "The report styles could not be read.",
					user ? "Delete the file to start without custom report styles." : "Reinstall the program.",
					file.DirectoryName, file.FullName, false, e ) );
			}
		}

		/// <summary>
		/// A customer style first, else a built-in one.
		/// </summary>
		public BaseTextReport FindStyleByName( string name )
		{
			return mCustomerReports.FirstOrDefault( r => r.Name == name ) ?? mIXRARIXReports.FirstOrDefault( r => r.Name == name );
		}

		/// <summary>
		/// Puts the new style in place of a customer style; null when done, else why not.
		/// </summary>
		protected string ModifyStyle( BaseTextReport style, BaseTextReport newStyle )
		{
			int index = mCustomerReports.IndexOf( style );
			if( index < 0 )
				return "Only custom report styles can be changed.";
			mCustomerReports[index] = newStyle;
			return null;
		}

		/// <summary>
		/// Removes a customer style; built-in styles stay.
		/// </summary>
		public void RemoveStyle( ITextReport style )
		{
			var found = mCustomerReports.FirstOrDefault( r => r == style ) ?? mCustomerReports.FirstOrDefault( r => r.Name == style.Name );
			if( found != null && mCustomerReports.Remove( found ) )
				mIsDirty = true;
		}

		/// <summary>
		/// Writes the customer's styles when they changed.
		/// </summary>
		public void SaveUserChanges()
		{
			if( !mIsDirty || mUserPath == null )
				return;
			try
			{
				Directory.CreateDirectory( mUserPath.DirectoryName );
				new XDocument( new XElement( "ReportStyles", mCustomerReports.Select( r => r.WriteStyle( false ) ) ) ).Save( mUserPath.FullName );
				mIsDirty = false;
			}
			catch( Exception e ) when( e is IOException || e is UnauthorizedAccessException )
			{
				Log.Error( "Could not save the report styles to " + mUserPath.FullName + ": " + e.Message );
			}
		}
	}
}
