using System;
using System.Collections.Generic;
using WelmeVio.Traverser;

namespace MountToolLib
{
    /// <summary>
    /// Event args for when a FilesToBeWrittenWarning event occurs.
    /// </summary>
    public class FilesToBeWrittenWarningEventArgs : EventArgs
    {
        /// <summary>
        /// A list of files which would be written.
        /// </summary>
        public List<Path> FileList;
        /// <summary>
        /// Action to take regarding the files - whether to overwrite or not.
        /// </summary>
        public bool OverWrite;
    }
}
