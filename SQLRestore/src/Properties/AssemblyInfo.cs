using System.Runtime.CompilerServices;

// The wizard that sets the databases to restore (ServerSelectionContainer.SQLRestorePairs).
[assembly: InternalsVisibleTo("SQLRestoreExample")]
