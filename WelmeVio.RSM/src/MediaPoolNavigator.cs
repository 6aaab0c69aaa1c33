using System;
using System.IO;
using System.Collections;
using WelmeVio.Globalization;
using WelmeVio.RSM.API;
using WelmeVio.Logging;
using WelmeVio.Settings;

namespace WelmeVio.RSM
{
    /// <summary>
    /// Houses the state of a particular media pool in the RSM heirarchy
    /// </summary>
    [Serializable]
    [SettingContext("Dynamic text used when working with RSM, used mostly in event log messages", "")]
    public class MediaPoolNavigator : LoggingBase, ILoggable
    {
        /// <summary>
        /// Thrown when no media pools are found on the system
        /// </summary>
        [LocalizedSetting]
        public static String PoolsNotFoundText = "No media pools could be found.  RSM database could be corrupt.";
        /// <summary>
        /// Sent with debug log to say the navigator has been moved into a new pool
        /// </summary>
        [LocalizedSetting]
        [LocalizedSettingVerification(1)]
        public static String MovedToPoolText = "Successfully navigated to pool {0}.";
        /// <summary>
        /// The debug log when we couldn't move to a new pool
        /// </summary>
        [LocalizedSetting]
        [LocalizedSettingVerification(1)]
        public static String FailedToMoveText = "Could not find pool {0}.";
        /// <summary>
        /// Debug log placeholder
        /// </summary>
        [LocalizedSetting]
        [LocalizedSettingVerification(2)]
        public static String ThisPoolText = "Attempting to navigate from {1} to {0}";
        /// <summary>
        /// Debug log when no free media pool can be found
        /// </summary>
        [LocalizedSetting]
        public static String FailedToFindFreeMediaPoolText = "Could not find free media pool.  RSM database could be corrupt.";
        /// <summary>
        /// Debug log if no tapes can be found in a media pool
        /// </summary>
        [LocalizedSetting]
        [LocalizedSettingVerification(1)]
        public static String NoTapesFoundText = "Found no tapes in {0}";
        /// <summary>
        /// Debug log when no child pool can be found
        /// </summary>
        [LocalizedSetting]
        [LocalizedSettingVerification(1)]
        public static String CouldNotMoveToChildText = "Could not find child media pool for {0}";
        /// <summary>
        /// Debug log when no sibling pool can be found
        /// </summary>
        [LocalizedSetting]
        [LocalizedSettingVerification(1)]
        public static String CouldNotMoveToSiblingText = "Could not find sibling media pool for {0}";
        /// <summary>
        /// Debug log when no parent pool can be found
        /// </summary>
        [LocalizedSetting]
        [LocalizedSettingVerification(1)]
        public static String CouldNotMoveToParentText = "Could not find parent media pool for {0}";

        private string fullName;
        private string shortName;
        private Guid currentGuid;
        private MediaPoolInfo info;
        private Guid[] children;
        private Guid[] siblings;
        /// <summary>
        /// Field initializers run before every constructor body, so each navigator opens its own
        /// wrapper session.
        /// </summary>
        private RSMWrapper mySession = new RSMWrapper(true);

        /// <summary>
        /// Stays -1 until a pool with a non-empty guid is loaded.
        /// </summary>
        private int currentSiblingsIndex = -1;

        /// <summary>
        /// Cache of the free pool path. Only a found name is stored, so a failed search repeats on
        /// the next call.
        /// </summary>
        private string rootFreePoolName = String.Empty;

        static MediaPoolNavigator()
        {
            StaticSettings.Load(typeof(MediaPoolNavigator));
        }


        /// <summary>
        /// Default constructor.  Copies the first Pool in list
        /// </summary>
        public MediaPoolNavigator()
        {
            // With no pools the navigator stays unloaded: CurrentGuid is empty and the names,
            // children and siblings are null.
            Guid[] theGuids = this.mySession.GetMediaPools();
            if (theGuids.Length > 0)
                this.MediaPoolNavigatorInitialiser(theGuids[0]);
            else
                base.LogError(ErrorLevel.LEVEL_2, LogCategory.PoolsNotFound,PoolsNotFoundText);

        }

        /// <summary>
        /// Internal constructor.  Positions the navigator at the given pool
        /// </summary>
        /// <param name="mPoolGuid"></param>
        internal MediaPoolNavigator(Guid mPoolGuid)
        {
            this.MediaPoolNavigatorInitialiser(mPoolGuid);
        }

        /// <summary>
        /// Gets the full name
        /// </summary>
        public string FullName
        {
            get { return this.fullName; }
        }

        /// <summary>
        /// Gets the short name
        /// </summary>
        public string ShortName
        {
            get { return this.shortName; }
        }

        /// <summary>
        /// Gets the currentGuid of the node
        /// </summary>
        public Guid CurrentGuid
        {
            get { return this.currentGuid; }
        }

        /// <summary>
        /// Gets if the object represents the root media free pool
        /// </summary>
        public bool IsFreePool
        {
            get { return this.isFreePool(); }
        }

