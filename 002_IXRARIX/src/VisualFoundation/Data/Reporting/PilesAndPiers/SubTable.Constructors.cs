using System;
using System.Collections.Generic;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Results;

namespace IXRARIX.VisualFoundation.Data.Reporting.PilesAndPiers
{
	partial class MessageTable<T>
	{
		/// <summary>
		/// One row per item with a message: the item's name under the element heading and the
		/// message under the kind heading ("Pier", "Error" gives the table "Pier Errors").
		/// </summary>
		public MessageTable (string element, string kind,
				Func<IProgramTextReport, IEnumerable<T>> getItems, Func<T, string> getMessage,
				BaseReportTable parent)
			: base (parent, element + " " + kind + "s")
		{
			mGetItems = getItems;
			mGetMessage = getMessage;
			AddTableColumn (element, true, false);
			AddTableColumn (kind, true, false);
			ResetTableDefaults ();
			MatchParent ();
		}
	}

	partial class ParametersTable
	{
		/// <summary>
		/// The design input of one item, its report categories three to a row, without headers.
		/// </summary>
		public ParametersTable (BaseReportTable parent, BaseData data, ParametersBuilder parameters,
				UIObject uiObject, Material material)
			: base (parent, data.Name + " Design Parameters")
		{
			mData = data;
			mParameters = parameters;
			mUIObject = uiObject;
			mMaterial = material;
			AddTableColumn ("Parameters", true, false);
			AddTableColumn ("Parameters1", true, false);
			AddTableColumn ("Parameters2", true, false);
			ResetTableDefaults ();
			MatchParent ();
			ShowColumnHeaders = false;
		}
	}

	partial class StrengthTable<T>
	{
		/// <summary>
		/// One row per check of the template's kind, with demand and capacity in the template's
		/// unit where the kind has them.
		/// </summary>
		public StrengthTable (string element,
				Func<IProgramTextReport, IEnumerable<T>> getItems, Func<T, IEnumerable<CheckResult>> getChecks,
				BaseReportTable parent, CheckResult template)
			: base (parent, template.CheckTitle)
		{
			mTemplate = template;
			mGetItems = getItems;
			mGetChecks = getChecks;
			AddTableColumn (element, true, false);
			AddTableColumn ("Result Case", true, false);
			AddTableColumn ("Reference", true, false);
			if (AddDemandCapacity)
			{
				AddTableColumn ("Demand", template.Unity.Unit, true, false);
				AddTableColumn ("Capacity", template.Unity.Unit, true, false);
			}
			AddTableColumn ("Unity", ETUnit.UNITLESS_UNIT, true, true);
			AddTableColumn ("Details", true, false);
			ResetTableDefaults ();
			MatchParent ();
		}
	}
}
