using System;

namespace IXRARIX.VisualFoundation
{
    /// <summary>
    /// The FilterChange class is a wrapper for holding change data. This class is used when the filter has 
    /// changed. For instance if any regexes have changed, changes in the capital filter, the redline layer or 
    /// if any specific shape used in a filter has been changed.
    /// </summary>
    public class FilterChange : Data.Change
    {
        /// <summary>
        /// This field is read-only and is set in all constructors. The property that has been changed
        /// </summary>
        public readonly string ChangedProperty;
        /// <summary>
        /// This field is read-only and is set in all constructors. The Type that has been changed. The type
        /// can be a filter or a shape and so on.
        /// </summary>        
        public readonly Type ObjectType;
        /// <summary>
        /// Constructs a FilterChange with a specific property name and type.
        /// </summary>
        /// <param name="property">The changed property</param>
        /// <param name="objectType">The changed type</param>
        public FilterChange( string property, Type objectType )
            : base( Data.ChangeType.Window )
        {
            // Both values are stored exactly as given, with no null check, so a receiver must
            // allow for a null property name or type. The base is always built with
            // ChangeType.Window, so every filter change reports the same change type whatever the
            // property or object type.
            ChangedProperty = property;
            ObjectType = objectType;
        }
    }
}
