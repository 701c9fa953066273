/*
 * Opens a project for validation, returning an error string on failure and null on success, and
 * registers the validation commands with the shared Validator process.
 */
using IXRARIX.UI.Validation;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation
{
	public class ValidationActions
	{
		public static string Open(string vfpPath)
		{
			if (VF.Controller.OpenProject(vfpPath, false, false, false) == false)
			{
				return "Failed to open project.";
			}
			return null;
		}

		public static void AddCommands()
		{
			var V = Validator.Process;
			V.AddAction(new Analyze());
			V.AddAction(new CheckStatics());
			V.AddAction(new TossResults());
			V.AddAction(new UnityCheck());
			V.AddAction(new Stability());
			V.AddAction(new FootingResult());
			V.AddAction(new GradeBeamResult());
			V.AddAction(new PileForce());
			V.AddAction(new FlexureDesignRequired());
			V.AddAction(new FlexureDesignProvided());
			V.AddAction(new FlexureDesignUnityAction());
			V.AddAction(new ShearDesign());
			V.AddAction(new PunchingDesign());
			V.AddAction(new BearingUnity());
			V.AddAction(new BeamDesignAction(false));
			// The beam design command is registered twice, once for each value of its constructor
			// flag.
			V.AddAction(new BeamDesignAction(true));
			V.AddAction(new PileDesignAction());
			V.AddAction(new PierDesignAction());
		}
	}
}
