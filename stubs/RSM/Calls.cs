// Stand-in for ntmsapi.dll, the Windows Removable Storage (NTMS) service. Its database is the file
// RSM\ntms.xml under the data root: one element per object, named by its NtmsObjectsTypes value,
// with a guid, a name and the guid of the object that contains it (a library for drives and media
// types, the parent pool for pools, the pool for physical media, the medium for partitions, the
// partition for logical media, the library for requests); top-level objects have none. Calls read
// and change it as NTMS would and return the Win32 and NTMS codes (4312 not found, 6 bad handle,
// 122 buffer too small, 2250 not connected). Sessions need the ntmssvc service running.
//   <Ntms>
//     <NTMS_LIBRARY guid="..." name="LTO library" type="3" enabled="true" state="0"/>
//     <NTMS_MEDIA_TYPE guid="..." name="LTO Ultrium" deviceType="31" container="library"/>
//     <NTMS_DRIVE guid="..." name="Drive 0" device="\\.\Tape0" container="library" enabled="true" state="0" driveState="1"/>
//     <NTMS_MEDIA_POOL guid="..." name="Free" type="1"/>   (type: PoolTypeEnum; child pools have container)
//     <NTMS_PHYSICAL_MEDIA guid="..." name="Tape 1" description="" container="pool" location="drive" enabled="true"/>
//     <NTMS_PARTITION guid="..." container="medium"/>  <NTMS_LOGICAL_MEDIA guid="..." container="partition"/>
//   </Ntms>
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;
using System.Xml;
using WelmeVio.ServiceProcess;

namespace WelmeVio.RSM.API
{
	internal static class Calls
	{
		private const int Success = 0;
		private const int InvalidHandle = 6;
		private const int InsufficientBuffer = 122;
		private const int NotFound = 4312;
		private const int MediaOffline = 4304;
		private const int InvalidMediaPool = 4302;
		private const int NotConnected = 2250;
		private static readonly List<int> sessions = new List<int>();
		private static int lastSession;

		public static int OpenNtmsSession(string server, string application, int options)
		{
			if (!ServiceRunning)
				throw new InvalidOperationException("The Removable Storage service (ntmssvc) is not running");
			lock (sessions)
			{
				sessions.Add(++lastSession);
				return lastSession;
			}
		}

		public static int CloseNtmsSession(int session)
		{
			lock (sessions)
				return sessions.Remove(session) ? Success : InvalidHandle;
		}

		public static int EnumerateNtmsObjectNull(int session, IntPtr container, Guid[] list, ref int size, NtmsObjectsTypes type, int options)
		{
			return Enumerate(session, Guid.Empty, list, ref size, type);
		}

		public static int EnumerateNtmsObject(int session, Guid container, Guid[] list, ref int size, NtmsObjectsTypes type, int options)
		{
			return Enumerate(session, container, list, ref size, type);
		}

		private static int Enumerate(int session, Guid container, Guid[] list, ref int size, NtmsObjectsTypes type)
		{
			if (Connection(session) != Success)
				return Connection(session);
			List<Guid> found = new List<Guid>();
			foreach (XmlElement element in Database().DocumentElement.GetElementsByTagName(type.ToString()))
				if (GuidOf(element, "container") == container)
					found.Add(GuidOf(element, "guid"));
			size = found.Count;
			if (list.Length < found.Count)
				return InsufficientBuffer;
			found.CopyTo(list);
			return Success;
		}

