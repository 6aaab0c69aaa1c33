/*
 * Extends the directory picker control with an extra toolbar button whose clicks are forwarded to
 * subscribers, and passes location and drive calls straight through to the embedded picker. The
 * static constructor loads the localized settings before any instance exists, so the button text
 * read during construction is the loaded value. Each constructor builds the button first and then
 * localizes the control. The ShowAddMoreLocationsButton flag and the button's visibility are kept
 * in step by the property setter.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;

using PrineRex.UI.ContentPanels.Job.Sources.FilesnDirs;
using WelmeVio.BA.IO.DirectoryPicker;
using WelmeVio.BA.IO;
using WelmeVio.Traverser;
using WelmeVio.Globalization;
using CopyAssist.Properties;

#endregion

namespace CopyAssist.Controls
{
    partial class DirectoryControlWithActionBarCustomized : DirectoryControlWithActionBar
    {
        /// <summary>
        /// The attribute ties this setting to the Text of the control named
        /// "addMoreLocationsButton". The field value is the default, and the ampersand marks A as
        /// the keyboard accelerator.
        /// </summary>
        [TargetedLocalizedSetting("addMoreLocationsButton", "Text")]
        protected static string lsAddMoreLocationsButtonText = "&Add more locations";
        static DirectoryControlWithActionBarCustomized()
        {
            // A static constructor runs before the first instance is built, so
            // InitializeComponents always reads the field after this load.
            LocalizedSettings.Load(typeof(DirectoryControlWithActionBarCustomized));
        }

        public DirectoryControlWithActionBarCustomized()
        {
            // The button must exist before localizing, so that the targeted setting has a control
            // named "addMoreLocationsButton" to apply to.
            InitializeComponents();
            LocalizedSettings.LocalizeControl(this, typeof(DirectoryControlWithActionBarCustomized));
        }

        public DirectoryControlWithActionBarCustomized(DirectoryPickerController controller, DirectoryPickerDisplayProperties properties)
            : base(controller, properties)
        {
            InitializeComponents();
            LocalizedSettings.LocalizeControl(this, typeof(DirectoryControlWithActionBarCustomized));
        }
        /// <summary>
        /// Defaults to true, and InitializeComponents reads it through the property, so a new
        /// control shows the button.
        /// </summary>
        private bool showAddMoreLocationsButton = true;
        public bool ShowAddMoreLocationsButton
        {
            get
            {
                return showAddMoreLocationsButton;
            }
            set
            {
                showAddMoreLocationsButton = value;
                // Safe to touch the button here because both constructors create it before any
                // caller can reach this setter.
                addMoreLocationsButton.Visible = value;
            }
        }

        private ToolStripButton addMoreLocationsButton;
        private void InitializeComponents()
        {
            addMoreLocationsButton = new ToolStripButton();
            addMoreLocationsButton.Image = global::CopyAssist.Properties.Resources.AddMoreLocations;
            addMoreLocationsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            addMoreLocationsButton.Name = "addMoreLocationsButton";
            addMoreLocationsButton.Size = new System.Drawing.Size(165, 22);
            addMoreLocationsButton.Text = lsAddMoreLocationsButtonText;
            addMoreLocationsButton.Click += new System.EventHandler(AddMoreLocationsButton_Click);
            addMoreLocationsButton.Visible = ShowAddMoreLocationsButton;
            // Index 1 places the button second on toolStrip1, after its first item. The insert
            // needs at least one item already on the strip, or it throws.
            this.toolStrip1.Items.Insert(1, addMoreLocationsButton);
        }

        // Define the event handlers.
        public event EventHandler AddMoreLocationsButtonClicked;

        /// <summary>
        /// Delegates to the embedded picker and returns its result unchanged.
        /// </summary>
        public bool AddLocation(Path path, DirectoryPickerDisplayProperties properties, bool selectNode)
        {
            return directoryPicker1.AddLocation(path, properties, selectNode);
        }
        
        public void EnsureAllDrivesArePopulated()
        {
            directoryPicker1.EnsureAllDrivesArePopulated();
        }

        /// <summary>
        /// Disposes only the button created here. Everything else is left to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (addMoreLocationsButton != null))
            {

                addMoreLocationsButton.Dispose();

            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Re-raises with the original sender (the toolbar button) and args. It does nothing when
        /// no one has subscribed.
        /// </summary>
        private void AddMoreLocationsButton_Click(object sender, EventArgs e)
        {
            if (AddMoreLocationsButtonClicked != null)
                AddMoreLocationsButtonClicked(sender, e);
        }
    }
}
