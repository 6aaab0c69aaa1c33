/*
 * Tracks the counters and status text of a copy run and publishes itself as an Activity's Detail
 * so a display can render it. UpdateBytesCopiedCurrentFile accumulates bytes of the file in
 * flight. UpdateFileCopied or UpdateFileNotCopied then close that file out by adding its size to
 * the totals and resetting the partial count. StartVolume, Progress, Cancel and Finish change the
 * status and republish. Progress is throttled to one publish per two seconds, and it is where a
 * Cancelled request becomes the cancelled status.
 */
#region Using directives

using System;
using System.IO;

using WelmeVio.Activities;
using WelmeVio.Globalization;

#endregion

namespace CopyAssist.CopyAssistProgress
{
    [Serializable]
    [ActivityDetailDisplay("CopyAssist.CopyAssistProgressDetails, CopyAssist")]
    public class CopyAssistProgress : ICancelProperty
    {
        #region Constructors

        public CopyAssistProgress()
        {
            startTime = WelmeVio.DateTimeEx.UtcNow;
            finishTime = null;

            // Starting the throttle clock at the start time means the first Progress publish waits
            // two seconds unless StartVolume resets the clock.
            lastDetailUpdate = startTime;

            currentDrive = "";          // kind of unknown yet
            currentStatus = lsCurrentStatusPrepare;    // ditto
            currentFile = "";           // likewise
            filesProcessed = 0;         // again, don't know yet
            filesCopied = 0;
            filesNotCopied = 0;
            bytesProcessed = 0;
            bytesCopiedFullFiles = 0;
            bytesCopiedCurrentFile = 0;
            bytesNotCopied = 0;

            previousPath = string.Empty;
            currentFileSize = 0;
        }

        #endregion

        #region Accessors

        public ulong CurrentFileSize { get { return currentFileSize; } }
        public string CurrentDrive { get { return currentDrive; } }
        public string CurrentStatus { get { return currentStatus; } }
        /// <summary>
        /// Counts up to the current time while running and is frozen by Finish. StartVolume clears
        /// finishTime, so the count resumes from the original start rather than restarting.
        /// </summary>
        public TimeSpan TimeElapsed { get { return (finishTime ?? WelmeVio.DateTimeEx.UtcNow) - startTime; } }
        public string CurrentFile { get { return currentFile; } }
        
        public ulong FilesProcessed { get { return filesProcessed; } }
        
        public ulong FilesCopied { get { return filesCopied; } }
        
        public ulong FilesNotCopied { get { return filesNotCopied; } }
        
        /// <summary>
        /// Includes the bytes of the file in flight. With 300 bytes of finished files and 50 bytes
        /// of the current one, this returns 350.
        /// </summary>
        public ulong BytesProcessed { get { return bytesProcessed + bytesCopiedCurrentFile; } }
        public ulong BytesCopiedCurrentFile { get { return bytesCopiedCurrentFile; } }

        public ulong BytesCopied { get { return bytesCopiedFullFiles + bytesCopiedCurrentFile; } }
        
        public ulong BytesNotCopied { get { return bytesNotCopied; } }

        public bool CancelButtonEnabled { get { return cancelButtonEnabled; } }

        #endregion

        #region Update methods

        /// <summary>
        /// Expects the file's full size. Resetting the partial count keeps those bytes from being
        /// counted twice. If 40 bytes of a 100-byte file were reported, this call adds 100 to full
        /// files and drops the 40, so BytesCopied rises by 60 in all.
        /// </summary>
        public void UpdateFileCopied(ulong size)
        {
            filesCopied++;
            bytesCopiedFullFiles += size;
            filesProcessed++;
            bytesProcessed += size;
            bytesCopiedCurrentFile = 0;
        }

        /// <summary>
        /// A skipped file still counts as processed. Any partial bytes already reported for it drop
        /// out of BytesCopied.
        /// </summary>
        public void UpdateFileNotCopied(ulong size)
        {
            filesNotCopied++;
            bytesNotCopied += size;
            filesProcessed++;
            bytesProcessed += size;
            bytesCopiedCurrentFile = 0;
        }

