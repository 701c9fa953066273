/*
 * Exposes the load layer's service case as a read-only string by returning the private serviceCase
 * field, which has no setter here.
 */
using IXRARIX.UI;
using System.Windows.Media.Media3D;

using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class LoadLayer : IXRARIX.UI.Graphics.GraphicObjectLayer
	{
		private string serviceCase;
		public string ServiceCase {
			get { return this.serviceCase; }			
		}
	}
}
