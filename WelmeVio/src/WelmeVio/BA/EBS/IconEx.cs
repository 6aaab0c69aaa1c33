using System.Drawing;
using System.IO;

namespace WelmeVio.BA.EBS
{
	public static class IconEx
	{
		/// <summary>
		/// A copy of the icon, or the fallback when there is none.
		/// </summary>
		public static Icon GetNewIconOrDefault(Icon icon, Icon fallback)
		{
			return icon == null ? fallback : (Icon)icon.Clone();
		}

		/// <summary>
		/// The image as a 16x16 icon of 32-bit colour, written in the icon file format.
		/// </summary>
		public static Icon GetIconFromImage(Image image)
		{
			using (Bitmap bitmap = new Bitmap(image, 16, 16))
			{
				MemoryStream stream = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(stream);
				foreach (short value in new short[] { 0, 1, 1 })
					writer.Write(value);
				writer.Write(new byte[] { 16, 16, 0, 0 });
				writer.Write((short)1);
				writer.Write((short)32);
				writer.Write(40 + 16 * 16 * 4 + 16 * 4);
				writer.Write(22);
				foreach (int value in new int[] { 40, 16, 32 })
					writer.Write(value);
				writer.Write((short)1);
				writer.Write((short)32);
				foreach (int value in new int[] { 0, 16 * 16 * 4, 0, 0, 0, 0 })
					writer.Write(value);
				for (int y = 15; y >= 0; y--)
					for (int x = 0; x < 16; x++)
						writer.Write(bitmap.GetPixel(x, y).ToArgb());
				writer.Write(new byte[16 * 4]);
				stream.Position = 0;
				return new Icon(stream);
			}
		}
	}
}
