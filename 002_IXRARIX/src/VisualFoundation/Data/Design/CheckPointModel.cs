/*
 * Builds the outlines at which a foundation is checked and picks the analysis result cases to
 * design with. The constructor makes one boundary for each pier and pile, offset by the model's
 * minimum depth, and a plan rectangle for each member. It also keeps the model so that boundary
 * and hole queries can be forwarded to it. Each boundary holds a flexure outline and a shear
 * outline, and SmartShearBoundary chooses between them for each result case.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Design
{
    internal class CheckPointModel
    {
        private readonly IReadOnlyList<CheckPointBoundary> mBoundaries;
        private readonly IReadOnlyList<ResultCase> mDesiredResultCases;
        private readonly IReadonlyModel mModel;

        public IReadOnlyList<CheckPointBoundary> Boundaries => mBoundaries;
        public IReadOnlyList<ResultCase> DesiredResultCases => mDesiredResultCases;

        public CheckPointModel(IReadonlyModel model, Criteria criteria, IEnumerable<ResultCase> analysisResults)
        {
            // Boundaries are listed columns first, then piles, then members, and are held in an
            // immutable list so callers cannot change them.
            mBoundaries = MakeColumns(model)
                .Concat(MakePiles(model))
                .Concat(MakeBeamsAndWalls(model))
                .ToImmutableList();
            mDesiredResultCases = FindDesiredResults(analysisResults, criteria)
                .ToImmutableList();
            mModel = model;
        }

        private IEnumerable<CheckPointBoundary> MakeColumns(IReadonlyModel model)
        {
            return model.Piers.Select(column => new CheckPointColumn(column, model.MinD(column, true)));
        }

        private IEnumerable<CheckPointBoundary> MakePiles(IReadonlyModel model)
        {
            return model.Piles.Select(pile => new CheckPointPile(pile, model.MinD(pile, false)));
        }

        private static IEnumerable<CheckPointBoundary> MakeBeamsAndWalls(IReadonlyModel model)
        {
            return model.AllMembers.Select(member => new CheckPointMember(member));
        }

        private static IEnumerable<ResultCase> FindDesiredResults(IEnumerable<ResultCase> results, Criteria criteria)
        {
            // Null entries are dropped before r.Parent is read, so a null in the input is skipped
            // rather than throwing.
            return results.Where(r => r != null && UseForDesign(r.Parent, criteria.ConcreteCriteria.UseSeismicOverstrength));
        }

        public static bool UseForDesign(FactoredCombination combo, bool useSeismicOverstrength)
        {
            // A combination qualifies if it is a Strength combination or its type is 0, the enum
            // default. A combination without seismic load qualifies whatever the flag is. A
            // seismic one qualifies only when IsSeismicOS equals the setting; for example, an
            // overstrength combination is excluded when useSeismicOverstrength is false.
            return (combo.CombinationType == CombinationType.Strength || combo.CombinationType == 0)
                   && (combo.ContainsSeismic == false || combo.IsSeismicOS == useSeismicOverstrength);
        }

        public bool IsPointInOutsideBoundary(IPoint3D pt, bool includeSides)
        {
            return mModel.HasABoundaryAt(pt, includeSides);
        }

        public bool IsPointInHole(IPoint3D pt)
        {
            return mModel.InAHole(pt);
        }
    }

    internal abstract class CheckPointBoundary
    {
        private readonly IPolygon3D mFlexureBoundary;
        private readonly IPolygon3D mShearBoundary;

        public IPolygon3D FlexureBoundary => mFlexureBoundary;

        protected CheckPointBoundary(IPolygon3D flexureBoundary, IPolygon3D shearBoundary)
        {
            mFlexureBoundary = flexureBoundary;
            mShearBoundary = shearBoundary;
        }

        /// <summary>
        /// Flexure and shear share one polygon here, so SmartShearBoundary returns the same outline
        /// whatever the support reports.
        /// </summary>
        protected CheckPointBoundary(IPolygon3D boundary) : this(boundary, boundary)
        {
        }

        public IPolygon3D SmartShearBoundary(ResultCase resultCase)
        {
            // When the support is in tension, shear is checked at the face outline instead of the
            // outline offset by d.
            return IsTensionAtSupport(resultCase)
                       ? FlexureBoundary
                       : mShearBoundary;
        }

        protected abstract bool IsTensionAtSupport(ResultCase resultCase);
    }

    internal class CheckPointColumn : CheckPointBoundary
    {
        private readonly Pier mColumn;

        /// <summary>
        /// Flexure is checked at the face of the column, shear at the effective depth d from it.
        /// </summary>
        public CheckPointColumn(Pier column, double d) : base(column.OutlineWithOffset(0.0), column.OutlineWithOffset(d))
        {
            mColumn = column;
        }

        protected override bool IsTensionAtSupport(ResultCase resultCase)
        {
            var supportForce = 0.0;
            foreach (var serviceCaseAndFactor in resultCase.Parent.CasesAndFactors)
            {
                // The factored vertical force is summed over the combination's service cases, and
                // a case with no load for this pier adds 0. For example, factors 1.2 and 1.6 with
                // Fz of -10 and 5 give -12 + 8 = -4.
                supportForce += serviceCaseAndFactor.Value * (serviceCaseAndFactor.Key.PierLoads.FirstOrDefault(l => l.Element == mColumn)?.Fz ?? 0);
            }

            // Zero counts as tension, so a pier with no load in any case uses the face outline.
            // The sum of -4 from the example above selects the shear outline at d.
            return supportForce >= 0;
        }
    }

    internal class CheckPointPile : CheckPointBoundary
    {
        private readonly Pile mPile;

        /// <summary>
        /// Flexure is checked at the face of the pile, shear at the effective depth d from it.
        /// </summary>
        public CheckPointPile(Pile pile, double d) : base(pile.OutlineWithOffset(0.0), pile.OutlineWithOffset(d))
        {
            mPile = pile;
        }

        protected override bool IsTensionAtSupport(ResultCase resultCase)
        {
            // If there is no result for this pile, the force defaults to 1 and the pile is treated
            // as in tension. Unlike the column test, a force of exactly zero does not count as
            // tension here.
            return (resultCase.PileResults.FirstOrDefault(pr => pr.DataObject == mPile)?.Force ?? 1) > 0;
        }
    }

    internal class CheckPointMember : CheckPointBoundary
    {
        /// <summary>
        /// The member's plan rectangle, its width about the member line.
        /// </summary>
        public CheckPointMember(Member member) : base(CreateRectangle(member, member.Width))
        {
        }

        private static IPolygon3D CreateRectangle(ILine3D line, double thickness)
        {
            var points = new List<IPoint3D>();
            // BoundaryCreator fills the list through the ref argument, using the member's end
            // points and width.
            BoundaryCreator.CreateRectangle(new Point3D(line.StartPoint), new Point3D(line.EndPoint), thickness, ref points);
            return new Polygon3D(points);
        }

        protected override bool IsTensionAtSupport(ResultCase resultCase)
        {
            // Both outlines of a member are the same rectangle, so the result does not change the
            // shear outline chosen.
            return true;
        }
    }
}
