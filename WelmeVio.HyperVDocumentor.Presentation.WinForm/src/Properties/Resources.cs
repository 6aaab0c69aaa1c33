/*
 * Reads images embedded from Resources.resx through one ResourceManager over this assembly.
 */
using System.Drawing;
using System.Resources;

namespace WelmeVio.HyperVDocumentor.Presentation.WinForm.Properties
{
    /// <summary>
    /// The images of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager manager = new ResourceManager("WelmeVio.HyperVDocumentor.Presentation.WinForm.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap HyperVHost16
        {
            // Each read fetches the object anew; a missing name gives null, which the cast lets
            // through.
            get { return (Bitmap)manager.GetObject("HyperVHost16"); }
        }
    }
}
