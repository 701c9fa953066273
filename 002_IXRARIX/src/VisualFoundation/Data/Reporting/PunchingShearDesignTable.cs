/*
 * Reports punching shear checks. First it writes one row for each check result of each design
 * punching group whose combination name matches the parent name of a result case in the report.
 * Then it adds placeholder rows for piles, piers and walls that are not the sole object of any
 * group. Every row is keyed to a PunchingData item carrying a running id that increases for each
 * group and each placeholder, so ids do not repeat within one generation. Placeholder rows use NaN
 * for the forces and 0 for unity. In test mode the method returns true at the first row it would
 * write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.Design.Plates.Concrete.SlabDesign.Punching;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Reporting;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
  public class PunchingShearDesignTable : BaseReportTable
  {
    public const string TitleString = "Punching Shear Capacity";

    public PunchingShearDesignTable()
      : base(TitleString, TableGroup.Design, true)
    {
      AddTableColumn("Name", true);
      AddTableColumn("Location", true);
      AddTableColumn("Combination Name", true);
      AddTableColumn("Effective Equation");
      AddTableColumn("Applied Load", ETUnit.FORCE_UNIT);
      AddTableColumn("Pile Reaction", ETUnit.FORCE_UNIT);
      AddTableColumn("Bearing Resultant", ETUnit.FORCE_UNIT);
      AddTableColumn("Footing Weight", ETUnit.FORCE_UNIT);
      AddTableColumn("Vu", ETUnit.FORCE_UNIT, true);
      AddTableColumn("ϕVn", ETUnit.FORCE_UNIT, true);
      AddTableColumn("Unity", ETUnit.UNITLESS_UNIT, true, true);
      AddTableColumn("Reinforcement");
      AddTableColumn("Details", true);

      ResetTableDefaults();

      // Uses the unity default filter unchanged.
      ExtremeFilter = ExtremeFilter.UnityDefault;
    }

    public override string Description
    {
      get
      {
        return "Displays one row per punching shear group check location per result case with capacity design results.";
      }
    }

    public override ReportTable CloneDefault()
    {
      return new PunchingShearDesignTable();
    }

    public override Type DataType
    {
      get { return typeof(PunchingData); }
    }

    protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
    {
      bool shown = false;
      // Pre-incremented before use, so the first group gets id 1.
      var id = 0;

      IReadOnlyList<DesignPunchingGroup> punches = report.Project.Design.DesignPunchingGroups;

      foreach (var punch in punches)
      {
        // Created once per group and shared by all of that group's check rows, so those rows carry
        // the same id.
        var data = new PunchingData(punch.Name, ++id);

        foreach (PunchingCheck.CheckResult check in punch.Check.Checks)
        {
          // Matches the check's combination name against each result case's parent name; several
          // matching cases still give one row.
          if (report.ResultCases.Any(rc => rc.Parent.Name == check.Demand.Info.CombinationName))
          {
            //Found a check with a showable result case

            if (testOnly)
              return true;

            //Name, Location, Combinatin Name, Effective Equation, Applied Load, Pile Reaction, Bearing Resultant, Footing Weight, Vu, Capacity, Unity, Reinforcement, Details
            TableRow row = AddRow(data);
            int column = 0;
            row.AddCell(column++, punch.Name);
            // An empty string is substituted if the centroid text is null.
            row.AddCell(column++, punch.Boundary.Centroid.PrintXY() ?? "");
            row.AddCell(column++, check.Demand.Info.CombinationName);
            row.AddCell(column++, check.Demand.Info.EffectiveEquation);
            row.AddCell(column++, check.Demand.AppliedLoadResultant);
            row.AddCell(column++, check.Demand.PileForceResultant);
            row.AddCell(column++, check.Demand.BearingResultant);
            row.AddCell(column++, check.Demand.FootingWeight);
            row.AddCell(column++, check.Demand.Vu);
            row.AddCell(column++, check.Unity.Capacity);
            row.AddCell(column++, check.Unity.Ratio);
            row.AddCell(column++, punch.Check.ReinfDisplay);
            // The check's error text, when present, is appended after the detail strings.
            var details = check.Unity.Details.Select(d => d.Display).ToList();
            if (check.Unity.Error != null)
              details.Add(check.Unity.Error);
            row.AddCell(column++, DisplayDetails.Display(details));
            shown = true;
          }
        }
      }

      //List the areas which intersected other perimeters
      var model = report.Project.Model;
      // Piles, piers and walls are upcast to BaseData so they can be looped over together by ID
      // and Name.
      var all = model.Piles.Concat<BaseData>(model.Piers).Concat<BaseData>(model.Walls);
      // Only groups that check exactly one object count here. If one group checks pile 5 and pile
      // 6 together, neither ID is collected, so both get a placeholder row below, as does any
      // member that is in no group.
      var shownIds = punches.Where(g => g.Check.Objects.Count == 1).SelectMany(g => g.Check.Objects).ToHashSet();

      foreach (BaseData member in all)
      {
        if (!shownIds.Contains(member.ID))
        {
          if (testOnly)
            return true;

          // The id keeps counting on from the groups, so placeholder ids follow the last group id.
          AddSkipRow(new PunchingData(member.Name, ++id));
          shown = true;
        }
      }

      return shown;
    }

    /// <summary>
    /// Writes thirteen cells, one per column, with text placeholders and NaN values in place of
    /// results.
    /// </summary>
    private void AddSkipRow(PunchingData data)
    {
      TableRow row = AddRow(data);
      int column = 0;
      row.AddCell(column++, data.Name); //Name
      row.AddCell(column++, "Intersects Other Perimeters"); //Location
      row.AddCell(column++, "N.A."); //Combo
      row.AddCell(column++, "N.A."); //Equation
      row.AddCell(column++, double.NaN); //Applied Load
      row.AddCell(column++, double.NaN); //Pile Reaction
      row.AddCell(column++, double.NaN); //Bearing Resultant
      row.AddCell(column++, double.NaN); //Footing Weight
      row.AddCell(column++, double.NaN); //Vu
      row.AddCell(column++, double.NaN); //Capacity
      row.AddCell(column++, 0d); //Unity 0 because the check should pass out of consideration
      row.AddCell(column++, "N.A."); //Reinforcement
      row.AddCell(column++, "N.A.");
    }

    public override bool IsAvailableForProject(IReadOnlyProject project)
    {
      return project.Design.DesignPunchingGroups.Any(); //If any at all, assume at least one checked
    }

    /// <summary>
    /// Minimal row key for the table: name and id are fixed at construction, it is never selected,
    /// IsValid returns null and project assignment does nothing.
    /// </summary>
    private class PunchingData : IBaseData, IID
    {
      private readonly string name;
      private readonly int id;

      public PunchingData(string name, int id)
      {
        this.name = name;
        this.id = id;
      }

      public string Name
      {
        get { return name; }
      }

      public bool IsSelected
      {
        get { return false; }
      }

      public int ID
      {
        get { return id; }
      }

      public string? IsValid()
      {
        return null;
      }

      public void PrivateProjectAssignment(IBaseData data)
      {
      }
    }

    public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern)
    {
      // Offered for the same design view as the slab shear table.
      return designType == DesignViewResult.ShearFactor;
    }
  }
}
