using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Inspectors.Results;
using IXRARIX.VisualFoundation.Management.ViewModels;
using Xunit;

namespace IXRARIX.Tests.Program
{
	public class ReviewTests
	{
		/// <summary>
		/// A 144 psf load over the whole foundation with a moment that takes it from 72 psf at the
		/// +Y edge to 216 psf at the -Y edge: the slab settles as a plane, so the soil pressure is
		/// the load's (within the few per cent the lumped soil springs give at the edges), and a
		/// grade beam at y = 60 in settles with it, unbent. The result view, the case inspector, the
		/// plate result at a point, the plate design, the grade-beam graph and the find tool's table
		/// all show it.
		/// </summary>
		[Fact]
		public void ResultsAreShownByCaseLocationGraphAndTable()
		{
			var vf = Slab.New();
			var p = vf.Project();
			Assert.True(vf.AddGradeBeam(new Point3D(-60, 60, 0), new Point3D(60, 60, 0)));
			var inertia = 240.0 * 240 * 240 * 240 / 12;
			Assert.True(vf.SetFullBoundaryLoad(vf.Case("D"), true, -0.001, 0.0005 * inertia / 120, 0));
			double Bearing(double y) => 0.001 - 0.0005 * y / 120;
			var k = p.Areas.Single().SubgradeModulus;

			ResultFilter.Filter.InitializeResultCases();
			Assert.Equal(p.Results.Select(r => r.FullName), ResultFilter.Filter.VisibleResultCaseOptions.Select(o => o.Case.FullName));
			var rc = p.Results.Single(r => r.Parent.EffectiveEquation == "D");
			ResultFilter.Filter.VisibleResultCase = rc;

			var summary = new UIResultCase(rc, p.Criteria.SlidingCoefficientOfFriction);
			Assert.Equal(57.6, summary.StaticsCheck.Reaction, 6);
			Assert.Equal(0.5 * 57.6, summary.SlidingFriction, 6);
			Assert.InRange(summary.DisplacementZ.Min, -Bearing(-120) / k * 1.05, -Bearing(-120) / k * 0.95);
			Assert.InRange(rc.Extremes.Plates.BearingPressure.Min, Bearing(120) * 0.95, Bearing(120) * 1.05);

			var here = new PlateResultsAtLocation(_ => { }) { XLocation = 30, YLocation = 60 };
			var plate = rc.PlateResults.First(r => r.Plate.IsPointContained(new Point3D(30, 60, 0), true));
			var bearing = plate.ResultAtPoint(30, 60).BearingPressure;
			Assert.Equal(plate.PlateName, here.PlateAtLocation);
			Assert.Equal(Unit.ShowWithUnit(bearing, ETUnit.PRESSURE_UNIT), here.BearingAtLocation);
			Assert.InRange(bearing, Bearing(60) * 0.98, Bearing(60) * 1.02);

			Assert.All(p.Design.DesignPlates.SelectMany(d => new[] { true, false }.SelectMany(top => d.Check.AsRequired(top, top).Concat(d.Check.AsRequired(top, !top)))),
				a => Assert.Equal(0.0018 * 12 / 2, a.Item2, 9));

			var beam = rc.MemberResults.ToList();
			var settlement = MemberGraphFilter.GetResults(beam, "Displacement", out var unit);
			Assert.Equal(ETUnit.LENGTH_SMALL_UNIT, unit);
			Assert.Equal(beam.Sum(b => b.Locations), settlement.Length);
			Assert.All(settlement, d => Assert.InRange(d, -Bearing(60) / k * 1.02, -Bearing(60) / k * 0.98));
			MemberGraphFilter.GetResults(beam, "Moment", out unit);
			Assert.Equal(ETUnit.MOMENT_UNIT, unit);

			var findTool = new TextReport(vf.Project, ReportStatus.SystemReport);
			findTool.SetSingleResultCaseFilter(rc.FullName);
			var table = (ReportTable)findTool.AvailableTables.Single(t => t.Title == "Bearing Pressures and Displacements");
			findTool.SetSingleTable(table, true);
			Assert.Equal(p.Model.Plates.Sum(pl => pl.NodeCount), table.GeneratedRowCount);
			Assert.True(table.RowsContain(plate.Plate));
			Assert.All(Enumerable.Range(0, table.GeneratedRowCount), row => Assert.Equal(rc.FullName, table.GeneratedCell(row, 1).ToString()));
		}
	}
}
