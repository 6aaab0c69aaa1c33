using System;

namespace MountToolLib
{
    /// <summary>
    /// Exceptions thrown by classes implementing IVHDBackupLocationMountable.
    /// </summary>
    [Serializable()]
    public class VHDMountingException : ApplicationException
    {
        /// <summary>
        /// Create a VHD Mounting Exception with a message.
        /// </summary>
        /// <param name="message">The message.</param>
        public VHDMountingException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Create a VHD Mounting Exception with a message and an inner exception.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner exception that caused this exception.</param>
        public VHDMountingException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// An exception thrown from VHDMountable containing information about the Disk/Partition number combination
    /// which it was not possible to determine.
    /// </summary>
    [Serializable()]
    public class DriveDeviceIDException : VHDMountingException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="msg">The message for the exception.</param>
        public DriveDeviceIDException(string msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public DriveDeviceIDException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }
    }
}
