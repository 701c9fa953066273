/*
 * Turns mouse drags and touch gestures on a GraphicsViewport into orbit, pan and zoom of a
 * TargetPositionCamera, building on the Ab3d mouse camera controller. SetParent stores the
 * viewport and, when asked, forwards its touch and manipulation events: pinch zooms, twist rotates
 * about the view direction, and drag pans. At the start of a mouse action, UpdateAxes maps the
 * screen's right and down directions into world vectors. A pick point is also snapped to the
 * nearest model item and kept in pCenter. Drag rotation then turns the camera about those axes
 * through the model's geometric centroid, and EndMouseProcessing clears the per-drag state.
 */
using Ab3d.Cameras;
using Ab3d.Controls;
using Ab3d.Utilities;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Geometry = IXRARIX.Core.Geometry;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace IXRARIX.VisualFoundation.Graphics
{
	public class MouseCameraController : Ab3d.Controls.MouseCameraController
	{
		/// <summary>
		/// Stays null until SetParent runs; UpdateAxes reads its size, so any mouse processing or
		/// rotation before SetParent fails.
		/// </summary>
		private GraphicsViewport mParent;
		/// <summary>
		/// Snapped pick point set by StartMouseProcessing and reset to null by EndMouseProcessing.
		/// </summary>
		private Point3D? pCenter;
		/// <summary>
		/// World positions of the screen points 100 pixels right of and below the viewport centre,
		/// from UpdateAxes.
		/// </summary>
		private Point3D? pGlobalX;
		private Point3D? pGlobalY;
		/// <summary>
		/// World directions of the screen's horizontal and vertical axes; null when any of the
		/// three screen points cannot be mapped, or after EndMouseProcessing.
		/// </summary>
		private Vector3D? xAxis;
		private Vector3D? yAxis;
		/// <summary>
		/// Pivot for drag rotation, refreshed from the model centroid on every UpdateAxes call.
		/// </summary>
		private IPoint3D mModelCenter;

		public MouseCameraController()
		{
			mModelCenter = ImmutablePoint3D.Origin;
			mParent = null;
			// Touch manipulation stays off until SetParent is called with wantManipulation true.
			this.IsManipulationEnabled = false;
		}

		public void SetParent(GraphicsViewport parent, bool wantManipulation)
		{
			mParent = parent;

			if (wantManipulation)
			{
				this.IsManipulationEnabled = true;
				IsTouchMoveEnabled = true;
				IsTouchRotateEnabled = true;
				IsTouchZoomEnabled = true;

				// Touch down and up capture and release the device on the viewport, so later moves
				// still reach it when the finger leaves the element.
				parent.TouchDown += this.Parent_TouchDown;
				parent.TouchUp += this.Parent_TouchUp;
				parent.ManipulationStarting += this.Parent_ManipulationStarting;
				parent.ManipulationStarted += this.Parent_ManipulationStarted;
				parent.ManipulationDelta += this.Parent_ManipulationDelta;
				parent.ManipulationCompleted += this.Parent_ManipulationCompleted;
			}
		}

		private void Parent_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
		{
			this.OnManipulationCompleted(e);
			e.Handled = true;
		}

		private void Parent_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
		{
			this.OnManipulationStarted(e);
			e.Handled = true;
		}

		private void Parent_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
		{
			this.OnManipulationStarting(e);
			e.Handled = true;
		}

		private void Parent_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
		{
			this.OnManipulationDelta(e);
			// Reset after the base handler runs, so the event is marked handled only when one of
			// the steps below acts on it.
			e.Handled = false;

			// Averages both axis scales; a pinch out to 1.25 gives ZoomByAt(0.8), and a value of
			// exactly 1 or any non-positive value skips the zoom.
			double scale = (e.DeltaManipulation.Scale.X + e.DeltaManipulation.Scale.Y) / 2.0;

			if (scale > 0 && !DoubleUtility.Equals(scale, 1.0))
			{
				e.Handled = true;

				mParent.ZoomByAt(1.0 / scale, e.ManipulationOrigin);
			}

			if (DoubleUtility.NotZero(e.DeltaManipulation.Rotation))
			{
				// Slows the twist to a third, so a 30 degree finger twist turns the view 10
				// degrees about the touch point.
				this.RotateCamera(e.DeltaManipulation.Rotation / 3.0, e.ManipulationOrigin);
				e.Handled = true;
			}

			if (DoubleUtility.NotZero(e.DeltaManipulation.Translation.X) ||
				DoubleUtility.NotZero(e.DeltaManipulation.Translation.Y))
			{
				// Negated so the pan follows the direction of the finger drag.
				this.MoveCamera(-e.DeltaManipulation.Translation.X, -e.DeltaManipulation.Translation.Y);
				e.Handled = true;
			}
		}

		private void Parent_TouchUp(object sender, TouchEventArgs e)
		{
			mParent.ReleaseTouchCapture(e.TouchDevice);
		}

		private void Parent_TouchDown(object sender, TouchEventArgs e)
		{
			mParent.CaptureTouch(e.TouchDevice);
		}

		protected override void StartMouseProcessing(Point mousePosition)
		{
			// If we are too zoomed in to get a reading on mouse position, we can default to our model center
			UpdateAxes();

			// Picking based on single point
			BaseView view = ((MainWindow)Application.Current.MainWindow).TabbedWindowFrame.ActiveGraphicView;
			// Called before GeometricCentroid is read below.
			VF.Controller.Project.Model.BoundingBox(false);
			Geometry.Point3D center = VF.Controller.Project.Model.GeometricCentroid;

			// Takes the world point under the mouse when a view is active; if no point is found,
			// falls back to the model centroid when selectable objects exist, and otherwise to the
			// origin.
			if (view != null)
				pCenter = view.WorldFromScreen(mousePosition, true);

			if (!pCenter.HasValue && VF.Controller.Project.Model.AllSelectableObjects.Count() > 0)
			{
				pCenter = new Point3D(center.X, center.Y, center.Z);
			}

			if (!pCenter.HasValue)
			{
				pCenter = new Point3D(0.0, 0.0, 0.0);
			}

			// Snap to the model object nearest to the line along the view direction through the pick point
			Vector3D dir = TargetCamera.LookDirection;

			IVector3D target_dir = new Geometry.Vector3D(dir.X, dir.Y, dir.Z);
			IPoint3D mouse_pt = new Geometry.Point3D(pCenter.Value.X, pCenter.Value.Y, pCenter.Value.Z);        // Use center determined above as basis

			double best = double.MaxValue;
			// Builds a line through the pick point along the view direction; each candidate is
			// measured by its distance from its own projection onto that infinite line.
			Line3D line = new Geometry.Line3D(target_dir, mouse_pt, 100);

			// Strict less-than keeps the first candidate at a tied distance, so earlier categories
			// win ties; with an empty model, mouse_pt stays the pick point.
			foreach (Node n in VF.Controller.Project.Model.AllNodes)
			{
				if (line.InfiniteLineIntersectionPoint(n).DistanceTo(n) < best)
				{
					best = line.InfiniteLineIntersectionPoint(n).DistanceTo(n);
					mouse_pt = n;
				}
			}
			foreach (Vertex v in VF.Controller.Project.Model.Vertices)
			{
				if (line.InfiniteLineIntersectionPoint(v).DistanceTo(v) < best)
				{
					best = line.InfiniteLineIntersectionPoint(v).DistanceTo(v);
					mouse_pt = v;
				}
			}

			foreach (Member m in VF.Controller.Project.Model.GradeBeams)
			{
				// Members count by their midpoint and areas by their centroid, while nodes,
				// vertices, piers and piles use their own position.
				IPoint3D mid_pt = m.PointAtRatio(0.5);
				if (line.InfiniteLineIntersectionPoint(mid_pt).DistanceTo(mid_pt) < best)
				{
					best = line.InfiniteLineIntersectionPoint(mid_pt).DistanceTo(mid_pt);
					mouse_pt = mid_pt;
				}
			}
			foreach (Member m in VF.Controller.Project.Model.Walls)
			{
				IPoint3D mid_pt = m.PointAtRatio(0.5);
				if (line.InfiniteLineIntersectionPoint(mid_pt).DistanceTo(mid_pt) < best)
				{
					best = line.InfiniteLineIntersectionPoint(mid_pt).DistanceTo(mid_pt);
					mouse_pt = mid_pt;
				}
			}
			foreach (Pier p in VF.Controller.Project.Model.Piers)
			{
				if (line.InfiniteLineIntersectionPoint(p).DistanceTo(p) < best)
				{
					best = line.InfiniteLineIntersectionPoint(p).DistanceTo(p);
					mouse_pt = p;
				}
			}
			foreach (Pile p in VF.Controller.Project.Model.Piles)
			{
				if (line.InfiniteLineIntersectionPoint(p).DistanceTo(p) < best)
				{
					best = line.InfiniteLineIntersectionPoint(p).DistanceTo(p);
					mouse_pt = p;
				}
			}
			foreach (Area a in VF.Controller.Project.Model.Areas)
			{
				IPoint3D center_pt = a.Centroid;
				if (line.InfiniteLineIntersectionPoint(center_pt).DistanceTo(center_pt) < best)
				{
					best = line.InfiniteLineIntersectionPoint(center_pt).DistanceTo(center_pt);
					mouse_pt = center_pt;
				}
			}

			pCenter = new Point3D(mouse_pt.X, mouse_pt.Y, mouse_pt.Z);

			base.StartMouseProcessing(mousePosition);
		}

		/// <summary>
		/// Tries the plane through the world origin that faces the camera along its look direction;
		/// if that fails or the camera is not a TargetPositionCamera, returns the start of the
		/// mouse ray, and null when neither works.
		/// </summary>
		private Point3D? GetGlobalCoordinate(Point p)
		{
			TargetPositionCamera sphericalCamera = TargetCamera as TargetPositionCamera;

			if (sphericalCamera != null)
			{
				Point3D mousePoint;

				if (sphericalCamera.GetMousePositionOnPlane(p, new Point3D(0, 0, 0), sphericalCamera.LookDirection, out mousePoint))
				{
					return mousePoint;
				}
			}

			Point3D rayPosition;
			Vector3D rayDirection;
			if (TargetCamera.CreateMouseRay3D(p, out rayPosition, out rayDirection))
			{
				return new Point3D(rayPosition.X, rayPosition.Y, rayPosition.Z);
			}
			return null;
		}

		protected override void EndMouseProcessing()
		{
			// Clearing the axes makes the next RotateCamera or drag recompute them for the
			// camera's new pose.
			pCenter = null;
			pGlobalX = null;
			pGlobalY = null;
			xAxis = null;
			yAxis = null;
			base.EndMouseProcessing();
		}

		private void UpdateAxes()
		{
			mModelCenter = VF.Controller.Project.Model.GeometricCentroid;

			// For an 800 by 600 viewport this maps screen points (400,300), (500,300) and
			// (400,400); the differences give the world directions of screen right and screen
			// down.
			Point ceP = new Point(mParent.ActualWidth / 2, mParent.ActualHeight / 2);
			Point xP = new Point((mParent.ActualWidth / 2) + 100, mParent.ActualHeight / 2);
			Point yP = new Point(mParent.ActualWidth / 2, (mParent.ActualHeight / 2) + 100);
			Point3D? origin = GetGlobalCoordinate(ceP);

			pGlobalX = GetGlobalCoordinate(xP);
			pGlobalY = GetGlobalCoordinate(yP);

			if (origin != null && pGlobalX != null && pGlobalY != null)
			{
				xAxis = new Vector3D(pGlobalX.Value.X - origin.Value.X, pGlobalX.Value.Y - origin.Value.Y, pGlobalX.Value.Z - origin.Value.Z);
				xAxis.Value.Normalize();
				yAxis = new Vector3D(pGlobalY.Value.X - origin.Value.X, pGlobalY.Value.Y - origin.Value.Y, pGlobalY.Value.Z - origin.Value.Z);
				yAxis.Value.Normalize();
			}
		}

		public override void RotateCamera(double mouseDx, double mouseDy)
		{
			// Reset in case they are not defined
			if (!xAxis.HasValue || !yAxis.HasValue)
				UpdateAxes();

			TargetPositionCamera sphericalCamera = this.TargetCamera as TargetPositionCamera;

			if (sphericalCamera != null && EventsSourceElement != null && !DoubleUtility.IsZero(EventsSourceElement.ActualWidth) && !double.IsNaN(EventsSourceElement.ActualWidth))
			{
				AboutCGRotation(sphericalCamera, mouseDx, mouseDy);
			}
		}

		private void AboutCGRotation(TargetPositionCamera sphericalCamera, double mouseDx, double mouseDy)
		{
			Point3D p = new Point3D(mModelCenter.X, mModelCenter.Y, mModelCenter.Z);

			// The vertical screen axis takes the horizontal drag, and the horizontal axis takes
			// the negated vertical drag, at 0.125 degrees per pixel; a 40 pixel sideways drag
			// turns 5 degrees.
			if (yAxis.HasValue && yAxis.Value.Length > 0)
				RotateAboutAxis(sphericalCamera, p, yAxis.Value, mouseDx * 0.125);
			if (xAxis.HasValue && xAxis.Value.Length > 0)
				RotateAboutAxis(sphericalCamera, p, xAxis.Value, -mouseDy * 0.125);
		}

		// About point p
		private void RotateAboutAxis(TargetPositionCamera sphericalCamera, Point3D p, Vector3D axis, double amount)
		{
			// Records p's screen position before rotating, so the camera can be panned afterwards
			// by the screen shift p picks up.
			Point m2dp = sphericalCamera.Point3DTo2D(p);
			Point3D cameraDummyPosition = sphericalCamera.CurrentCamera.Position;
			Vector3D v = new Vector3D(cameraDummyPosition.X - p.X,
									  cameraDummyPosition.Y - p.Y,
									  cameraDummyPosition.Z - p.Z);
			Matrix3D rotationMatrix = GraphicsMathUtils.GetViewMatrix(sphericalCamera.CurrentCamera);

			// Multiplies the world axis by the upper-left 3x3 of the view matrix as a row vector,
			// expressing it in camera space for the rotation below.
			double X = axis.X * rotationMatrix.M11 + axis.Y * rotationMatrix.M21 + axis.Z * rotationMatrix.M31;
			double Y = axis.X * rotationMatrix.M12 + axis.Y * rotationMatrix.M22 + axis.Z * rotationMatrix.M32;
			double Z = axis.X * rotationMatrix.M13 + axis.Y * rotationMatrix.M23 + axis.Z * rotationMatrix.M33;

			// Shifts by the vector from p to the camera, then rotates about the camera-space axis
			// by amount degrees, as WPF Quaternion takes its angle in degrees.
			rotationMatrix.Translate(v);
			rotationMatrix.Rotate(new Quaternion(new Vector3D(X, Y, Z), amount));

			Vector3D newVectorDir;
			Vector3D upDirection;
			Point3D cameraPosition;

			GraphicsMathUtils.GetCameraSettings(rotationMatrix, out newVectorDir, out upDirection, out cameraPosition);

			double newHeading;
			double newAttitude;
			double newBank;

			// Only the resulting directions are used: they become heading, attitude and bank, and
			// the extracted cameraPosition is not applied.
			CameraUtils.CalculateCameraAngles(upDirection, newVectorDir, out newHeading, out newAttitude, out newBank);

			sphericalCamera.Attitude = newAttitude;
			sphericalCamera.Heading = newHeading;
			sphericalCamera.Bank = newBank;

			Point m3dp = sphericalCamera.Point3DTo2D(p);

			double mouseDifferenceX = m3dp.X - m2dp.X;
			double mouseDifferenceY = m3dp.Y - m2dp.Y;

			// Pans by the screen shift of p between before and after the turn.
			MoveCamera(mouseDifferenceX, mouseDifferenceY);
		}

		/// <summary>
		/// Touch twist rotation: the axis is the view direction, passing through the world point
		/// under the gesture origin, and nothing happens if that point cannot be found.
		/// </summary>
		public void RotateCamera(double angle, System.Windows.Point center)
		{
			Ab3d.Cameras.TargetPositionCamera sphericalCamera = this.TargetCamera as Ab3d.Cameras.TargetPositionCamera;

			// Same guard as the drag rotation, which skips the turn when the event source has no
			// width or a NaN width.
			if (sphericalCamera != null && EventsSourceElement != null && !DoubleUtility.IsZero(EventsSourceElement.ActualWidth) && !double.IsNaN(EventsSourceElement.ActualWidth))
			{
				Vector3D axis = sphericalCamera.LookDirection;
				Point3D? rotoPoint = GetGlobalCoordinate(center);
				if (rotoPoint.HasValue)
				{
					axis.Normalize();
					RotateAboutAxis(sphericalCamera, rotoPoint.Value, axis, angle);
				}
			}
		}
	}
}
