/*
 * Wraps a single WPF image as a report table with column headers turned off and no data rows of
 * its own. The image is held as a CloneCurrentValue copy of the supplied BitmapSource.
 * GenerateTable and WouldGenerateRows both report content only when an image is present. Bitmap
 * converts the source to a GDI+ Bitmap on each access through an in-memory PNG round trip, and
 * derived classes can replace the image through SetSource.
 */
using IXRARIX.Data.Report;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;


namespace IXRARIX.VisualFoundation.Data.Reporting
{
    public class GraphicTable : BaseReportTable
    {
        private BitmapSource mSource;

        /// <summary>
        /// Passing null and a width selects the three-argument constructor, so this table goes into
        /// the Graphic group and holds no image.
        /// </summary>
        public GraphicTable() : this("Graphic Table", null, TableWidthType.Full) { }

        public GraphicTable(string title, TableGroup group) : base(title, group)
        {
            mSource = null;
            ResetTableDefaults();
            ShowColumnHeaders = false;
        }

        public GraphicTable(string title, BitmapSource source, TableWidthType width = TableWidthType.Full)  : base(title, TableGroup.Graphic)
        {
            mSource = source?.CloneCurrentValue();
            ResetTableDefaults();
            ShowColumnHeaders = false;
            WidthType = width;
        }

        public override string Description => "Displays a graphic image.";

        /// <summary>
        /// The copy keeps the title, image and width, but it is built through the constructor that
        /// sets the Graphic group.
        /// </summary>
        public override ReportTable CloneDefault() 
        {
            return new GraphicTable(Title, mSource, mWidthType); 
        }

        public override Type DataType => typeof(BitmapSource);

        public override bool WouldGenerateRows(ITextReport report)
        {
            return mSource != null;
        }

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            return WouldGenerateRows(report);
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return true;
        }

        public virtual Bitmap Bitmap => GetFromSource(mSource);

        protected Bitmap GetFromSource(BitmapSource source)
        {
            if (source != null)
            {
                PngBitmapEncoder png = new PngBitmapEncoder();
                png.Frames.Add(BitmapFrame.Create(source));
                using (MemoryStream s = new MemoryStream())
                {
                    png.Save(s);
                    // The stream-backed Bitmap is copied into a new Bitmap so the result remains
                    // usable after the stream and the intermediate image are disposed; the caller
                    // owns the returned Bitmap.
                    using (Bitmap b = new Bitmap(s))
                    {
                        return new Bitmap(b);
                    }
                }
            }
            return null;
        }

        protected void SetSource(BitmapSource source) => mSource = source?.CloneCurrentValue();
    }
}
