/*
 * Packages one copy job for FileCopyEngine: the destination, the user's file selections and
 * whether full paths are used. Single-instance storage is off, and the parent is copied when a
 * single folder is selected.
 */
using BackupAssist.Script;
using WelmeVio.Traverser;
using WelmeVio.IO;
using WelmeVio.Functional;
using WelmeVio.BA.BackupSelections;
using WelmeVio.BA.BackupEngines.FileCopy;
using WelmeVio.BA.BackupSchemes;

namespace CopyAssist
{
    public class CopyAssistInstructions : FileCopyEngine.Instructions
    {
        public CopyAssistInstructions(Path targetPath, FileSelections fileSelections, bool useFullPath)
            : base("CopyAssist")
        {
            RuntimeInstance = RuntimeInstance.CreateExecutionDictionaryInstance();
            ((BackupInstance)RuntimeInstance).BackupPath = string.Empty;
            singleInstanceStore = false;
            this.targetPath = targetPath;
            this.useFullPath = useFullPath;
            FileSelections = fileSelections;
            copyParentIfSingleFolderIsSelected = true;
        }

        /// <summary>
        /// Both link methods return Nothing for every input, so no link root or link destination is
        /// ever produced.
        /// </summary>
        public Maybe<Path> GetLinkDestRoot() { return Maybe<Path>.Nothing; }
        public Maybe<Path> GetLinkDestPath(Path sourcePath) { return Maybe<Path>.Nothing; }
    }
}
