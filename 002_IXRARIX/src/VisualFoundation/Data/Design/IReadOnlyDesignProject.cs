using System.Collections.Generic;
using IXRARIX.VisualFoundation.Data.Loads;

namespace IXRARIX.VisualFoundation.Data.Design
{
	/// <summary>
	/// Read-only access to the design of the project
	/// </summary>
	public interface IReadOnlyDesignProject
	{
		/// <summary>
		/// The member designs
		/// </summary>
		IEnumerable<DesignMember> DesignMembers { get; }

		/// <summary>
		/// The plate designs
		/// </summary>
		IEnumerable<DesignPlate> DesignPlates { get; }

		/// <summary>
		/// The pile designs
		/// </summary>
		IEnumerable<DesignPile> DesignPiles { get; }

		/// <summary>
		/// The pier designs
		/// </summary>
		IEnumerable<DesignPier> DesignPiers { get; }

		/// <summary>
		/// The bearing checks
		/// </summary>
		BearingDesign BearingChecks { get; }

		/// <summary>
		/// The punching shear groups
		/// </summary>
		IReadOnlyList<DesignPunchingGroup> DesignPunchingGroups { get; }

		/// <summary>
		/// Whether member checks exist
		/// </summary>
		bool HaveMemberChecks { get; }

		/// <summary>
		/// Whether plate checks exist
		/// </summary>
		bool HavePlateChecks { get; }

		/// <summary>
		/// Whether the design depends on the given service case
		/// </summary>
		/// <param name="sc"></param>
		/// <returns></returns>
		/// <summary>
		/// The punching shear perimeters and groups of the current model and design settings.
		/// </summary>
		PunchingModel PunchingModel { get; }

		bool DependsOn(ServiceCase sc);
	}
}
