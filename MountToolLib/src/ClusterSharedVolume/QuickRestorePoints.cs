using WelmeVio.Functional;
using WelmeVio.IO;
using WelmeVio.Logging;
using WelmeVio.Replicator;
using WelmeVio.Traverser;
using WelmeVio.VSSInterop;
using MountToolLib.Providers.GuestSnapshot;
using MountToolLib.Providers.Mountable.VHDMountable;
using MountToolLib.Providers.VSS.Writers;
using System;
using System.Collections.Generic;
using System.IO;
using Path = WelmeVio.Traverser.Path;

namespace MountToolLib.ClusterSharedVolume
{
    /// <summary>
    /// Class that handles creating quick restore points.  
    /// </summary>
    [Serializable()]
    public class QuickRestorePoints
    {
        /// <summary>
        /// Folder in which to keep the quick restore points.
        /// </summary>
        public static readonly string QuickRestoreDirectory = "QuickRestore";

        /// <summary>
        /// Format string for the timestamp to append on the end of QuickRestore 
        /// points if a parent vhd already exists and we _have_ to change it :(
        /// </summary>
        private static readonly string DateTimeSuffixFormat = @"_dd-MM-yy_hh-mm-ss";

        /// <summary>
        /// Indicates whether methods in the API which we're going to rely on are available
        /// (either through P/Invoke or as external executables we can call).
        /// </summary>
        private bool apiAvailable;

        /// <summary>
        /// Base directory for where to create quick restore points.
        /// </summary>
        private WelmeVio.Traverser.Path baseDirectory;

        /// <summary>
        /// Path to which to deploy VHDs - naming suggests it may translate to network shares etc.
        /// </summary>
        private WelmeVio.Traverser.Path targetPath;

        /// <summary>
        /// Function delegate to perform path translation.
        /// </summary>
        private WelmeVio.Functional.Func<Path, Path> pathTranslator;

        /// <summary>
        /// Stores any errors encountered when creating quick restore points.
        /// </summary>
        private Dictionary<QuickRestorePointsError, string> errors;

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="targetPath"></param>
        public QuickRestorePoints(Path targetPath, WelmeVio.Functional.Func<Path, Path> pathTranslator)
        {
            // Read once here, so later changes in API availability are not seen; when false,
            // CreateRestorePoints records VhdApiNotAvailable and returns false before touching the
            // disk.
            apiAvailable = MSAPIMountable.IsVhdApiAvailable;
            this.targetPath = targetPath;
            // An empty parent means the target sits at a volume root, so the QuickRestore folder
            // goes under that root. Otherwise it becomes a sibling of the target: a target of
            // D:\Backups\Server1 gives D:\Backups\QuickRestore.
            if (targetPath.Parent.IsEmpty)
            {
                // N.B. This should never happen - in effect it means the target is being mounted at the root of a host drive.
                // Provided in here to avoid a crash however :)
                baseDirectory = targetPath.VolumeRoot.Construct(new WelmeVio.Traverser.Path.Component(QuickRestoreDirectory));
            }
            else
            {
                baseDirectory = targetPath.Parent.Construct(new WelmeVio.Traverser.Path.Component(QuickRestoreDirectory));
            }
            this.pathTranslator = pathTranslator;
            // Errors accumulate across calls and this class never clears them, so reusing an
            // instance carries earlier messages forward.
            errors = new Dictionary<QuickRestorePointsError, string>();
        }

        /// <summary>
        /// Whether the VHD API is available or not.
        /// </summary>
        private bool ApiIsAvailable
        {
            get { return apiAvailable; }
        }

        /// <summary>
        /// Get any errors which occurred when creating quick restore points.
        /// </summary>
        public Dictionary<QuickRestorePointsError, string> Errors
        {
            get { return errors; }
        }

        /// <summary>
        /// Given a caption, return the VM name.  The caption is usually the path we're backing up to,
        /// and would have been passed as such - i.e. backup-src:'destination path' - and the VM name 
        /// is at the end.
        /// </summary>
        /// <param name="caption">The caption object.</param>
        /// <returns>The VM name.</returns>
        private string getVmNameFromCaption(string caption)
        {
            // The caption is split on both separators and the last token is taken, so
            // "backup-src:D:\Backups\Server1" gives "Server1". A caption ending in a separator
            // gives an empty name.
            string[] tokens = caption.Split('/', '\\');
            if (tokens.Length > 0)
            {
                return tokens[tokens.Length - 1];
            }
            return caption;
        }

