using System.Collections.ObjectModel;
using System.ComponentModel;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// A group of reports or styles in a report tree, with its expanded state.
	/// </summary>
	public class UIReportCategory : INotifyPropertyChanged
	{
		bool mIsExpanded;

		public UIReportCategory( string name, string description )
		{
			Name = name;
			Description = description;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public string Name { get; }

		public string Description { get; }

		public ObservableCollection<UIReport> Children { get; } = new ObservableCollection<UIReport>();

		public bool IsExpanded
		{
			get => mIsExpanded;
			set
			{
				if( mIsExpanded == value )
					return;
				mIsExpanded = value;
				PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( nameof( IsExpanded ) ) );
			}
		}

		/// <summary>
		/// Project reports are no styles; the other categories are.
		/// </summary>
		public void AddStyle( ITextReport report, Category category )
		{
			Children.Add( new UIReport( report, category != Category.ProjectType ) );
		}
	}
}
