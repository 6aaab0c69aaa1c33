using System;

namespace MountToolLib
{
    /// <summary>
    /// Exception to indicate that something is already mounted.
    /// </summary>
    [Serializable]
    public class AlreadyMountedException : ApplicationException
    {
        /// <summary>
        /// The IMountable which is already mounted.
        /// </summary>
        public readonly IMountable ExistingMountable;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="existingMountable">The IMountable which already exists.</param>
        public AlreadyMountedException( IMountable existingMountable )
        {
            // Stored as given with no null check, so code reading ExistingMountable must allow for
            // null.
            ExistingMountable = existingMountable;
        }
    }
}
