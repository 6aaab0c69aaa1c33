using System;
using System.Collections.Generic;
using System.Xml;
using WelmeVio.IO;
using MountToolLib.Mountables;
using MountToolLib.Providers.GuestSnapshot;

namespace MountToolLib.Providers.VSS.Writers
{
	/// <summary>
	/// Reads a Hyper-V virtual machine or snapshot configuration (Virtual Machines\&lt;guid&gt;.xml,
	/// Snapshots\&lt;guid&gt;.xml): the machine's name, the snapshot's creation time and the VHD files of
	/// its drives.
	/// </summary>
	public class HyperVSnapshotXMLDataProvider
	{
		private XmlDocument document;

		public void LoadHyperVSnapshotXMLFile(string path)
		{
			document = new XmlDocument();
			document.Load(Drive.ToLocal(path));
		}

		public IBackupInformation GetBackupInformation()
		{
			string name = Text("configuration/properties/name");
			string creationTime = Text("configuration/properties/creation_time");
			// The creation time is a FILETIME, base64-encoded.
			DateTime time = creationTime == null ? DateTime.MinValue
				: DateTime.FromFileTimeUtc(BitConverter.ToInt64(Convert.FromBase64String(creationTime), 0));
			List<IMountableDrive> drives = new List<IMountableDrive>();
			foreach (XmlNode pathname in document.SelectNodes("//*[type='VHD']/pathname"))
				drives.Add(new VHDMountableDrive(null, pathname.InnerText.Trim(), pathname.InnerText.Trim()));
			return new GuestBackupInformation(name, time, drives.ToArray());
		}

		private string Text(string xpath)
		{
			XmlNode node = document.SelectSingleNode(xpath);
			return node == null ? null : node.InnerText.Trim();
		}
	}
}
