/*
 * A user control that lets the user tick items to copy, pick a destination folder and start a copy
 * shown in a modal progress form. The constructor localizes the control, puts the current Windows
 * account name into the ownership checkbox and tries to enable the backup privilege. Initialize
 * must run next: it creates or accepts the controller and builds the directory tree from it. The
 * copy handler, validation and error messages all read Controller. Validation writes the
 * destination and overwrite choice into the controller before the progress form takes over.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;
using System.Collections.Generic;
using WelmeVio.BA.BackupEngines.FileCopy;
using WelmeVio.Functional;
using WelmeVio.IO;
using WelmeVio.Traverser;
using WelmeVio.Windows.Forms;
using WelmeVio.BA.BackupSelections;
using WelmeVio.Globalization;
using WelmeVio.VSSInterop;
using WelmeVio.Replicator.Privileges;
using CopyAssist.Popups;
using Path = WelmeVio.Traverser.Path;
using FileInfo = WelmeVio.Traverser.FileInfo;

namespace CopyAssist.Controls
{
    public partial class CopyAssistMainForm : UserControl
    {
        #region Localized Strings

        /// <summary>
        /// Each TargetedLocalizedSetting ties a static default string to the named designer control
        /// and property, which LocalizeControl applies in the constructor.
        /// </summary>
        [TargetedLocalizedSetting("folderBrowserTextBox1", "BrowserMessage")]
        private static string lsFolderBrowserTextBox1BrowserMessage = "Please select a folder as a destination for copying.";
        [TargetedLocalizedSetting("labelWhereToCopy", "Text")]
        private static string lsLabelWhereToCopyText = "&2. Where to copy";
        [TargetedLocalizedSetting("labelWhatToCopy", "Text")]
        private static string lsLabelWhatToCopyText = "&1. What to copy";
        [TargetedLocalizedSetting("buttonCopy", "Text")]
        private static string lsButtonCopyText = "&Copy";
        [TargetedLocalizedSetting("buttonClose", "Text")]
        private static string lsButtonCloseText = "Close";
        /// <summary>
        /// The {0} placeholder is filled with the current Windows account name in the constructor.
        /// </summary>
        [TargetedLocalizedSetting("checkBoxTakeOwnership", "Text")]
        private static string lsCheckBoxTakeOwnershipText = "Take &ownership of copied files (as {0})";

        /// <summary>
        /// LocalizedSettingVerification(1) marks the strings that carry exactly one {0}
        /// placeholder, filled by string.Format where they are shown.
        /// </summary>
        [LocalizedSetting, LocalizedSettingVerification(1)]
        private static string lsPathNotFound = "{0} does not exist.";
        [LocalizedSetting, LocalizedSettingVerification(1)]
        private static string lsPathWillBeCreated = "{0} will be created.";
        [LocalizedSetting]
        private static string lsDestinationNotSpecified = "Please specify the destination for copying.";
        [LocalizedSetting]
        private static string lsMessageForAddingNewLocation = "Select or type a new location (e.g. \\\\server\\folder)";
        [LocalizedSetting]
        private static string lsNoSelections = "Please tick items which you want to copy.";
        /// <summary>
        /// Shown when the destination is matched against one of the selected paths, and that
        /// destination is rejected.
        /// </summary>
        [LocalizedSetting, LocalizedSettingVerification(1)]
        private static string lsSourceIncludesDestination = "{0} cannot be among selected locations to copy.";
        /// <summary>
        /// Shown from the constructor when enabling SeBackupPrivilege throws. The copy can still go
        /// ahead.
        /// </summary>
        [LocalizedSetting, LocalizedSettingVerification(1)]
        private static string lsWarningNotBackupOperator = @"User {0} is not a member of a local Backup Operator group. You may experience difficulties copying some files.";

        #endregion

		#region Private Members

        /// <summary>
        /// Stays null from construction until Initialize sets it. The add-location and copy paths
        /// read it without a null check.
        /// </summary>
        private CopyAssistMainFormController controller;

		#endregion

		#region Public Methods and Properties

        /// <summary>
        /// Runs once per type, before the first instance is built, so the localized strings are
        /// loaded before any constructor formats them.
        /// </summary>
        static CopyAssistMainForm()
        {
            LocalizedSettings.Load(typeof(CopyAssistMainForm));
        }

        /// <summary>
        /// Subscriptions go straight onto the Close button's Click, so handlers receive the button
        /// as sender.
        /// </summary>
        public event EventHandler OnCloseButtonPressed
        {
            add { this.buttonClose.Click += value; }
            remove { this.buttonClose.Click -= value; }
        }
        public CopyAssistMainForm()
        {
            InitializeComponent();
            LocalizedSettings.LocalizeControl(this, typeof(CopyAssistMainForm));

            this.folderBrowserTextBox1.StartFolder = SpecialFolderType.MyComputer;

            WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
            this.checkBoxTakeOwnership.Text = string.Format(CopyAssistMainForm.lsCheckBoxTakeOwnershipText, currentUser.Name);

            // this control can only copy what it can backup.
            Privilege backupPriv = new Privilege("SeBackupPrivilege");
            // If this fails, the warning is shown while Controller is still null. ShowWarning then
            // falls back to the resource app name for its caption.
            try
            {
                backupPriv.Enable();
            }
            catch
            {
                this.ShowWarning(string.Format(lsWarningNotBackupOperator, currentUser.Name));
                // no worries. We just can't copy some files.
            }
        }

        public void Initialize()
        {
            this.Initialize(null);
        }

        /// <summary>
        /// With null, the controller is built from Environment.GetCommandLineArgs, whose first
        /// element is the program path. Calling this again replaces the controller and adds another
        /// directory control.
        /// </summary>
        public void Initialize(CopyAssistMainFormController controller)
        {
            if (controller == null)
                this.Controller = new CopyAssistMainFormController(Environment.GetCommandLineArgs());
            else
                this.Controller = controller;

            // The tree control is built here rather than in the designer because its constructor
            // needs the controller's picker objects.
            this.directoryControl = new DirectoryControlWithActionBarCustomized(this.Controller.DirectoryPickerController, this.Controller.DirectoryPickerDisplayProperties);
            directoryControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            directoryControl.BorderStyle = BorderStyle.FixedSingle;
            directoryControl.Cursor = Cursors.Arrow;
            directoryControl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            directoryControl.Location = new System.Drawing.Point(12, 25);
            directoryControl.Name = "directoryControl";
            directoryControl.ScrollLocked = false;
            // Fills the space from the tree's top down to the destination label. With the designer
            // values, 578 - 13 - 25 = 540 pixels high.
            int height = this.labelWhereToCopy.Top - this.labelWhereToCopy.Height - this.directoryControl.Top;
            directoryControl.Size = new System.Drawing.Size(760, height);
            directoryControl.TabIndex = 15;

            this.Controls.Add(directoryControl);
            // Binds the tree to the controller's FileSelections, so the ticks made here are what
            // ValidateSelections and the copy later read.
            directoryControl.SetUp(Controller.DirectoryPickerController.Selections.FileSelections, "0");
            directoryControl.Populate(Controller.DirectoryPickerDisplayProperties);
            directoryControl.EnsureAllDrivesArePopulated();

            directoryControl.ShowKeyButton = false;
            directoryControl.ShowCheckSelectionsButton = false;
            directoryControl.ShowAddNetworkLocationButton = false;
            // The add-more-locations button is offered only when the controller reports that no
            // drive was specified.
            directoryControl.ShowAddMoreLocationsButton = !Controller.IsDriveSpecified;

            directoryControl.AddMoreLocationsButtonClicked += linkAddMoreLocations_Clicked;

            // The logo link is both disabled and hidden unless the controller asks for it.
            linkProduct.Enabled = Controller.ShowCopyAssistLogo;
            linkProduct.Visible = Controller.ShowCopyAssistLogo;
        }

        public CopyAssistMainFormController Controller
        {
            get { return this.controller; }
            private set { this.controller = value; }
        }

		#endregion

		#region Private Methods
        private void ShowWarning(string msg)
        {
            // Falls back to the resource app name because it may run from the constructor, before
            // Initialize sets Controller.
            string caption = Controller != null ? Controller.ProductName : Properties.Resources.AppName;
            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void ShowError(string error)
        {
            // Unlike ShowWarning, this needs Controller to be set, since its caption comes from
            // Controller.ProductName.
            MessageBox.Show(error, this.Controller.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The check passes as soon as any active selection exists. Otherwise the user is warned
        /// and focus moves to the tree.
        /// </summary>
        private bool ValidateSelections()
        {
            if (directoryControl.Selections.FileSelections.HasActiveSelections)
                return true;

            this.ShowWarning(CopyAssistMainForm.lsNoSelections);
            directoryControl.Focus();
            return false;
        }
        /// <summary>
        /// The checks run in order: the destination is not empty, a missing folder is accepted by
        /// the user, the destination is not matched against any selection, and, if the folder
        /// already has content, an overwrite option is chosen. Returning false leaves the copy
        /// unstarted.
        /// </summary>
        private bool ValidateDestination()
        {
            String destName = folderBrowserTextBox1.Text;

            if (string.IsNullOrEmpty(destName))
            {
                this.ShowWarning(CopyAssistMainForm.lsDestinationNotSpecified);
                folderBrowserTextBox1.Focus();
                return false;
            }

            // A missing folder is not created here. The user only confirms that it will be
            // created, and Cancel returns focus to the text box.
            if (!Directory.Exists(destName))
            {
                if (DialogResult.OK != MessageBox.Show(String.Format(CopyAssistMainForm.lsPathWillBeCreated, destName), this.Controller.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
                {
                    folderBrowserTextBox1.Focus();
                    return false;
                }
            }

            foreach (FileSelection selection in directoryControl.Selections.FileSelections.Selections)
            {
                // The loop stops at the first selection that matches, after a single warning.
                if (PathHandler.IsSubdirectoryOf(destName, selection.Path))
                {
                    this.ShowWarning(string.Format(lsSourceIncludesDestination, destName));
                    return false;
                }
            }

            Path destPath = new Path(destName);

            // This is stored before the content check, so it stays set even if the user then
            // cancels the overwrite popup.
            Controller.DestinationPath = destPath;
            FilesystemTraverser destTraverser = new FilesystemTraverser(destPath);
            IEnumerable<Path.Component> destDirs = destTraverser.GetDirectories();
            // Only the existence of an entry matters, so each loop stops at its first item instead
            // of walking the whole listing.
            bool oneOrMoreDirectoryFound = false;
            foreach (Path.Component it in destDirs)
            {
                oneOrMoreDirectoryFound = true;
                break;
            }
            bool oneOrMoreFileFound = false;
            // Files are listed only when no subdirectory was found, which avoids a second scan
            // when the first already proved the folder is not empty.
            if (!oneOrMoreDirectoryFound)
            {
                Traverser.IFileDictionary files = destTraverser.GetFiles();
                foreach (KeyValuePair<Path.Component, FileInfo> it in files)
                {
                    oneOrMoreFileFound = true;
                    break;
                }
            }

            // For an empty or new destination no popup is shown, and Controller.OverwritingOptions
            // keeps whatever value it had.
            if (oneOrMoreDirectoryFound || oneOrMoreFileFound)
            {
                OverwritingOptionsPopup popup = new OverwritingOptionsPopup();
                if (DialogResult.OK != popup.ShowDialog(destName, Controller.ProductName))
                    return false;

                Controller.OverwritingOptions = popup.SelectedOption;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Lets the user browse for another folder and add it as a root in the tree.
        /// </summary>
        private void linkAddMoreLocations_Clicked(object sender, EventArgs e)
        {
            FolderBrowser fb = new FolderBrowser(SpecialFolderType.MyComputer, CopyAssistMainForm.lsMessageForAddingNewLocation, FolderBrowserFlags.BrowseIncludeFiles | FolderBrowserFlags.ShowCheckboxes);
            if (fb.Show(this))
            {
                string path = fb.Path;
                if (path.EndsWith(":"))
                    path += "\\"; // make "Z:" into "Z:\". The former caused NotFoundException.

                Path p = null;
                // Any parse failure is reported to the user as the path not existing.
                try 
                {
                    p = Path.FromString(path);
                }
                catch
                {
                    ShowError(string.Format(lsPathNotFound, path));
                    return;
                }
                FilesystemTraverser traverser = new FilesystemTraverser(p);

                // Only an existing directory is added. Anything else, including a picked file,
                // gets the same not-found error.
                if (!traverser.DirectoryExists())
                {
                    ShowError(string.Format(lsPathNotFound, path));
                    return;
                }

                this.directoryControl.AddLocation(p, Controller.DirectoryPickerDisplayProperties, false);
                this.directoryControl.Focus();
            }
        }
        /// <summary>
        /// The &amp;&amp; short-circuits, so the destination prompts appear only after a selection
        /// exists.
        /// </summary>
        private void buttonCopy_Click(object sender, EventArgs e)
        {
            if (ValidateSelections() && ValidateDestination())
            {
                // Ownership is copied into the controller only once validation has passed, just
                // before the progress form starts.
                controller.TakeOwnership = checkBoxTakeOwnership.Checked;
                // The using disposes the progress form once its modal dialog has closed.
                using (CopyAssist.CopyAssistProgress.CopyAssistProgressForm progressForm = new CopyAssist.CopyAssistProgress.CopyAssistProgressForm())
                {
                    // The progress form's controller is configured before the dialog is shown, so
                    // the copy settings are in place when it opens.
                    Controller.SetupProgressController(progressForm.Controller);
                    progressForm.Initialize(controller.ProductName, controller.ShowCopyAssistLogo);
                    progressForm.ShowDialog(this);
                }
            }
        }
        /// <summary>
        /// Opens the product URL through the shell. Any launch failure is swallowed so that a click
        /// never raises an error.
        /// </summary>
        private void linkProduct_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Properties.Resources.ProductURL);
            }
            catch { }
        }
    }
}
