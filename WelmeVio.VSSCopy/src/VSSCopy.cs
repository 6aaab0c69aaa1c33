/*
 * Provides the command-line entry point of a directory copier that can read from a volume shadow
 * copy. Main has processCommandLine turn the arguments into a VSSCopyOptions plus source,
 * destination and optional link-dest roots, and it maps the parse exceptions to a usage message
 * and an exit code. Once parsing succeeds, Main runs one of three modes: listing VSS writers,
 * listing shadow storage diff areas, or running a TreeReplicator over the two roots. VssSelectAll
 * is the selection policy attached to the options when writers are enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using WelmeVio.Functional;
using WelmeVio.GetOpt;
using WelmeVio.Replicator;
using WelmeVio.Traverser;
using WelmeVio.VSSInterop;

namespace WelmeVio.VSSCopy
{
    /// <summary>
    /// Adds two listing-mode flags to the replicator options; both start false, and either one
    /// makes Main list information instead of copying.
    /// </summary>
    public class VSSCopyOptions : WelmeVio.Replicator.Options
    {
        private bool listWriters = false;
        public bool ListWriters {
            get {
                return this.listWriters;
            }
            set {
                this.listWriters = value;
            }
        }

        private bool listShadowStorage = false;
        public bool ListShadowStorage {
            get {
                return this.listShadowStorage;
            }
            set {
                this.listShadowStorage = value;
            }
        }
    }
    
    /// <summary>
    /// Holds the entry point, the usage text and the argument parsing, which are tied together by
    /// the two private exception types.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Thrown by processCommandLine when the number of positional arguments is not exactly two;
        /// Main answers it with the usage text and exit code 1.
        /// </summary>
        [System.Serializable()]
        public class MissingArgException : Exception
        {
        }

        /// <summary>
        /// Thrown as soon as -h or --help is parsed, so options after it are not parsed and the
        /// positional check is skipped; Main prints usage and returns 0.
        /// </summary>
        [System.Serializable()]
        public class HelpException : Exception
        {
        }

        [CoverageExclude]
        public static int Main(String[] args) {

            // These stay unassigned at declaration; every catch block below returns, so they are
            // definitely assigned on the path that reaches the mode dispatch.
            VSSCopyOptions options;
            Path sourceRoot;
            Path destinationRoot;
            Maybe<Path> linkDestRoot;
            try {

                // Only the four parse exceptions are caught here; anything thrown later by listing
                // or replication leaves Main uncaught.
                options = processCommandLine(args, out sourceRoot, out destinationRoot, out linkDestRoot);

            } catch (HelpException) {
            
                usage();
                return 0;

            } catch (MissingArgException) {
            
                usage();
                return 1;
            
            } catch (InvalidOptionException e) {
            
                Console.WriteLine("Invalid option: " + e.Flag);
                usage();
                return 1;
            
            } catch (MissingArgumentException e) {

                // Missing argument for option.
                Console.WriteLine("Option " + e.Flag + " requires an argument.");
                usage();
                return 1;
            }
       	
            // ListWriters is checked first, so if both listing flags are given, only writers are
            // listed.
            if (options.ListWriters) {
                if (options.UseVSS) {
                    // With VSS on, writer metadata is read from a CopyManager built with an empty
                    // path list, and the using block disposes that manager right after printing;
                    // without VSS it comes straight from the application-support factory.
                    using (var cm = CopyManager.Create(options,
                                                       new List<Path>())) {
                        Console.WriteLine(cm.WriterMetadataCollection.PrettyPrint().ToString());
                    }
                } else {
                    Console.WriteLine(VssFactory.VssApplicationSupport.MetadataCollection.PrettyPrint().ToString());
                }
            } else if (options.ListShadowStorage) {
                // The management object is disposed by the using block, and only the C:\ volume is
                // queried, which matches the help text.
                using (var mgmt = VssFactory.SnapshotMgmt.Create()) {
                    foreach (var sa in mgmt.QueryDiffAreasOnVolume(@"C:\")) {
                        Console.WriteLine("Diff area properties:");
                        Console.WriteLine("Volume name: {0}", sa.VolumeName);
                        Console.WriteLine("Diff area volume name: {0}", sa.DiffAreaVolumeName);
                        Console.WriteLine("Used diff space: {0}", DiskUsage.FormatSize((ulong)sa.UsedDiffSpace));
                        Console.WriteLine("Allocated diff space: {0}", DiskUsage.FormatSize((ulong)sa.AllocatedDiffSpace));
                        Console.WriteLine("Maxiumum diff space: {0}", DiskUsage.FormatSize((ulong)sa.MaximumDiffSpace));
                        Console.WriteLine();
                    }
                }
            } else {
                // Replication runs only when neither listing flag is set; in that case
                // processCommandLine has filled both roots from the two positional arguments.
                var treeReplicator = new TreeReplicator(options, sourceRoot, destinationRoot, linkDestRoot);
                // The log and error streams are both written to standard output, so errors appear
                // interleaved with normal log lines in the same order they are raised.
                treeReplicator.LogEntryText += Console.WriteLine;
                treeReplicator.ErrorEntryText += Console.WriteLine;
                treeReplicator.Replicate();
            }
            // A completed listing or replication always exits with 0; argument problems exit with
            // 1 above.
            return 0;
        }

        [CoverageExclude]
        public static void usage()
        {
            Console.WriteLine("Usage: VSSCopy [options] source destination");
            String message = "\r\n    Options:\r\n\r\n" +
                "    -a, --use-archive-bit\r\n" +
                "        Only copy files with the archive bit set.\r\n\r\n" +
                "    -b selections.bks, --backup-selections-file selections.bks\r\n" +
                "        Use a .bks file to filter the selected files in the\r\n" +
                "        source directory.\r\n\r\n" +
                "    -c, --clear-archive-bit\r\n" +
                "        Clear the archive bit from source files after copying.\r\n\r\n" +
                "    -d, --delete-files\r\n" +
                "        Delete files and directories in the destination tree\r\n" +
                "        that do not occur in the source tree.\r\n\r\n" +
                "    -f, --always-copy\r\n" +
                "        Force files to always be copied, even if the\r\n" +
                "        destination file exists and is identical to the source\r\n" +
                "        file.\r\n\r\n" +
                "    --link-dest directory\r\n" +
                "        If an identical file exists in the --link-dest directory then link\r\n" +
                "        that into the destination directory rather than copying the file.\r\n\r\n" +
                "    -l, --hard-link\r\n" +
                "        Create hard links for files instead of copying.  The\r\n" +
                "        source and destination must be on the same volume,\r\n" +
                "        which must support the creation of hard links.\r\n\r\n" +
                "    --move\r\n" +
                "        Move files instead of copying.\r\n\r\n" +
                "    --move-at-reboot\r\n" +
                "        Move files instead of copying, but delay the move until\r\n" +
                "        the next reboot.  The source and destination must be on\r\n" +
                "        the same volume.\r\n\r\n" +
                "    -n, --dry-run\r\n" +
                "        Traverse the source and destination directories, but\r\n" +
                "        do not perform any actions.  If --verbose is also\r\n" +
                "        given then prints out the actions that would occur\r\n" +
                "        without --dry-run.\r\n\r\n" +
                "    -s, --use-vss\r\n" +
                "        Create a shadow copy of the source volume and use that\r\n" +
                "        for copying.\r\n\r\n" +
                "    --enable-writers\r\n" +
                "        Enable VSS writers.  Implies --use-vss.\r\n\r\n" +
                "    -v, --verbose\r\n" +
                "        Print out detailed information about what VSSCopy is\r\n" +
                "        doing.\r\n\r\n" +
                "    --list-writers\r\n" +
                "        List all available writers\r\n\r\n" +
                "    --list-shadow-storage\r\n" +
                "        List shadow storage on C:\\.\r\n\r\n" +
                "    -h, --help\r\n" +
                "        Print out this help message and exit.";

            Console.WriteLine(message);
        }
    
    	/// <summary>
    	/// A selection policy that selects everything: all components, files for every writer, and
    	/// system state. Both explicit lists are empty sequences because the yield break bodies
    	/// produce nothing. It is installed only by --enable-writers.
    	/// </summary>
    	private class VssSelectAll
    	    : IVssSelections
    	{
            public bool AllSelected { get { return true; } }
            public IEnumerable<IComponent> ExplicitlySelectedComponents {
                get { yield break; }
            }
            public IEnumerable<Guid> ExplicitlySelectedWriters {
                get { yield break; }
            }
            public bool IncludeFiles { get { return true; } }
            /// <summary>
            /// Returns true for any writer id and ignores the metadata collection, so no writer's
            /// files are filtered out.
            /// </summary>
            public bool IncludeFilesForWriter(Guid writerId,
                                              WriterMetadataCollection wmc) {
                return true;
            }
            public bool SystemStateSelected { get { return true; } }
    	}

        /// <summary>
        /// Parses args into options and the three roots. Later occurrences of a flag overwrite
        /// earlier ones; for example, "-b a.bks -b b.bks" leaves b.bks as BackupSelectionFile.
        /// </summary>
        public static VSSCopyOptions processCommandLine(String[] args,
                                                        out Path sourceRoot,
                                                        out Path destinationRoot,
                                                        out Maybe<Path> linkDestRoot)
        {
            // The out parameter must be assigned on every normal return, so link-dest defaults to
            // Nothing unless --link-dest is given.
            linkDestRoot = Maybe<Path>.Nothing;
            var options = new VSSCopyOptions();

            // Long names ending in '=' take a value, following the getopt convention. There is no
            // short form for --link-dest, --move, --move-at-reboot, --enable-writers,
            // --dont-copy-main-data-stream or the two listing flags.
            String[] longOptions = {
                "--use-archive-bit",
                "--backup-selections-file=",
                "--clear-archive-bit",
                "--delete-files",
                "--always-copy",
                "--link-dest=",
                "--hard-link",
                "--move",
                "--move-at-reboot",
                "--dry-run",
                "--use-vss",
                "--dont-copy-main-data-stream",
                "--enable-writers",
                "--verbose",
                "--list-writers",
                "--list-shadow-storage",
                "--help"
            };

            // In the short-option string, the colon after 'b' marks -b as taking an argument; the
            // other letters are plain switches.
            WelmeVio.GetOpt.GetOpt getopt = new WelmeVio.GetOpt.GetOpt(args, "ab:cdflnsvh", longOptions);
            foreach (Opt opt in getopt) {

                // The short and long spellings of an option share a case label. A flag that
                // matches no case is simply skipped by this switch.
                switch (opt.Flag) {
                case "-a":
                case "--use-archive-bit":
                    options.UseArchiveBit = true;
                    break;

                case "-b":
                case "--backup-selections-file":
                    options.BackupSelectionFile = new Path(opt.Arg);
                    break;

                case "-c":
                case "--clear-archive-bit":
                    options.ClearArchiveBit = true;
                    break;

                case "-d":
                case "--delete-files":
                    options.DeleteFiles = true;
                    break;

                case "-f":
                case "--always-copy":
                    options.AlwaysCopy = true;
                    break;

                // Unlike the other valued options, link-dest goes into the out parameter rather
                // than into options.
                case "--link-dest":
                    linkDestRoot = new Path(opt.Arg);
                    break;

                case "-l":
                case "--hard-link":
                    options.HardLink = true;
                    break;

                case "--move":
                    options.Move = true;
                    break;

                case "--move-at-reboot":
                    options.MoveAtReboot = true;
                    break;

                case "-n":
                case "--dry-run":
                    options.DryRun = true;
                    break;

                case "-s":
                case "--use-vss":
                    options.UseVSS = true;
                    break;
                    
                case "--dont-copy-main-data-stream":
                    options.DontCopyMainDataStream = true;
                    break;

                // --enable-writers turns on VSS on its own and also installs the select-all
                // policy; plain -s changes only UseVSS and leaves VssSelections untouched.
                case "--enable-writers":
                    options.UseVSS = true;
                    options.VssSelections = Maybe<IVssSelections>.Just(new VssSelectAll());
                    break;

                case "-v":
                case "--verbose":
                    options.Verbose = true;
                    break;
                    
                case "--list-writers":
                    options.ListWriters = true;
                    break;
                    
                case "--list-shadow-storage":
                    options.ListShadowStorage = true;
                    break;

                case "-h":
                case "--help":
                    throw new HelpException();
                }
            }

            // -----------------------------------------------
            //  Closing arguments
            // -----------------------------------------------

            if ((options.ListWriters) || (options.ListShadowStorage)) {
                // Listing modes need no source or destination, so positional arguments are neither
                // checked nor used; both out parameters still get Path.Empty to satisfy definite
                // assignment.
                sourceRoot = destinationRoot = Path.Empty;
            } else {
                List<String> remainder = getopt.GetRemainder();
                // Exactly two positionals are required. For example, "VSSCopy -s C:\data" leaves
                // one and throws, and three are rejected as well.
                if (remainder.Count != 2) {
                    throw new MissingArgException();
                }

                // The first positional is the source and the second is the destination; for "-s -d
                // C:\data D:\backup", source is C:\data, destination is D:\backup, and UseVSS and
                // DeleteFiles are true.
                sourceRoot = new Path(remainder[0]);
                destinationRoot = new Path(remainder[1]);
            }
            return options;
        }
    }
}
