using System.Drawing;

namespace SQLRestore.Images
{
	/// <summary>
	/// The 16x16 icons of a result: a green tick, or a yellow triangle with an exclamation mark.
	/// </summary>
	public static class ResultImages
	{
		public static Image GetImage(ResultType type)
		{
			Bitmap image = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				if (type == ResultType.Normal)
				{
					g.FillEllipse(Brushes.ForestGreen, 0, 0, 15, 15);
					g.DrawLines(new Pen(Color.White, 2), new[] { new Point(4, 8), new Point(7, 11), new Point(12, 5) });
				}
				else
				{
					g.FillPolygon(Brushes.Gold, new[] { new Point(8, 0), new Point(15, 15), new Point(0, 15) });
					g.DrawLine(new Pen(Color.Black, 2), 8, 5, 8, 10);
					g.FillRectangle(Brushes.Black, 7, 12, 2, 2);
				}
			}
			return image;
		}
	}
}
