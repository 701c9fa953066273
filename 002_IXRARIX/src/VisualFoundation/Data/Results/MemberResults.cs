using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualFoundation.Data.Results
{
    /// <summary>
    /// Queries of one member's results along its length.
    /// </summary>
    public static class MemberResults
    {
        /// <summary>
        /// The values at count evenly spaced points from start to end, interpolated between the
        /// analysis stations.
        /// </summary>
        public static IReadOnlyList<double> Values(this MemberResult result, MemberDisplacement type, int count)
            => Values((ILineResult<MemberDisplacement>)result, type, count);

        public static IReadOnlyList<double> Values(this MemberResult result, MemberForce type, int count)
            => Values((ILineResult<MemberForce>)result, type, count);

        /// <summary>
        /// The range over the stations, named after the member.
        /// </summary>
        public static ResultRange GetRange(this MemberResult result, MemberDisplacement type)
            => Range((ILineResult<MemberDisplacement>)result, type, ETUnit.LENGTH_SMALL_UNIT);

        public static ResultRange GetRange(this MemberResult result, MemberForce type)
            => Range((ILineResult<MemberForce>)result, type, type == MemberForce.Fx || type == MemberForce.Vy || type == MemberForce.Vz ? ETUnit.FORCE_UNIT : ETUnit.MOMENT_UNIT);

        private static IReadOnlyList<double> Values<T>(ILineResult<T> result, T type, int count)
            => Enumerable.Range(0, count).Select(i => result.ValueAtRatio(type, count > 1 ? (double)i / (count - 1) : 0.0)).ToList();

        private static ResultRange Range<T>(ILineResult<T> result, T type, ETUnit unit)
        {
            var values = result.Values(type).ToList();
            return new ResultRange(values.Max(), values.Min(), unit, result.MemberName);
        }
    }
}
