using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Drawing;

using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Report;

using DataType = System.Type;
using CustomUnit = IXRARIX.Core.Units.ETUnit;
using TypeGrid = System.Collections.Generic.List<System.Collections.Generic.List<System.Type>>;
using System;
using System.Drawing.Imaging;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
	public partial class ClipboardGraphics : GraphicTable
	{
		/// <summary>
		/// The content of the source converted to a Bitmap to be drawn.
		/// </summary>
		private Bitmap mBitmap;

		/// <summary>
		/// The name given to this instance, used by CloneDefault.
		/// </summary>
		private string mName = "Clipboard Graphics";

		/// <summary>
		/// The source image is converted to a Bitmap once, when the table is created.
		/// </summary>
		public ClipboardGraphics(string name, BitmapSource source)
			: base(name, TableGroup.Graphic)
		{
			mName = name;
			mBitmap = GetFromSource(source);
		}

		/// <summary>
		/// Describes the meaning of this table.
		/// </summary>
		public override string Description
		{
			get
			{
				return @"Displays the graphic image placed on the cliboard.";
			}
		}

		public override ReportTable CloneDefault()
		{
			// The clone shares the same Bitmap instance.
			var toReturn = new ClipboardGraphics
			{
				Title = mName,
				mName = mName,
				mBitmap = mBitmap
			};
			return toReturn;
		}

		public override DataType DataType { get { return typeof(Bitmap); } }

		/// <summary>
		/// Checks the live system clipboard on every call, not the stored bitmap. WPF Clipboard
		/// access needs an STA thread.
		/// </summary>
		protected bool HaveClipboardImage
		{
			get
			{
				return System.Windows.Clipboard.ContainsImage();
			}
		}

		/// <summary>
		/// Content depends on the stored image, or, for a table without one such as the table
		/// factory's, on whether the clipboard holds an image now. The testOnly flag makes no
		/// difference.
		/// </summary>
		protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
		{
			return IsAvailableForProject(report.Project);
		}

		public override bool IsAvailableForProject(IReadOnlyProject project) => mBitmap != null || HaveClipboardImage;

		public override bool WouldGenerateRows(ITextReport report) => mBitmap != null || HaveClipboardImage;

		public override Bitmap Bitmap => mBitmap == null ? null : new Bitmap(mBitmap);
	}
}
