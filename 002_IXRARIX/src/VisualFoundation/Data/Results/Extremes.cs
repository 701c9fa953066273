/*
 * Gathers the governing result ranges of one result case for display: plate extremes, beam shear
 * Vy, beam moments Mz and Mx, a beam displacement, a combined vertical displacement and pile
 * force. Beam ranges start as zero-valued placeholders and are replaced from member results when
 * any exist. The vertical displacement envelope then combines plate DZ with the beam displacement,
 * and pile force is folded from the individual pile results.
 */
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Core.Engineering.Results;

using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualFoundation.Data.Results
{
    public class Extremes
    {
        private readonly PlateExtremes _plates;
        private readonly ResultRange _beamVy;
        private readonly ResultRange _beamMz;
        private readonly ResultRange _beamDz;
        private readonly ResultRange _beamMx;
        private readonly ResultRange _dz;
        private readonly ResultRange _pileFz;

        public PlateExtremes Plates => _plates;

        public ResultRange BeamVy => _beamVy;

        public ResultRange BeamMz => _beamMz;

        public ResultRange BeamDz => _beamDz;

        public ResultRange BeamMx => _beamMx;

        public ResultRange DZ => _dz;

        public ResultRange PileFz => _pileFz;

        public Extremes(ResultCase rc)
        {
            _plates = new PlateExtremes(rc.PlateResults);
            _beamVy = Empty(ETUnit.FORCE_UNIT);
            _beamMz = Empty(ETUnit.MOMENT_UNIT);
            _beamDz = Empty(ETUnit.LENGTH_SMALL_UNIT);
            _beamMx = Empty(ETUnit.MOMENT_UNIT);

            // The beam ranges must be set before the envelope below reads BeamDz; with no member
            // results, the zero placeholder takes part in that envelope.
            if (rc.MemberResults.Any())
            {
            var mems = new MemberExtremes(rc.MemberResults);
            _beamVy = mems.Forces.Vy;
            _beamMz = mems.Forces.Mz;
            _beamDz = mems.Displacements.Dy;
            _beamMx = mems.Forces.Mx;
            }

            _dz = Plates.GlobalDisplacements.DZ.Envelope(BeamDz);
            _pileFz = Build(rc.PileResults, r => r.Force, ETUnit.FORCE_UNIT);
        }

        /// <summary>
        /// Maps each result to a single-value range tagged with its name, then folds the ranges
        /// pairwise with Envelope. The Any check keeps Aggregate from running on an empty list,
        /// which yields the zero placeholder instead.
        /// </summary>
        private static ResultRange Build<T>(IReadOnlyList<T> results, System.Func<T, double> getValue, ETUnit unit) where T : Result =>
            results.Any() ? 
            results.Select(result => new ResultRange(getValue(result), unit, result.Name))
            .Map(ranges => ranges.Aggregate((r1, r2) => r1.Envelope(r2))) :
            Empty(unit);

        private static ResultRange Empty(ETUnit unit) =>
            new ResultRange(0, unit, "empty");
    }
}
