using System.Collections.Generic;
using System.Windows.Forms;
using WelmeVio.HyperVDocumentor.Business;

namespace WelmeVio.HyperVDocumentor.Presentation.WinForm
{
    /// <summary>
    /// The grid of virtual machines, which keeps the configurations ticked in it. Adding one that
    /// is kept already, or removing one that is not, changes nothing.
    /// </summary>
    public class CustomDataGridView : DataGridView
    {
        private readonly List<GuestVmConfig> selectedConfigs = new List<GuestVmConfig>();
        private bool updating;

        public bool HasSelectedVm
        {
            get { return selectedConfigs.Count > 0; }
        }

        public List<GuestVmConfig> SelectedConfigs
        {
            get { return selectedConfigs; }
        }

        public void AddSelectedConfig(GuestVmConfig config)
        {
            if (!selectedConfigs.Contains(config))
                selectedConfigs.Add(config);
        }

        public void RemoveSelectedConfig(GuestVmConfig config)
        {
            selectedConfigs.Remove(config);
        }

        /// <summary>
        /// Selects the rows of the kept configurations and no others. Selecting raises events that
        /// call this again, which returns at once.
        /// </summary>
        public void UpdatedGridSelectedStatuses()
        {
            if (updating)
                return;
            updating = true;
            try
            {
                foreach (DataGridViewRow row in Rows)
                {
                    DisplayGuestVmConfig item = row.DataBoundItem as DisplayGuestVmConfig;
                    if (item != null)
                        row.Selected = selectedConfigs.Contains(item.VirtualConfig);
                }
            }
            finally
            {
                updating = false;
            }
        }
    }
}
