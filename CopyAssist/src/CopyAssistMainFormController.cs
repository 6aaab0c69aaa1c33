/*
 * Holds the options for one copy run, fills them from the command line, and builds the directory
 * picker controller that matches the chosen source. Setting SourcePath is what creates the picker
 * controller. An empty path gives all logical drives plus the currently mapped network paths, a
 * path with a drive letter gives only that drive, and a UNC path gives only that network location.
 * The default constructor sets an empty source, so a controller exists before the command line is
 * parsed. The parse replaces that controller only when a path argument was recognized.
 * SetupProgressController then hands the picker's file selections and the flags to the progress
 * controller.
 */
#region Using directives

using System;
using System.Text;
using System.Windows.Forms;

using WelmeVio.Functional;
using WelmeVio.Traverser;
using WelmeVio.IO;
using WelmeVio.BA.IO.DirectoryPicker;
using WelmeVio.BA.BackupSelections;
using WelmeVio.BA.GlobalSelections;
using WelmeVio.UserId;

#endregion

namespace CopyAssist
{
    public class CopyAssistMainFormController
    {
        private bool takeOwnership = false;
        private bool enableVSS = true;
        private bool warnAboutSkippingReparsePoints = true;
        /// <summary>
        /// Defaults to the application name from resources. The command-line help ignores this and
        /// always uses the resource name.
        /// </summary>
        private string productName = Properties.Resources.AppName;
        private bool showCopyAssistLogo = true;
        public bool PrineRexMode
        {
            get { return prineRexMode; }
            set { prineRexMode = value; }
        }

        public bool EnableVSS
        {
            get { return enableVSS; }
            set { enableVSS = value; }
        }

        public bool ShowCopyAssistLogo
        {
            get { return showCopyAssistLogo; }
            set { showCopyAssistLogo = value; }
        }

        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        public bool WarnAboutSkippingReparsePoints
        {
            get { return warnAboutSkippingReparsePoints; }
            set { warnAboutSkippingReparsePoints = value; }
        }

        public bool TakeOwnership
        {
            get { return takeOwnership; }
            set { takeOwnership = value; }
        }

        public CopyAssistMainFormController()
        {
            // Assigned through the property rather than the field, so the empty-path branch runs
            // and a default picker controller is built at once.
            SourcePath = Path.Empty;
            this.OverwritingOptions = OverwritingOptions.AddNewFilesOnly;
        }

        public CopyAssistMainFormController(string[] commandLineArgs)
            : this()
        {
            // Runs after this(), so a default controller and options already exist when arguments
            // are applied.
            ParseCommandLineArguments(commandLineArgs);
        }

        public bool IsDriveSpecified
        {
            get
            {
                // Reports whether SourcePath differs from Path.Empty. It stays false when no path
                // argument was accepted.
                return sourcePath != Path.Empty;
            }
        }

        public Path DestinationPath
        {
            get { return destinationFolder; }
            set { destinationFolder = value; }
        }

        public OverwritingOptions OverwritingOptions
        {
            get { return overwritingOptions; }
            set { overwritingOptions = value; }
        }

        public Path SourcePath
        {
            get
            {
                return sourcePath;
            }
            set
            {
                sourcePath = value;
                if (sourcePath.IsEmpty)
                {
                    // CreateDefaultTraverser also replaces networkDrives with the currently mapped
                    // paths, which GetUNCPath later searches.
                    var traverser = CreateDefaultTraverser();
                    dpController = DirectoryPickerController.ForFilesystem(traverser);
                }
                else
                {
                    // For each drive letter the path yields, the picker is limited to that single
                    // drive, with no drive-info provider.
                    foreach (DriveLetter sourceDriveLetter in sourcePath.DriveLetter)
                    {
                        dpController = DirectoryPickerController.ForFilesystem(new RootFilesystemTraverser(new[] { sourceDriveLetter }, Maybe<IDriveInfoProvider>.Nothing));
                    }
                    // A UNC path gets a provider holding only this one network path and a
                    // traverser with no drive letters, so only that location is offered. Because
                    // this assignment comes after the drive-letter branch, it wins if both
                    // branches produce a controller.
                    foreach (var fullPath in value.IsUncPath)
                    {
                        networkDrives = new NetworkDrivesProvider();
                        networkDrives.AddNetworkPath(new NetworkPath(value.LogicalPath, new LogonUPD(true)));
                        
                        var traverser = new RootFilesystemTraverser(new DriveLetter[] { }, networkDrives);
                        dpController = DirectoryPickerController.ForFilesystem(traverser);
                    }
                    // Falls back to the default traverser when neither branch produced a
                    // controller.
                    if (dpController == null)
                        dpController = DirectoryPickerController.ForFilesystem(CreateDefaultTraverser());
                }
                // Every assignment to SourcePath ends by giving the current controller a new
                // SystemSelections instance.
                this.dpController.SystemSelections = new SystemSelections();
            }
        }

        public DirectoryPickerDisplayProperties DirectoryPickerDisplayProperties
        {
            get
            {
                // A new instance is built on every read, so no two callers share one.
                return new DirectoryPickerDisplayProperties(true, true, true, false, true, false);
            }
        }

        public DirectoryPickerController DirectoryPickerController
        {
            get { return dpController; }
        }


        public void SetupProgressController(CopyAssist.CopyAssistProgress.CopyAssistProgressFormController progressController)
        {
            // Arguments are positional: file selections, destination, verbose flag, overwrite
            // mode, ownership, the reparse-point warning flag and the VSS flag. destinationFolder
            // starts as null unless DestinationPath was set.
            progressController.SetupParameters(
                dpController.Selections.FileSelections,
                destinationFolder,
                verboseOutput,
                this.OverwritingOptions,
                TakeOwnership,
                WarnAboutSkippingReparsePoints,
                enableVSS);
        }
        
