/*
 * Wraps one guest configuration as a row of the virtual machine grid. CustomDataGridView reads
 * VirtualConfig from each bound row to choose which rows to select.
 */
using WelmeVio.HyperVDocumentor.Business;

namespace WelmeVio.HyperVDocumentor.Presentation.WinForm
{
    /// <summary>
    /// A row of the virtual machine grid.
    /// </summary>
    public class DisplayGuestVmConfig
    {
        public DisplayGuestVmConfig(GuestVmConfig config)
        {
            VirtualConfig = config;
        }

        public GuestVmConfig VirtualConfig { get; private set; }

        public string VirtualConfigName
        {
            // The configuration must not be null, or reading this throws.
            get { return VirtualConfig.Name; }
        }

        public bool Selected { get; set; }
    }
}
