using System.Drawing;
using WelmeVio.BA.EBS;

namespace WelmeVio.BA.Images
{
	/// <summary>
	/// The product's icon: a blue disc with a white arrow.
	/// </summary>
	public static class ProductIcons
	{
		public static Icon GetIcon(ProductIconsType type)
		{
			Bitmap image = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.FillEllipse(Brushes.SteelBlue, 0, 0, 15, 15);
				g.FillPolygon(Brushes.White, new[] { new Point(8, 3), new Point(13, 8), new Point(10, 8), new Point(10, 12), new Point(6, 12), new Point(6, 8), new Point(3, 8) });
			}
			return IconEx.GetIconFromImage(image);
		}
	}
}
