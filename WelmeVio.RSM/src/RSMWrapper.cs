using System;
using System.Collections.Generic;
using System.Threading;
using WelmeVio.RSM.API;

namespace WelmeVio.RSM
{
	/// <summary>
	/// The Removable Storage calls the library makes, on the shared session. A failing call is handed
	/// to NTMSErrorHandler, which logs it and throws; the calls that return a code return it instead.
	/// </summary>
	[Serializable]
	internal class RSMWrapper
	{
		private const int DefaultRequestWait = 60000;

		public RSMWrapper(bool shareSession)
		{
		}

		private static void Check(int result, CFunction function)
		{
			if (result != NTMSConstants.ERROR_SUCCESS)
				NTMSErrorHandler.ResultHandler(result, function);
		}

		/// <summary>
		/// The objects of a type inside a container (Guid.Empty: the top-level ones), exactly as many as there are.
		/// </summary>
		private static Guid[] Enumerate(Guid container, NtmsObjectsTypes type)
		{
			Guid[] list = new Guid[0];
			int size = 0;
			for (int attempt = 0; attempt < 2; attempt++)
			{
				int result = container == Guid.Empty
					? Calls.EnumerateNtmsObjectNull(RSMSession.SessionHandle, IntPtr.Zero, list, ref size, type, 0)
					: Calls.EnumerateNtmsObject(RSMSession.SessionHandle, container, list, ref size, type, 0);
				if (result != NTMSConstants.ERROR_INSUFFICIENT_BUFFER)
				{
					Check(result, CFunction.GetGuids);
					break;
				}
				list = new Guid[size];
			}
			return list;
		}

		private static T Information<T>(Guid id, NtmsObjectsTypes type)
		{
			object information;
			Check(Calls.GetNtmsObjectInformation(RSMSession.SessionHandle, id, type, out information), CFunction.GetInfo);
			return (T)information;
		}

		public Guid[] GetLibraryGuids()
		{
			return Enumerate(Guid.Empty, NtmsObjectsTypes.NTMS_LIBRARY);
		}

		public LibraryInfo GetLibraryInfoByGuid(Guid library)
		{
			return Information<LibraryInfo>(library, NtmsObjectsTypes.NTMS_LIBRARY);
		}

		public Guid[] GetGuids(Guid container, NtmsObjectsTypes type)
		{
			return Enumerate(container, type);
		}

		public MediaTypeInfo GetMediaTypeInfoByGuid(Guid mediaType)
		{
			return Information<MediaTypeInfo>(mediaType, NtmsObjectsTypes.NTMS_MEDIA_TYPE);
		}

		public Guid[] GetMediaPools()
		{
			return Enumerate(Guid.Empty, NtmsObjectsTypes.NTMS_MEDIA_POOL);
		}

		public Guid[] GetMediaPools(Guid parent)
		{
			return Enumerate(parent, NtmsObjectsTypes.NTMS_MEDIA_POOL);
		}

		/// <summary>
		/// The pools under the same parent, the pool itself among them.
		/// </summary>
		public Guid[] GetMediaPoolSiblings(Guid pool)
		{
			return Enumerate(GetMediaPoolInfoByGuid(pool).ParentGUID, NtmsObjectsTypes.NTMS_MEDIA_POOL);
		}

		public Guid[] GetAllMediaPoolGuids()
		{
			List<Guid> pools = new List<Guid>(GetMediaPools());
			for (int i = 0; i < pools.Count; i++)
				pools.AddRange(GetMediaPools(pools[i]));
			return pools.ToArray();
		}

		public MediaPoolInfo GetMediaPoolInfoByGuid(Guid pool)
		{
			return Information<MediaPoolInfo>(pool, NtmsObjectsTypes.NTMS_MEDIA_POOL);
		}

		/// <summary>
		/// The pool's names from the top down, joined by '\', e.g. "Free\LTO".
		/// </summary>
		public string getMediaPoolPath(Guid pool)
		{
			MediaPoolInfo info = GetMediaPoolInfoByGuid(pool);
			return info.ParentGUID == Guid.Empty ? info.SzName : getMediaPoolPath(info.ParentGUID) + "\\" + info.SzName;
		}

		/// <summary>
		/// The tapes in the pool, or null when it holds none.
		/// </summary>
		public Guid[] GetPhysicalMediaGuids(Guid pool)
		{
			Guid[] media = Enumerate(pool, NtmsObjectsTypes.NTMS_PHYSICAL_MEDIA);
			return media.Length == 0 ? null : media;
		}