		/// <summary>
		/// Fills the information record of the object's type.
		/// </summary>
		public static int GetNtmsObjectInformation(int session, Guid id, NtmsObjectsTypes type, out object information)
		{
			information = null;
			XmlElement o;
			int result = Find(session, Database(), id, type, out o);
			if (result != Success)
				return result;
			switch (type)
			{
				case NtmsObjectsTypes.NTMS_LIBRARY:
					information = new LibraryInfo { SzName = o.GetAttribute("name"), LibraryType = (NtmsLibraryType)int.Parse(o.GetAttribute("type")),
						Enabled = bool.Parse(o.GetAttribute("enabled")), dwOperationalState = (OperationalState)int.Parse(o.GetAttribute("state")) };
					break;
				case NtmsObjectsTypes.NTMS_DRIVE:
					information = new DriveInfo { SzName = o.GetAttribute("name"), SzDeviceName = o.GetAttribute("device"), Library = GuidOf(o, "container"),
						Enabled = bool.Parse(o.GetAttribute("enabled")), dwOperationalState = (OperationalState)int.Parse(o.GetAttribute("state")),
						State = (NtmsDriveState)int.Parse(o.GetAttribute("driveState")) };
					break;
				case NtmsObjectsTypes.NTMS_MEDIA_TYPE:
					information = new MediaTypeInfo { ObjectGuid = id, SzName = o.GetAttribute("name"), DeviceType = int.Parse(o.GetAttribute("deviceType")) };
					break;
				case NtmsObjectsTypes.NTMS_MEDIA_POOL:
					information = new MediaPoolInfo { SzName = o.GetAttribute("name"), ParentGUID = GuidOf(o, "container"), PoolType = (PoolTypeEnum)int.Parse(o.GetAttribute("type")) };
					break;
				case NtmsObjectsTypes.NTMS_PHYSICAL_MEDIA:
					information = new PhysicalMediaInfo { SzName = o.GetAttribute("name"), SzDescription = o.GetAttribute("description"),
						MediaPool = GuidOf(o, "container"), Location = GuidOf(o, "location") };
					break;
			}
			return Success;
		}

		/// <summary>
		/// Ejects a medium, or the medium in a drive, out of the library: it leaves its drive and goes offline.
		/// </summary>
		public static int EjectNtmsMedia(int session, Guid id, NtmsObjectsTypes type)
		{
			XmlDocument database = Database();
			XmlElement medium;
			int result = MediumOf(session, database, id, type, out medium);
			if (result != Success)
				return result;
			if (medium.GetAttribute("offline") == "true")
				return MediaOffline;
			Unmount(database, medium);
			medium.SetAttribute("offline", "true");
			database.Save(DatabaseFile);
			return Success;
		}

		/// <summary>
		/// Dismounts a medium, or the medium in a drive: it goes back to its slot in the library.
		/// </summary>
		public static int DismountNtmsMedia(int session, Guid id, NtmsObjectsTypes type)
		{
			XmlDocument database = Database();
			XmlElement medium;
			int result = MediumOf(session, database, id, type, out medium);
			if (result != Success)
				return result;
			Unmount(database, medium);
			database.Save(DatabaseFile);
			return Success;
		}

		/// <summary>
		/// Takes an inventory of the library; the request completes at once.
		/// </summary>
		public static int InventoryNtmsLibrary(int session, Guid library, NtmsInventoryMethod method)
		{
			XmlDocument database = Database();
			XmlElement found;
			int result = Find(session, database, library, NtmsObjectsTypes.NTMS_LIBRARY, out found);
			if (result != Success)
				return result;
			XmlElement request = Add(database, NtmsObjectsTypes.NTMS_LIBREQUEST, library);
			request.SetAttribute("state", ((int)LibRequestState.NTMS_LM_PASSED).ToString());
			database.Save(DatabaseFile);
			return Success;
		}

		/// <summary>
		/// The state of the library's last request; NTMS_LM_INVALID when it has none.
		/// </summary>
		public static int GetNtmsLastRequestState(int session, Guid library, out LibRequestState state)
		{
			state = LibRequestState.NTMS_LM_INVALID;
			if (Connection(session) != Success)
				return Connection(session);
			foreach (XmlElement request in Database().DocumentElement.GetElementsByTagName(NtmsObjectsTypes.NTMS_LIBREQUEST.ToString()))
				if (GuidOf(request, "container") == library)
					state = (LibRequestState)int.Parse(request.GetAttribute("state"));
			return Success;
		}

		public static int DeallocateNtmsMedia(int session, Guid logicalMedia)
		{
			XmlDocument database = Database();
			XmlElement logical;
			int result = Find(session, database, logicalMedia, NtmsObjectsTypes.NTMS_LOGICAL_MEDIA, out logical);
			if (result != Success)
				return result;
			logical.ParentNode.RemoveChild(logical);
			database.Save(DatabaseFile);
			return Success;
		}

