/*
 * Keeps an in-memory array of network paths and serves it to drive pickers as network drives,
 * while the local and all-drive queries return empty lists. AddNetworkPath merges incoming entries
 * with the stored ones, and UpdateMappedNetworkPaths syncs the array with the remote drive letters
 * currently mapped. The array starts null, and each public method that reads it allows for that.
 */
using System;
using WelmeVio.BA.GlobalSelections;
using WelmeVio.UserId;
using WelmeVio.IO;
using System.Collections.Generic;

namespace CopyAssist
{
    public class NetworkDrivesProvider : IDriveInfoProvider
    {
        /// <summary>
        /// Null until a path is first added or updated.
        /// </summary>
        private NetworkPath[] GlobalNetworkPathList;

        /// <summary>
        /// An incoming path that matches a stored UNC path, compared case-insensitively, is
        /// dropped. One that matches a stored Key replaces that entry in place. New paths are not
        /// checked against each other, so two equal ones in the same call are both added.
        /// </summary>
        public void AddNetworkPath(params NetworkPath[] networkPaths)
        {
            if (GlobalNetworkPathList == null)
                GlobalNetworkPathList = new NetworkPath[0];
            List<NetworkPath> newGlobalNetworkPathList = new List<NetworkPath>(); ;
            for (int i = 0; i < networkPaths.Length; ++i)
            {
                bool exists = false;
                for (int j = 0; j < GlobalNetworkPathList.Length; ++j)
                {

                    if (GlobalNetworkPathList[j].UNCPath.ToUpper() == networkPaths[i].UNCPath.ToUpper())
                        exists = true;

                    if (GlobalNetworkPathList[j].Key == networkPaths[i].Key)
                    {
                        GlobalNetworkPathList[j] = networkPaths[i];
                        exists = true;
                    }
                }
                if (!exists)
                    newGlobalNetworkPathList.Add(networkPaths[i]);
            }
            // Paths that were not yet stored go first, followed by the stored entries, including
            // any replaced ones.
            newGlobalNetworkPathList.AddRange(GlobalNetworkPathList);
            GlobalNetworkPathList = newGlobalNetworkPathList.ToArray();
        }

        /// <summary>
        /// Rebuilds the array without null entries and leaves a null array as null.
        /// </summary>
        private void RemoveNullsFromGlobalNetworkPathList()
        {
            System.Collections.ArrayList al = new System.Collections.ArrayList();

            if (GlobalNetworkPathList == null)
                return;
            foreach (NetworkPath np in GlobalNetworkPathList)
            {
                if (np != null)
                    al.Add(np);
            }
            GlobalNetworkPathList = (NetworkPath[])al.ToArray(typeof(NetworkPath));
        }


        /// <summary>
        /// Each remote logical drive is matched to a stored path by UNC name, compared
        /// case-insensitively. A match gets its drive letter and label refreshed, and a drive
        /// without a match is added with a new LogonUPD(true).
        /// </summary>
        public void UpdateMappedNetworkPaths()
        {
            if (GlobalNetworkPathList == null)
                GlobalNetworkPathList = new NetworkPath[0];

            foreach (string uncDrive in Drive.GetLogicalDrives())
            {
                if (Drive.GetDriveType(uncDrive) == DriveType.DRIVE_REMOTE)
                {
                    bool found = false;

                    // The remote name is looked up by drive letter alone, for example 'Z' from
                    // "Z:\".
                    string driveUNC = Drive.GetDriveRemoteName(uncDrive[0]);

                    RemoveNullsFromGlobalNetworkPathList();
                    foreach (NetworkPath np in GlobalNetworkPathList)
                    {
                        if (np.UNCPath.ToUpper() == driveUNC.ToUpper())
                        {
                            // Keeps only the letter and colon, so "Z:\" is stored as "Z:".
                            np.DriveLetter = uncDrive.Length >= 2 ? uncDrive.Substring(0, 2) : uncDrive;
                            np.DriveLabel = Drive.GetDriveLabel(uncDrive[0]);
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        if (uncDrive.Length >= 2)
                            this.AddNetworkPath(new NetworkPath(driveUNC, uncDrive.Substring(0, 2), new LogonUPD(true)));
                        else
                            this.AddNetworkPath(new NetworkPath(driveUNC, new LogonUPD(true)));
                    }
                }
            }
            this.RemoveNullsFromGlobalNetworkPathList();
        }
        /// <summary>
        /// Both this method and GetAllDriveInfos return a new empty list on each call.
        /// </summary>
        public List<IDriveInfo> GetLocalDriveInfos()
        {
            return new List<IDriveInfo>();
        }

        public List<IDriveInfo> GetAllDriveInfos()
        {
            return new List<IDriveInfo>();
        }

        public List<IDriveInfo> GetNetworkDriveInfos()
        {
            // Returns a new list each call, so callers cannot change the stored array through it;
            // empty before any path was added or updated.
            return new List<IDriveInfo>(GlobalNetworkPathList ?? new NetworkPath[0]);
        }
    }
}
