// Stand-in for the docking library's layout serializer: a dock site's layout to and from an XML string.
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
	/// <summary>
	/// The string is a DockSite element holding a Split element per split container (in layout
	/// order) with its pane widths, and a Window element per named window with its state and
	/// whether its tab is the selected one.
	/// </summary>
	public class DockSiteLayoutSerializer
	{
		private static readonly GridLengthConverter sLengths = new GridLengthConverter();

		public DockSiteSerializationBehavior SerializationBehavior { get; set; }

		public string SaveToString(DockSite dockSite)
		{
			var root = new XElement("DockSite");
			foreach (SplitContainer split in dockSite.SplitContainers)
			{
				string widths = string.Join(";", split.PaneWidths.Select(w => sLengths.ConvertToInvariantString(w)));
				root.Add(new XElement("Split", new XAttribute("Widths", widths)));
			}
			foreach (ToolWindow window in dockSite.Windows.Where(w => !string.IsNullOrEmpty(w.Name)))
			{
				root.Add(new XElement("Window",
					new XAttribute("Name", window.Name),
					new XAttribute("State", window.State),
					new XAttribute("Selected", window.IsSelected)));
			}
			return root.ToString(SaveOptions.DisableFormatting);
		}

		/// <summary>
		/// Applies a saved layout; windows and split containers the site no longer has are passed
		/// over. A string that is not XML throws.
		/// </summary>
		public void LoadFromString(string layout, DockSite dockSite)
		{
			XElement root = XElement.Parse(layout);

			var splits = root.Elements("Split").ToList();
			for (int i = 0; i < splits.Count && i < dockSite.SplitContainers.Count; i++)
			{
				dockSite.SplitContainers[i].PaneWidths = ((string)splits[i].Attribute("Widths") ?? "").Split(';')
					.Select(w => (GridLength)sLengths.ConvertFromInvariantString(w)).ToList();
			}

			foreach (XElement saved in root.Elements("Window"))
			{
				ToolWindow window = dockSite.Windows.FirstOrDefault(w => w.Name == (string)saved.Attribute("Name"));
				if (window == null)
					continue;

				var state = (DockingWindowState)Enum.Parse(typeof(DockingWindowState), (string)saved.Attribute("State"));
				if (state == DockingWindowState.AutoHide)
				{
					window.AutoHide();
				}
				else
				{
					window.Dock();
					if ((bool)saved.Attribute("Selected"))
						window.IsSelected = true;
				}
			}
		}
	}
}