        /// <summary>
        /// Iterate over a set of source vhds for a Virtual Machine and produce quick restore points.
        /// </summary>
        /// <param name="vmCaption">The caption for the vm (usually the path it backs up to).</param>
        /// <param name="sourcePaths">The list of vhds used by this virtual machine.</param>
        /// <param name="snapshotInfos">The snapshot information contained in that virtual machine.</param>
        /// <returns>True, if _all_ quick restore points were created, false otherwise.</returns>
        private bool createRestorePoints(string vmCaption, IEnumerable<Path> sourcePaths, List<GuestSnapshotInformation> snapshotInfos)
        {
            // Lowered through &= once any VHD's flag ends false; VHDs skipped below do not affect
            // it.
            bool allRestorePointsCreated = true;        // assume all quick restore points created.

            string vmName = getVmNameFromCaption(vmCaption);
            // Sanitised because the name becomes a folder under baseDirectory.
            vmName = PathHandler.SanitizePath(vmName);

            WelmeVio.Traverser.Path baseDir = baseDirectory;
            // Each VM gets its own subfolder, e.g. D:\Backups\QuickRestore\Server1.
            baseDir = baseDir.Construct(new WelmeVio.Traverser.Path.Component(vmName));

            // Create the base folder
            Directory.CreateDirectory(baseDir.LogicalPath);

            // An exception thrown before the per-VHD try, such as from CreateDirectory above,
            // leaves this method and is recorded as a General error by CreateRestorePoints.
            foreach (Path sourceVhdFullPath in sourcePaths)
            {
                // Sanity check, although this is a list of paths to .VHD files we have seen, historically in a
                // bug scenario, directory paths in here too.
                if (sourceVhdFullPath.LogicalPath.EndsWith(".vhd", StringComparison.InvariantCultureIgnoreCase) ||
                    sourceVhdFullPath.LogicalPath.EndsWith(".avhd", StringComparison.InvariantCultureIgnoreCase))
                {
                    bool restorePointRequiredCreated = true;
                    // The translated path is used for file operations and as the differencing
                    // parent. The untranslated path is used to match against snapshot information
                    // and in error text.
                    Path translatedSourceVhdFullPath = this.pathTranslator(sourceVhdFullPath);
                    string sourceVhdFullPathTranslated = translatedSourceVhdFullPath.LogicalPath;
                    // An empty name means no snapshot information matched this VHD; it is skipped
                    // and not counted as a failure.
                    string qrVhdFilenameEnd = generateQRVhdFilename(snapshotInfos, sourceVhdFullPath);
                    if (string.IsNullOrEmpty(qrVhdFilenameEnd))
                    {
                        // None of this snapshot info mentions this path
                        continue;
                    }
                    Path qrVhdFullPath = baseDir.Construct((WelmeVio.Traverser.Path.Component)qrVhdFilenameEnd);

                    // If the parent is a differencing VHD with snapshot, need to write data to a temp file
                    Path tempParentVhdFullPath = Path.Empty;

                    try
                    {
                        // If the source VHD is a snapshot, swap it out for the parent.
                        if (sourceVhdFullPath.LogicalPath.EndsWith(".avhd", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // N.B. We know it isn't a snapshot because we did a VSS backup.  All earlier snapshots are merged prior to backing up
                            // like the parent of any grandparent input.  The file in question is as a result the most recent .AVHD.  This is the
                            // snapshot that holds the delta information since the backup was taken.  Our scheme is based on making the parent
                            // the actual backup image, hence the name-rigmarole below.

                            tempParentVhdFullPath = changeExtension(translatedSourceVhdFullPath, ".vhd");
                            // The .avhd is renamed in place so the differencing child gets a .vhd
                            // parent, e.g. Disk_X.avhd becomes Disk_X.vhd, and the child name
                            // takes .vhd too. If this move throws, the outer handler records it
                            // and nothing has been renamed.
                            File.Move(translatedSourceVhdFullPath.LogicalPath, tempParentVhdFullPath.LogicalPath);
                            qrVhdFullPath = changeExtension(qrVhdFullPath, ".vhd");
                        }
                        // Loops until the child name is free. An existing file is deleted; if
                        // deletion fails, a timestamp is inserted before the extension and the new
                        // name is tested again.
                        while (File.Exists(qrVhdFullPath.LogicalPath))
                        {
                            // The quick restore point exists, this is unusual, it could mean:
                            // 1. There is another participating snapshot writer
                            // 2. For some reason the same parent is participating twice in different backups - for example
                            //    when one virtual machine has control of another via name mapping in backupsource.ini.

                            if (File.Exists(qrVhdFullPath.LogicalPath))
                            {
                                try
                                {
                                    File.Delete(qrVhdFullPath.LogicalPath);
                                }
                                catch (Exception ex)
                                {
                                    string origNewName = qrVhdFullPath.LogicalPath;
                                    // Suffixes stack on repeated failures, because each one is
                                    // inserted into the already-suffixed name: Disk.vhd, then
                                    // Disk_s1.vhd, then Disk_s1_s2.vhd.
                                    qrVhdFullPath = modifyNewVhdFilename(qrVhdFullPath, generateDateTimeSuffix());
                                    EventLog.LogEvent(EventLevel.Information, "QuickRestorePoints",
                                        string.Format("{0} exists and cannot be removed. Creating differencing VHD {1} instead. {2}",
                                        origNewName, qrVhdFullPath.LogicalPath, ex.Message));
                                    // Returns to the while condition so the suffixed name is
                                    // itself checked for an existing file.
                                    continue;
                                }
                            }
                        }
                        string newParent = string.Empty;
                        // The parent is the temporary .vhd name when an .avhd was renamed above,
                        // and otherwise the translated source path.
                        if (!string.IsNullOrEmpty(tempParentVhdFullPath.LogicalPath))
                        {
                            newParent = tempParentVhdFullPath.LogicalPath;
                        }
                        else
                        {
                            newParent = sourceVhdFullPathTranslated;
                        }
                        try
                        {
                            MSAPIMountable.APICreateDifferencingVHD(qrVhdFullPath.LogicalPath, newParent);
                        }
                        catch (Exception ex)
                        {
                            // If the child is not created, the renamed parent still gets its
                            // .avhd name back below; only the reconnect is left out.
                            restorePointRequiredCreated = false;

                            string message = String.Format( "Failed to create child {0} based on parent {1}. {2}",
                                qrVhdFullPath.LogicalPath, newParent, ex.Message );
                            EventLog.LogEvent( EventLevel.Error, "QuickRestorePoints", message );
                            recordError( QuickRestorePointsError.CreateDifferencingVHD, vmName, message );
                        }
                        if (!string.IsNullOrEmpty(tempParentVhdFullPath.LogicalPath))
                        {
                            // Restore the snapshot escapade where there was a distinction between avhd and vhd at the start.
                            // Both avhd and vhd now needed (as the .avhd parents the actual important data!)
                            File.Move(tempParentVhdFullPath.LogicalPath, translatedSourceVhdFullPath.LogicalPath);
                            if (restorePointRequiredCreated)
                            {
                                try
                                {
                                    MSAPIMountable.APIReconnectVHD(qrVhdFullPath.LogicalPath, translatedSourceVhdFullPath.LogicalPath, true);
                                }
                                catch (Exception ex)
                                {
                                    string message = String.Format( "Failed to link child {0} to parent {1}. {2}",
                                        qrVhdFullPath.LogicalPath, translatedSourceVhdFullPath.LogicalPath, ex.Message );
                                    EventLog.LogEvent( EventLevel.Error, "QuickRestorePoints", message );
                                    recordError( QuickRestorePointsError.ReparentVHD, vmName, message );
                                    // A failed reconnect leaves the child created but counted as
                                    // failed, and both the error log and Errors get an entry.
                                    restorePointRequiredCreated = false;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        restorePointRequiredCreated = false;
                        EventLog.LogEvent(EventLevel.Error, "QuickRestorePoints",
                            String.Format("Failed to create a quick restore point for {0}. {1}", vmName, ex.Message));
                        recordError( QuickRestorePointsError.General, vmName, string.Format( "{0} : {1}",
                                sourceVhdFullPath.LogicalPath,ex.Message) );
                    }
                    // Create, reparent and other failures clear this flag; errors reaching the
                    // outer handler are also recorded in Errors.
                    allRestorePointsCreated &= restorePointRequiredCreated;
                }
            }
            return allRestorePointsCreated;
        }

        /// <summary>
        /// Generate guest snapshots for selected backup.
        /// </summary>
        /// <returns>A list of guest snapshots.</returns>
        private List<GuestSnapshotInformation> generateGuestSnapshots()
        {
            // One entry per Hyper-V component that has at least one XML file whose name parses as
            // a GUID.
            List<GuestSnapshotInformation> ret = new List<GuestSnapshotInformation>();

            // Hyper-V appears as a single component in the writer XML with a block of file entries
            // in a few paths (N.B. the paths have elements in them like File::) that look like a new
            // component.  They're not.
            WriterMetadataCollection wmdc = VssFactory.VssApplicationSupport.MetadataCollection;

            foreach (WriterMetadata.Component component in wmdc.Components)
            {
                // Components of all other writers are ignored.
                if (component.WriterId != VssFactory.VssApplicationSupport.WriterGuids.HyperV)
                {
                    continue;
                }
                // The component name's file-name part is parsed as a GUID; a name that fails to
                // parse yields Guid.Empty and the component is skipped.
                Guid compGuid = GetGuidFromString(component.ComponentName);
                if (compGuid == default(Guid))
                {
                    // That shouldn't happen, but the metadata may be malformed for a backup
                    // by Hyper-V (and this remains the sanity check).
                    continue;
                }
                GuestSnapshotInformation guestSnapInfo = new GuestSnapshotInformation();
                // One provider per component, reused for each of that component's XML files.
                HyperVSnapshotXMLDataProvider provider = new HyperVSnapshotXMLDataProvider();
                bool sectionAdded = false;

                foreach (WriterMetadata.FileDesc fileDesc in component.Files)
                {
                    // Iterate over .XML files
                    string filespec = fileDesc.FileSpec;
                    // The full path is the descriptor's Path joined with its FileSpec.
                    Path fullPath = WelmeVio.Traverser.Path.FromString(fileDesc.Path);
                    fullPath = fullPath.Construct(new WelmeVio.Traverser.Path.Component(filespec));
                    if (filespec.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // XML files whose base name is not a GUID are ignored.
                        Guid fileGuid = GetGuidFromString(System.IO.Path.GetFileNameWithoutExtension(filespec));
                        if (!IsBlankGuid(fileGuid))
                        {
                            // Read the XML and extract interesting sections (drive letters, original virtual
                            // machine ID for imaging, original VHD locations on snapshot!)
                            provider.LoadHyperVSnapshotXMLFile(fullPath.LogicalPath);
                            // The XML named after the component GUID is the current snapshot;
                            // every other GUID-named XML is added as an extra snapshot.
                            if (fileGuid == compGuid)
                            {
                                // The primary snapshot - the component guid equates to this guid.
                                guestSnapInfo.SetCurrentSnapshot(provider.GetBackupInformation());
                                sectionAdded = true;
                            }
                            else
                            {
                                guestSnapInfo.AddSnapshot(provider.GetBackupInformation());
                                sectionAdded = true;
                            }
                        }
                    }
                }
                // Components with no usable XML are left out, so the result can be empty.
                if (sectionAdded)
                {
                    ret.Add(guestSnapInfo);
                }
            }
            return ret;
        }

        /// <summary>
        /// Detect the name used by a virtual machine for a snapshotted VHD.
        /// </summary>
        /// <param name="snapshotInfos">List of snapshot information from which VM specific information is extracted.</param>
        /// <param name="sourceVhdFullPath">The path to the VHD in question.</param>
        /// <returns>The exact name the files were mapped to.</returns>
        private string generateQRVhdFilename(List<GuestSnapshotInformation> snapshotInfos, Path sourceVhdFullPath)
        {
            string spath = string.Empty;
            // The loop does not stop at the first match, so the last snapshot information holding
            // this drive decides the name.
            foreach (GuestSnapshotInformation snapInfo in snapshotInfos)
            {
                GuestSnapshotDriveInfo driveSnapInfo = snapInfo.GetLatestForDrive(sourceVhdFullPath.LogicalPath);
                if (driveSnapInfo != null)
                {
                    spath = snapInfo.GetSnapshotSpecifiedVhdName(sourceVhdFullPath.LogicalPath);
                }
            }
            // spath stays empty when nothing matches; the caller skips the VHD when the sanitised
            // result is null or empty.
            spath = PathHandler.SanitizePath(spath);
            return spath;
        }

        /// <summary>
        /// Given a fully specified path, insert a string before the extension and return it as a new path.
        /// </summary>
        /// <param name="fullPath">The path of the file.</param>
        /// <param name="stringToInsert">The string to insert in the file name.</param>
        /// <returns>A path with replaced file name.</returns>
        private Path modifyNewVhdFilename(Path fullPath, string stringToInsert)
        {
            string fp = fullPath.FullPath;
            // The dot is searched for in the whole path, so in C:\QR\vm.1\disk the text would be
            // inserted in the directory part.
            int lastIDot = fp.LastIndexOf('.');
            if (lastIDot < 0)
            {
                return fullPath;
            }
            // For example, C:\QR\Disk.vhd with "_s" inserted becomes C:\QR\Disk_s.vhd.
            fp = fp.Insert(lastIDot, stringToInsert);
            return Path.FromString(fp);
        }

        /// <summary>
        /// Change the extension on a path.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="newExtension"></param>
        /// <returns></returns>
        private Path changeExtension(Path path, string newExtension)
        {
            // Only the last extension is replaced: Disk.avhd becomes Disk.vhd.
            return Path.FromString(System.IO.Path.ChangeExtension(path.FullPath, newExtension));
        }

        /// <summary>
        /// Generate the time/date stamp to append to VHD files.
        /// </summary>
        /// <returns></returns>
        private string generateDateTimeSuffix()
        {
            // hh is the 12-hour clock with no AM/PM marker, so times twelve hours apart give the
            // same suffix.
            return WelmeVio.DateTimeEx.Now.ToString(DateTimeSuffixFormat);
        }

        /// <summary>
        /// Record an error which occurred with a version of the quick restore point.
        /// </summary>
        /// <param name="errorType">The error type.</param>
        /// <param name="vmName">The Virtual Machine Name.</param>
        private void recordError(QuickRestorePointsError errorType, string vmName, string message)
        {
            // Messages for one error type are concatenated into a single string, each ending with
            // an HTML line break.
            if (!errors.ContainsKey(errorType))
            {
                errors[errorType] = string.Empty;
            }
            // The same format is used for every error type, including the "All virtual machines"
            // entry.
            errors[errorType] += string.Format("VM : {0} - Message : {1} <br />", vmName, message);
        }

        /// <summary>
        /// Determine whether a guid is blank or not.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        private bool IsBlankGuid(Guid guid)
        {
            return (guid == default(Guid));
        }

        /// <summary>
        /// Get a Guid value from a textual string.
        /// </summary>
        /// <param name="guidStr"></param>
        /// <returns></returns>
        private Guid GetGuidFromString(string guidStr)
        {
            string sub = System.IO.Path.GetFileNameWithoutExtension(guidStr);
            Guid ret;
            try
            {
                // Any parse exception is swallowed and mapped to Guid.Empty, which callers treat
                // as "not a GUID".
                ret = new Guid(sub);
            }
            catch
            {
                ret = default(Guid);
            }
            return ret;
        }

        /// <summary>
        /// Iterate over a set of vhd files provided and attempt to create quick restore points.
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        public bool CreateRestorePoints( IEnumerable<KeyValuePair<string, IEnumerable<WelmeVio.Traverser.Path>>> files )
        {
            bool allSucceeded = true;

            if (!ApiIsAvailable)
            {
                recordError(QuickRestorePointsError.VhdApiNotAvailable, "All virtual machines", "VHD Api is not available");
                return false;
            }

            // Snapshot information is read once and shared by every VM below, before the old
            // folder is removed.
            List<GuestSnapshotInformation> snapshotInfos = generateGuestSnapshots();
            try
            {
                // The previous QuickRestore tree is deleted recursively. A failure, including a
                // folder missing on first use, is only logged as a warning. Creation then proceeds
                // over any leftovers, which is why existing child files are handled above.
                Directory.Delete(baseDirectory.LogicalPath, true);
            }
            catch( Exception ex )
            {
                EventLog.LogEvent( EventLevel.Warning, "QuickRestorePoints",
                    string.Format( "Failed to clean up previous QuickRestore folder. {0}", ex.Message ) );
            }

            foreach (KeyValuePair<string, IEnumerable<WelmeVio.Traverser.Path>> pair in files )
            {
                try
                {
                    // &= keeps going after a failed VM, so every VM is attempted and the result is
                    // false if any failed.
                    allSucceeded &= createRestorePoints(pair.Key, pair.Value, snapshotInfos);
                }
                catch (Exception ex)
                {
                    // Catch anything here and carry on with the remaining virtual machines.
                    recordError(QuickRestorePointsError.General, getVmNameFromCaption(pair.Key), ex.Message);
                    // The VM name recorded here comes from the caption but is not sanitised,
                    // unlike the names recorded inside createRestorePoints.
                    allSucceeded = false;
                }
            }
            return allSucceeded;
        }
    }
}
