/*
 * Builds the pile and pier sub-tables of a design report. Each generic sub-table asks GetRows for
 * row objects, adds one table row per object keyed to its data item, and fills the cells by column
 * index in FillRow. With testOnly set, GenerateTable stops at the first row, so it also serves as
 * an existence test. EqualTable compares two tables of the same runtime type by their row
 * sequences. That comparison relies on the rows' Equals overrides, which compare doubles within a
 * tolerance through Equ, and strength tables also require matching check templates.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reporting;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Design.Results;
using IXRARIX.Design.Members.Results;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Report;
using IXRARIX.Data.Load;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Results;

namespace IXRARIX.VisualFoundation.Data.Reporting.PilesAndPiers
{
	/// <summary>
	/// Two check results count as equal when CheckTypes.SameTitle accepts their titles and their
	/// Unity.Unit values are equal. A null result equals only another null.
	/// </summary>
	class EqualCheckType : IEqualityComparer<CheckResult>
	{
		static readonly EqualCheckType mInstance = new EqualCheckType ();
		public static EqualCheckType Instance
		{
			get { return mInstance; }
		}

		EqualCheckType ()
		{
		}

		public bool Equals (CheckResult x, CheckResult y)
		{
			if (x == y)
				return true;

			if (x == null || y == null)
				return false;

			return CheckTypes.SameTitle (x.CheckTitle, y.CheckTitle) && x.Unity.Unit == y.Unity.Unit;
		}

		public int GetHashCode (CheckResult obj)
		{
			if (obj == null)
				return 0;
			// The hash uses only the unit, so results that Equals accepts always share a hash,
			// whatever titles SameTitle treats as the same.
			return obj.Unity.Unit.GetHashCode ();
		}
	}

	public class StringRow : IRow
	{
		readonly BaseData mData;
		readonly string mMessage;

		public BaseData Data
		{
			get { return mData; }
		}
		public string Message
		{
			get { return mMessage; }
		}

		public StringRow (BaseData data, string message)
		{
			this.mData = data;
			this.mMessage = message;
		}

		/// <summary>
		/// Rows match when Data compares equal with == and the message text is identical.
		/// </summary>
		public override bool Equals (object obj)
		{
			var other = obj as StringRow;
			return other != null && Data == other.Data && Message == other.Message;
		}

		public override int GetHashCode ()
		{
			// A constant hash is consistent with this Equals, which here feeds SequenceEqual in
			// EqualTable.
			return 0;
		}
	}

	abstract class SubTable : BaseReportTable
	{
		public abstract bool EqualTable (IProgramTextReport report, SubTable other);

		protected SubTable (BaseReportTable parent, string title)
			: base (title, TableGroup.Design, true) { this.ParentTable = parent; }

		public override bool IsAvailableForProject (IReadOnlyProject project)
		{
			return true;
		}

		public override bool IsAvailableDesignTable (DesignViewResult designType, ReinforcingPatternBoundary pattern)
		{
			return true;
		}

		public override string Description
		{
			get { return ""; }
		}

		/// <summary>
		/// Sub-tables are not cloned: every call fails the debug condition check and returns null.
		/// </summary>
		public override ReportTable CloneDefault ()
		{
			Debugging.CheckCondition (false);
			return null;
		}

		/// <summary>
		/// Tolerance comparison with 1e-05, as DoubleUtility.EqualsWithTolerance applies it, used
		/// by the row Equals overrides.
		/// </summary>
		public static bool Equ (double a, double b)
		{
			return DoubleUtility.EqualsWithTolerance (a, b, 1e-05);
		}
	}

	abstract class SubTable<TData, TRow> : SubTable
		where TData : BaseData
		where TRow : IRow
	{
		protected abstract IEnumerable<TRow> GetRows (IProgramTextReport report);

		protected abstract void FillRow (TableRow row, TRow data);

		protected SubTable (BaseReportTable parent, string title)
			: base (parent, title) { }

		public override Type DataType
		{
			get { return typeof (TData); }
		}

		/// <summary>
		/// With testOnly, it returns true at the first row without adding anything, so GetRows is
		/// only partly enumerated. Otherwise it adds one row per item and returns whether any were
		/// added.
		/// </summary>
		protected override bool GenerateTable (IProgramTextReport report, bool testOnly)
		{
			bool anyRows = false;

			foreach (var data in GetRows (report))
			{
				if (testOnly)
					return true;

				var row = AddRow (data.Data);
				FillRow (row, data);
				anyRows = true;
			}
			return anyRows;
		}

		public override bool EqualTable (IProgramTextReport report, SubTable table)
		{
            // The runtime types must match, so two different subclasses with the same generic
            // arguments never compare equal, even when their rows do.
            if (table != null && GetType () == table.GetType ())
            {
                if (table is SubTable<TData, TRow> other)
                    return GetRows (report).SequenceEqual (other.GetRows (report));
            }
			return false;
		}
	}

	partial class MessageTable<T> : SubTable<T, StringRow>
		where T : BaseData
	{
		readonly Func<IProgramTextReport, IEnumerable<T>> mGetItems;
		readonly Func<T, string> mGetMessage;

		protected override void FillRow (TableRow row, StringRow data)
		{
			row.AddCell (0, data.Data.Name);
			row.AddCell (1, data.Message);
		}

		protected override IEnumerable<StringRow> GetRows (IProgramTextReport report)
		{
			// Items whose message function returns null are dropped, so only items with a message
			// produce rows.
			return mGetItems (report)
				.Select (p => new StringRow (p, mGetMessage (p)))
				.Where (pair => pair.Message != null);
		}
	}

	partial class ParametersTable : SubTable
	{
		readonly BaseData mData;
		readonly IXRARIX.Design.Members.ParametersBuilder mParameters;
		readonly UIObject mUIObject;
		readonly Material mMaterial;

		public override Type DataType
		{
			get { return mData.GetType (); }
		}

		protected override bool GenerateTable (IProgramTextReport report, bool testOnly)
		{
			// A missing data item, parameters builder, UI object or material yields no table,
			// before EchoInput is even consulted.
			if (mData == null || mParameters == null || mUIObject == null || mMaterial == null)
				return false;
			if (!ParentTable.EchoInput)
				return false;
			if (testOnly)
				return true;

			var uiObject = mUIObject;
			var rc = uiObject.BuildReport ();
			var props = uiObject.BrowsableProperties ();

			var basicRptCategories = from c in rc.SubCategories
									 where ! DesignPile.HideCategory (c.Heading)
									 select c;

			TableRow currentRow = null;
			// Column starts at 3, so the first category with visible results forces a new row at
			// column 0. Each row holds three categories. Example: four such categories fill
			// columns 0, 1 and 2 of the first row and column 0 of a second.
			int column = 3;

			foreach (var rptctg in basicRptCategories)
			{
				// Drops results whose property, found by display name, is hidden. A name with no
				// matching property passes null to HideProperty.
				var rr = (from x in rptctg.Results where ! DesignPile.HideProperty (PropertyName(props, x.Name)) select x).ToArray ();

				if (rr.Any ())
				{
					++column;
					if (column > 2)
					{
						currentRow = AddRow (mData);
						column = 0;
					}

					var result = string.Join (Environment.NewLine, CreatePair (rptctg, rr));

					currentRow.AddCell (column, result);
				}
			}
			// Pads the last row's unused columns with "   ". In the four-category example, columns
			// 1 and 2 get padding. If no category had visible results, column is still 3 and the
			// loop does not run.
			for (int i = column + 1 ; i < 3 ; ++i)
			{
				currentRow.AddCell (i, "   ");
			}
			return true;
		}

		/// <summary>
		/// Returns the ID of the first property with that display name, or null when none has it.
		/// </summary>
		static string PropertyName (IEnumerable<IXRARIXPropertyInfo> props, string display)
		{
			var prop = props.FirstOrDefault (p => p.DisplayName == display);
			return prop?.ID;
		}

		/// <summary>
		/// Yields the heading, then a material line for the Concrete, Steel and Wood headings, then
		/// each result indented by three spaces. The caller joins these with newlines into one
		/// cell.
		/// </summary>
		IEnumerable<string> CreatePair (ReportCategory rptctg, ReportResult [] rr)
		{
			string currentRslt = rptctg.Heading;

			yield return currentRslt;

			if (rptctg.Heading == "Concrete" || rptctg.Heading == "Steel" || rptctg.Heading == "Wood")
			{
				currentRslt = "   Material: " + mMaterial.ShortName;
				yield return currentRslt;
			}

			foreach (var r in rr)
			{
				currentRslt = "   " + r.Name.Trim () + ": " + r.Value;
				yield return currentRslt;
			}
		}

		public override bool EqualTable (IProgramTextReport report, SubTable other)
		{
			// Reference equality: a parameters table equals only itself.
			return this == other;
		}
	}

	class PileSoilTable : SubTable<DesignPile, PileSoilTable.Row>
	{
		public PileSoilTable (BaseReportTable parent)
			: base (parent, "Pile Geotechnical Design")
		{
			// The six columns are declared in the same order as the cell indices 0 to 5 that
			// FillRow writes.
			AddTableColumn ("Pile", true, false);
			AddTableColumn ("Result Case", true, false);
			AddTableColumn ("Force", ETUnit.FORCE_UNIT, true, false);
			AddTableColumn ("Geotechnical Capacity", ETUnit.FORCE_UNIT, true, false);
			AddTableColumn ("Displacement", ETUnit.LENGTH_SMALL_UNIT, true, false);
			AddTableColumn ("Unity", ETUnit.UNITLESS_UNIT, true, true);
			ResetTableDefaults ();
			MatchParent ();
		}

		protected override void FillRow (TableRow row, Row data)
		{
			int column = 0;
			row.AddCell (column++, data.Data.Name);
			row.AddCell (column++, data.ResultCase);
			row.AddCell (column++, data.Force);
			row.AddCell (column++, data.Capacity);
			row.AddCell (column++, data.Displacement);
			row.AddCell (column++, data.Unity);
		}

		protected override IEnumerable<Row> GetRows (IProgramTextReport report)
		{
			// Piles without a check are skipped. A soil row is kept only when some report result
			// case has a parent whose name equals the row's combination name.
			return report.DesignPiles
				.Where (pile => pile.Check != null)
				.SelectMany (pile => from pc in pile.Check.SoilChecks
									 select new Row (pile,
											 pc.FCInfo.CombinationName,
											 pc.Force, pc.Capacity, pc.Displacement, pc.Unity))
				.Where (row => report.ResultCases.Any (rc => rc.Parent.Name == row.ResultCase));
		}

		public class Row : IRow
		{
			readonly BaseData mData;
			readonly string mResultCase;
			readonly double mForce;
			readonly double mCapacity;
			readonly double mDisplacement;
			readonly double mUnity;

			public BaseData Data
			{
				get { return mData; }
			}
			public string ResultCase
			{
				get { return mResultCase; }
			}
			public double Force
			{
				get { return mForce; }
			}
			public double Capacity
			{
				get { return mCapacity; }
			}
			public double Displacement
			{
				get { return mDisplacement; }
			}
			public double Unity
			{
				get { return mUnity; }
			}

			public Row (
					DesignPile pile, string resultcase,
					double force, double capacity, double displacement, double unity)
			{
				this.mData = pile;
				this.mResultCase = resultcase;
				this.mForce = force;
				this.mCapacity = capacity;
				this.mDisplacement = displacement;
				this.mUnity = unity;
			}

			/// <summary>
			/// Rows match on the same pile (==), the same case name, and each of the four numbers
			/// within Equ tolerance.
			/// </summary>
			public override bool Equals (object obj)
			{
				var other = obj as Row;
				return other != null && Data == other.Data
						&& ResultCase == other.ResultCase
						&& Equ (Force, other.Force) && Equ (Capacity, other.Capacity) && Equ (Displacement, other.Displacement) && Equ (Unity, other.Unity);
			}

			/// <summary>
			/// Values equal within tolerance can hash differently, so a constant hash keeps
			/// GetHashCode consistent with Equals.
			/// </summary>
			public override int GetHashCode ()
			{
				return 0;
			}
		}
	}

	partial class StrengthTable<T> : SubTable<T, StrengthRow>
		where T : BaseData
	{
		readonly CheckResult mTemplate;
		readonly Func<IProgramTextReport, IEnumerable<T>> mGetItems;
		readonly Func<T, IEnumerable<CheckResult>> mGetChecks;

		/// <summary>
		/// Demand and capacity appear only when AddDemandCapacity is true. Otherwise Unity and
		/// Details move two columns to the left.
		/// </summary>
		protected override void FillRow (TableRow row, StrengthRow data)
		{
			int column = 0;
			row.AddCell (column++, data.Data.Name);
			row.AddCell (column++, data.ResultCase);
			row.AddCell (column++, data.Reference);

			if (AddDemandCapacity)
			{
				row.AddCell (column++, data.Demand);
				row.AddCell (column++, data.Capacity);
			}

			row.AddCell (column++, data.Unity);
			row.AddCell (column++, data.Details);
		}

		protected override IEnumerable<StrengthRow> GetRows (IProgramTextReport report)
		{
			return mGetItems (report)
					.SelectMany (item =>
					{
						// Keeps only the checks that match the template by title and unit. The
						// result case name falls back to "None" when a check has no point.
						return mGetChecks (item)
								.Where (check => EqualCheckType.Instance.Equals (check, mTemplate))
								.Select (check => new StrengthRow (item,
										check?.Point?.Parent.Name ?? "None",
										check.Unity.SpecReference,
										check.Unity.Demand, check.Unity.Capacity,
										check.Unity.Ratio,
										CreateDetailString (check)));
					});
		}

		public override bool EqualTable (IProgramTextReport report, SubTable table)
		{
			// The base requires the same type and equal rows. The templates must also match under
			// EqualCheckType.
			if (base.EqualTable (report, table))
			{
				var other = table as StrengthTable<T>;
				if (other != null)
					return EqualCheckType.Instance.Equals (mTemplate, other.mTemplate);
			}
			return false;
		}

		bool AddDemandCapacity
		{
			// Minimum transverse spacing and minimum longitudinal steel checks leave out the
			// demand and capacity columns.
			get { return mTemplate.Type != CheckType.MinTransSpacing && mTemplate.Type != CheckType.MinLongSteel; }
		}

		/// <summary>
		/// Joins the detail displays through DisplayDetails, then appends the error and warning
		/// texts on new lines when they are non-empty.
		/// </summary>
		static string CreateDetailString (CheckResult check)
		{
			var details = DisplayDetails.Display (from d in check.Unity.Details
												  select d.Display);

			if (!string.IsNullOrEmpty (check.Unity.Error))
				details += "\nError = " + check.Unity.Error;

			if (!string.IsNullOrEmpty (check.Unity.Warning))
				details += "\nWarning = " + check.Unity.Warning;

			return details;
		}
	}
}
