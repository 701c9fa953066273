using System;
using System.Collections.Generic;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
	/// <summary>
	/// Fills a list with the plan corners of a standard outline, counter-clockwise, at the Z of the
	/// given point. Angles are in radians; theta turns the outline about its center.
	/// </summary>
	public static class BoundaryCreator
	{
		/// <summary>
		/// A circle as a polygon of the given number of corners on it, the first at +X.
		/// </summary>
		public static void CreateCircle(IPoint3D center, double radius, ref List<IPoint3D> points, int corners = 25)
		{
			Fill(ref points, center, radius, corners, 0.0);
		}

		/// <summary>
		/// A regular polygon with its corners on the circle of the given radius and, before
		/// theta, a side facing +X.
		/// </summary>
		public static void CreatePolygon(IPoint3D center, double radius, int sides, ref List<IPoint3D> points, double theta)
		{
			Fill(ref points, center, radius, sides, theta + Math.PI / sides);
		}

		/// <summary>
		/// A width (along X before theta) by height rectangle centred on the point.
		/// </summary>
		public static void CreateRectangle(IPoint3D center, double width, double height, ref List<IPoint3D> points, double theta)
		{
			Start(ref points);
			double c = Math.Cos(theta), s = Math.Sin(theta);
			foreach (var (u, v) in new[] { (-1, -1), (1, -1), (1, 1), (-1, 1) })
			{
				double x = u * width / 2, y = v * height / 2;
				points.Add(new Point3D(center.X + x * c - y * s, center.Y + x * s + y * c, center.Z));
			}
		}

		/// <summary>
		/// The rectangle of the given width centred on the segment from start to end.
		/// </summary>
		public static void CreateRectangle(IPoint3D start, IPoint3D end, double width, ref List<IPoint3D> points)
		{
			Start(ref points);
			var along = new Vector3D(end.X - start.X, end.Y - start.Y, 0, true);
			var side = new Vector3D(-along.Y * width / 2, along.X * width / 2, 0);
			points.Add(start.WithAdd(side * -1));
			points.Add(end.WithAdd(side * -1));
			points.Add(end.WithAdd(side));
			points.Add(start.WithAdd(side));
		}

		public static void CreateSquare(IPoint3D center, double width, ref List<IPoint3D> points, double theta)
		{
			CreateRectangle(center, width, width, ref points, theta);
		}

		static void Fill(ref List<IPoint3D> points, IPoint3D center, double radius, int corners, double startAngle)
		{
			Start(ref points);
			for (int i = 0; i < corners; i++)
			{
				double angle = startAngle + 2 * Math.PI * i / corners;
				points.Add(new Point3D(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle), center.Z));
			}
		}

		static void Start(ref List<IPoint3D> points)
		{
			if (points == null)
				points = new List<IPoint3D>();
			points.Clear();
		}
	}
}
