using System.Linq;
using System.Threading;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Management;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Management;
using Xunit;

namespace IXRARIX.Tests.Program
{
	/// <summary>
	/// A new project with a square slab centred on the origin, as the start screen's rectangle
	/// draws it, on a coarse mesh (the project settings' element count). Without a
	/// synchronization context the pipeline runs each step to its end before an edit returns.
	/// </summary>
	static class Slab
	{
		public static VF New(double size = 240, int elements = 100)
		{
			SynchronizationContext.SetSynchronizationContext(null);
			var vf = ProgramStart.Controller;
			vf.CloseProject(ProjectFile.CloseOption.Discard);
			vf.NewProject();
			var criteria = vf.Project.Criteria;
			Assert.True(vf.ModifyCriteria(criteria, new Criteria(criteria) { ApproximateElementCount = elements }));
			Assert.True(vf.AddRectangleBoundary(new Point3D(0, 0, 0), size, size));
			return vf;
		}

		public static Project Project(this VF vf) => (Project)vf.Project;

		public static ServiceCase Case(this VF vf, string name) => vf.Project.ServiceCases.Single(s => s.Name == name);

		/// <summary>
		/// The service case dialog's "Use Vertical Axis" self weight.
		/// </summary>
		public static void SelfWeight(this VF vf, string caseName)
		{
			var sc = vf.Case(caseName);
			Assert.True(vf.ModifyServiceCase(sc, new ServiceCase(sc) { SelfWeightType = ServiceCase.SelfWeight.VerticalDirection }));
		}
	}
}