        private void ShowCommandLineParameters()
        {
            // The local variable shadows the field, so the help box always shows the resource name
            // even when ProductName was changed.
            string productName = Properties.Resources.AppName;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("Usage:  {0} [-? | <path> | -v  | -novss | -ignore_reparsepoints]", productName));
            sb.AppendLine("-?\tThis help message about command line usage.");
            sb.AppendLine(string.Format("<path>\tOpen up specified path only, e.g. {0} E:", productName));
            sb.AppendLine("-v\tVerbose log of all replication actions.");
            sb.AppendLine("-novss\tDon't create VSS snapshot of the source drives.");
            sb.AppendLine("-ignore_reparsepoints Supress warnings about skipping reparse points.");

            MessageBox.Show(sb.ToString(), productName, MessageBoxButtons.OK, MessageBoxIcon.Information);

        }
        
        private void ParseCommandLineArguments(string[] commandLineArgs)
        {
            Path sourcePath = Path.Empty;
            
            // The first element is treated as the program name and skipped.
            int i = 0;
            foreach (string arg in commandLineArgs)
            {
                if (i++ == 0)       // skip 1st arg (progname)
                    continue;

                string s = arg;       
                // Turns a bare drive such as "E:" into "E:\" so the path test below recognizes it.
                if (s.EndsWith(":"))
                    s += @"\";        // fix origSourcePath (c: -> c:\)

                // An argument counts as a source path if it ends in ":\" or starts with "\\". Only
                // the first one is taken. A later path argument falls through to the option
                // checks, matches none and is ignored. For example, {"prog", "e:", "-v"} gives a
                // source of E:\ and verbose output.
                if ((s.EndsWith(@":\")) || (s.StartsWith(@"\\")))
                {
                    // it is likely the source disk-name
                    if (sourcePath.IsEmpty)
                    {
                        try
                        {
                            // If parsing throws, the exception is swallowed and sourcePath stays
                            // empty, so a later path argument can still be accepted.
                            sourcePath = Path.FromString(s);
                            // networkDrives was filled by the default constructor, so a mapped
                            // letter such as Z:\ is swapped for the UNC path it maps to.
                            foreach(var p in GetUNCPath(sourcePath))
                                sourcePath = p;
                        }
                        catch { }


                        // Skips the option checks for the argument just taken as the path.
                        continue;  // so we don't keep checking if its a disk-name
                    }
                }

                // Each test is a case-insensitive prefix match, so "-V" and "-verbose" both turn
                // on verbose output.
                if (s.StartsWith("-v", true, System.Globalization.CultureInfo.InvariantCulture))
                {
                   verboseOutput = true;
                }
                else if (s.StartsWith("-?", true, System.Globalization.CultureInfo.InvariantCulture))
                {
                   // Shows help but keeps parsing, so other options on the same command line still
                   // apply.
                   ShowCommandLineParameters();
                }
                else if (s.StartsWith("-novss", true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    enableVSS = false;
                }
                else if (s.StartsWith("-ba", true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    ShowCopyAssistLogo = false;
                    PrineRexMode = true;
                }
                else if (s.StartsWith("-ignore_reparsepoints", true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    WarnAboutSkippingReparsePoints = false;
                }
            }

            // With no accepted path, the default all-drives controller built by the constructor is
            // kept.
            if (sourcePath.IsEmpty)
                return;
            
            // Goes through the property so the picker controller is rebuilt for the chosen source.
            SourcePath = sourcePath;
        }

        /// <summary>
        /// Returns Nothing when there is no network provider, when the path has no drive letter, or
        /// when no mapped drive uses that letter. Otherwise it returns the UNC path of the matching
        /// mapped drive.
        /// </summary>
        Maybe<Path> GetUNCPath(Path drive)
        {
            if (networkDrives == null)
                return Maybe<Path>.Nothing;

            DriveLetter driveChar = DriveLetter.None;
            // If the path yields more than one drive letter, the last one is used.
            foreach(DriveLetter d in drive.DriveLetter)
                driveChar = d;

            if(driveChar == DriveLetter.None)
                return Maybe<Path>.Nothing;

            foreach (IDriveInfo networkDriveInfo in networkDrives.GetNetworkDriveInfos())
            {
                if (String.IsNullOrEmpty(networkDriveInfo.DriveLetter))
                    continue;

                DriveLetter letter = DriveLetter.None;
                try
                {
                    // Only the first character of the drive string is compared. A character that
                    // DriveLetter rejects is skipped through the empty catch.
                    letter = new DriveLetter(networkDriveInfo.DriveLetter[0]);
                }
                catch { }
                if (letter == DriveLetter.None)
                    continue;
                if(driveChar == letter)
                    return Path.FromString(networkDriveInfo.UNCPath);
            }

            return Maybe<Path>.Nothing;
        }

        RootFilesystemTraverser CreateDefaultTraverser()
        {
            // Replaces any earlier provider, so later lookups see only the mappings present at
            // this call.
            networkDrives = new NetworkDrivesProvider();
            networkDrives.UpdateMappedNetworkPaths();
            return RootFilesystemTraverser.ForLogicalDrives(networkDrives);
        }


        private DirectoryPickerController dpController;

        private Path destinationFolder;                    // user selected destination
        private bool verboseOutput = false;
        private bool prineRexMode = false;
        private NetworkDrivesProvider networkDrives = null;

        /// <summary>
        /// Starts as null, but both constructors set it to Path.Empty before anything reads it.
        /// </summary>
        private Path sourcePath = null;
        private OverwritingOptions overwritingOptions;

    }
}
