using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Data.Load;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Members.Steel;
using IXRARIX.Design.Members.Steel.SteelCheck;
using IXRARIX.Design.Members.Wood;
using IXRARIX.Design.Members.Wood.WoodCheck;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;

namespace IXRARIX.VisualFoundation.Data.Design
{
    public class PileDesigner
    {
        /// <summary>
        /// An exception for one pile, such as a missing section, becomes a failed check carrying
        /// the message, so the other piles are still designed. Cancellation also lands in this
        /// catch, since GetPileResult throws inside the try.
        /// </summary>
        public static IReadOnlyList<PileCheck> CheckMany(IReadOnlyList<DesignPile> designPiles, IReadOnlyList<ResultCase> results, CancellationToken cancel)
        {
            return designPiles.Select(designPile =>
            {
                try
                {
                    return new PileCheck(designPile.Pile.ID, Checks(designPile), SoilCheck(designPile));
                }
                catch (System.Exception e)
                {
                    return new PileCheck(designPile.Pile.ID, "Pile design failed.\nDetails: " + e.Message);
                }
            }).ToImmutableArray();
            // Only result cases whose combination type matches the soil demand level are checked.
            // A compression force (negative) is compared with the compression capacity; zero or
            // positive uses tension. A missing pile result counts as zero force and zero
            // displacement.
            List<PileSoilCheck> Checks(DesignPile designPile)
            {
                PileSoilCapacity soil = designPile.SoilCapacity;
                return results
                    .Where(resultCase => PileDesignMatches(soil.DemandLevel, resultCase.Parent.CombinationType))
                    .Select(resultCase =>
                    {
                        var result = GetPileResult(resultCase, designPile.Pile);
                        var force = result?.Force ?? 0;

                        return new PileSoilCheck(force, force < 0 ? soil.Compression : soil.Tension, DesignController.GetFCInfo(resultCase.Parent), result?.Displacement ?? 0);
                    }).ToList();
            }

            // Despite its name, this performs the member design check. It returns null when the
            // pile has no parameters or design is disabled.
            MemberCheck SoilCheck(DesignPile designPile)
            {
                var pile = designPile.Pile;
                var param = designPile.Parameters;
                if (param == null || !param.Enabled)
                {
                    return null;
                }

                // No intermediate brace points are supplied; bracing comes only from the
                // parameters over the full pile length.
                var memberBracing = param.Bracing.ToMemberBracing(pile.Length, Enumerable.Empty<double>());
                var designMember = new IXRARIX.Design.Members.Model.DesignMember(pile.ID, param.MakeDesignMaterial(pile.Material), pile.Section, pile.Length, null, memberBracing, DesignController.GetK(param), Framing.Column, GetDemands(pile));
                return MemberChecker.Check(designMember, param.ToImmutable(), cancel);
            }

            // Unlike the soil check, member demands use every result case, with no filter on
            // combination type.
            IReadOnlyList<MemberDemands> GetDemands(Pile pile) => results.Select(result => new MemberDemands(false, false, false, DesignController.MakeDesignParent(result.Parent, result.Tag), GetResult(result, pile), pile.ID, 1, 1)).ToList();

            IMemberResult GetResult(ResultCase result, Pile pile)
            {
                var axial = GetPileResult(result, pile);
                return new AxialMemberResult(pile.Name, pile, pile.Length, axial?.Force ?? 0, axial?.Displacement ?? 0, pile.Section.Area);
            }

            PileResult GetPileResult(ResultCase resultCase, Pile pile)
            {
                // Checked once per pile per result case, so long runs stay responsive to
                // cancellation.
                cancel.ThrowIfCancellationRequested();
                return resultCase.PileResults.FirstOrDefault(r => r.ModelObject.ID == pile.ID);
            }
        }

        /// <summary>
        /// Strength combinations match only the strength level. Both allowable types match only the
        /// service level. NoDesign and unknown types never match.
        /// </summary>
        public static bool PileDesignMatches(GeotechCheckLevel pileCode, CombinationType comboType)
        {
            switch (comboType)
            {
                case CombinationType.Strength:
                    return pileCode == GeotechCheckLevel.Strength;

                case CombinationType.Allowable:
                case CombinationType.AllowableAndDeflections:
                    return pileCode == GeotechCheckLevel.Service;

                case CombinationType.NoDesign:
                default:
                    return false;
            }
        }
    }
}
