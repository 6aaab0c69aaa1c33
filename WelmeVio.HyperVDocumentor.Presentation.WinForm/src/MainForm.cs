/*
 * Shows the Hyper-V guest virtual machines as check boxes and builds an HTML configuration report
 * from the ones picked. The constructor sets up in-process logging and settings daemons, reads
 * Template\template.html and compiles two XSLT stylesheets from embedded resources. The Load
 * handler checks the license, fills _configs behind a loading screen run on its own thread, binds
 * them to a hidden grid and adds one check box per row. Check box and grid-cell handlers keep the
 * grid's selected-config set in step. GenerateReports passes the selection, optional host security
 * data, stylesheets, template and host name to GuestVirtualMachineService, then saves or displays
 * the HTML.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using BackupAssist.UI.ContentPanels.GlobalSettings.Activation;
using WelmeVio.BA.Licensing;
using WelmeVio.Commands.Remoting;
using WelmeVio.Daemons;
using WelmeVio.Daemons.Settings;
using WelmeVio.Daemons.StandardLogging;
using WelmeVio.Globalization;
using WelmeVio.HyperVDocumentator.Utility;
using WelmeVio.HyperVDocumentor.Business;
using WelmeVio.HyperVDocumentor.Facade;
using WelmeVio.HyperVDocumentor.Persistance;
using WelmeVio.IO;
using WelmeVio.Settings;
using WelmeVio.SupportedApplications;
using WelmeVio.Windows.Forms;

namespace WelmeVio.HyperVDocumentor.Presentation.WinForm
{
    /// <summary>
    /// Everything here runs on the UI thread except the loading screen, which
    /// ProcessLoadingWorkerThread runs in its own message loop. _loadingScreen is therefore shared
    /// between the two threads, and calls into it from the UI thread go through Invoke.
    /// </summary>
    public class MainForm : Form
    {
        #region Declaration

        #region Localized Setting

        /// <summary>
        /// Each targeted setting names a control and property set in InitializeComponent, and its
        /// default repeats the value set there; the one-argument form names the form's own Text.
        /// LocalizeControl runs after InitializeComponent, so the values it applies replace the
        /// ones set there.
        /// </summary>
        [TargetedLocalizedSetting("btnCancel", "Text")]
        private static string lsBtnCancelText = "Close";
        //Clients standard format 	Close
        [TargetedLocalizedSetting("chkServer", "Text")]
        private static string lsChkServerText = "     @Host name";
        //Clients standard format 	    @Host name
        [TargetedLocalizedSetting("chkHyperVExample", "Text")]
        private static string lsChkHyperVExampleText = "     @Hyper-V host";
        //Clients standard format 	    @Hyper-V host
        [TargetedLocalizedSetting("labelNoHyperVMachines", "Text")]
        private static string lsLabelNoHyperVMachinesText = "No Hyper-V guest virtual machines found.";
        //Clients standard format 	No Hyper-V guest virtual machines found.
        [TargetedLocalizedSetting("labelInstruction", "Text")]
        private static string lsLabelInstructionText = "To include a Guest Virtual Machine in your Hyper-V Config Report, select its check box.";
        //Clients standard format 	To include a Guest Virtual Machine in your Hyper-V Config Report, select its check box.
        [TargetedLocalizedSetting("labelTitle", "Text")]
        private static string lsLabelTitleText = "Select Hyper-V Guest Virtual Machines";
        //Clients standard format 	Select Hyper-V Guest Virtual Machines
        [TargetedLocalizedSetting("Text")]
        private static string lsText = "Hyper-V Config Reporter";
        //Clients standard format 	Hyper-V Config Reporter
        [TargetedLocalizedSetting("btnGenerateReport", "Text")]
        private static string lsBtnGenerateReportText = "&Generate Report";
        //Clients standard format 	&Generate Report
        [TargetedLocalizedSetting("colVirtualMachines", "HeaderText")]
        private static string lsColVirtualMachinesHeaderText = "Virtual Machines";
        //Clients standard format 	Virtual Machines
        [TargetedLocalizedSetting("colVirtualMachines", "DataPropertyName")]
        private static string lsColVirtualMachinesDataPropertyName = "VirtualConfigName";
        //Clients standard format 	VirtualConfigName
        [TargetedLocalizedSetting("colCheckBox", "TrueValue")]
        private static string lsColCheckBoxTrueValue = "true";
        //Clients standard format 	true
        [TargetedLocalizedSetting("colCheckBox", "HeaderText")]
        private static string lsColCheckBoxHeaderText = "Select";
        //Clients standard format 	Select
        [TargetedLocalizedSetting("colCheckBox", "FalseValue")]
        private static string lsColCheckBoxFalseValue = "false";
        //Clients standard format 	false
        [TargetedLocalizedSetting("colCheckBox", "DataPropertyName")]
        private static string lsColCheckBoxDataPropertyName = "Selected";
        //Clients standard format 	Selected
        [TargetedLocalizedSetting("chkGenerateSecurity", "Text")]
        private static string lsChkGenerateSecurityText = "      Include Host &Security Report";

        /// <summary>
        /// Untargeted settings are read directly by code: the loading-screen text and the captions
        /// and bodies of the message boxes below.
        /// </summary>
        [LocalizedSetting]
        private static string lsLoadingHyperVClientConfigurations = "Loading Hyper-V client configurations...";
        [LocalizedSetting]
        private static string lsHyperVConfigReporterIsUnableToLoadHyperVServerCo = "Hyper-V Config Reporter is unable to load Hyper-V Server configuration data. Please ensure Hyper-V Server is installed in this system.";
        [LocalizedSetting]
        private static string lsHyperVServerConfigurationDataMissing = "Hyper-V Server Configuration Data Missing";
        [LocalizedSetting]
        private static string lsNoVirtualMachineSelectedPleaseSelectTheVirtualMa = "No virtual machine selected! Please select the virtual machines you want to generate report.";
        [LocalizedSetting]
        private static string lsReportSavedTo = "The report was saved to ";
        [LocalizedSetting]
        private static string lsLaunchDefaultBrowser = "Do you want to launch in the default browser";
        [LocalizedSetting]
        private static string lsLaunchInBrowser = "Launch in Browser";
        [LocalizedSetting]
        private static string lsLaunchError = "Unable to launch the default browser";
        [LocalizedSetting]
        private static string lsLaunchErrorCaption = "Unable to display report";
        /// <summary>
        /// Shown when the Server Core save path is not rooted or has fewer than two path segments;
        /// see the check in GenerateReports.
        /// </summary>
        [LocalizedSetting]
        private static string lsNeedFullyQualifiedName = "Please specify a fully qualified path name\n\nEg: D:\\Report or \\\\Server\\Folder";
        [LocalizedSetting]
        private static string lsInvalidFilename = "Invalid Filename";
        [LocalizedSetting]
        private static string lsUnableToSaveReport = "Unable to save the report in the specified location";

        #endregion

        /// <summary>
        /// Both stylesheets are compiled once in the constructor and reused for every report; the
        /// second one is used for the host security part, which GuestVirtualMachineService receives
        /// alongside the first.
        /// </summary>
        private readonly XslCompiledTransform _reportXslt = new XslCompiledTransform();
        private readonly XslCompiledTransform _hostReportXslt = new XslCompiledTransform();

        /// <summary>
        /// Full text of template.html, read once at startup and passed unchanged to every
        /// GenerateHtmlReport call.
        /// </summary>
        private string _templateHTML;

        private string _htmlTemplateFile;

        /// <summary>
        /// The Template folder under the startup path; outside Server Core, each report is written
        /// here under a new GUID name.
        /// </summary>
        private string _templatePath;

        /// <summary>
        /// Replaced by every InitializeWaitDialog call; CleanUpWaitDialog and
        /// LoadVirtualMachineConfig use whichever instance is current.
        /// </summary>
        private LoadingScreen _loadingScreen;
        /// <summary>
        /// Backing list of the grid's BindingSource. Sorting reorders this list in place and then
        /// resets the bindings, so the grid rows always follow its order.
        /// </summary>
        readonly List<DisplayGuestVmConfig> _configs = new List<DisplayGuestVmConfig>();

        /// <summary>
        /// One entry per grid row, added in row order by MainForm_Load; chkServer_CheckedChanged
        /// walks this list to check or uncheck every virtual machine.
        /// </summary>
        private List<CheckBoxLinkedWithDataGridRow> listHyperVMachineCheckboxes = new List<CheckBoxLinkedWithDataGridRow>();

        /// <summary>
        /// Null until MainForm_Load sets it from WMI or, failing that, from COMPUTERNAME; it labels
        /// chkServer and is passed into each report.
        /// </summary>
        private string _hostServerName;
        /// <summary>
        /// Both daemons are created in SetupBAInfrastructure and held for the form's lifetime, so
        /// the invokers handed to the proxies keep a live target.
        /// </summary>
        private StandardLoggingCommandDaemon loggingDaemon;
        private SettingsCommandDaemon settingsDaemon;

        #endregion

        #region Public Constructor

        /// <summary>
        /// The order matters: the proxies are set up first, the controls must exist before
        /// LocalizeControl and AutoGenerateColumns touch them, and a missing template file or
        /// stylesheet ends construction before the form is shown.
        /// </summary>
        public MainForm()
        {
            // The daemon proxies are set up before anything else, so code run later in the
            // constructor and in Load finds them in place.
            SetupBAInfrastructure();

            InitializeComponent();

            // The controls named by the TargetedLocalizedSetting attributes exist only once
            // InitializeComponent has run.
            LocalizedSettings.LocalizeControl(this, typeof(MainForm));

            LoadReportHtmlTemplate();

            // Without this, setting DataSource in Load would make the grid add a column for each
            // public property of DisplayGuestVmConfig; with it, only colCheckBox and
            // colVirtualMachines appear, bound by DataPropertyName.
            gridVirtualMachines.AutoGenerateColumns = false;

            string reportXslt = null;
            string hostReportXslt = null;
            // Any exception from the resource lookup is swallowed here and leaves one or both
            // strings null, which the check below turns into an exit.
            try
            {
                var _templateResource = new System.Resources.ResourceManager("WelmeVio.HyperVDocumentor.Presentation.WinForm.Template.Template", GetType().Assembly);

                //WelmeVio.HyperVDocumentor.Presentation.WinForm.Template.Template.resources
                reportXslt = (String)_templateResource.GetObject("ReportDisplay");
                hostReportXslt = (String)_templateResource.GetObject("HostSecurityReportDisplay");

            }
            catch (Exception)
            {
              //do not handle exception
            }

            // Either stylesheet missing ends the process with exit code 0 after the message box;
            // the return is never reached.
            if (reportXslt == null || hostReportXslt == null)
            {
                MessageBox.Show("Error: Unable to load report generation stylesheets");
                Environment.Exit(0);
                return;
            }

            // The stylesheet text is parsed through an XmlReader and compiled by Load; malformed
            // XSLT throws out of the constructor.
            var reportStylesheetReader = XmlReader.Create(new StringReader(reportXslt));
            var hostReportStylesheetReader = XmlReader.Create(new StringReader(hostReportXslt));
            _reportXslt.Load(reportStylesheetReader);
            _hostReportXslt.Load(hostReportStylesheetReader);
        }

        /// <summary>
        /// Creates the logging and settings daemons in this process and hands each static proxy an
        /// invoker that wraps the matching daemon created here, then turns on UseServer for
        /// settings and logging.
        /// </summary>
        private void SetupBAInfrastructure()
        {
            // When executing UI code easier to stub the manager instead of the proxy.
            loggingDaemon = StandardLoggingCommandDaemon.CreateInstance();
            settingsDaemon = SettingsCommandDaemon.CreateInstance();

            StandardLoggingDaemonProxy.SetInstance(new SpecificDaemonCommandInvoker(loggingDaemon));
            SettingsDaemonProxy.SetInstance(new SpecificDaemonCommandInvoker(settingsDaemon), false);
            WelmeVio.Settings.SettingsBase.UseServer = true;
            StandardLoggingDaemonProxy.UseServer = true;
        }

        #endregion

        #region Application-Event Handlers

        /// <summary>
        /// Steps run in order: license check, loading screen, config load, grid binding, host name
        /// lookup, one check box per row, then closing the loading screen. When activation fails,
        /// the method returns before any loading screen is created.
        /// </summary>
        void MainForm_Load(object sender, EventArgs e)
        {
            Thread waitDialogThread = null;
            try
            {
                DiagnosticHelperUtility.WriteTraceLine("Hyper V licensing check");
                // make sure we're licensed and activated
                // note that the activation form will perform the form close (rather than this form) if user clicks close button
                bool activated = DeactivationForm.EnsureLicensedWithUI(BACapabilities.GenerateHyperVDocumentation, null);
                if (!activated)
                {
                    Close();
                    return;
                }

                DiagnosticHelperUtility.WriteTraceLine("Hyper V UI application start");
                // The loading screen is started before LoadVirtualMachineConfig so it is visible
                // during the load, and that method's error box uses _loadingScreen as its owner.
                waitDialogThread = InitializeWaitDialog(lsLoadingHyperVClientConfigurations);
                LoadVirtualMachineConfig();

                // The grid is bound through a BindingSource because
                // gridVirtualMachines_ColumnHeaderMouseClick casts DataSource back to
                // BindingSource to reset the bindings after sorting.
                var bindingSource1 = new BindingSource
                                         {
                                             DataSource = _configs
                                         };

                gridVirtualMachines.DataSource = bindingSource1;
                // The WMI query picks the Msvm_ComputerSystem entry whose Caption marks the
                // hosting computer and reads its Name; a null or empty result falls back to the
                // COMPUTERNAME environment variable.
                IConfigValueRetriever retriever = ConfigValueRetrieverFactory.GetRetierver(ConfigValueRetrieverTypeEnum.WMI);

                _hostServerName = retriever.GetValue(@"SELECT * FROM Msvm_ComputerSystem where Caption=""Hosting Computer System""", "Name");

                if (string.IsNullOrEmpty(_hostServerName))
                {
                    _hostServerName = Environment.ExpandEnvironmentVariables("%COMPUTERNAME%");
                }

                // Uses the same five-space prefix as the texts set in InitializeComponent, with
                // the check box image aligned MiddleLeft.
                this.chkServer.Text = string.Format("     {0}", _hostServerName);
                // With no rows, the "no machines" label stays visible and the loop below adds no
                // check boxes.
                if (gridVirtualMachines.Rows.Count > 0)
                {
                    labelNoHyperVMachines.Visible = false;
                }

                // counter is pre-incremented, so the first box gets suffix 1 and sits one step
                // below chkServer. With chkServer at Y 3 and height 24 the step is 20, so the
                // boxes land at Y 23, 43, 63 and so on, with X taken from labelNoHyperVMachines
                // and TabIndex 11, 12, 13 following chkServer's 10.
                int counter = 0;
                foreach (DataGridViewRow row in gridVirtualMachines.Rows)
                {
                    var chkBox = new CheckBoxLinkedWithDataGridRow();
                    chkBox.BackgroundImageLayout = ImageLayout.None;
                    chkBox.Image = global::WelmeVio.HyperVDocumentor.Presentation.WinForm.Properties.Resources.HyperVHost16;
                    chkBox.ImageAlign = ContentAlignment.MiddleLeft;
                    chkBox.Name = "chkHyperVExample" + (++counter);

                    chkBox.Location = new Point(this.labelNoHyperVMachines.Location.X, this.chkServer.Location.Y + (this.chkServer.Size.Height - 4) * (counter));
                    chkBox.Size = this.chkServer.Size;
                    chkBox.TabIndex = this.chkServer.TabIndex + (counter);
                    // Cell 1 is colVirtualMachines, the second column added to the grid, so the
                    // box shows the bound VirtualConfigName value; reordering the columns would
                    // need this index changed.
                    chkBox.Text = string.Format("     {0}", ((DataGridViewTextBoxCell)row.Cells[1]).EditedFormattedValue.ToString());
                    chkBox.UseVisualStyleBackColor = true;
                    chkBox.Visible = true;
                    chkBox.TabStop = true;
                    chkBox.CheckedChanged += new EventHandler(chkHyperVMachine_CheckedChanged);
                    // dgrow links the box to its row, so chkHyperVMachine_CheckedChanged can write
                    // the row's check cell and reach its bound config.
                    chkBox.dgrow = row;
                    this.panelHostsContainer.Controls.Add(chkBox);
                    listHyperVMachineCheckboxes.Add(chkBox);
                }

                // Blocks the UI thread until the loading thread ends, or for about 90 seconds at
                // most.
                CleanUpWaitDialog(waitDialogThread, this);
            }
            catch (Exception ex)
            {
                DiagnosticHelperUtility.WriteTraceLine(string.Format("Hyper V UI application start exception{0} stacktrace {1}", ex.Message, ex.StackTrace));
                // A failure while the wait dialog is up closes it too.
                if (waitDialogThread != null && waitDialogThread.IsAlive)
                    CleanUpWaitDialog(waitDialogThread, this);

                // After this message, Load returns with whatever was built so far; the form is not
                // closed.
                MessageBox.Show(ex.Message + ex.StackTrace); // should never happen, but useful for debugging crashes in env for clients
            }
        }

        /// <summary>
        /// Reached through Invoke on the loading screen's own thread; closing the form makes
        /// Application.Run on that thread return, so the thread can end.
        /// </summary>
        private void StopProcessLoadingWorkerThread()
        {
            _loadingScreen.Close();
        }

        /// <summary>
        /// Body of the loading thread. Application.Run gives the loading screen its own message
        /// loop, so it keeps painting while the UI thread is busy in LoadVirtualMachineConfig.
        /// </summary>
        private void ProcessLoadingWorkerThread()
        {
            _loadingScreen.StartPosition = FormStartPosition.CenterScreen;
            _loadingScreen.Location = this.Location;
            Application.Run(_loadingScreen);
        }

        /// <summary>
        /// DevEnvironment "0" reads the live configuration by passing an empty path; any other
        /// value, including a missing key (null), reads the test data folder relative to the
        /// current directory. Configs are appended to _configs in the order returned, and nothing
        /// here clears the list first.
        /// </summary>
        private void LoadVirtualMachineConfig()
        {
            try
            {
                List<GuestVmConfig> cfgs;
                if (ConfigurationManager.AppSettings["DevEnvironment"] == "0")
                {
                    cfgs = GuestVirtualMachineService.GetGuestVmConfig("");
                }
                else
                {
                    cfgs = GuestVirtualMachineService.GetGuestVmConfig(Directory.GetCurrentDirectory() + @"\..\..\..\WelmeVio.HyperVDocumentor.UnitTest\TestData\VirtualMachines");
                }
                foreach (GuestVmConfig cfg in cfgs)
                {
                    _configs.Add(new DisplayGuestVmConfig(cfg));
                }
            }
            catch (Exception ex)
            {
                // Any load failure shows this box over the loading screen, writes a trace line and
                // ends the process.
                MessageBox.Show(_loadingScreen, lsHyperVConfigReporterIsUnableToLoadHyperVServerCo, lsHyperVServerConfigurationDataMissing, MessageBoxButtons.OK);
                DiagnosticHelperUtility.WriteTraceLine("Unable to load configuration file: Exception Occurred:" + ex.Message + ex.StackTrace);
                ExitApplication();
            }
        }

        /// <summary>
        /// Environment.Exit ends the process immediately with code 0 on every path that calls this,
        /// error paths included, so forms are not closed normally and the return is never reached.
        /// </summary>
        private static void ExitApplication()
        {
            DiagnosticHelperUtility.WriteTraceLine("Hyper V UI application exit");
            Environment.Exit(0);
            return;
        }

        /// <summary>
        /// Takes the same exit path as the Close button.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExitApplication();
        }

        /// <summary>
        /// This is only here to pre-load the ReportTemplate
        /// </summary>
        private void LoadReportHtmlTemplate()
        {
            // Paths are joined with backslashes: a startup path of C:\App gives C:\App\Template
            // and C:\App\Template\template.html. A missing file throws from the StreamReader and
            // stops construction.
            _templatePath = string.Format(@"{0}\Template", Application.StartupPath);
            _htmlTemplateFile = string.Format(@"{0}\template.html", _templatePath);

            using (TextReader tr = new StreamReader(_htmlTemplateFile))
            {
                _templateHTML = tr.ReadToEnd();
            }
        }

        /// <summary>
        /// SelectedConfigs reflects the set kept by AddSelectedConfig and RemoveSelectedConfig in
        /// the check box and cell handlers, not the grid's row highlight.
        /// </summary>
        private void btnGenerateReport_Click(object sender, EventArgs e)
        {
            if (!gridVirtualMachines.HasSelectedVm)
            {
                MessageBox.Show(lsNoVirtualMachineSelectedPleaseSelectTheVirtualMa);
                return;
            }

            try
            {
                GenerateReports(gridVirtualMachines.SelectedConfigs);
            }
            finally
            {
                // A report that failed leaves the button usable again.
                btnGenerateReport.Enabled = true;
            }
        }

        /// <summary>
        /// Starts as SortOrder.None, the enum's default, so the first header click sorts ascending.
        /// </summary>
        private SortOrder _currentSortDirection;

        /// <summary>
        /// The LoadingScreen object is created here on the calling thread, but its window handle is
        /// created when Application.Run shows it on the new thread, which is the thread Invoke
        /// later targets. The thread is STA for WinForms and background so it cannot keep the
        /// process alive; it is returned for CleanUpWaitDialog.
        /// </summary>
        private Thread InitializeWaitDialog(string waitText)
        {
            Thread waitForDialogStartThread = new Thread(ProcessLoadingWorkerThread);
            _loadingScreen = new LoadingScreen();
            _loadingScreen.SetWaitDisplayText(waitText);
            waitForDialogStartThread.IsBackground = true;
            waitForDialogStartThread.SetApartmentState(ApartmentState.STA);
            waitForDialogStartThread.Start();

            return waitForDialogStartThread;
        }

        private void CleanUpWaitDialog(Thread t, Form focusForm)
        {
            // The loading screen runs its own message loop on another thread, so Close must be
            // marshalled there through Invoke, once its window exists. The loop then waits up to
            // 90 one-second polls, about 90 seconds, for that thread to end before aborting it.
            while (!_loadingScreen.IsHandleCreated)
                Thread.Sleep(50);
            _loadingScreen.Invoke(new MethodInvoker(StopProcessLoadingWorkerThread));
            int timeout = 0;
            while (t.IsAlive)
            {
                Thread.Sleep(1000);
                timeout += 1;
                if (timeout >= 90)
                {
                    t.Abort();
                    DiagnosticHelperUtility.WriteTraceLine("Aborting wait dialog thread.");
                    break;
                }
            }

            // Setting TopMost on and then off brings focusForm to the front once the loading
            // screen is gone, without leaving it always on top.
            focusForm.TopMost = true;
            focusForm.TopMost = false;
        }

        /// <summary>
        /// Appends one separator only when the path does not already end with one: "D:\Report"
        /// becomes "D:\Report\", while "D:\Report\" is returned unchanged. A null path throws at
        /// EndsWith.
        /// </summary>
        private string AppendDirectorySeparatorToPath(string path)
        {
            string temp = path;

            if (!temp.EndsWith(Path.DirectorySeparatorChar.ToString()))
                path = path + Path.DirectorySeparatorChar;
            return path;
        }

        private void CopyFiles(string sourcePath, string destnPath)
        {
            // A missing source folder makes GetFiles throw, which the caller's catch reports as a
            // failed save.
            string[] files = Directory.GetFiles(sourcePath);
            char[] slash = { Path.DirectorySeparatorChar };
            // The file name is the last token after splitting on the separator:
            // "...\Template\Imgs\logo.png" gives "logo.png", copied to destnPath + "logo.png".
            foreach (string url in files)
            {
                //split the orignal path to get only the file name
                var pathtokens = url.Split(slash, StringSplitOptions.RemoveEmptyEntries);

                //build path for destnation
                string destnUrlPath = destnPath + (pathtokens[pathtokens.Length - 1]);

                //copy the files from source path to dest path
                File.Copy(url, destnUrlPath, true);
            }
        }

        /// <summary>
        /// The security settings are fetched only when chkGenerateSecurity is checked; otherwise
        /// null is passed. Exceptions from the service calls are not caught here and propagate to
        /// the click handler. The button is disabled for the duration and re-enabled at the end.
        /// </summary>
        private void GenerateReports(List<GuestVmConfig> targetVmConfigs)
        {
            btnGenerateReport.Enabled = false;
            List<HostSecurityFile> hostSecurityReport ;
            if (this.chkGenerateSecurity.Checked)
            {
                // Same DevEnvironment switch as LoadVirtualMachineConfig: "0" reads the live host,
                // while any other value or a missing key reads the test data folder.
                if (ConfigurationManager.AppSettings["DevEnvironment"] == "0")
                {
                    hostSecurityReport = GuestVirtualMachineService.GetHostSecuritySetting("");
                }
                else
                {
                    hostSecurityReport = GuestVirtualMachineService.GetHostSecuritySetting(Directory.GetCurrentDirectory() + @"\..\..\..\WelmeVio.HyperVDocumentor.UnitTest\TestData");
                }
            }
            else
            {
                hostSecurityReport = null;
            }

            string html = GuestVirtualMachineService.GenerateHtmlReport(targetVmConfigs, hostSecurityReport, this._reportXslt, this._hostReportXslt, _templateHTML, _hostServerName);

            // On a core-only install the user picks a folder and the report is saved there with
            // its images; otherwise the report is written under the Template folder and shown in a
            // ReportDisplay window.
            if (WelmeVio.SupportedApplications.WindowsInfo.Instance.IsCoreOnly)
            {
                var saveForm = new SaveReportForm();

                DialogResult result = saveForm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    try
                    {
                        string newExportLocation = AppendDirectorySeparatorToPath(saveForm.ExportLocation);
                        char[] slash = { Path.DirectorySeparatorChar };

                        // Worked case: "D:\Report" becomes "D:\Report\", which splits to "D:" and
                        // "Report"; that is two tokens, so if the path counts as rooted the report
                        // is saved as D:\Report\Report.htm with images in D:\Report\Imgs\. A bare
                        // "D:\" gives one token and is rejected.
                        var pathtokens = newExportLocation.Split(slash ,StringSplitOptions.RemoveEmptyEntries);

                        bool isValidAbsolutePath = PathHandler.IsPathRooted(newExportLocation);

                        //Validate path contains atleast a valid final directory name
                        if (isValidAbsolutePath  && pathtokens.Length >= 2)
                        {
                            // Create a folder named "Imgs" if it does not exist

                            string imgFolderLocation = newExportLocation + "Imgs" + Path.DirectorySeparatorChar;

                            if (!Directory.Exists(imgFolderLocation))
                                Directory.CreateDirectory(imgFolderLocation);

                            // Save the report
                            string fileName = newExportLocation + pathtokens[pathtokens.Length - 1] + ".htm";
                            // Opening with append false overwrites an existing report of the same
                            // name.
                            TextWriter tw = new StreamWriter(fileName, false);
                            try
                            {
                                tw.Write(html);
                                tw.Flush();
                            }
                            finally
                            {
                                tw.Dispose();
                            }
                            // Built from the application base directory, so the images come from
                            // the same Template folder that holds template.html.
                            string oldResourceImgFolder = AppDomain.CurrentDomain.BaseDirectory + "Template" + Path.DirectorySeparatorChar + "Imgs" + Path.DirectorySeparatorChar;
                            // Only the top-level files of Template\Imgs are copied, and files with
                            // the same name are overwritten. imgFolderLocation must keep its
                            // trailing separator, because CopyFiles joins paths by plain
                            // concatenation.
                            CopyFiles(oldResourceImgFolder, imgFolderLocation);

                            string message = lsReportSavedTo + fileName + "\n\n" + lsLaunchDefaultBrowser;

                            // Only Yes launches; UseShellExecute lets the shell open the .htm file
                            // with its associated program.
                            if (MessageBox.Show(message, lsLaunchInBrowser, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                try
                                {
                                    Process _myProcess;
                                    _myProcess = new Process();
                                    _myProcess.StartInfo.FileName = fileName; ;
                                    _myProcess.StartInfo.UseShellExecute = true;
                                    _myProcess.Start();

                                }
                                catch
                                {
                                    MessageBox.Show(lsLaunchError, lsLaunchErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(lsNeedFullyQualifiedName, lsInvalidFilename);
                        }
                    }
                    catch
                    {
                        MessageBox.Show(lsUnableToSaveReport);
                    }
                }
            }
            else
            {
                // A new GUID name per report means earlier reports in the Template folder are
                // never overwritten, and the file sits beside template.html.
                var fileName = string.Format(@"{0}\{1}.htm", _templatePath, Guid.NewGuid());
                TextWriter tw = new StreamWriter(fileName, false);
                try
                {
                    tw.Write(html);
                    tw.Flush();
                }
                finally
                {
                    tw.Dispose();
                }
                // ReportDisplay is shown modeless at this form's location, so several report
                // windows can be open at once.
                var reportDisplay = new ReportDisplay(Location);
                reportDisplay.SetReportHtml(fileName);
                reportDisplay.Show();
            }
            btnGenerateReport.Enabled = true;
        }

        /// <summary>
        /// Reacts only to the colVirtualMachines header. It sorts _configs in place by
        /// VirtualConfig.Name using culture-sensitive string comparison, then refreshes the grid
        /// from the reordered list.
        /// </summary>
        private void gridVirtualMachines_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var sortColumnNameColumn = gridVirtualMachines.Columns["colVirtualMachines"];
            if (sortColumnNameColumn == null || e.ColumnIndex != sortColumnNameColumn.Index)
            {
                return;
            }

            // Cycle: None goes to Ascending, Ascending to Descending, Descending back to
            // Ascending; clicks on any other column leave the direction untouched.
            switch (_currentSortDirection)
            {
                case SortOrder.Ascending:
                    // Descending order is obtained by swapping the comparison's arguments.
                    _configs.Sort((vm1, vm2) => vm2.VirtualConfig.Name.CompareTo(vm1.VirtualConfig.Name));
                    sortColumnNameColumn.HeaderCell.SortGlyphDirection = SortOrder.Descending;
                    _currentSortDirection = SortOrder.Descending;
                    break;
                case SortOrder.Descending:
                    _configs.Sort((vm1, vm2) => vm1.VirtualConfig.Name.CompareTo(vm2.VirtualConfig.Name));
                    sortColumnNameColumn.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                    _currentSortDirection = SortOrder.Ascending;
                    break;
                case SortOrder.None:
                    _configs.Sort((vm1, vm2) => vm1.VirtualConfig.Name.CompareTo(vm2.VirtualConfig.Name));
                    sortColumnNameColumn.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                    _currentSortDirection = SortOrder.Ascending;
                    break;
            }

            ((BindingSource)gridVirtualMachines.DataSource).ResetBindings(false);

            // Reset the header again, as it seems that the reset BS removes this. Can't we see it through debugging, purely bc it's set in a UI thread.
            switch (_currentSortDirection)
            {
                case SortOrder.Ascending:
                    sortColumnNameColumn.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                    break;
                case SortOrder.Descending:
                    sortColumnNameColumn.HeaderCell.SortGlyphDirection = SortOrder.Descending;
                    break;
            }

            // set the selected status of data grid view so the selected style is preserved after sorting
            gridVirtualMachines.UpdatedGridSelectedStatuses();
        }

        /// <summary>
        /// Takes every row in its current display order, regardless of the check boxes, and passes
        /// the list straight to GenerateReports with no empty-selection check; an empty grid gives
        /// an empty list.
        /// </summary>
        private void btnGenerateAll_Click(object sender, EventArgs e)
        {
            List<GuestVmConfig> configs = new List<GuestVmConfig>();
            foreach (DataGridViewRow row in gridVirtualMachines.Rows)
            {
                var cfg = (DisplayGuestVmConfig)row.DataBoundItem;
                configs.Add(cfg.VirtualConfig);
            }

            GenerateReports(configs);
        }

        /// <summary>
        /// Committing as soon as the cell is dirty makes a check box click raise CellValueChanged
        /// right away, rather than only when the cell loses focus.
        /// </summary>
        private void gridVirtualMachines_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (gridVirtualMachines.IsCurrentCellDirty)
            {
                // BUG FIX FOR DATAGRID checkbox toggling HACK
                gridVirtualMachines.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Ignores header-row events (row -1) and any column other than colCheckBox. The formatted
        /// value "True" or "False" parses; text that fails to parse skips the add or remove but
        /// still refreshes the statuses, while a row with no bound item returns early.
        /// </summary>
        private void gridVirtualMachines_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1 || gridVirtualMachines.Columns["colCheckBox"] == null || e.ColumnIndex != gridVirtualMachines.Columns["colCheckBox"].Index)
            {
                return;
            }

            bool isChecked;

            // the checkbox column caused the event
            if (bool.TryParse(((DataGridViewCheckBoxCell)gridVirtualMachines.Rows[e.RowIndex].Cells[e.ColumnIndex]).EditingCellFormattedValue.ToString(), out isChecked))
            {
                // get the related config that caused the event
                var cfg = (DisplayGuestVmConfig)gridVirtualMachines.Rows[e.RowIndex].DataBoundItem;

                if (cfg == null)
                {
                    return;
                }

                if (isChecked)
                {
                    // if checkbox checked, but but selected status not updated, add the selected config for the related virtual machines
                    gridVirtualMachines.AddSelectedConfig(cfg.VirtualConfig);
                }
                else
                {
                    // the checkbox is unchecked, remove the other selected virtual machines that might have been checked
                    gridVirtualMachines.RemoveSelectedConfig(cfg.VirtualConfig);
                }
            }

            // setting the selected status of grid view, or backing list, causes cell value changed event to be triggered
            gridVirtualMachines.UpdatedGridSelectedStatuses();
        }

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/zt0hc0x9.aspx
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVirtualMachines_SelectionChanged(object sender, EventArgs e)
        {
            // Any change in row selection re-applies the selected statuses, so the highlight
            // follows the selected-config set.
            gridVirtualMachines.UpdatedGridSelectedStatuses();
        }

        private void MnuItemAbout_Click(object sender, EventArgs e)
        {
            // Shown modally with this form as owner.
            var about = new About();
            about.ShowDialog(this);
        }

        private void MainForm_Activated(object sender, EventArgs e)
        {
            
            // Toggling TopMost on each activation brings the form to the front without leaving it
            // always on top.
            TopMost = true;
            TopMost = false;
        }

        #endregion

        #region Designer
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.CheckBox chkGenerateSecurity;
        /// <summary>
        /// The grid is hidden (Visible false); it holds the bound data and the selected-config set,
        /// while the user works through the check boxes in panelHostsContainer.
        /// </summary>
        private CustomDataGridView gridVirtualMachines;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colCheckBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn colVirtualMachines;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelInstruction;
        private System.Windows.Forms.Panel panelHostsContainer;
        /// <summary>
        /// Hidden sample box; MainForm_Load copies its look by hand onto each generated box and
        /// reuses its name as the prefix for their names.
        /// </summary>
        private System.Windows.Forms.CheckBox chkHyperVExample;
        private System.Windows.Forms.CheckBox chkServer;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnGenerateReport;
        private System.Windows.Forms.Label labelNoHyperVMachines;
        private System.Windows.Forms.Button buttonHelp;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the container's components only when disposing is true; base.Dispose then
            // handles the form itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.chkGenerateSecurity = new System.Windows.Forms.CheckBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelInstruction = new System.Windows.Forms.Label();
            this.panelHostsContainer = new System.Windows.Forms.Panel();
            this.labelNoHyperVMachines = new System.Windows.Forms.Label();
            this.chkHyperVExample = new System.Windows.Forms.CheckBox();
            this.chkServer = new System.Windows.Forms.CheckBox();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnGenerateReport = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.gridVirtualMachines = new WelmeVio.HyperVDocumentor.Presentation.WinForm.CustomDataGridView();
            this.colCheckBox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colVirtualMachines = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelHostsContainer.SuspendLayout();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridVirtualMachines)).BeginInit();
            this.SuspendLayout();
            //
            // chkGenerateSecurity
            // 
            this.chkGenerateSecurity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkGenerateSecurity.BackColor = System.Drawing.Color.Transparent;
            this.chkGenerateSecurity.Image = ((System.Drawing.Image)(resources.GetObject("chkGenerateSecurity.Image")));
            this.chkGenerateSecurity.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.chkGenerateSecurity.Location = new System.Drawing.Point(25, 365);
            this.chkGenerateSecurity.Name = "chkGenerateSecurity";
            this.chkGenerateSecurity.Size = new System.Drawing.Size(350, 24);
            this.chkGenerateSecurity.TabIndex = 30;
            this.chkGenerateSecurity.Text = "      Include Host &Security Report";
            this.chkGenerateSecurity.UseVisualStyleBackColor = false;
            //
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(
            204)));
            this.labelTitle.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelTitle.Location = new System.Drawing.Point(12, 14);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(262, 18);
            this.labelTitle.TabIndex = 9;
            this.labelTitle.Text = "Select Hyper-V Guest Virtual Machines";
            //
            // labelInstruction
            // 
            this.labelInstruction.AutoSize = true;
            this.labelInstruction.Location = new System.Drawing.Point(12, 44);
            this.labelInstruction.Name = "labelInstruction";
            this.labelInstruction.Size = new System.Drawing.Size(419, 13);
            this.labelInstruction.TabIndex = 10;
            this.labelInstruction.Text = "To include a Guest Virtual Machine in your Hyper-V Config Report, select its check" +
    " box.";
            //
            // panelHostsContainer
            // 
            this.panelHostsContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelHostsContainer.AutoScroll = true;
            this.panelHostsContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelHostsContainer.Controls.Add(this.labelNoHyperVMachines);
            this.panelHostsContainer.Controls.Add(this.chkHyperVExample);
            this.panelHostsContainer.Controls.Add(this.chkServer);
            this.panelHostsContainer.Location = new System.Drawing.Point(15, 73);
            this.panelHostsContainer.Name = "panelHostsContainer";
            this.panelHostsContainer.Size = new System.Drawing.Size(544, 287);
            this.panelHostsContainer.TabIndex = 20;
            //
            // labelNoHyperVMachines
            // 
            this.labelNoHyperVMachines.AutoSize = true;
            this.labelNoHyperVMachines.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelNoHyperVMachines.Location = new System.Drawing.Point(22, 30);
            this.labelNoHyperVMachines.Name = "labelNoHyperVMachines";
            this.labelNoHyperVMachines.Size = new System.Drawing.Size(203, 13);
            this.labelNoHyperVMachines.TabIndex = 12;
            this.labelNoHyperVMachines.Text = "No Hyper-V guest virtual machines found.";
            //
            // chkHyperVExample
            // 
            this.chkHyperVExample.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.chkHyperVExample.Image = global::WelmeVio.HyperVDocumentor.Presentation.WinForm.Properties.Resources.HyperVHost16;
            this.chkHyperVExample.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.chkHyperVExample.Location = new System.Drawing.Point(22, 115);
            this.chkHyperVExample.Name = "chkHyperVExample";
            this.chkHyperVExample.Size = new System.Drawing.Size(445, 24);
            this.chkHyperVExample.TabIndex = 11;
            this.chkHyperVExample.Text = "     @Hyper-V host";
            this.chkHyperVExample.UseVisualStyleBackColor = true;
            this.chkHyperVExample.Visible = false;
            this.chkHyperVExample.CheckedChanged += new System.EventHandler(this.chkHyperVMachine_CheckedChanged);
            // 
            // chkServer
            // 
            this.chkServer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.chkServer.Image = ((System.Drawing.Image)(resources.GetObject("chkServer.Image")));
            this.chkServer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.chkServer.Location = new System.Drawing.Point(7, 3);
            this.chkServer.Name = "chkServer";
            this.chkServer.Size = new System.Drawing.Size(407, 24);
            this.chkServer.TabIndex = 10;
            this.chkServer.Text = "     @Host name";
            this.chkServer.UseVisualStyleBackColor = true;
            this.chkServer.CheckedChanged += new System.EventHandler(this.chkServer_CheckedChanged);
            // 
            // panelBottom
            // 
            this.panelBottom.BackColor = System.Drawing.SystemColors.Control;
            this.panelBottom.Controls.Add(this.btnCancel);
            this.panelBottom.Controls.Add(this.btnGenerateReport);
            this.panelBottom.Controls.Add(this.gridVirtualMachines);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 398);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(573, 48);
            this.panelBottom.TabIndex = 50;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(484, 13);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 103;
            this.btnCancel.Text = "Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnGenerateReport
            // 
            this.btnGenerateReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGenerateReport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnGenerateReport.Location = new System.Drawing.Point(343, 13);
            this.btnGenerateReport.Name = "btnGenerateReport";
            this.btnGenerateReport.Size = new System.Drawing.Size(130, 23);
            this.btnGenerateReport.TabIndex = 102;
            this.btnGenerateReport.Text = "&Generate Report";
            this.btnGenerateReport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnGenerateReport.UseVisualStyleBackColor = true;
            this.btnGenerateReport.Click += new System.EventHandler(this.btnGenerateReport_Click);
            // 
            // buttonHelp
            // 
            this.buttonHelp.FlatAppearance.BorderSize = 0;
            this.buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonHelp.Image = ((System.Drawing.Image)(resources.GetObject("buttonHelp.Image")));
            this.buttonHelp.Location = new System.Drawing.Point(529, 10);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(30, 27);
            this.buttonHelp.TabIndex = 201;
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.button1_Click);
            // 
            // gridVirtualMachines
            // 
            this.gridVirtualMachines.AllowUserToAddRows = false;
            this.gridVirtualMachines.AllowUserToDeleteRows = false;
            this.gridVirtualMachines.AllowUserToResizeRows = false;
            this.gridVirtualMachines.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridVirtualMachines.BackgroundColor = System.Drawing.Color.White;
            this.gridVirtualMachines.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridVirtualMachines.CausesValidation = false;
            this.gridVirtualMachines.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.gridVirtualMachines.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridVirtualMachines.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.gridVirtualMachines.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridVirtualMachines.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCheckBox,
            this.colVirtualMachines});
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridVirtualMachines.DefaultCellStyle = dataGridViewCellStyle4;
            this.gridVirtualMachines.Location = new System.Drawing.Point(39, -9);
            this.gridVirtualMachines.MultiSelect = false;
            this.gridVirtualMachines.Name = "gridVirtualMachines";
            this.gridVirtualMachines.RowHeadersVisible = false;
            this.gridVirtualMachines.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(208)))), ((int)(((byte)(235)))));
            this.gridVirtualMachines.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.gridVirtualMachines.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridVirtualMachines.ShowCellErrors = false;
            this.gridVirtualMachines.ShowCellToolTips = false;
            this.gridVirtualMachines.ShowEditingIcon = false;
            this.gridVirtualMachines.ShowRowErrors = false;
            this.gridVirtualMachines.Size = new System.Drawing.Size(263, 54);
            this.gridVirtualMachines.TabIndex = 6;
            this.gridVirtualMachines.TabStop = false;
            this.gridVirtualMachines.Visible = false;
            this.gridVirtualMachines.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridVirtualMachines_CellValueChanged);
            this.gridVirtualMachines.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridVirtualMachines_ColumnHeaderMouseClick);
            this.gridVirtualMachines.CurrentCellDirtyStateChanged += new System.EventHandler(this.gridVirtualMachines_CurrentCellDirtyStateChanged);
            this.gridVirtualMachines.SelectionChanged += new System.EventHandler(this.gridVirtualMachines_SelectionChanged);
            // 
            // colCheckBox
            // 
            this.colCheckBox.DataPropertyName = "Selected";
            this.colCheckBox.FalseValue = "false";
            this.colCheckBox.HeaderText = "Select";
            this.colCheckBox.Name = "colCheckBox";
            this.colCheckBox.TrueValue = "true";
            this.colCheckBox.Width = 70;
            // 
            // colVirtualMachines
            // 
            this.colVirtualMachines.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colVirtualMachines.DataPropertyName = "VirtualConfigName";
            this.colVirtualMachines.HeaderText = "Virtual Machines";
            this.colVirtualMachines.Name = "colVirtualMachines";
            this.colVirtualMachines.ReadOnly = true;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(573, 446);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelHostsContainer);
            this.Controls.Add(this.labelInstruction);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.chkGenerateSecurity);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(500, 310);
            this.Name = "MainForm";
            this.Text = "Hyper-V Config Reporter";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.panelHostsContainer.ResumeLayout(false);
            this.panelHostsContainer.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridVirtualMachines)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Because btnCancel is the form's CancelButton, pressing Esc also lands here, and both end
        /// the process through ExitApplication instead of closing the form.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            ExitApplication();
        }

        // A check box that keeps a reference to the data grid row it represents.
        private class CheckBoxLinkedWithDataGridRow : CheckBox
        {
            /// <summary>
            /// Set once in MainForm_Load, right after the box is created.
            /// </summary>
            public DataGridViewRow dgrow;
        }

        /// <summary>
        /// Setting the cell value raises the grid's CellValueChanged, so
        /// gridVirtualMachines_CellValueChanged runs for the same row before the add or remove
        /// below. The cast requires sender to be one of the boxes created in MainForm_Load.
        /// </summary>
        private void chkHyperVMachine_CheckedChanged(object sender, EventArgs e)
        {
            CheckBoxLinkedWithDataGridRow chk = (CheckBoxLinkedWithDataGridRow)sender;
            ((DataGridViewCheckBoxCell)chk.dgrow.Cells[0]).Value = chk.Checked;

            // get the related config that caused the event
            var cfg = ((DisplayGuestVmConfig)chk.dgrow.DataBoundItem);


            if (cfg != null)
            {
                if (chk.Checked)
                {
                    // if checkbox checked, but but selected status not updated, add the selected config for the related virtual machines
                    gridVirtualMachines.AddSelectedConfig(cfg.VirtualConfig);
                }
                else
                {
                    // the checkbox is unchecked, remove the other selected virtual machines that might have been checked
                    gridVirtualMachines.RemoveSelectedConfig(cfg.VirtualConfig);
                }
            }
        }

        // CheckedChanged event handler for chkServer. Checks or unchecks all VMs to follow the host selection.
        private void chkServer_CheckedChanged(object sender, EventArgs e)
        {
            var isChecked = chkServer.Checked;

            // A CheckBox raises CheckedChanged only when its value actually changes, so boxes
            // already in the target state are skipped: with three boxes, one of them checked,
            // checking the host fires two events.
            foreach (var cb in listHyperVMachineCheckboxes)
            {
                cb.Checked = isChecked;
            }
        }

        /// <summary>
        /// Wired to buttonHelp; opens the Hyper-V Config Reporter help topic with this form as
        /// owner.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            HelpFile.DisplayTopic(this, "/content/html/advanced/adv_HyperVConfigReporter.html");
        }

        private void linkHelp_Click(object sender, EventArgs e)
        {
            // Opens the same help topic as the help button.
            HelpFile.DisplayTopic(this, "/content/html/advanced/adv_HyperVConfigReporter.html");
        }
        #endregion
    }
}
