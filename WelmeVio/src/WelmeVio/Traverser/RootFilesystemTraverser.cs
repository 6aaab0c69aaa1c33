using System;
using System.Collections.Generic;
using WelmeVio.BA.GlobalSelections;
using WelmeVio.Functional;
using WelmeVio.IO;

namespace WelmeVio.Traverser
{
	/// <summary>
	/// The roots of the file system that a picker shows: drives, and the network drives a provider knows.
	/// </summary>
	public class RootFilesystemTraverser
	{
		private readonly List<Path> roots = new List<Path>();

		public RootFilesystemTraverser(DriveLetter[] driveLetters, Maybe<IDriveInfoProvider> driveInfoProvider)
		{
			foreach (DriveLetter letter in driveLetters)
				roots.Add(new Path(letter.Path));
			foreach (IDriveInfoProvider provider in driveInfoProvider)
				foreach (IDriveInfo network in provider.GetNetworkDriveInfos())
					roots.Add(new Path(network.UNCPath));
		}

		private RootFilesystemTraverser(IDriveInfoProvider driveInfoProvider)
			: this(new DriveLetter[0], Maybe<IDriveInfoProvider>.Just(driveInfoProvider))
		{
			roots.InsertRange(0, Drive.GetLogicalDrives().ConvertAll(drive => new Path(drive)));
		}

		/// <summary>
		/// Every drive of this system, and the provider's network drives.
		/// </summary>
		public static RootFilesystemTraverser ForLogicalDrives(IDriveInfoProvider driveInfoProvider)
		{
			return new RootFilesystemTraverser(driveInfoProvider);
		}

		public IEnumerable<Path> Roots { get { return roots; } }
	}
}
