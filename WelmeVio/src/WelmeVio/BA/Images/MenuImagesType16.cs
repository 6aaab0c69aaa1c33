/*
 * Names the 16x16 menu images that MenuImages.GetImage draws.
 */
namespace WelmeVio.BA.Images
{
	public enum MenuImagesType16
	{
		FirePublFolderIconColor,
		Settings,
		StatusBarDot,
		LocationIcon,
		FolderBig
	}
}
