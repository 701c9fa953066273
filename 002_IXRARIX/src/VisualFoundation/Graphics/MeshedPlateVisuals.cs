/*
 * Draws the project's mesh elements as one merged geometry, keeping only elements with a corner
 * inside a visible area. CreateMeshedPlates gathers the frozen mesh, the pixel size and the
 * visible area outlines on the main thread. DoDrawingWork then builds the geometry on a worker
 * task, and UpdateContent puts the result into the visual's content. mCancelSource marks a build
 * in flight, and mNeedsToRestart queues one rerun when a new request arrives during a build.
 * Static brushes and six frozen support-arrow geometries are shared by all instances and rebuilt
 * when preferences change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.UI;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class MeshedPlateVisuals : VFBaseVisual3D
	{
        #region Static Declarations - Static construction not available in Cluster Level

        /// <summary>
        /// Support arrow size and line thickness, copied from GraphicSizes in UpdateStaticObjects.
        /// </summary>
        public static int supportSize;
        public static int supportArrowPixelLineThickness;
        /// <summary>
        /// Read from the program color preferences; until UpdateStaticObjects runs, they hold their
        /// default value.
        /// </summary>
        public static System.Windows.Media.Color meshColor;
        public static System.Windows.Media.Color meshSupportColor;
        public static double meshOpacity;
		/// <summary>
		/// Non-null while a drawing task is in flight; CreateMeshedPlates creates it and clears it
		/// after its await.
		/// </summary>
		private System.Threading.CancellationTokenSource mCancelSource;
		/// <summary>
		/// Set when a draw request arrives during a build, so the finishing build starts a fresh
		/// one instead of deleting the visuals.
		/// </summary>
		private bool mNeedsToRestart;
		private readonly int mHomeID;
		/// <summary>
		/// Last finished geometry; UpdateContent redraws from it without meshing again.
		/// </summary>
		private DrawingResults mResults;
				
		//Graphics Preferences
		private static PreferenceData meshPreferences;
		private static PreferenceData supportPreferences;

		//members for geometry re-use and caching
		public static MeshGeometry3D XSupportArrow;
		public static MeshGeometry3D YSupportArrow;
		public static MeshGeometry3D ZSupportArrow;
		public static MeshGeometry3D XSupportArcArrow;
		public static MeshGeometry3D YSupportArcArrow;
		public static MeshGeometry3D ZSupportArcArrow;
		#endregion

		#region Static Constructors
		/// <summary>
		/// Sets the initial opacity and brushes and leaves the arrows null, so the first
		/// InitializeClass or Preferences access builds them; it also hooks preference changes, so
		/// any change rebuilds the statics.
		/// </summary>
		static MeshedPlateVisuals()
		{
			MeshedPlateVisuals.meshOpacity = 1;
			meshPreferences = new PreferenceData(2,
				new SolidColorBrush(MeshedPlateVisuals.meshColor), new SolidColorBrush(MeshedPlateVisuals.meshColor), MeshedPlateVisuals.meshOpacity);
			supportPreferences = new PreferenceData(2,
				new SolidColorBrush(MeshedPlateVisuals.meshSupportColor), new SolidColorBrush(MeshedPlateVisuals.meshSupportColor), 1);

			XSupportArrow = null;
			YSupportArrow = null;
			ZSupportArrow = null;
			XSupportArcArrow = null;
			YSupportArcArrow = null;
			ZSupportArcArrow = null;

			BaseGraphics.PreferencesChangedEvent += MeshedPlateVisuals.OnPreferencesChange;
		}

		private static void OnPreferencesChange(object sender, EventArgs args)
		{
            MeshedPlateVisuals.UpdateStaticObjects();
		}
		#endregion
		
		/// <summary>
		/// Recomputes sizes, colors and brushes, then rebuilds all six arrows. The thickness uses
		/// integer division, so a thickness of 3 passes 1 to the arrow builders.
		/// </summary>
		public static void UpdateStaticObjects()
		{
            MeshedPlateVisuals.supportSize = GraphicSizes.MeshSupportSize;
            MeshedPlateVisuals.supportArrowPixelLineThickness = GraphicSizes.MeshSupportThickness;
            MeshedPlateVisuals.meshColor = ColorUtility.ToMediaColor(ProgramColors.MeshedPlateColorPreference.ColorValue);
            MeshedPlateVisuals.meshSupportColor = ColorUtility.ToMediaColor(ProgramColors.MeshedSupportColorPreference.ColorValue);

			meshPreferences = new PreferenceData(2,
				new SolidColorBrush(MeshedPlateVisuals.meshColor), new SolidColorBrush(MeshedPlateVisuals.meshColor), MeshedPlateVisuals.meshOpacity);
			supportPreferences = new PreferenceData(2,
				new SolidColorBrush(MeshedPlateVisuals.meshSupportColor), new SolidColorBrush(MeshedPlateVisuals.meshSupportColor), 1);

			// Create the arrows once so they can be placed at need points.
			XSupportArrow = BaseVisual3D.BottomArrow(new Vector3D(1, 0, 0), MeshedPlateVisuals.supportSize, MeshedPlateVisuals.supportArrowPixelLineThickness / 2);
			// Freezing makes each shared geometry read-only and usable from any thread.
			XSupportArrow.Freeze();
			YSupportArrow = BaseVisual3D.BottomArrow(new Vector3D(0, 1, 0), MeshedPlateVisuals.supportSize, MeshedPlateVisuals.supportArrowPixelLineThickness / 2);
			YSupportArrow.Freeze();
			ZSupportArrow = BaseVisual3D.BottomArrow(new Vector3D(0, 0, 1), MeshedPlateVisuals.supportSize, MeshedPlateVisuals.supportArrowPixelLineThickness / 2);
			ZSupportArrow.Freeze();
			XSupportArcArrow = BaseVisual3D.ArcArrow(new Vector3D(1, 0, 0), MeshedPlateVisuals.supportSize, MeshedPlateVisuals.supportArrowPixelLineThickness / 2, false, Math.PI / 2);
			XSupportArcArrow.Freeze();
			YSupportArcArrow = BaseVisual3D.ArcArrow(new Vector3D(0, 1, 0), MeshedPlateVisuals.supportSize, MeshedPlateVisuals.supportArrowPixelLineThickness / 2, false, Math.PI / 2);
			YSupportArcArrow.Freeze();
			ZSupportArcArrow = BaseVisual3D.ArcArrow(new Vector3D(0, 0, 1), MeshedPlateVisuals.supportSize, MeshedPlateVisuals.supportArrowPixelLineThickness / 2, false, Math.PI / 2);
			ZSupportArcArrow.Freeze();
		}

		protected override void InitializeClass()
		{
			// A null arrow means UpdateStaticObjects has not run yet, so the first instance builds
			// the statics.
			if (XSupportArrow == null)
			{
				MeshedPlateVisuals.UpdateStaticObjects();
			}
		}

		protected override PreferenceData Preferences
		{
			get
			{
				// Same lazy build, so the brushes returned here carry the preference colors rather
				// than the default ones.
				if (XSupportArrow == null)
				{
					MeshedPlateVisuals.UpdateStaticObjects();
				}

				return MeshedPlateVisuals.meshPreferences;
			}
		}

		public override bool CanHaveFlyBy
		{
			get { return false; }
		}

		public override bool FilterVisible
		{
			get
			{
                return true;
			}
		}


		/// <summary>
		/// Only redraws from the cached mResults; the area filter is applied when DoDrawingWork
		/// builds them, not here.
		/// </summary>
		public override void UpdateFilterVisibility()
		{
            this.UpdateContent();
		}

		/// <summary>
		/// Shows mesh. Updates as geometry changes (support change is immediate, so no update required)
		/// </summary>
		public void DrawMeshedAndSlab()
		{
			this.AssertMainThread();
			this.CreateMeshedPlates();
		}

		/// <summary>
		/// Async void, so callers do not wait for it; failures of the worker are caught below
		/// rather than passed on.
		/// </summary>
		private async void CreateMeshedPlates()
		{
			this.AssertMainThread();

			// Cancel any current generation that is going on
			if (mCancelSource != null)
			{
				// A build is running: flag a restart and cancel it. The earlier call, resuming
				// after its await, sees the flag and calls this method again.
				this.mNeedsToRestart = true;
				this.Stop();
				return;
			}
			// If the project doesnt have a mesh anymore, just bail
			if (!this.ProjectHasMesh)
			{
				this.DeleteMeshVisuals();
				return;
			}

			mCancelSource = new CancellationTokenSource();
			var cancelToken = mCancelSource.Token;

			//Quickly grab variables needed for asynchronous thread on the main thread
			// So the collection cant change out from underneath
            MeshData data = VF.Controller.Project.Mesh;
			// The worker reads the elements off the main thread, so the mesh must already be
			// frozen.
			if (!data.BasicMesh.IsFrozen)
				throw new IXRARIXException("Hey Project: Mesh should be frozen before moving to drawing thread");

            this.AddIfNotInLayer();

            // The pixel size, the elements and the visible area outlines are captured here, so the
            // worker never touches project state.
            double currentPixelSize = BaseGraphics.PixelSize;
            double lineWeight = 1;

            IReadOnlyList<MeshElement> elements = data.BasicMesh.Elements;
            // Get all the node data from the project
            List<Polygon3D> visibleAreas = VF.Controller.Project.Areas.Where(a => ModelFilter.Filter.Visible(a)).Select(a => new Polygon3D(a.OutsideBoundary)).ToList();			
			
			//Move off thread
            var drawingTask = Task.Run(() => MeshedPlateVisuals.DoDrawingWork(ref cancelToken, elements, visibleAreas, currentPixelSize, lineWeight), cancelToken);

			//Continue meshing on main thread
            mResults = new DrawingResults(); ;
			// Cancellation is swallowed and other failures are logged; in both cases mResults
			// keeps the empty result set above, so UpdateContent draws nothing.
			try
			{
				mResults = await drawingTask;
			}
			catch (OperationCanceledException)
			{
				//do nothing just return
			}
			catch (Exception)
			{
				Log.Error("Meshing drawing task threw an exception and failed");
			}

            this.AssertMainThread();
			// Drawing operation was cancelled
			if (mCancelSource != null && mCancelSource.IsCancellationRequested && !mNeedsToRestart)
			{
				// Cancelled without a pending restart, as after DeleteMesh: remove the visuals and
				// mark that no build is in flight.
				this.DeleteMeshVisuals();
				this.mCancelSource = null;
				return;
			}
			// Cleared before the restart check so that the recursive call below passes its own
			// in-flight test.
			this.mCancelSource = null;

			if (this.mNeedsToRestart)
			{
				this.mNeedsToRestart = false;
				this.CreateMeshedPlates();
				return;
			}
			
            this.UpdateContent();
		}

        private void UpdateContent()
        {
            lineViewVisuals.Children.Clear();
			// Fewer than three positions cannot form a triangle, so an empty or null result leaves
			// the group empty.
			if (mResults.meshedPlates != null && mResults.meshedPlates.Positions.Count > 2)
			{
				var go = new GeometryModel3D();
				go.Geometry = mResults.meshedPlates;
				go.Material = new DiffuseMaterial(MeshedPlateVisuals.meshPreferences.NormalBrush);
				lineViewVisuals.Children.Add(go);
			}

            // Both drawing quality modes share the same group, so either mode shows the mesh.
            pictureViewVisuals = lineViewVisuals;

			// nothing to change in structure data
			this.Content = this.lineViewVisuals;
			this.SetMaterial(false);
        }

		public void DeleteMesh()
		{
			this.Stop();
			DeleteMeshVisuals();
		}

		private bool ProjectHasMesh
		{
			get { return VF.Controller.IsProjectOpen && VF.Controller.Project.Mesh != null; }
		}

		/// <summary>
		/// Resets the group for the current drawing quality to one empty model with the current
		/// material, empties Content, and drops the cached results so that later redraws show
		/// nothing.
		/// </summary>
		private void DeleteMeshVisuals()
		{
			// Clear our child visual model of all triangles
			if (this.DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
			{
				pictureViewObject = new GeometryModel3D();
				pictureViewObject.Material = this.Material;
				pictureViewVisuals.Children.Clear();
				pictureViewVisuals.Children.Add(this.pictureViewObject);
			}
			else
			{
				lineViewPlane = new GeometryModel3D();
				lineViewPlane.Material = this.Material;
				lineViewVisuals.Children.Clear();
				lineViewVisuals.Children.Add(this.lineViewPlane);
			}

			this.Content = new Model3DGroup();
			this.mResults = new DrawingResults();		
		}

		/// <summary>
		/// Runs on a worker task. Each element is checked for cancellation, kept when any of its
		/// corners lies in any visible area polygon, and merged into one geometry. Example: a quad
		/// with only one corner inside an area is drawn whole.
		/// </summary>
		private static DrawingResults DoDrawingWork(ref CancellationToken cancelToken,
			IEnumerable<MeshElement> mesh, IEnumerable<IPolygon3D> filter, double currentPixelSize, double lineWeight)
		{
			var meshedBuilder = new MeshGeometry3D();

			// Actual iteration of primitives in mesh operation occurs here:
			foreach (var el in mesh)
			{
				cancelToken.ThrowIfCancellationRequested();
				// Determine whether to add this mesh element
				List<MeshNode> points = el.CornerPoints.ToList();

				// It is possible to have a tri from a mesh collapse - This avoids a crash
				IPoint3D n4 = null;
				// A collapsed element has three corners, so the fourth stays null and CreatePlate
				// is told it is a triangle.
				if (points.Count > 3)
				{
					n4 = points[3];
				}

				if(points.Any(n => filter.Any(f => f.IsPointContained(n, true))))
				{
					BaseVisual3D.MergeMeshGeometries(CreatePlate(points[0], points[1], points[2], n4,
						lineWeight, currentPixelSize, points.Count == 3), ref meshedBuilder);
				}
			}

			// Freeze the geometry since it wont be changed after this (trying to improve performance)
			meshedBuilder.Freeze();

			// Create the result object
			var meshResult = new DrawingResults
			{
                meshedPlates = meshedBuilder,
			};

			// The returned geometry is frozen just above, which lets the main thread use it after
			// the await.
			return meshResult;
		}
		
		/// <summary>
		/// The width passed to Polygon is pixelCount times currentPixelSize: with a lineWeight of 1
		/// and a pixel size of 0.02, it is 0.02. n4 is read only when isTri is false.
		/// </summary>
		private static MeshGeometry3D CreatePlate(IPoint3D n1, IPoint3D n2, IPoint3D n3, IPoint3D n4, double pixelCount, double currentPixelSize, bool isTri)
		{
			var plate = new List<Point3D>();
			plate.Add(new Point3D(n1.X, n1.Y, n1.Z));
			plate.Add(new Point3D(n2.X, n2.Y, n2.Z));
			plate.Add(new Point3D(n3.X, n3.Y, n3.Z));
			if(!isTri)
				plate.Add(new Point3D(n4.X, n4.Y, n4.Z));

			return BaseVisual3D.Polygon(plate, pixelCount * currentPixelSize);
		}

		/// <summary>
		/// Only requests cancellation; the awaiting CreateMeshedPlates call clears mCancelSource
		/// once the task ends.
		/// </summary>
		private void Stop()
		{
			this.AssertMainThread();
			if (this.mCancelSource != null)
			{
				this.mCancelSource.Cancel();
			}
		}

		private void AssertMainThread()
		{
			if (Thread.CurrentThread.ManagedThreadId != mHomeID)
				throw new IXRARIXException("Only the main thread may call this function");
		}

		/// <summary>
		/// Both overrides rebuild the content from the cached mResults before the base class runs,
		/// without starting a new mesh build.
		/// </summary>
		protected override void RefreshGeometry()
		{
			UpdateContent();
			base.RefreshGeometry();
		}

		protected override void SetTransformation(ETGraphicChangeType type)
		{
			UpdateContent();
			base.SetTransformation(type);
		}

		/// <summary>
		/// Merges the cached arrow for each degree-of-freedom flag that is set, then maps every
		/// position p to p × scale + center. Example: (1, 0, 0) with scale 2 and center (10, 5, 0)
		/// becomes (12, 5, 0).
		/// </summary>
		private static MeshGeometry3D CreateMeshGeometry(SupportDOFs state, Point3D center, double scale)
		{
			MeshGeometry3D m = new MeshGeometry3D();

			if ((state & SupportDOFs.XTranslation) > 0)
			{
				BaseVisual3D.MergeMeshGeometries(XSupportArrow, ref m);
			}

			if ((state & SupportDOFs.YTranslation) > 0)
			{
				BaseVisual3D.MergeMeshGeometries(YSupportArrow, ref m);
			}

			if ((state & SupportDOFs.ZTranslation) > 0)
			{
				BaseVisual3D.MergeMeshGeometries(ZSupportArrow, ref m);
			}

			if ((state & SupportDOFs.XRotation) > 0)
			{
				BaseVisual3D.MergeMeshGeometries(XSupportArcArrow, ref m);
			}

			if ((state & SupportDOFs.YRotation) > 0)
			{
				BaseVisual3D.MergeMeshGeometries(YSupportArcArrow, ref m);
			}

			if ((state & SupportDOFs.ZRotation) > 0)
			{
				BaseVisual3D.MergeMeshGeometries(ZSupportArcArrow, ref m);
			}

			//scale the genreated mesh
			Point3DCollection colOrig = m.Positions;
			Point3DCollection colNew = new Point3DCollection();
			foreach (Point3D p in colOrig)
			{
				Point3D pNew = new Point3D(p.X * scale + center.X, p.Y * scale + center.Y, p.Z * scale + center.Z);
				colNew.Add(pNew);
			}
			m.Positions = colNew;

			return m;
		}

		/// <summary>
		/// meshedPlates stays null in a result created empty, as after a delete or a failed build.
		/// </summary>
		public class DrawingResults
		{
			public MeshGeometry3D meshedPlates;
		}
	}	
}
