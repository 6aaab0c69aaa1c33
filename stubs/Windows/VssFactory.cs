// Stand-in for the Windows Volume Shadow Copy service. Linux has no shadow copies: a snapshot is the
// live source. The writers' metadata is read from VSS\Writers.xml under the data root and the
// shadow storage (diff areas) from VSS\DiffAreas.xml; both are empty when the file is absent.
//   <Writers><Writer id="guid" name="..."><Component name="..."><File path="..." filespec="..."/>
//   <DiffAreas><DiffArea volume="C:\" diffAreaVolume="D:\" used="1" allocated="2" maximum="3"/>
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WelmeVio.VSSInterop
{
	public static class VssFactory
	{
		public static class VssApplicationSupport
		{
			public static WriterMetadataCollection MetadataCollection
			{
				get
				{
					WriterMetadataCollection writers = new WriterMetadataCollection();
					foreach (XmlElement w in Elements("Writers.xml", "Writer"))
					{
						WriterMetadata writer = new WriterMetadata(new Guid(w.GetAttribute("id")), w.GetAttribute("name"));
						foreach (XmlElement c in w.GetElementsByTagName("Component"))
						{
							WriterMetadata.Component component = new WriterMetadata.Component(writer.WriterId, c.GetAttribute("name"));
							foreach (XmlElement f in c.GetElementsByTagName("File"))
								component.Files.Add(new WriterMetadata.FileDesc(f.GetAttribute("path"), f.GetAttribute("filespec")));
							writer.Components.Add(component);
						}
						writers.Add(writer);
					}
					return writers;
				}
			}

			public static class WriterGuids
			{
				public static readonly Guid HyperV = new Guid("66841cd4-6ded-4f4b-8f17-fd23f8ddc3de");
			}
		}

		public static class SnapshotMgmt
		{
			public static VssSnapshotManagement Create()
			{
				return new VssSnapshotManagement();
			}
		}

		public static VssSnapshotSet CreateSnapshotSet(IEnumerable<string> paths)
		{
			return new VssSnapshotSet();
		}

		internal static IEnumerable<XmlElement> Elements(string file, string name)
		{
			string path = Path.Combine(ProductData.Root, "VSS", file);
			if (!File.Exists(path))
				yield break;
			XmlDocument document = new XmlDocument();
			document.Load(path);
			foreach (XmlElement element in document.DocumentElement.GetElementsByTagName(name))
				yield return element;
		}
	}

	public class VssSnapshotSet : IDisposable
	{
		public string Translate(string path)
		{
			return path;
		}

		public void Dispose()
		{
		}
	}

	public class VssSnapshotManagement : IDisposable
	{
		public IEnumerable<VssDiffArea> QueryDiffAreasOnVolume(string volume)
		{
			foreach (XmlElement area in VssFactory.Elements("DiffAreas.xml", "DiffArea"))
				if (string.Equals(area.GetAttribute("volume"), volume, StringComparison.OrdinalIgnoreCase))
					yield return new VssDiffArea(area);
		}

		public void Dispose()
		{
		}
	}

	public class VssDiffArea
	{
		public readonly string VolumeName;
		public readonly string DiffAreaVolumeName;
		public readonly long UsedDiffSpace;
		public readonly long AllocatedDiffSpace;
		public readonly long MaximumDiffSpace;

		internal VssDiffArea(XmlElement area)
		{
			VolumeName = area.GetAttribute("volume");
			DiffAreaVolumeName = area.GetAttribute("diffAreaVolume");
			UsedDiffSpace = long.Parse(area.GetAttribute("used"));
			AllocatedDiffSpace = long.Parse(area.GetAttribute("allocated"));
			MaximumDiffSpace = long.Parse(area.GetAttribute("maximum"));
		}
	}
}