        /// <summary>
        /// Loads the data of the given media pool
        /// </summary>
        private void MediaPoolNavigatorInitialiser(Guid mPoolGuid)
        {
            // An empty guid, such as a ParentGUID passed by NavigateToParent, resets only the guid
            // and info. Names, children, siblings and the index keep the previous pool's values.
            if (mPoolGuid == Guid.Empty)
            {
                this.currentGuid = Guid.Empty;
                this.info = new MediaPoolInfo();
                return;
            }
            this.currentGuid = mPoolGuid;
            this.info = this.mySession.GetMediaPoolInfoByGuid(this.CurrentGuid);
            this.children = this.mySession.GetMediaPools(this.CurrentGuid);
            this.siblings = this.mySession.GetMediaPoolSiblings(this.CurrentGuid);
            // Must follow the siblings assignment, since the index is looked up in that array.
            this.currentSiblingsIndex = this.getCurrentSiblingsIndex();
            this.fullName = this.mySession.getMediaPoolPath(this.CurrentGuid);
            // The short name is the text after the last backslash; for example "Free\DLT" gives
            // "DLT". A name without a backslash is used whole.
            if (this.fullName.IndexOf('\\') > -1)
                this.shortName = this.fullName.Substring(this.fullName.LastIndexOf('\\') + 1);
            else
                this.shortName = this.fullName;
        }

        /// <summary>
        /// Internal function.  Returns true if the current pool is a free pool
        /// </summary>
        /// <returns>true if this pool is a free pool</returns>
        private bool isFreePool()
        {
            // A free pool here means a pool of type pteScratch.
            return info.PoolType == PoolTypeEnum.pteScratch;
        }

        /// <summary>
        /// Internal function
        /// </summary>
        /// <returns>
        /// the full path of the free pool in the current pool list
        /// </returns>
        private string GetFreePoolName()
        {
            if (this.rootFreePoolName != String.Empty)
                return this.rootFreePoolName;
            // Searches only the first pool and its siblings on one level, wrapping around. The
            // loop ends once it returns to the starting guid. This also covers a list with no
            // siblings, since NavigateToNextSibling then does not move.
            MediaPoolNavigator temp = new MediaPoolNavigator();
            Guid firstGuid = temp.CurrentGuid;
            do
            {
                if (temp.isFreePool())
                {
                    this.rootFreePoolName = temp.FullName;
                    return this.rootFreePoolName;
                }
                temp.NavigateToNextSibling();
            }
            while (firstGuid != temp.CurrentGuid);
            this.LogError( ErrorLevel.LEVEL_2, LogCategory.FailedToFindFreeMediaPool,FailedToFindFreeMediaPoolText);

            return String.Empty;
        }


        /// <summary>
        /// Moves the object to the selected pool
        /// </summary>
        /// <param name="mPoolName">
        /// The fully qualified name of the desired pool
        /// </param>
        public bool NavigateToPool(string mPoolName)
        {
            // {0} is the target and {1} the current full name, matching ThisPoolText.
            this.LogDebug(String.Format(ThisPoolText, mPoolName, fullName));
            Guid[] allpools = this.mySession.GetAllMediaPoolGuids();
            foreach (Guid current in allpools)
            {
                // Empty guids in the pool list are skipped.
                if (current != Guid.Empty)
                {
                    string fullname = this.mySession.getMediaPoolPath(current);
                    // String.Compare with two arguments is case-sensitive and culture-aware, so
                    // the full path must match exactly. When nothing matches, the position stays
                    // unchanged.
                    if (String.Compare(fullname, mPoolName) == 0)
                    {
                        this.MediaPoolNavigatorInitialiser(current);
                        this.LogDebug(String.Format(MovedToPoolText, this.FullName));
                        return true;
                    }
                }
            }
            this.LogError(ErrorLevel.LEVEL_2, LogCategory.FailedToMoveToPool,String.Format(FailedToMoveText,mPoolName));
            return false;
        }

        /// <summary>
        /// Moves the object to the root media free pool
        /// </summary>
        public bool NavigateToRootFree()
        {
            // Depends on GetFreePoolName; when no free pool was found, this searches for an empty
            // name.
            return this.NavigateToPool(this.GetFreePoolName());
        }

        /// <summary>
        /// Function to return the names of all free sub pools
        /// </summary>
        /// <returns>string array containing names of free sub pools</returns>
        public static string[] GetMediaPoolList()
        {
            MediaPoolNavigator navigator = new MediaPoolNavigator();
            RSMWrapper wrapper = new RSMWrapper(true);
            navigator.NavigateToRootFree();
            // Lists only direct children of the current pool, by SzName rather than full path, and
            // gives an empty array when there are none.
            Guid[] guids = wrapper.GetMediaPools(navigator.CurrentGuid);
            String[] rawresult = new String[guids.Length];
            for (int i = guids.GetLowerBound(0); i <= guids.GetUpperBound(0); i++)
            {
                rawresult[i] = wrapper.GetMediaPoolInfoByGuid(guids[i]).SzName;
            }
            return rawresult;
        }
        /// <summary>
        /// Moves the object to a free pool that parallels the current pool
        /// </summary>
        /// <returns></returns>
        public bool NavigateToParallelFree()
        {
            if (this.isFreePool())
                return false;
            // The path is joined with a backslash, as pool paths are; for example, free pool "Free"
            // and short name "DLT" give "Free\DLT". Returns false without moving when the current pool
            // is already free.
            string target = this.GetFreePoolName() + "\\" + this.shortName;
            return this.NavigateToPool(target);
        }