		public static int MoveToNtmsMediaPool(int session, Guid medium, Guid pool)
		{
			XmlDocument database = Database();
			XmlElement physical, target;
			int result = Find(session, database, medium, NtmsObjectsTypes.NTMS_PHYSICAL_MEDIA, out physical);
			if (result != Success)
				return result;
			if (Find(session, database, pool, NtmsObjectsTypes.NTMS_MEDIA_POOL, out target) != Success)
				return InvalidMediaPool;
			physical.SetAttribute("container", pool.ToString());
			database.Save(DatabaseFile);
			return Success;
		}

		public static int EnableNtmsObject(int session, NtmsObjectsTypes type, Guid id)
		{
			return SetEnabled(session, type, id, true);
		}

		public static int DisableNtmsObject(int session, NtmsObjectsTypes type, Guid id)
		{
			return SetEnabled(session, type, id, false);
		}

		private static int SetEnabled(int session, NtmsObjectsTypes type, Guid id, bool enabled)
		{
			XmlDocument database = Database();
			XmlElement found;
			int result = Find(session, database, id, type, out found);
			if (result != Success)
				return result;
			found.SetAttribute("enabled", enabled ? "true" : "false");
			database.Save(DatabaseFile);
			return Success;
		}

		private static int MediumOf(int session, XmlDocument database, Guid id, NtmsObjectsTypes type, out XmlElement medium)
		{
			medium = null;
			XmlElement found;
			int result = Find(session, database, id, type, out found);
			if (result != Success || type == NtmsObjectsTypes.NTMS_PHYSICAL_MEDIA)
			{
				medium = found;
				return result;
			}
			foreach (XmlElement physical in database.DocumentElement.GetElementsByTagName(NtmsObjectsTypes.NTMS_PHYSICAL_MEDIA.ToString()))
				if (GuidOf(physical, "location") == id)
					medium = physical;
			return medium == null ? NotFound : Success;
		}

		private static void Unmount(XmlDocument database, XmlElement medium)
		{
			XmlElement drive;
			if (Find(database, GuidOf(medium, "location"), NtmsObjectsTypes.NTMS_DRIVE, out drive))
				drive.SetAttribute("driveState", ((int)NtmsDriveState.NTMS_DRIVESTATE_DISMOUNTED).ToString());
			medium.RemoveAttribute("location");
		}

		private static XmlElement Add(XmlDocument database, NtmsObjectsTypes type, Guid container)
		{
			XmlElement element = database.CreateElement(type.ToString());
			element.SetAttribute("guid", Guid.NewGuid().ToString());
			element.SetAttribute("container", container.ToString());
			database.DocumentElement.AppendChild(element);
			return element;
		}

		private static int Find(int session, XmlDocument database, Guid id, NtmsObjectsTypes type, out XmlElement found)
		{
			found = null;
			if (Connection(session) != Success)
				return Connection(session);
			return Find(database, id, type, out found) ? Success : NotFound;
		}

		/// <summary>
		/// A session is lost when the service stops.
		/// </summary>
		private static int Connection(int session)
		{
			if (!sessions.Contains(session))
				return InvalidHandle;
			return ServiceRunning ? Success : NotConnected;
		}

		private static bool ServiceRunning
		{
			get { return ServiceEx.GetServiceStatus(RSMServiceType.RSM) == ServiceControllerStatus.Running; }
		}

		private static bool Find(XmlDocument database, Guid id, NtmsObjectsTypes type, out XmlElement found)
		{
			found = null;
			foreach (XmlElement element in database.DocumentElement.GetElementsByTagName(type.ToString()))
				if (id != Guid.Empty && GuidOf(element, "guid") == id)
					found = element;
			return found != null;
		}

		private static Guid GuidOf(XmlElement element, string attribute)
		{
			string value = element.GetAttribute(attribute);
			return value.Length == 0 ? Guid.Empty : new Guid(value);
		}

		private static string DatabaseFile { get { return Path.Combine(ProductData.Folder("RSM"), "ntms.xml"); } }

		private static XmlDocument Database()
		{
			XmlDocument database = new XmlDocument();
			if (File.Exists(DatabaseFile))
				database.Load(DatabaseFile);
			else
				database.LoadXml("<Ntms/>");
			return database;
		}
	}
}
