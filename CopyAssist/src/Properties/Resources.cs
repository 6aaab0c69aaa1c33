/*
 * Strongly typed access to the embedded Resources table. Every property looks its entry up by name
 * through one shared ResourceManager at each get, and images are cast to Bitmap.
 */
using System.Drawing;
using System.Resources;

namespace CopyAssist.Properties
{
	/// <summary>
	/// The strings and images of Resources.resx.
	/// </summary>
	internal static class Resources
	{
		/// <summary>
		/// The base name must match the embedded resource's manifest name. If no resource set is
		/// found, lookups throw MissingManifestResourceException.
		/// </summary>
		private static readonly ResourceManager manager = new ResourceManager("CopyAssist.Properties.Resources", typeof(Resources).Assembly);

		/// <summary>
		/// GetString returns null when the name is missing from the table.
		/// </summary>
		internal static string AppName { get { return manager.GetString("AppName"); } }

		internal static string ProductURL { get { return manager.GetString("ProductURL"); } }

		/// <summary>
		/// A missing name returns null, and an entry that is not a bitmap makes this cast throw
		/// InvalidCastException.
		/// </summary>
		internal static Bitmap Start { get { return (Bitmap)manager.GetObject("Start"); } }

		internal static Bitmap AddMoreLocations { get { return (Bitmap)manager.GetObject("AddMoreLocations"); } }

		internal static Bitmap Error { get { return (Bitmap)manager.GetObject("Error"); } }

		internal static Bitmap Warning { get { return (Bitmap)manager.GetObject("Warning"); } }

		internal static Bitmap ProductLogo { get { return (Bitmap)manager.GetObject("ProductLogo"); } }

		internal static Bitmap Warning48x48 { get { return (Bitmap)manager.GetObject("Warning48x48"); } }

		internal static Bitmap TornPage { get { return (Bitmap)manager.GetObject("TornPage"); } }

		internal static Bitmap AddFiles12x12 { get { return (Bitmap)manager.GetObject("AddFiles12x12"); } }

		internal static Bitmap OverwrittenFiles12x12 { get { return (Bitmap)manager.GetObject("OverwrittenFiles12x12"); } }

		internal static Bitmap RemovedFiles12x12 { get { return (Bitmap)manager.GetObject("RemovedFiles12x12"); } }

		internal static Bitmap UpdatedFiles12x12 { get { return (Bitmap)manager.GetObject("UpdatedFiles12x12"); } }

		internal static Bitmap Arrow1 { get { return (Bitmap)manager.GetObject("Arrow1"); } }

		internal static Bitmap Arrow2 { get { return (Bitmap)manager.GetObject("Arrow2"); } }

		internal static Bitmap Arrow3 { get { return (Bitmap)manager.GetObject("Arrow3"); } }
	}
}
