/*
 * Draws each menu image on a new transparent 16x16 bitmap per call, picking shapes and colours by
 * the MenuImagesType16 value.
 */
using System.Drawing;

namespace WelmeVio.BA.Images
{
	/// <summary>
	/// The 16x16 images of the menus: a folder, a gear, a dot, a page, a large folder.
	/// </summary>
	public static class MenuImages
	{
		public static Image GetImage(MenuImagesType16 type)
		{
			Bitmap image = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(image))
				switch (type)
				{
					// Both folder kinds share a tab and a body over rows 4 to 14, and only the
					// body colour differs: orange for FolderBig, gold for the other.
					case MenuImagesType16.FirePublFolderIconColor:
					case MenuImagesType16.FolderBig:
						g.FillRectangle(Brushes.Goldenrod, 0, 2, 7, 3);
						g.FillRectangle(type == MenuImagesType16.FolderBig ? Brushes.Orange : Brushes.Gold, 0, 4, 16, 11);
						break;
					case MenuImagesType16.Settings:
						g.FillEllipse(Brushes.SlateGray, 1, 1, 14, 14);
						g.FillEllipse(Brushes.White, 5, 5, 6, 6);
						break;
					case MenuImagesType16.StatusBarDot:
						g.FillEllipse(Brushes.RoyalBlue, 3, 3, 10, 10);
						break;
					case MenuImagesType16.LocationIcon:
						g.FillRectangle(Brushes.White, 2, 0, 12, 15);
						g.DrawRectangle(Pens.SteelBlue, 2, 0, 11, 15);
						// The rules fall at y = 3, 6, 9 and 12, four lines inside the page
						// outline.
						for (int y = 3; y < 14; y += 3)
							g.DrawLine(Pens.SteelBlue, 4, y, 11, y);
						break;
				}
			// A value with no case comes back as a blank bitmap.
			return image;
		}
	}
}
