using System.ComponentModel;

namespace IXRARIX.Data.UI
{
	/// <summary>
	/// Base of items bound to a tree view; the view binds IsExpanded both ways.
	/// </summary>
	public abstract class TreeViewItemBase : INotifyPropertyChanged
	{
		bool mIsExpanded;

		public event PropertyChangedEventHandler PropertyChanged;

		public bool IsExpanded
		{
			get { return mIsExpanded; }
			set
			{
				if( mIsExpanded != value )
				{
					mIsExpanded = value;
					PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( nameof( IsExpanded ) ) );
				}
			}
		}
	}
}
