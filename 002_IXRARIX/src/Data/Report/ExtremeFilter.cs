using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// Limits a generated table to the rows holding extreme values. Only columns that allow
	/// extremes are ranked: all of them when ShowAllExtremes is set, otherwise only the last one,
	/// the controlling (unity) column. Extremes are taken over the whole table or per row object
	/// (ScopeType), and IncludedRows picks which of them a column keeps. Immutable; change it
	/// through ToBuilder.
	/// </summary>
	public sealed class ExtremeFilter : IEquatable<ExtremeFilter>
	{
		internal ExtremeFilter( bool extremesOnly, bool showAllExtremes, Scope scope, Included includedRows )
		{
			ExtremesOnly = extremesOnly;
			ShowAllExtremes = showAllExtremes;
			ScopeType = scope;
			IncludedRows = includedRows;
		}

		/// <summary>
		/// Every row is shown.
		/// </summary>
		public static ExtremeFilter ShowAllDefault { get; } = new ExtremeFilter( false, true, Scope.TableWide, Included.MaxAndMin );

		/// <summary>
		/// Only the rows with the largest values of the table are shown.
		/// </summary>
		public static ExtremeFilter UnityDefault { get; } = new ExtremeFilter( true, true, Scope.TableWide, Included.Max );

		public bool ExtremesOnly { get; }

		public bool ShowAllExtremes { get; }

		public Scope ScopeType { get; }

		public Included IncludedRows { get; }

		public ExtremeFilterBuilder ToBuilder() => new ExtremeFilterBuilder( this );

		/// <summary>
		/// The rows to keep, in their generated order.
		/// </summary>
		internal List<TableRow> Apply( IReadOnlyList<TableRow> rows, IReadOnlyList<TableColumn> columns )
		{
			var ranked = Enumerable.Range( 0, columns.Count ).Where( i => columns[i].AllowsExtremes ).ToList();
			if( !ExtremesOnly || ranked.Count == 0 )
				return rows.ToList();
			if( !ShowAllExtremes )
				ranked = ranked.Skip( ranked.Count - 1 ).ToList();

			var groups = ScopeType == Scope.ByObject
				? rows.GroupBy( r => r.Data ).Select( g => g.ToList() )
				: new[] { rows.ToList() };
			var keep = new HashSet<TableRow>();
			foreach( var group in groups )
				foreach( int column in ranked )
					keep.UnionWith( Extremes( group, column ) );
			return rows.Where( keep.Contains ).ToList();
		}

		IEnumerable<TableRow> Extremes( List<TableRow> rows, int column )
		{
			TableRow max = null, min = null;
			foreach( var row in rows )
			{
				var cell = row.Cell( column );
				if( !cell.IsNumber || double.IsNaN( cell.Value ) )
					continue;
				if( max == null || cell.Value > max.Cell( column ).Value )
					max = row;
				if( min == null || cell.Value < min.Cell( column ).Value )
					min = row;
			}
			if( max == null )
				yield break;

			double high = max.Cell( column ).Value;
			double low = min.Cell( column ).Value;
			var largest = Math.Abs( low ) > Math.Abs( high ) ? min : max;
			switch( IncludedRows )
			{
				case Included.Max:
					yield return max;
					break;
				case Included.Min:
					yield return min;
					break;
				case Included.MaxAndMin:
					yield return max;
					yield return min;
					break;
				case Included.MaxAndMinIfSignChanges:
					if( high > 0 && low < 0 )
					{
						yield return max;
						yield return min;
					}
					else
						yield return largest;
					break;
				case Included.Extreme:
					yield return largest;
					break;
			}
		}

		public bool Equals( ExtremeFilter other )
		{
			return other != null && ExtremesOnly == other.ExtremesOnly && ShowAllExtremes == other.ShowAllExtremes
				&& ScopeType == other.ScopeType && IncludedRows == other.IncludedRows;
		}

		public override bool Equals( object obj ) => Equals( obj as ExtremeFilter );

		public override int GetHashCode() => HashCode.Combine( ExtremesOnly, ShowAllExtremes, ScopeType, IncludedRows );
	}
}
