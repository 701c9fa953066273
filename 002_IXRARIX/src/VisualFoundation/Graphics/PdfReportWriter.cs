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
	/// letter; margins are in inches. Text is written in WinAnsiEncoding, and Greek letters and
	/// the mathematical signs it lacks in the Symbol font.
	/// </summary>
	internal class PdfReportWriter
	{
		private const double TITLE_SIZE = 11.0, TEXT_SIZE = 7.5, LEADING = 1.25;
		private const double COURIER_WIDTH = 0.6;
		private const int MAX_COLUMN = 24;

		/// <summary>
		/// The characters 0x80 to 0x9F of WinAnsiEncoding; those from 0xA0 on are Latin-1's.
		/// </summary>
		private const string WIN_ANSI = "€\0‚ƒ„…†‡ˆ‰Š‹Œ\0Ž\0\0‘’“”•–—˜™š›œ\0žŸ";

		/// <summary>
		/// The Symbol font's codes for these characters: the Greek letters take A to Z and a to z.
		/// </summary>
		private const string SYMBOL = "ΑΒΧΔΕΦΓΗΙϑΚΛΜΝΟΠΘΡΣΤΥςΩΞΨΖαβχδεφγηιϕκλμνοπθρστυϖωξψζ−≤≥∞√≈≠∂∫";
		private const string SYMBOL_CODES = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz-\xA3\xB3\xA5\xD6\xBB\xB9\xB6\xF2";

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

		/// <summary>
		/// The Courier characters a line holds.
		/// </summary>
		private int PerLine => Math.Max(1, (int)(Usable / (TEXT_SIZE * COURIER_WIDTH)));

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
			Text(font, size, mLeft, text);
		}

		/// <summary>
		/// The text at x on the current line, in the given font but for the characters only the
		/// Symbol font (F3) holds.
		/// </summary>
		private void Text(string font, double size, double x, string text)
		{
			Page.AppendFormat(CultureInfo.InvariantCulture, "BT {0:0.##} {1:0.##} Td", x, mY);
			int start = 0;
			while (start < text.Length)
			{
				bool symbol = SYMBOL.IndexOf(text[start]) >= 0;
				int end = start + 1;
				while (end < text.Length && (SYMBOL.IndexOf(text[end]) >= 0) == symbol)
					end++;
				Page.AppendFormat(CultureInfo.InvariantCulture, " /{0} {1:0.##} Tf ({2}) Tj", symbol ? "F3" : font, size, Escape(text.Substring(start, end - start), symbol));
				start = end;
			}
			Page.Append(" ET\n");
		}

		/// <summary>
		/// The text's lines, each broken after the last space that lets it fit in width
		/// characters, or at width where there is none.
		/// </summary>
		private static List<string> Wrap(string text, int width)
		{
			var lines = new List<string>();
			foreach (var whole in text.Split('\n'))
			{
				string line = whole.TrimEnd('\r');
				while (line.Length > width)
				{
					int space = line.LastIndexOf(' ', width);
					int cut = space > 0 ? space : width;
					lines.Add(line.Substring(0, cut).TrimEnd());
					line = line.Substring(cut).TrimStart();
				}
				lines.Add(line);
			}
			return lines;
		}

		public void AddTitle(string text)
		{
			mY -= TITLE_SIZE * 0.5;
			Write("F1", TITLE_SIZE, text ?? "");
		}

		public void AddLine(string text)
		{
			foreach (var line in Wrap(text ?? "", PerLine))
				Write("F2", TEXT_SIZE, line);
		}

		/// <summary>
		/// A generated table's included columns: the headers with their units, if shown, then the
		/// rows. Columns are as wide as their header's longest line or their cells' (at most
		/// MAX_COLUMN characters); each cell is written whole, its lines one under the other and
		/// a longer line going on onto the next. A table of one column is written line by line.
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
			int perLine = PerLine;
			int Longest(string cell) => Wrap(cell, int.MaxValue).Max(l => l.Length);
			var widths = Enumerable.Range(0, columns).Select(c => Math.Min(perLine, Math.Max(table.ShowColumnHeaders ? Longest(rows[0][c]) : 0, Math.Min(MAX_COLUMN, rows.Max(r => Longest(r[c])))))).ToArray();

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
					var cells = Enumerable.Range(first, last - first + 1).Select(c => Wrap(row[c], widths[c])).ToList();
					int height = cells.Max(l => l.Count);
					Room(height * TEXT_SIZE * LEADING);
					for (int k = 0; k < height; k++)
					{
						Room(TEXT_SIZE * LEADING);
						mY -= TEXT_SIZE * LEADING;
						double x = mLeft;
						for (int c = first; c <= last; c++)
						{
							var lines = cells[c - first];
							if (k < lines.Count && lines[k].Length > 0)
								Text("F2", TEXT_SIZE, x, lines[k]);
							x += (widths[c] + 2) * TEXT_SIZE * COURIER_WIDTH;
						}
					}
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

		/// <summary>
		/// The text as a PDF string of the font's codes: the Symbol font's, or WinAnsiEncoding's
		/// with codes above 126 in octal. A character the font lacks is '?'.
		/// </summary>
		private static string Escape(string text, bool symbol)
		{
			var sb = new StringBuilder();
			foreach (char c in text)
			{
				int code = symbol ? SYMBOL_CODES[SYMBOL.IndexOf(c)]
					: c >= 32 && c <= 126 || c >= 0xA0 && c <= 0xFF ? c
					: c > 0 && WIN_ANSI.IndexOf(c) >= 0 ? 0x80 + WIN_ANSI.IndexOf(c)
					: c == '\t' ? ' ' : '?';
				if (code == '\\' || code == '(' || code == ')')
					sb.Append('\\').Append((char)code);
				else if (code > 126)
					sb.Append('\\').Append(Convert.ToString(code, 8));
				else
					sb.Append((char)code);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Objects: 1 catalog, 2 page tree, 3 to 5 the fonts, then the images, then a page and its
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

				int firstImage = 6;
				int firstPage = firstImage + mImages.Count;
				Raw("%PDF-1.4\n");
				Begin(1);
				Raw("<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
				Begin(2);
				Raw("<< /Type /Pages /Count " + mPages.Count + " /Kids [" + string.Join(" ", Enumerable.Range(0, mPages.Count).Select(i => (firstPage + 2 * i) + " 0 R")) + "] >>\nendobj\n");
				Begin(3);
				Raw("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>\nendobj\n");
				Begin(4);
				Raw("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>\nendobj\n");
				Begin(5);
				Raw("<< /Type /Font /Subtype /Type1 /BaseFont /Symbol >>\nendobj\n");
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
					Raw(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /Font << /F1 3 0 R /F2 4 0 R /F3 5 0 R >> /XObject << {2} >> >> /Contents {3} 0 R >>\nendobj\n", mWidth, mHeight, images, pageObject + 1));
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
