/*
 * Builds a property inspector over the design members selected in the open project, each wrapped
 * in a UIBeamDesign. Edits go back by pairing each wrapper's Original with its Template and
 * handing the pairs to the controller. Templates are then cleared. Asking for the reinforcement
 * definitions property also opens a shared reference picture.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data.Design.Beams;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data;
using System.Windows;

namespace IXRARIX.VisualFoundation.Inspectors
{
	public class BeamDesignInsp : BaseInspector<UIBeamDesign>
	{
		public static BeamDesignInsp TryConstruct()
		{
			// The lambda gives null when no design member is selected, so an empty selection gets
			// no inspector.
			return GetUI().Map(beams => beams.Any() ? new BeamDesignInsp(beams) : null);
		}

		/// <summary>
		/// ToList builds the wrappers once per call; with no project open the result is empty.
		/// </summary>
		private static IEnumerable<UIBeamDesign> GetUI()
		{
			if (VF.Controller.IsProjectOpen)
			{
				return VF.Controller.Project.Design.DesignMembers
					.Where(d => d.IsSelected)
					.Select(d => new UIBeamDesign(d))
					.ToList();
			}
			return Enumerable.Empty<UIBeamDesign>();
		}

		/// <summary>
		/// Created on first request and kept in a static field, so every inspector instance reuses
		/// one window.
		/// </summary>
		private static IXRARIX.UI.Dialogs.PictureWindow mBeamReinfWindow;

		public override void OnObjectsModified()
		{
			mObjects.ModifyObjects(GetPair, t => VF.Controller.ModifyDesignMembers(t));
			// Runs after the pairs reach the controller, so the next edit starts with no template.
			mObjects.ForEach(o => o.ClearTemplate());
			base.OnObjectsModified();
		}

		private static ModificationPair<DesignMember> GetPair(UIBeamDesign param)
		{
			if (param?.Template == null)
			{
				return null;
			}
			return ModificationPair.Create(param.Original, param.Template);
		}

		public BeamDesignInsp(IEnumerable<UIBeamDesign> beams)
			: base(beams)
		{
		}

		protected override IEnumerable<UIBeamDesign> GetUIObjects()
		{
			return GetUI();
		}

		public override bool HandleChange(Change c)
		{
			return base.HandleChange(c);
		}

		public override void ShowDialog(string propertyName)
		{
			if (propertyName == nameof(UIBeamDesign.ReinforcementDefinitions))
			{
				if (mBeamReinfWindow == null)
				{
					GetPictureWindow();
				}
				mBeamReinfWindow.Launch();
			}

			base.ShowDialog(propertyName);
		}

		private static void GetPictureWindow()
		{
			mBeamReinfWindow = new PictureWindow(
				"pack://application:,,,/VisualFoundation;component/Resources/ConcreteBeams/BeamReinforcementDefinitions.png",
				800,
				"Concrete Beam Reinforcement Definitions",
				Application.Current.MainWindow);
		}
	}
}
