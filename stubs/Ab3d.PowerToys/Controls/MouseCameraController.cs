// Stand-in for the 3D renderer's mouse camera controller: mouse drags on an element turn or pan a TargetPositionCamera.
using System;
using System.Windows;
using System.Windows.Input;
using Ab3d.Cameras;

namespace Ab3d.Controls
{
	/// <summary>
	/// Drags on EventsSourceElement drive TargetCamera: with Ctrl held, the left or middle button
	/// turns the camera; the middle button alone pans, so the scene follows the mouse. Touch
	/// gestures routed to the controller deliver only the manipulations that are enabled.
	/// </summary>
	public class MouseCameraController : FrameworkElement
	{
		private const double DegreesPerPixel = 0.5;

		private FrameworkElement mEventsSource;
		private bool mProcessing;
		private bool mRotating;
		private Point mLastPosition;

		public TargetPositionCamera TargetCamera { get; set; }

		public bool IsTouchMoveEnabled { get; set; } = true;
		public bool IsTouchRotateEnabled { get; set; } = true;
		public bool IsTouchZoomEnabled { get; set; } = true;

		public FrameworkElement EventsSourceElement
		{
			get { return mEventsSource; }
			set
			{
				if (mEventsSource != null)
				{
					mEventsSource.RemoveHandler(MouseDownEvent, new MouseButtonEventHandler(Source_MouseDown));
					mEventsSource.RemoveHandler(MouseMoveEvent, new MouseEventHandler(Source_MouseMove));
					mEventsSource.RemoveHandler(MouseUpEvent, new MouseButtonEventHandler(Source_MouseUp));
					mEventsSource.RemoveHandler(LostMouseCaptureEvent, new MouseEventHandler(Source_LostMouseCapture));
				}
				mEventsSource = value;
				if (mEventsSource != null)
				{
					mEventsSource.AddHandler(MouseDownEvent, new MouseButtonEventHandler(Source_MouseDown), true);
					mEventsSource.AddHandler(MouseMoveEvent, new MouseEventHandler(Source_MouseMove), true);
					mEventsSource.AddHandler(MouseUpEvent, new MouseButtonEventHandler(Source_MouseUp), true);
					mEventsSource.AddHandler(LostMouseCaptureEvent, new MouseEventHandler(Source_LostMouseCapture), true);
				}
			}
		}

		private void Source_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (mProcessing || TargetCamera == null)
				return;

			bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
			if (e.ChangedButton == MouseButton.Middle || (ctrl && e.ChangedButton == MouseButton.Left))
			{
				mRotating = ctrl;
				mEventsSource.CaptureMouse();
				StartMouseProcessing(e.GetPosition(mEventsSource));
			}
		}

		private void Source_MouseMove(object sender, MouseEventArgs e)
		{
			if (!mProcessing)
				return;

			Point p = e.GetPosition(mEventsSource);
			double dx = p.X - mLastPosition.X;
			double dy = p.Y - mLastPosition.Y;
			mLastPosition = p;

			if (mRotating)
				RotateCamera(dx, dy);
			else
				MoveCamera(-dx, -dy);
		}

		private void Source_MouseUp(object sender, MouseButtonEventArgs e)
		{
			if (!mProcessing)
				return;

			// Releasing the capture ends the drag through LostMouseCapture.
			if (mEventsSource.IsMouseCaptured)
				mEventsSource.ReleaseMouseCapture();
			else
				EndMouseProcessing();
		}

		private void Source_LostMouseCapture(object sender, MouseEventArgs e)
		{
			if (mProcessing && e.OriginalSource == mEventsSource)
				EndMouseProcessing();
		}

		protected virtual void StartMouseProcessing(Point mousePosition)
		{
			mProcessing = true;
			mLastPosition = mousePosition;
		}

		protected virtual void EndMouseProcessing()
		{
			mProcessing = false;
		}

		/// <summary>
		/// Turns the camera by a mouse displacement in pixels: across turns the heading, up and
		/// down the attitude.
		/// </summary>
		public virtual void RotateCamera(double mouseDx, double mouseDy)
		{
			if (TargetCamera == null)
				return;

			TargetCamera.Heading -= mouseDx * DegreesPerPixel;
			TargetCamera.Attitude -= mouseDy * DegreesPerPixel;
		}

		/// <summary>
		/// Moves the camera by a screen displacement in pixels (x right, y down); the scene moves
		/// the other way.
		/// </summary>
		public void MoveCamera(double mouseDx, double mouseDy)
		{
			TargetCamera?.MoveByPixels(mouseDx, mouseDy);
		}

		protected override void OnManipulationStarting(ManipulationStartingEventArgs e)
		{
			base.OnManipulationStarting(e);

			ManipulationModes mode = ManipulationModes.None;
			if (IsTouchMoveEnabled)
				mode |= ManipulationModes.Translate;
			if (IsTouchRotateEnabled)
				mode |= ManipulationModes.Rotate;
			if (IsTouchZoomEnabled)
				mode |= ManipulationModes.Scale;
			e.Mode = mode;
		}
	}
}
