/*
 * Script commands that change a foundation model and read its reports and results. Most setters
 * wrap their change in a lambda and pass it to EditModel, and most numeric inputs first go through
 * Conv with a unit category. The load commands pick their target objects from Model when called,
 * build the load objects right away, and only add them to the model's Loads inside the EditModel
 * lambda. Slab shape setters go through MeshSensitivity1, which sends each change to the callback
 * that matches the slab's shape or returns an error message. The query methods read
 * Model.ResultCases, Model.Results and the model's reports directly, without EditModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Resources;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Report;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Meshing;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using MoreLinq;
using IXRARIX.VisualFoundation.Data;

namespace IXRARIX.VisualFoundation.Management
{
    public partial class VFScript : IScript
    {
        // Project Data
        public void Title(string title)
        {
            // A null title is stored as an empty string, so the model never holds null here; the
            // same applies to billing and notes below.
            EditModel(t => t.ProjectTitle = title ?? "");
        }

        public void BillingInformation(string billing)
        {
            EditModel(t => t.BillingInformation = billing ?? "");
        }

        public void Notes(string notes)
        {
            EditModel(t => t.ProjectNotes = notes ?? "");
        }

        // Model Stuff

        public void SetNodalTolerance(double tolerance)
        {
            // The tolerance is converted with the small-length unit category, while slab sizes
            // below use large-length conversions.
            EditModel(t => t.NodalTolerance = Conv(ETUnit.LENGTH_SMALL_UNIT, tolerance));
        }

        public void SetMeshType(MeshDensityType type)
        {
            EditModel(t => t.MeshType = type);
        }

        public void SetCustomMeshType(int elementCount)
        {
            EditModel(t =>
            {
                // Picking an element count also forces the density type to UserDefined, so callers
                // do not have to call SetMeshType first.
                t.MeshType = MeshDensityType.UserDefined;
                t.ApproximateElementCount = elementCount;
            });
        }

        public void SetConcreteEFactor(double factor)
        {
            // Unlike the other setters, this one edits through ActiveCommand rather than this
            // class's EditModel.
            ActiveCommand.EditModel(c => { c.ConcreteEFactor = factor; });
        }

        public void SetOverlapThicknessType(string setting)
        {
            // First throws InvalidOperationException when no option name matches the setting, so
            // an unknown name stops the command before any edit is made.
            var opt = FoundationBoundary.ThicknessOptions.First(o => SameName(o.Name, setting));

            // Only the tuple's second item, the option value, is stored; the name was used just
            // for the lookup.
            EditModel(c => c.OverlapThicknessType = opt.Item2 );
        }

        public void SetOverlapModulusType(string setting)
        {
            var opt = FoundationBoundary.ModulusOptions.First(o => SameName(o.Name, setting));

            EditModel(c => c.OverlapModulusType = opt.Item2);
        }

        public void SetOverturningSafetyFactor(double fs)
        {
            EditModel(c => c.OverturningSafetyFactor = fs);
        }

        public void SetUpliftSafetyFactor(double fs)
        {
            EditModel(c => c.UpliftSafetyFactor = fs);
        }

        public void SetSlidingSafetyFactor(double fs)
        {
            EditModel(c => c.SlidingSafetyFactor = fs);
        }

        public void SetReduceSeismicOverturning(bool reduce)
        {
            EditModel(c => c.ReduceSeismicOverturning = reduce);
        }

        public void SetAdditionalSlidingResistanceX(double resistance)
        {
            // Force inputs go through the force unit category, while the safety factors and
            // friction coefficient above and below are stored as given, without conversion.
            EditModel(c => c.AdditionalSlidingResistanceX = Conv(ETUnit.FORCE_UNIT, resistance));
        }

        public void SetAdditionalSlidingResistanceY(double resistance)
        {
            EditModel(c => c.AdditionalSlidingResistanceY = Conv(ETUnit.FORCE_UNIT, resistance));
        }

        public void SetAllowableBearingPressure(double pressure)
        {
            EditModel(c => c.AllowableBearingPressure = Conv(ETUnit.PRESSURE_UNIT, pressure));
        }

        public void SetWindAndSeismicBearingIncrease(double factor)
        {
            EditModel(c => c.WindAndSeismicBearingIncrease = factor);
        }

        public void SetSlidingCoefficientOfFriction(double coefficient)
        {
            EditModel(c => c.SlidingCoefficientOfFriction = coefficient);
        }

        public void SetPassivePressure(double pressure)
        {
            EditModel(c => c.PassivePressure = Conv(ETUnit.PRESSURE_UNIT, pressure));
        }

        public void SetSubgradeModulus(Area slab, double modulus)
        {
            EditModel(t => t.SubgradeModulus = Conv(ETUnit.DENSITY_UNIT, modulus));
        }

        public void SetSlabThickness(Area slab, double thickness)
        {
            EditModel(t => t.Mesh.Thickness = Conv(ETUnit.LENGTH_SMALL_UNIT, thickness));
        }

        public void SetHeight(Area slab, double height)
        {
            // For a circle the given height is a diameter, so the radius is set to half of it: a
            // height of 10 becomes a radius of 5 after conversion. No polygon callback is given,
            // so polygon slabs get the error message.
            EditModel(MeshSensitivity1(circle: t => t.Radius = ConvLL(height) / 2, rectangle: t => t.Height = ConvLL(height)));
        }

        public void SetWidth(Area slab, double width)
        {
            EditModel(MeshSensitivity1(circle: t => t.Radius = ConvLL(width) / 2, rectangle: t => t.Width = ConvLL(width)));
        }

        public void SetTheta(Area slab, double theta)
        {
            EditModel(s => s.Theta = Conv(ETUnit.ANGLE_UNIT, theta));
        }

        public void SetRadius(Area slab, double radius)
        {
            EditModel(s => s.Radius = Conv(ETUnit.LENGTH_LARGE_UNIT, radius));
        }

        public void SetSideCount(Area slab, int sideCount)
        {
            EditModel(s => s.SideCount = sideCount);
        }

        public void SetLength(Area slab, double length)
        {
            EditModel(s => s.SideLength = ConvLL(length));
        }

        /// <summary>
        /// Builds an edit delegate that returns null on success or an error message. Each callback
        /// that is left null makes that shape an error, and a customized vertex list slab is always
        /// an error.
        /// </summary>
        EditModelArgs MeshSensitivity1( Action<Area> rectangle = null, Action<Area> circle = null, Action<Area> poly= null)
        {
            return t =>
            {
                switch (t.Type)
                {
                    case Area.AreaType.CustomizedVertexList:
                        return "Operation not valid for a generic slab.";
                    case Area.AreaType.Rectangle:
                        if (rectangle == null)
                            return "Operation not valid for a rectangular slab.";
                        rectangle(t);
                        break;                        
                    case Area.AreaType.Circle:
                        if (circle == null)
                            return "Operation not valid for a circular slab.";
                        circle(t);
                        break;
                    case Area.AreaType.EqualSidedPolygon:
                        if (poly == null)
                            return "Operation not valid for a polygon slab.";
                        poly(t);
                        break;
                }

                return null;
            };
        }

        /// <summary>
        /// Wraps an action so that it always reports success with a null message.
        /// </summary>
        EditModelArgs MeshSensitivity2(Action<Area> action)
        {
            return t =>
            {
                action(t);
                return null;
            };
        }

        /// <summary>
        /// Returns a reinforcement transform instead of applying it, so the caller decides when and
        /// on which reinforcement it runs.
        /// </summary>
        public Func<SlabReinforcement, Return<SlabReinforcement>> AddBarPatternOptions((string, double)[] barPatterns, bool xBarsTop, double bottomCover)
        {
            return reinf =>
            {
                // The bar patterns are checked each time the transform runs, and a failure comes
                // back as the error without any change to the reinforcement.
                var patterns = OptimizeOptions(barPatterns);
                if (patterns.Error != null)
                    return patterns.Error;

                // The single-layer variant sets one layer, the x-bars-top flag and the bottom
                // cover, and switches the design approach to Optimize.
                return reinf.WithUseOneLayer(true).WithSingleMatXBarsTop(xBarsTop).WithBottomCover(Conv(ETUnit.LENGTH_SMALL_UNIT, bottomCover)).WithDesignApproach(DesignApproach.Optimize).WithBarPatterns(new OptimizationSets(patterns.Item));
            };
        }

        public Func<SlabReinforcement, Return<SlabReinforcement>> AddBarPatternOptions((string, double)[] barPatterns, bool topXTop, double topCover, bool bottomXTop, double bottomCover)
        {
            return reinf =>
            {
                var patterns = OptimizeOptions(barPatterns);
                if (patterns.Error != null)
                    return patterns.Error;

                // The two-layer variant sets the x-bars-top flag and cover for the top and bottom
                // mats separately, plus the pattern set and Optimize approach.
                return reinf.WithUseOneLayer(false).WithBarPatterns(new OptimizationSets(patterns.Item))
                    .WithTopXBarsTop(topXTop).WithTopCover(Conv(ETUnit.LENGTH_SMALL_UNIT, topCover))
                    .WithBottomXBarsTop(bottomXTop).WithBottomCover(Conv(ETUnit.LENGTH_SMALL_UNIT, bottomCover))
                    .WithDesignApproach(DesignApproach.Optimize);
            };
        }
        public void SetSubgradeIncrementOfSoilPorMembers(double increment, Func<Member, bool> filter=null)
        {
            filter = filter ?? (t => true);
            // Where is lazy, so the filter runs over Model.Members only when EditModel runs the
            // lambda, not when this method is called.
            var members = Model.Members.Where(filter);

            EditModel(m => members.ForEach(t =>
            {
                // A zero increment turns ModifySubgrade off and leaves the stored
                // SubgradeIncrement as it was; any nonzero value turns it on and stores the
                // converted value.
                t.ModifySubgrade = !DoubleUtility.IsZero(increment);
                if (t.ModifySubgrade)
                    t.SubgradeIncrement = Conv(ETUnit.DENSITY_UNIT, increment);
            }));
        }

        public void SetSubgradeIncrementOfSoilPorMembers(double increment, IEnumerable<Member> members = null)
        {
            // A null collection means every member in the model.
            members = members ?? Model.Members;

            EditModel(m => members.ForEach(t =>
            {
                t.ModifySubgrade = !DoubleUtility.IsZero(increment);
                if (t.ModifySubgrade)
                    t.SubgradeIncrement = Conv(ETUnit.DENSITY_UNIT, increment);
            }));
        }




        #region Run Command

        [Obsolete]
        public void RunCommand(string commandName)
        {
            // Single throws if no method or more than one method has this exact name, so
            // overloaded names cannot be run this way.
            var method = ScriptingUtilities.GetMethods(typeof(VFScript))
                .Single(x => x.Name == commandName);

            // The script itself is passed as the only argument, so the target method must take one
            // parameter that accepts a VFScript.
            method.Invoke(this, new object[] { this });
        }

        #endregion

        #region AreaLoad

        [Obsolete]
        public void AreaDeadLoad(double w, Func<Area, bool> memberFilter=null, Func<Area, bool> slabFilter = null)
        {
            // Only a vertical load is applied, with both moments set to zero, and only slabFilter
            // is passed on.
            AreaLoad(w, 0, 0, slabFilter);
        }

        public void AreaLoad(double w, double mx, double my, Func<Area,bool> filter=null)
        {
            filter = filter ?? (t => true);
            // ToArray builds all the load objects now, so the filter sees the model as it is at
            // call time; with no filter, every area gets a load.
            var areaLoad = Model.Areas.Where(filter).Select(p => Build(p, w, mx, my)).ToArray();

            EditModel(t => areaLoad.ForEach(t.Loads.Add));
        }

        static AreaLoad Build(Area area, double w, double mx, double my)
        {
            // The vertical load uses the surface-force unit category and the moments use the
            // surface moment-load category.
            return new AreaLoad(area)
            {
                Fz = Conv(ETUnit.SURFACE_AREA_FORCE_UNIT, w),
                Mx = Conv(ETUnit.SURFACE_AREA_VOLUMETRIC_MOMENT_LOAD, mx),
                My = Conv(ETUnit.SURFACE_AREA_VOLUMETRIC_MOMENT_LOAD, my),
            };
        }

        #endregion

        #region PierLoad

        public void AddPierLoadToAll(double fx, double fy, double fz, double mx, double my, Func<Pier, bool> filter = null)
        {
            filter = filter ?? (t => true);

            // Each pier that passes the filter gets its own PierLoad with the same converted
            // components.
            var loads = Model.Piers.Where(filter).Select(p => Build(p, fx, fy, fz, mx, my)).ToArray();

            EditModel(t => loads.ForEach(t.Loads.Add));
        }

        static PierLoad Build(Pier pier, double fx, double fy, double fz, double mx, double my)
        {
            return new PierLoad(pier)
            {
                Fx = Conv(ETUnit.FORCE_UNIT, fx),
                Fy = Conv(ETUnit.FORCE_UNIT, fy),
                Fz = Conv(ETUnit.FORCE_UNIT, fz),

                Mx = Conv(ETUnit.MOMENT_UNIT, mx),
                My = Conv(ETUnit.MOMENT_UNIT, my)
            };
        }

        #endregion

        #region MemberLoad

        public void MemberLoad(double fx, double fy, double fz, double mx, double my, bool distributed, bool local, Func<Member, bool> filter=null)
        {
            filter = filter ?? (t => true);
            // As with area loads, the loads are built eagerly and added later inside EditModel.
            var loads = Model.Members.Where(filter).Select(p => Build(p, fx, fy, fz, mx, my, distributed, local)).ToArray();

            EditModel(t => loads.ForEach(t.Loads.Add));
        }

        /// <summary>
        /// The inputs are read as per-length values, using the linear force and moment unit
        /// categories.
        /// </summary>
        static MemberLoad Build(Member member, double fx, double fy, double fz, double mx, double my, bool distributed = true, bool local = false)
        {
            var load = new MemberLoad(member)
            {
                Fx = Conv(ETUnit.LINEAR_MOMENT_FORCE_UNIT, fx),
                Fy = Conv(ETUnit.LINEAR_MOMENT_FORCE_UNIT, fy),
                Fz = Conv(ETUnit.LINEAR_MOMENT_FORCE_UNIT, fz),

                Mx = Conv(ETUnit.LINEAR_MOMENT_MOMENT_UNIT, mx),
                My = Conv(ETUnit.LINEAR_MOMENT_MOMENT_UNIT, my),
            };

            // For a load that is not distributed, a second MemberLoad is built with the extra
            // constructor argument 1. It keeps the first load's X1File and X2File and multiplies
            // each per-length value by the member length, so 2 per unit length on a member of
            // length 5 becomes 10.
            if(!distributed)
                load = new MemberLoad(member, 1)
                {
                    X1File = load.X1File,
                    X2File = load.X2File,

                    Fx = load.Fx * member.Length,
                    Fy = load.Fy * member.Length,
                    Fz = load.Fz * member.Length,

                    Mx = load.Mx * member.Length,
                    My = load.My * member.Length,
                };

            // Local is set after the possible replacement, so it applies to both distributed and
            // non-distributed loads.
            load.Local = local;

            return load;
        }

        #endregion

        public IReportTable GetTable(string title)
        {
            // Reports are searched in the order Model.All returns them, and the first report that
            // has a matching table wins.
            foreach (var report in Model.All<IReport>())
            {
                // Titles are matched case-insensitively with invariant culture.
                var table = report.FindTableBy(t => string.Equals(t.Title, title, StringComparison.InvariantCultureIgnoreCase));

                if (table != null)
                    return table;
            }

            // Null means no report has a table with that title.
            return null;
        }


        public IReportTable GetTable(IReportTable table)
        {
            // Looks the table up again by title in the current model, which can return a different
            // object than the one passed in.
            return GetTable(table.Title);
        }
        
        // Results
        public ResultCase GetCase(string name)
            => Model.ResultCases.Single(c => c.FullName == name);

        /// <summary>
        /// Falls back to the first result case when none is active, and returns null when the model
        /// has no cases.
        /// </summary>
        public ResultCase GetDefaultCase()
            => Model.ActiveResultCase ?? Model.ResultCases.FirstOrDefault();
        
        public double GetMax(Func<ResultCase, ResultRange> func)
            => GetMaxMin(func, true);

        public double GetMin(Func<ResultCase, ResultRange> func)
            => GetMaxMin(func, false);

        public double GetMaxMin(Func<ResultCase, ResultRange> func, bool max)
        {
            // Each case's range gives its Max or Min, and the extreme of those per-case values is
            // then taken across all cases.
            var values = Model.ResultCases.Select(r => func(r).Map(ex => max ? ex.Max : ex.Min)).ToArray();

            return max ? Max(values) : Min(values);
        }

        public IPlateResultLocation GetPlateResultAtCenter(PlateResult pr)
        {
            return pr.ResultAtCenter();
        }

        public IPlateResultLocation GetPlateResultAtPoint(PlateResult pr, double internalX, double internalY)
        {
            return pr.ResultAtPoint(internalX, internalY);
        }

        // Mesh
        public PlateMeshingInfo GetMeshingInfo(Area slab)
        {
            // Plate results whose model object is not a MeshedPlate count as not matching. The
            // first match wins, and null comes back when the slab has none.
            return Model.Results.PlateResults
                .Where(pr => (pr.ModelObject as MeshedPlate)?.BelongsTo(slab) ?? false)
                .Select(pr => pr.PlateMeshingInfo).FirstOrDefault();
        }

        public PileResult GetResult(Pile p)
        {
            // First throws when the pile has no result; the model object is compared with ==.
            return Model.Results.PileResults.First(r => r.ModelObject==p);
        }

        public PileResult GetResultAtStation(Pile p, double station)
        {
            return Model.Results.PileResults.First(r => r.ModelObject == p);
        }

        #region Useful Methods

        #region Scripting

        public double Max(double a, double b)
        {
            return DoubleUtility.Max( a, b);
        }

        public double Max(IEnumerable<double> list)
        {
            // The sequence is copied into an array before the utility call.
            return DoubleUtility.Max(list.ToArray() );
        }

        public double Min(double a, double b)
        {
            return DoubleUtility.Min(a, b);
        }

        public double Min(IEnumerable<double> list)
        {
            return DoubleUtility.Min(list.ToArray());
        }

        #endregion

        #endregion
    }
}
