using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// Preference storage in one XML file: a Category element per pushed category, holding a
	/// Preference element per item with its name and text.
	/// </summary>
	public class PreferenceFile : IPreferenceStorage
	{
		readonly string mPath;
		readonly Stack<XElement> mCategories = new Stack<XElement>();
		XElement mRoot;
		bool mWriting;

		public PreferenceFile( string path )
		{
			mPath = path;
		}

		/// <summary>
		/// Reading fails when the file is missing or is not a preference file.
		/// </summary>
		public bool Open( bool readData )
		{
			mCategories.Clear();
			mWriting = !readData;
			if( mWriting )
			{
				mRoot = new XElement( "Preferences" );
				return true;
			}
			try
			{
				mRoot = XDocument.Load( mPath ).Root;
			}
			catch( IOException )
			{
				return false;
			}
			catch( System.Xml.XmlException )
			{
				return false;
			}
			return mRoot != null;
		}

		XElement Current => mCategories.Count > 0 ? mCategories.Peek() : mRoot;

		public void PushCategory( string categoryName )
		{
			var category = Current.Elements( "Category" ).FirstOrDefault( c => (string)c.Attribute( "Name" ) == categoryName );
			if( category == null )
			{
				category = new XElement( "Category", new XAttribute( "Name", categoryName ) );
				Current.Add( category );
			}
			mCategories.Push( category );
		}

		public void PopCategory() => mCategories.Pop();

		public void SavePreference( string name, string value )
		{
			Current.Add( new XElement( "Preference", new XAttribute( "Name", name ), value ) );
		}

		public string LoadPreference( string name )
			=> (string)Current.Elements( "Preference" ).FirstOrDefault( p => (string)p.Attribute( "Name" ) == name );

		public void Close()
		{
			if( mWriting )
			{
				Directory.CreateDirectory( Path.GetDirectoryName( mPath ) );
				mRoot.Save( mPath );
			}
			mRoot = null;
			mCategories.Clear();
		}
	}
}
