// Stand-in for the disks of a Windows machine (what the Virtual Disk Service, diskpart and the
// volume mount-point calls see): the disks, their packs, volumes and attached VHD files are the
// file Windows\Disks.xml under the data root; a volume's contents are a local folder.
//   <Disks><Disk number="2" address="Port1Path0Target3Lun0" online="true" readonly="false"
//     style="MBR" pack="Pack1" vhd="/backups/Disk1.vhd"><Volume id="guid" folder="/tmp/v" size="1024"/>
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WelmeVio.IO
{
	public class DiskSet
	{
		public readonly List<Disk> Disks = new List<Disk>();

		private static string FileName { get { return System.IO.Path.Combine(ProductData.Folder("Windows"), "Disks.xml"); } }

		public static DiskSet Load()
		{
			DiskSet set = new DiskSet();
			if (!File.Exists(FileName))
				return set;
			XmlDocument document = new XmlDocument();
			document.Load(FileName);
			foreach (XmlElement d in document.DocumentElement.GetElementsByTagName("Disk"))
			{
				Disk disk = new Disk();
				disk.Number = int.Parse(d.GetAttribute("number"));
				disk.Address = d.GetAttribute("address");
				disk.Online = d.GetAttribute("online") != "false";
				disk.ReadOnly = d.GetAttribute("readonly") == "true";
				disk.Style = d.GetAttribute("style");
				disk.Pack = d.GetAttribute("pack");
				disk.Vhd = d.GetAttribute("vhd");
				foreach (XmlElement v in d.GetElementsByTagName("Volume"))
					disk.Volumes.Add(new Volume(new Guid(v.GetAttribute("id")), v.GetAttribute("folder"), ulong.Parse(v.GetAttribute("size"))));
				set.Disks.Add(disk);
			}
			return set;
		}

		public void Save()
		{
			XmlDocument document = new XmlDocument();
			document.AppendChild(document.CreateElement("Disks"));
			foreach (Disk disk in Disks)
			{
				XmlElement d = document.CreateElement("Disk");
				d.SetAttribute("number", disk.Number.ToString());
				d.SetAttribute("address", disk.Address);
				d.SetAttribute("online", disk.Online ? "true" : "false");
				d.SetAttribute("readonly", disk.ReadOnly ? "true" : "false");
				d.SetAttribute("style", disk.Style);
				d.SetAttribute("pack", disk.Pack);
				d.SetAttribute("vhd", disk.Vhd);
				foreach (Volume volume in disk.Volumes)
				{
					XmlElement v = document.CreateElement("Volume");
					v.SetAttribute("id", volume.Id.ToString());
					v.SetAttribute("folder", volume.Folder);
					v.SetAttribute("size", volume.Size.ToString());
					d.AppendChild(v);
				}
				document.DocumentElement.AppendChild(d);
			}
			document.Save(FileName);
		}

		public Disk Find(int number)
		{
			return Disks.Find(disk => disk.Number == number);
		}

		/// <summary>
		/// The volume of this name, e.g. \\?\Volume{guid}\, or the volume whose folder this is; else null.
		/// </summary>
		public Volume FindVolume(string nameOrFolder)
		{
			foreach (Disk disk in Disks)
				foreach (Volume volume in disk.Volumes)
					if (volume.Name == nameOrFolder || volume.Folder.TrimEnd('/') == nameOrFolder.TrimEnd('/'))
						return volume;
			return null;
		}

		public class Disk
		{
			public int Number;
			public string Address, Style, Pack, Vhd;
			public bool Online, ReadOnly;
			public readonly List<Volume> Volumes = new List<Volume>();

			public string Name { get { return @"\\?\PhysicalDrive" + Number; } }
		}

		public class Volume
		{
			public readonly Guid Id;
			public readonly string Folder;
			public readonly ulong Size;

			public Volume(Guid id, string folder, ulong size)
			{
				Id = id;
				Folder = folder;
				Size = size;
			}

			public string Name { get { return @"\\?\Volume{" + Id + @"}\"; } }
		}
	}
}
