using System.Drawing;
using System.Drawing.Drawing2D;
using WelmeVio.BA.BackupReporting;

namespace WelmeVio.BA.Images
{
	/// <summary>
	/// The 16x16 images of a result: a green tick, a yellow triangle with an exclamation mark, or a
	/// red disc with a cross.
	/// </summary>
	public static class ResultImages
	{
		public static Image GetImage(BackupReportStatus status)
		{
			Bitmap image = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				if (status == BackupReportStatus.Warning)
				{
					g.FillPolygon(Brushes.Gold, new[] { new Point(8, 0), new Point(15, 15), new Point(0, 15) });
					g.DrawLine(new Pen(Color.Black, 2), 8, 5, 8, 10);
					g.FillRectangle(Brushes.Black, 7, 12, 2, 2);
				}
				else
				{
					g.FillEllipse(status == BackupReportStatus.Success ? Brushes.ForestGreen : Brushes.Firebrick, 0, 0, 15, 15);
					if (status == BackupReportStatus.Success)
						g.DrawLines(new Pen(Color.White, 2), new[] { new Point(4, 8), new Point(7, 11), new Point(12, 5) });
					else
					{
						g.DrawLine(new Pen(Color.White, 2), 5, 5, 10, 10);
						g.DrawLine(new Pen(Color.White, 2), 10, 5, 5, 10);
					}
				}
			}
			return image;
		}
	}
}
