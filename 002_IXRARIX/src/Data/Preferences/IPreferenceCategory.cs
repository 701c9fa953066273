/*
 * Groups preference items under a category name. Items can be added with a tooltip or at the
 * front, sorted, saved to and loaded from an IPreferenceStorage, and reset to their defaults.
 */
using System.Collections.Generic;

namespace IXRARIX.Data.Preferences
{
   public interface IPreferenceCategory
   {
      string Name { get; }
      bool HasPreferences { get; }

      IEnumerable<IPreferenceItem> Preferences { get; }
      void AddPreference( IPreferenceItem item, string toolTip = null );
      void AddPreference( IPreferenceItem item , bool atBeginning);
      void Sort();
      
      void Save( IPreferenceStorage Storage );
      void Load( IPreferenceStorage Storage );
      void ResetDefaults();
   }
}
