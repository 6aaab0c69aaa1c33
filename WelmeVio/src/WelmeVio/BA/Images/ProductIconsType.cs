/*
 * Names the kinds of product icon; ProductIcons.GetIcon draws the same image for any value.
 */
namespace WelmeVio.BA.Images
{
	public enum ProductIconsType
	{
		BackupAssist
	}
}
