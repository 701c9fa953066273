/*
 * Groups preference items under a category name and runs them against an IPreferenceStorage. Save
 * and Load push the category, go through the items in list order and then pop it, so each item is
 * stored and looked up by its name within this category.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.Data.Preferences
{
	public class PreferenceCategory : IPreferenceCategory
	{
		readonly List<IPreferenceItem> mItems = new List<IPreferenceItem>();

		public PreferenceCategory( string name )
		{
			Name = name;
		}

		public string Name { get; }
		public bool HasPreferences => mItems.Count > 0;
		public IEnumerable<IPreferenceItem> Preferences => mItems;

		public void AddPreference( IPreferenceItem item, string toolTip = null )
		{
			if( toolTip != null )
				item.ToolTip = toolTip;
			mItems.Add( item );
		}

		/// <summary>
		/// Unlike the other overload, this one never sets a tool tip.
		/// </summary>
		public void AddPreference( IPreferenceItem item, bool atBeginning )
		{
			if( atBeginning )
				mItems.Insert( 0, item );
			else
				mItems.Add( item );
		}

		/// <summary>
		/// Orders the items by name.
		/// </summary>
		public void Sort() => mItems.Sort( ( a, b ) => string.Compare( a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase ) );

		public void Save( IPreferenceStorage storage )
		{
			storage.PushCategory( Name );
			foreach( var item in mItems )
			{
				var text = item.ValueText;
				// An item whose text is null is not written, so a later Load leaves it at whatever
				// value it then has.
				if( text != null )
					storage.SavePreference( item.Name, text );
			}
			storage.PopCategory();
		}

		/// <summary>
		/// Items missing from the storage, or stored with text they cannot read, keep their value.
		/// </summary>
		public void Load( IPreferenceStorage storage )
		{
			storage.PushCategory( Name );
			foreach( var item in mItems )
			{
				var text = storage.LoadPreference( item.Name );
				if( text != null )
					item.SetValue( text );
			}
			storage.PopCategory();
		}

		public void ResetDefaults()
		{
			foreach( var item in mItems )
				item.ResetDefault();
		}
	}
}