        /// <summary>
        /// Retrieves the tapes in the current pool
        /// </summary>
        /// <returns>Tape object</returns>
        public Tape[] GetTapes()
        {
            if (this.CurrentGuid != Guid.Empty)
            {
                ArrayList rawresult = new ArrayList();
                Guid[] guids = this.mySession.GetPhysicalMediaGuids(this.CurrentGuid);
                // Only the first entry is checked: when it is empty, the pool counts as holding no
                // tapes. That case, a null array and an empty current guid all log and return
                // null, not an empty array.
                if (guids != null && guids[0] != Guid.Empty)
                {
                    foreach (Guid current in guids)
                    {
                        rawresult.Add(new Tape(current));
                    }
                    return rawresult.ToArray(typeof(Tape)) as Tape[];
                }
            }
            this.LogEvent(EventLevel.Critical, String.Format(NoTapesFoundText, this.FullName));
            return null;
        }

        /// <summary>
        /// Returns a human readable String describing the Navigator
        /// </summary>
        /// <returns>human readable String describing the Navigator</returns>
        public override String ToString()
        {
            return "FullName: " + this.FullName + " ShortName: " + this.ShortName + " Guid: " + this.CurrentGuid;
        }

        /// <summary>
        /// Calculates the index of siblings of the current node
        /// </summary>
        /// <returns>
        /// the current siblings index 
        /// </returns>
        private int getCurrentSiblingsIndex()
        {
            // If the current guid is not among the siblings, the result is siblings.Length, one
            // past the last index.
            int retVal = 0;
            foreach (Guid current in this.siblings)
            {
                if (current == this.CurrentGuid)
                {
                    this.currentSiblingsIndex = retVal;
                    break;
                }
                retVal++;
            }
            return retVal;
        }

        /// <summary>
        /// Moves the current node to its logical parent
        /// </summary>
        public bool NavigateToParent()
        {
            // Returns true even when ParentGUID is empty; the navigator then enters the empty-guid
            // state, and a second call returns false.
            if (this.CurrentGuid != Guid.Empty)
            {
                this.MediaPoolNavigatorInitialiser(this.info.ParentGUID);
                return true;
            }
            else
            {
                this.LogDebug(String.Format(CouldNotMoveToParentText,this.fullName));
                return false;
            }
        }

        /// <summary>
        /// Moves the current node to its first child node
        /// </summary>
        public bool NavigateToFirstChild()
        {
            if (this.children == null || this.children.Length == 0)
            {
                this.LogDebug(String.Format(CouldNotMoveToChildText,this.fullName));
                return false;

            }
            // Moves to the child at the lowest index.
            this.MediaPoolNavigatorInitialiser(this.children[this.children.GetLowerBound(0)]);
            return true;
        }

        /// <summary>
        /// Moves the current node to the node sibling node
        /// </summary>
        public bool NavigateToNextSibling()
        {
            if (this.siblings.Length < 1)
            {
                this.LogDebug(String.Format(CouldNotMoveToSiblingText,this.fullName));
                return false;
            }

            // Wraps from the last sibling to the first; the initialiser recomputes the index from
            // the new pool's sibling list.
            if (this.currentSiblingsIndex == this.siblings.GetUpperBound(0))
            {
                this.MediaPoolNavigatorInitialiser(this.siblings[this.siblings.GetLowerBound(0)]);
            }
            else
            {
                this.MediaPoolNavigatorInitialiser(this.siblings[this.currentSiblingsIndex + 1]);
            }
            return true;
        }

        /// <summary>
        /// Moves the current node to the prior sibling node
        /// </summary>
        public bool NavigateToPreviousSibling()
        {
            if (this.siblings.Length < 1)
            {
                this.LogDebug(String.Format(CouldNotMoveToSiblingText,this.fullName));
                return false;
            }

            // Wraps from the first sibling to the last.
            if (this.currentSiblingsIndex == this.siblings.GetLowerBound(0))
            {
                this.MediaPoolNavigatorInitialiser(this.siblings[this.siblings.GetUpperBound(0)]);
            }
            else
            {
                this.MediaPoolNavigatorInitialiser(this.siblings[this.currentSiblingsIndex - 1]);
            }
            return true;
        }

        #region ILoggable Members

        ILogCategory ILoggable.LogCategory
        {
            get { return LogCategory; }
        }

        /// <summary>
        /// Log category of this object
        /// </summary>
        public RSMLC LogCategory
        {
            get { return MediaPoolNavigator.thisLogCategory; }
        }

        static RSMLC thisLogCategory
        {
            get { return new RSMLC(); }
        }
        #endregion
    }
}
