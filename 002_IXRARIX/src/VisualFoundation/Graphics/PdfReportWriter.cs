using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualFoundation.Graphics
{
	/// <summary>
	/// Writes a report as a plain PDF: titles in bold Helvetica, tables as aligned columns of
	/// Courier text (too wide a table goes on in further column blocks), a table of one column as
	/// its text line by line, and pictures as JPEG images scaled to the page width. Pages are US
	/// letter; margins are in inches.
	/// </summary>
	internal class PdfReportWriter
	{
		private const double TITLE_SIZE = 11.0, TEXT_SIZE = 7.5, LEADING = 1.25;
		private const double COURIER_WIDTH = 0.6;
		private const int MAX_COLUMN = 24;

		private readonly double mWidth, mHeight, mLeft, mTop, mRight, mBottom;
		private readonly List<StringBuilder> mPages = new List<StringBuilder>();
		private readonly List<List<int>> mPageImages = new List<List<int>>();
		private readonly List<(byte[] jpeg, int w, int h)> mImages = new List<(byte[], int, int)>();
		private double mY;

		public PdfReportWriter(bool landscape, double leftInches, double topInches, double rightInches, double bottomInches)
		{
			mWidth = landscape ? 792 : 612;
			mHeight = landscape ? 612 : 792;
			mLeft = leftInches * 72;
			mTop = topInches * 72;
			mRight = rightInches * 72;
			mBottom = bottomInches * 72;
			NewPage();
		}

		private double Usable => mWidth - mLeft - mRight;

		private StringBuilder Page => mPages[mPages.Count - 1];

		private void NewPage()
		{
			mPages.Add(new StringBuilder());
			mPageImages.Add(new List<int>());
			mY = mHeight - mTop;
		}

		private void Room(double height)
		{
			if (mY - height < mBottom && mY < mHeight - mTop)
				NewPage();
		}

		private void Write(string font, double size, string text)
		{
			Room(size * LEADING);
			mY -= size * LEADING;
			Page.AppendFormat(CultureInfo.InvariantCulture, "BT /{0} {1:0.##} Tf {2:0.##} {3:0.##} Td ({4}) Tj ET\n", font, size, mLeft, mY, Escape(text));
		}

		public void AddTitle(string text)
		{
			mY -= TITLE_SIZE * 0.5;
			Write("F1", TITLE_SIZE, text ?? "");
		}

		public void AddLine(string text)
		{
			foreach (var line in (text ?? "").Split('\n'))
				Write("F2", TEXT_SIZE, line.TrimEnd('\r'));
		}

		/// <summary>
		/// A generated table's included columns: the headers with their units, if shown, then the
		/// rows. Columns are as wide as their header or longest cell (at most MAX_COLUMN
		/// characters); a table of one column is written whole, line by line.
		/// </summary>
		public void AddTable(IReportTable table)
		{
			var included = table.IncludedColumns;
			var rows = Enumerable.Range(0, table.GeneratedRowCount).Select(r => Enumerable.Range(0, included.Count).Select(c => table.GeneratedCell(r, c)?.Text ?? "").ToArray()).ToList();
			if (table.ShowColumnHeaders)
				rows.Insert(0, included.Select(c => string.IsNullOrEmpty(c.SubHeader) ? c.Header : c.Header + " (" + c.SubHeader + ")").ToArray());
			if (rows.Count == 0)
				return;
			if (included.Count == 1)
			{
				foreach (var row in rows)
					AddLine(row[0]);
				mY -= TEXT_SIZE;
				return;
			}
			int columns = included.Count;
			var widths = Enumerable.Range(0, columns).Select(c => Math.Max(table.ShowColumnHeaders ? rows[0][c].Length : 0, Math.Min(MAX_COLUMN, rows.Max(r => r[c].Length)))).ToArray();
			int perLine = Math.Max(1, (int)(Usable / (TEXT_SIZE * COURIER_WIDTH)));

			int first = 0;
			while (first < columns)
			{
				int last = first, used = widths[first];
				while (last + 1 < columns && used + 2 + widths[last + 1] <= perLine)
				{
					last++;
					used += 2 + widths[last];
				}
				foreach (var row in rows)
				{
					var line = new StringBuilder();
					for (int c = first; c <= last; c++)
					{
						string cell = row[c];
						if (cell.Length > widths[c])
							cell = cell.Substring(0, widths[c]);
						line.Append(cell.PadRight(widths[c] + 2));
					}
					Write("F2", TEXT_SIZE, line.ToString().TrimEnd());
				}
				mY -= TEXT_SIZE;
				first = last + 1;
			}
		}

		public void AddImage(BitmapSource image)
		{
			var encoder = new JpegBitmapEncoder { QualityLevel = 90 };
			encoder.Frames.Add(BitmapFrame.Create(image));
			byte[] jpeg;
			using (var stream = new MemoryStream())
			{
				encoder.Save(stream);
				jpeg = stream.ToArray();
			}
			mImages.Add((jpeg, image.PixelWidth, image.PixelHeight));

			double w = Math.Min(Usable, image.PixelWidth * 72.0 / 96.0);
			double h = w * image.PixelHeight / Math.Max(1, image.PixelWidth);
			double maxH = mHeight - mTop - mBottom;
			if (h > maxH)
			{
				w *= maxH / h;
				h = maxH;
			}
			Room(h);
			mY -= h;
			int index = mImages.Count - 1;
			mPageImages[mPages.Count - 1].Add(index);
			Page.AppendFormat(CultureInfo.InvariantCulture, "q {0:0.##} 0 0 {1:0.##} {2:0.##} {3:0.##} cm /Im{4} Do Q\n", w, h, mLeft, mY, index);
		}

		private static string Escape(string text)
		{
			var sb = new StringBuilder();
			foreach (char c in text)
			{
				if (c == '\\' || c == '(' || c == ')')
					sb.Append('\\').Append(c);
				else if (c < 32 || c > 126)
					sb.Append(c == '\t' ? ' ' : '?');
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Objects: 1 catalog, 2 page tree, 3 and 4 the fonts, then the images, then a page and its
		/// content for each page.
		/// </summary>
		public void Save(string path)
		{
			using (var file = File.Create(path))
			{
				var offsets = new List<long>();
				void Raw(string s)
				{
					var bytes = Encoding.ASCII.GetBytes(s);
					file.Write(bytes, 0, bytes.Length);
				}
				void Begin(int number)
				{
					while (offsets.Count < number)
						offsets.Add(0);
					offsets[number - 1] = file.Position;
					Raw(number + " 0 obj\n");
				}

				int firstImage = 5;
				int firstPage = firstImage + mImages.Count;
				Raw("%PDF-1.4\n");
				Begin(1);
				Raw("<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
				Begin(2);
				Raw("<< /Type /Pages /Count " + mPages.Count + " /Kids [" + string.Join(" ", Enumerable.Range(0, mPages.Count).Select(i => (firstPage + 2 * i) + " 0 R")) + "] >>\nendobj\n");
				Begin(3);
				Raw("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold >>\nendobj\n");
				Begin(4);
				Raw("<< /Type /Font /Subtype /Type1 /BaseFont /Courier >>\nendobj\n");
				for (int i = 0; i < mImages.Count; i++)
				{
					var (jpeg, w, h) = mImages[i];
					Begin(firstImage + i);
					Raw("<< /Type /XObject /Subtype /Image /Width " + w + " /Height " + h + " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + jpeg.Length + " >>\nstream\n");
					file.Write(jpeg, 0, jpeg.Length);
					Raw("\nendstream\nendobj\n");
				}
				for (int p = 0; p < mPages.Count; p++)
				{
					int pageObject = firstPage + 2 * p;
					string images = string.Join(" ", mPageImages[p].Select(i => "/Im" + i + " " + (firstImage + i) + " 0 R"));
					Begin(pageObject);
					Raw(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /Font << /F1 3 0 R /F2 4 0 R >> /XObject << {2} >> >> /Contents {3} 0 R >>\nendobj\n", mWidth, mHeight, images, pageObject + 1));
					var content = Encoding.ASCII.GetBytes(mPages[p].ToString());
					Begin(pageObject + 1);
					Raw("<< /Length " + content.Length + " >>\nstream\n");
					file.Write(content, 0, content.Length);
					Raw("\nendstream\nendobj\n");
				}

				long xref = file.Position;
				Raw("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
				foreach (var offset in offsets)
					Raw(offset.ToString("0000000000", CultureInfo.InvariantCulture) + " 00000 n \n");
				Raw("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
			}
		}
	}
}
