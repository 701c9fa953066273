/*
 * Member results that can be read as forces, displacements or stresses.
 */
namespace IXRARIX.Core.Engineering.Results
{
	public interface IMemberResult : ILineResult<MemberForce>, ILineResult<MemberDisplacement>, ILineResult<MemberStress>
	{
	}
}