        /// <summary>
        /// Only adds; it never checks the total against the file size.
        /// </summary>
        public void UpdateBytesCopiedCurrentFile(ulong size)
        {
            bytesCopiedCurrentFile += size;
        }

        #endregion

        #region ActivityDetail interface implementation

        public void StartVolume(Activity a, string drive)
        {
            // Starts the activity before publishing this object as its detail.
            a.Start();

            currentDrive = drive;
            currentStatus = lsCurrentStatusCopying;
            finishTime = null;
            a.Detail = this;

            // Resetting the clock here makes the first Progress on a new volume wait two seconds.
            lastDetailUpdate = WelmeVio.DateTimeEx.UtcNow;
        }

        public void Progress(Activity a, string path)
        {
            DateTime now = WelmeVio.DateTimeEx.UtcNow;
            // Calls within two seconds of the last publish are dropped entirely, including the
            // cancel check. A cancel request therefore shows up at the first call after that
            // window.
            if (now - lastDetailUpdate > TimeSpan.FromSeconds(2))       // update every X seconds
            {
                // The comparison ignores case. The file size is looked up only when the path
                // changes, and if the lookup yields nothing, the previous file's size is kept.
                bool fileChanged = String.Compare(path, previousPath, true) != 0;
                if (fileChanged)
                {
                    previousPath = path;
                    foreach(WelmeVio.Traverser.FileInfo f in WelmeVio.Traverser.FileInfo.MaybeFromPath(WelmeVio.Traverser.Path.FromString(path)))
                        currentFileSize = f.Size;
                }
                if (this.Cancelled) 
                { 
                    // Returns before lastDetailUpdate is moved, so while Cancelled stays set every
                    // later call passes the time check and calls Cancel again.
                    Cancel(a);
                    return;
                }

                currentFile = path;

                a.Detail = this;

                lastDetailUpdate = now;
            }
        }

        /// <summary>
        /// Clears the same flag that CancelEnabled and CancelButtonEnabled expose, so the display
        /// can disable cancelling. It leaves CancelAcknowledged untouched.
        /// </summary>
        public void Cancel(WelmeVio.Activities.Activity a)
        {
            currentStatus = CopyAssistProgress.lsCurrentStatusCancelled;
            cancelButtonEnabled = false;
            a.Detail = this;
        }

        public void Finish(Activity a)
        {
            currentStatus = CopyAssistProgress.lsCurrentStatusCompleted;
            // Stamping the finish time freezes TimeElapsed.
            finishTime = WelmeVio.DateTimeEx.UtcNow;
            a.Detail = this;
        }

        #endregion

        #region Private member variables

        // Update details
        private DateTime lastDetailUpdate;

        private string previousPath;
        private ulong currentFileSize = 0UL;

        private string currentDrive;
        private string currentStatus;
        private DateTime startTime;
        private DateTime? finishTime;
        private string currentFile;
        private ulong filesProcessed;
        private ulong filesCopied;
        private ulong filesNotCopied;
        private ulong bytesProcessed;
        private ulong bytesCopiedFullFiles;
        private ulong bytesCopiedCurrentFile;
        private ulong bytesNotCopied;
        bool cancelButtonEnabled = true;

        #endregion

        #region Localized settings
        [LocalizedSetting]
        static string lsCurrentStatusPrepare = "Preparing to start copy...";
        [LocalizedSetting]
        static string lsCurrentStatusCopying = "Copying...";
        [LocalizedSetting]
        static string lsCurrentStatusCompleted = "Completed.";
        [LocalizedSetting]
        static string lsCurrentStatusCancelled = "Cancelled.";
        #endregion

        #region ICancelProperty Members

        /// <summary>
        /// Shares its backing field with CancelButtonEnabled.
        /// </summary>
        public bool CancelEnabled
        {
            get
            {
                return cancelButtonEnabled;
            }
            set
            {
                cancelButtonEnabled = value;
            }
        }

        public bool Cancelled
        {
            get
            {
                return cancelled;
            }
            set
            {
                cancelled = value;
            }
        }

        public bool CancelAcknowledged
        {
            get
            {
                return cancelAcknowledged;
            }
            set
            {
                cancelAcknowledged = value;
            }
        }

        #endregion

        private bool cancelled = false;
        private bool cancelAcknowledged = false;
    }
}
