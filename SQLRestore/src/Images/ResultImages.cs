using System.Drawing;
using WelmeVio.BA.BackupReporting;

namespace SQLRestore.Images
{
	/// <summary>
	/// The product's result images: a green tick, or a yellow triangle with an exclamation mark.
	/// </summary>
	public static class ResultImages
	{
		public static Image GetImage(ResultType type)
		{
			return WelmeVio.BA.Images.ResultImages.GetImage(type == ResultType.Normal ? BackupReportStatus.Success : BackupReportStatus.Warning);
		}
	}
}