		public PhysicalMediaInfo GetPhysicalMediaInfoByGuid(Guid medium)
		{
			return Information<PhysicalMediaInfo>(medium, NtmsObjectsTypes.NTMS_PHYSICAL_MEDIA);
		}

		/// <summary>
		/// Ejects the tape, or the tape in the drive; returns the result code, 0 when ejected.
		/// </summary>
		public int EjectTape(Guid id, NtmsObjectsTypes type)
		{
			return Calls.EjectNtmsMedia(RSMSession.SessionHandle, id, type);
		}

		/// <summary>
		/// Ejects the first tape of that name in any pool.
		/// </summary>
		public bool EjectTape(string mediaName)
		{
			foreach (Guid pool in GetAllMediaPoolGuids())
				foreach (Guid medium in GetPhysicalMediaGuids(pool) ?? new Guid[0])
					if (GetPhysicalMediaInfoByGuid(medium).SzName == mediaName)
						return EjectTape(medium, NtmsObjectsTypes.NTMS_PHYSICAL_MEDIA) == 0;
			return false;
		}

		public Guid[] GetLogicalByPartition(Guid partition)
		{
			return Enumerate(partition, NtmsObjectsTypes.NTMS_LOGICAL_MEDIA);
		}

		/// <summary>
		/// Deallocates every logical medium on the tape's partitions.
		/// </summary>
		public void DeallocateByPMID(Guid medium)
		{
			foreach (Guid partition in GetGuids(medium, NtmsObjectsTypes.NTMS_PARTITION))
				foreach (Guid logical in GetLogicalByPartition(partition))
					Check(Calls.DeallocateNtmsMedia(RSMSession.SessionHandle, logical), CFunction.Deallocate);
		}

		public void MoveTapeToMediaPool(Guid medium, Guid pool)
		{
			Check(Calls.MoveToNtmsMediaPool(RSMSession.SessionHandle, medium, pool), CFunction.MoveToPool);
		}

		public int EnableTape(Guid medium)
		{
			return Calls.EnableNtmsObject(RSMSession.SessionHandle, NtmsObjectsTypes.NTMS_PHYSICAL_MEDIA, medium);
		}

		public int DisableTape(Guid medium)
		{
			return Calls.DisableNtmsObject(RSMSession.SessionHandle, NtmsObjectsTypes.NTMS_PHYSICAL_MEDIA, medium);
		}

		public bool WaitForLastRequestCompletion(Guid library)
		{
			return WaitForLastRequestCompletion(DefaultRequestWait, library);
		}

		/// <summary>
		/// Waits up to the time given for the library's last request to end; true when it passed, or
		/// when there is none.
		/// </summary>
		public bool WaitForLastRequestCompletion(int waitTimeMS, Guid library)
		{
			DateTime until = DateTime.UtcNow.AddMilliseconds(waitTimeMS);
			while (true)
			{
				LibRequestState state;
				Check(Calls.GetNtmsLastRequestState(RSMSession.SessionHandle, library, out state), CFunction.GetInfo);
				if (state == LibRequestState.NTMS_LM_PASSED || state == LibRequestState.NTMS_LM_INVALID)
					return true;
				if (state == LibRequestState.NTMS_LM_FAILED || DateTime.UtcNow > until)
					return false;
				Thread.Sleep(100);
			}
		}

		public DriveInfo GetDriveInfoByGuid(Guid drive)
		{
			return Information<DriveInfo>(drive, NtmsObjectsTypes.NTMS_DRIVE);
		}

		/// <summary>
		/// The tape in the drive; RSMException 4312 when it holds none.
		/// </summary>
		public Guid GetPhysicalMediaByDrive(Guid drive)
		{
			foreach (Guid pool in GetAllMediaPoolGuids())
				foreach (Guid medium in GetPhysicalMediaGuids(pool) ?? new Guid[0])
					if (GetPhysicalMediaInfoByGuid(medium).Location == drive)
						return medium;
			Check(NTMSConstants.ERROR_OBJECT_NOT_FOUND, CFunction.GetInfo);
			return Guid.Empty;
		}

		public Guid GetLibraryByDrive(Guid drive)
		{
			return GetDriveInfoByGuid(drive).Library;
		}

		public int InventoryLibrary(Guid library)
		{
			return Calls.InventoryNtmsLibrary(RSMSession.SessionHandle, library, NtmsInventoryMethod.NTMS_INVENTORY_DEFAULT);
		}

		public int DismountTape(Guid id, NtmsObjectsTypes type)
		{
			return Calls.DismountNtmsMedia(RSMSession.SessionHandle, id, type);
		}
	}
}
