/*
 * Exercises the RSM library on a copy of ntms.xml in a fresh data root per test. The constructor
 * also records ntmssvc as Manual and Running in Services.txt and creates an empty image for TAPE0.
 * The tests cover libraries, drives, tapes, media pool navigation and the MTF label written into
 * the tape image. They also cover service control and the mapping of result codes to exceptions,
 * which reaches an internal handler by reflection. Database rereads the copied file so tests can
 * check what an operation wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using Tests.WelmeVio;
using global::WelmeVio.RSM;
using global::WelmeVio.RSM.Exceptions;
using Xunit;

namespace Tests.RSM
{
	/// <summary>
	/// Runs the library on the NTMS stand-in's database tests/WelmeVio.RSM/ntms.xml: a tape
	/// library (drive 0 holds tape Monday of BackupAssist\LTO Ultrium, drive 1 is not present), an
	/// optical and a disabled DLT library, and the pools Import, Free (LTO Ultrium, DLT), BackupAssist.
	/// </summary>
	public class RSMTests : IDisposable
	{
		/// <summary>
		/// GUIDs of records in ntms.xml: the tape library, drive 0 and the tape Monday.
		/// </summary>
		private static readonly Guid TapeLibrary = new Guid("11111111-0000-0000-0000-000000000001");
		private static readonly Guid Drive0 = new Guid("33333333-0000-0000-0000-000000000001");
		private static readonly Guid Monday = new Guid("55555555-0000-0000-0000-000000000001");
		private readonly DataRoot root = new DataRoot();

		public RSMTests()
		{
			Directory.CreateDirectory(Path.Combine(root.Path, "RSM"));
			// ntms.xml is taken from the source tree beside the binaries' folder, so each test
			// changes only its own copy.
			File.Copy(Path.Combine(ServiceProcess.Bin, "..", "tests", "WelmeVio.RSM", "ntms.xml"), Path.Combine(root.Path, "RSM", "ntms.xml"));
			Directory.CreateDirectory(Path.Combine(root.Path, "Windows"));
			// The service state is read from this file, so a test rewrites it to make the service
			// disabled and stopped.
			File.WriteAllText(Path.Combine(root.Path, "Windows", "Services.txt"), "ntmssvc Manual Running\n");
			Directory.CreateDirectory(Path.Combine(root.Path, "Tapes", "TAPE0"));
			// An empty tape image that WriteMTFHeader writes into.
			File.WriteAllBytes(Path.Combine(root.Path, "Tapes", "TAPE0", "tape.img"), new byte[0]);
		}

		public void Dispose()
		{
			root.Dispose();
		}

		private string Database { get { return File.ReadAllText(Path.Combine(root.Path, "RSM", "ntms.xml")); } }

		[Fact]
		public void ListsLibrariesAndFindsThemByGuidAndName()
		{
			Assert.Equal(new[] { "LTO library", "Optical", "Old DLT" }, Library.GetLibraries().Select(l => l.Name));
			// Passing false includes the disabled library; the call without an argument returns
			// the enabled one, LTO library, alone.
			Assert.Equal(new[] { "LTO library", "Old DLT" }, Library.GetTapeLibraries(false).Select(l => l.Name));
			Library active = Library.GetTapeLibraries().Single();
			Assert.Equal(TapeLibrary, active.Guid);
			Assert.Equal("Name: LTO library / GUID: " + TapeLibrary + " / Supports tape media: True / Media types: LTO Ultrium", active.ToString());
			Assert.Equal(LibraryType.Standalone, new Library(TapeLibrary).LibraryType);
			Assert.False(new Library("Old DLT").IsEnabled);

			// An unknown GUID raises RSMNoSuchLibraryException carrying error code 4312, and an
			// unknown name raises the same type.
			Assert.Equal(4312, Assert.Throws<RSMNoSuchLibraryException>(() => new Library(Guid.NewGuid())).ErrorCode);
			Assert.Throws<RSMNoSuchLibraryException>(() => new Library("Jukebox"));
		}

		[Fact]
		public void ListsDrivesWithTheirState()
		{
			TapeDrive[] drives = TapeDrive.GetTapeDrives();
			Assert.Equal(new[] { "Drive 0", "Drive 1" }, drives.Select(d => d.Name));
			Assert.Equal(@"\\.\Tape0", drives[0].DeviceName);
			Assert.True(drives[0].IsPresent);
			Assert.False(drives[1].IsPresent);
			// Drive 0 reports mounted because it holds Monday; drive 1 still belongs to the tape
			// library although it is not present.
			Assert.Equal(global::WelmeVio.RSM.API.NtmsDriveState.NTMS_DRIVESTATE_MOUNTED, drives[0].GetStatus());
			Assert.Equal(TapeLibrary, drives[1].GetLibrary().Guid);
			Assert.Throws<RSMNoSuchTapeDriveException>(() => new TapeDrive(Guid.NewGuid()));
		}

		[Fact]
		public void FindsTheTapeInADriveAndDismountsEjectsAndInventories()
		{
			TapeDrive drive = new TapeDrive(Drive0);
			Assert.Equal("Monday", drive.GetTapeInDrive().Name);
			// Inventory and Dismount return 0 when they succeed; RefreshInfo is called before the
			// status is read again.
			Assert.Equal(0, drive.Inventory(1000));
			Assert.Equal(0, drive.Dismount());
			drive.RefreshInfo();
			Assert.Equal(global::WelmeVio.RSM.API.NtmsDriveState.NTMS_DRIVESTATE_DISMOUNTED, drive.GetStatus());
			Assert.Throws<RSMNoTapeInDriveException>(() => drive.GetTapeInDrive());
			// Ejecting from the now empty drive returns code 4312 instead of throwing.
			Assert.Equal(4312, drive.Eject());

			Tape monday = new Tape(Monday);
			Assert.Equal(0, monday.Eject());
			// Ejecting a tape marks it offline in the database, and a second eject returns -1.
			Assert.Contains("offline=\"true\"", Database);
			Assert.Equal(-1, monday.Eject());
		}

		[Fact]
		public void PreparingATapeFreesItIntoTheParallelFreePoolAndEjectsIt()
		{
			// PrepareTape moves the tape in drive 0 from BackupAssist\LTO Ultrium to the matching
			// Free pool, drops its logical media and leaves the drive empty.
			Assert.Equal(0, new TapeDrive(Drive0).PrepareTape());
			Tape monday = new Tape(Monday);
			Assert.Equal(@"Free\LTO Ultrium", monday.GetFullMediaPoolName());
			Assert.Empty(monday.GetLogicalMedia());
			Assert.DoesNotContain("NTMS_LOGICAL_MEDIA", Database);
			Assert.Throws<RSMNoTapeInDriveException>(() => new TapeDrive(Drive0).GetTapeInDrive());
		}

		[Fact]
		public void NavigatesPoolsAndListsTheirTapes()
		{
			// The free pool is not the first: it is found among the top-level pools wherever it stands.
			MediaPoolNavigator navigator = new MediaPoolNavigator();
			// A new navigator starts at the first top-level pool, Import.
			Assert.Equal("Import", navigator.FullName);
			Assert.True(navigator.NavigateToNextSibling());
			Assert.Equal("Free", navigator.FullName);
			Assert.True(navigator.NavigateToFirstChild());
			Assert.Equal(@"Free\LTO Ultrium", navigator.FullName);
			Assert.Equal("Spare", navigator.GetTapes().Single().Name);
			Assert.True(navigator.NavigateToNextSibling());
			Assert.Equal("DLT", navigator.ShortName);
			// GetTapes returns null rather than an empty list for a pool without tapes.
			Assert.Null(navigator.GetTapes());
			Assert.True(navigator.NavigateToNextSibling());
			// Sibling moves wrap around: from DLT, the last child of Free, the next sibling is LTO
			// Ultrium again.
			Assert.Equal(@"Free\LTO Ultrium", navigator.FullName);
			Assert.True(navigator.NavigateToParent());
			// From Free, one step back reaches Import, and the next wraps to the last top-level
			// pool, BackupAssist.
			Assert.True(navigator.NavigateToPreviousSibling());
			Assert.True(navigator.NavigateToPreviousSibling());
			Assert.Equal("BackupAssist", navigator.FullName);
			// GetMediaPoolList matches the children of Free, in order.
			Assert.Equal(new[] { "LTO Ultrium", "DLT" }, MediaPoolNavigator.GetMediaPoolList());

			Assert.True(navigator.NavigateToPool(@"BackupAssist\LTO Ultrium"));
			Assert.Equal("Monday", navigator.GetTapes().Single().Name);
			// From BackupAssist\LTO Ultrium, the parallel free pool is Free\LTO Ultrium; starting
			// from a free pool, the move returns false.
			Assert.True(navigator.NavigateToParallelFree());
			Assert.Equal(@"Free\LTO Ultrium", navigator.FullName);
			Assert.True(navigator.IsFreePool);
			Assert.False(navigator.NavigateToParallelFree());
			// A pool that does not exist returns false.
			Assert.False(navigator.NavigateToPool(@"Free\AIT"));
		}

		[Fact]
		public void WritesTheMtfLabelAndReadsTheUsageOfTheVirtualTape()
		{
			TapeDrive drive = new TapeDrive(Drive0);
			Assert.True(drive.WriteMTFHeader("WEEK1", "Weekly tape"));

			byte[] image = File.ReadAllBytes(Path.Combine(root.Path, "Tapes", "TAPE0", "tape.img"));
			// The image holds a leading byte of 0 and a 32-bit length of 65536, then the
			// 65536-byte block itself.
			Assert.Equal(0, image[0]);
			Assert.Equal(65536, BitConverter.ToInt32(image, 1));
			byte[] block = image.Skip(5).Take(65536).ToArray();
			Assert.Equal("TAPE", Encoding.ASCII.GetString(block, 0, 4));
			// The loop XORs the first 26 16-bit words, bytes 0 to 51, and the header must balance
			// them to 0.
			ushort sum = 0;
			for (int i = 0; i < 52; i += 2)
				sum ^= BitConverter.ToUInt16(block, i);
			Assert.Equal(0, sum);
			// String fields are found by size and offset pairs: bytes 68 and 70 for the label, and
			// 80 and 82 for the software name.
			Assert.Equal("WEEK1", Encoding.ASCII.GetString(block, BitConverter.ToUInt16(block, 70), BitConverter.ToUInt16(block, 68)));
			Assert.Equal("BackupAssist", Encoding.ASCII.GetString(block, BitConverter.ToUInt16(block, 82), BitConverter.ToUInt16(block, 80)));
			Assert.Equal(1, image[5 + 65536]);

			ulong capacity, used;
			Assert.True(drive.GetUsage(out capacity, out used));
			Assert.Equal(400000000000UL, capacity);
			// Used space is two blocks of 65536 bytes as written into the image.
			Assert.Equal(2 * 65536UL, used);
			Assert.True(drive.Retension());
		}

		[Fact]
		public void StartsStopsAndQueriesTheServiceThatSessionsNeed()
		{
			Assert.Equal("ntmssvc", RSMService.GetServiceName(RSMServiceType.RSM));
			Assert.Equal("Manual", RSMService.GetStartupType(RSMServiceType.RSM));
			// Stopping the service makes library calls throw RSMException.
			RSMService.ServiceStop(RSMServiceType.RSM, 5);
			Assert.Equal(ServiceControllerStatus.Stopped, RSMService.GetServiceStatus(RSMServiceType.RSM));
			Assert.Throws<RSMException>(() => Library.GetLibraries());

			RSMService.ServiceStart(RSMServiceType.RSM, 5);
			// "." names the local machine, as with ServiceController; the next line shows that any
			// other host throws InvalidOperationException.
			Assert.Equal(ServiceControllerStatus.Running, RSMService.GetServiceStatus(RSMServiceType.RSM, "."));
			Assert.Equal(3, Library.GetLibraries().Length);
			Assert.Throws<InvalidOperationException>(() => RSMService.GetServiceStatus(RSMServiceType.RSM, "OTHERHOST"));

			// Once the service is marked Disabled and Stopped, ServiceStart throws and library
			// access fails with error code -2.
			File.WriteAllText(Path.Combine(root.Path, "Windows", "Services.txt"), "ntmssvc Disabled Stopped\n");
			Assert.Throws<InvalidOperationException>(() => RSMService.ServiceStart(RSMServiceType.RSM, 5));
			Assert.Equal(-2, Assert.Throws<RSMException>(() => new Library(TapeLibrary)).ErrorCode);
		}

		[Fact]
		public void ResultCodesMapToTheirExceptions()
		{
			// NTMSErrorHandler and CFunction are not public, so they and the static ResultHandler
			// are looked up by name. map returns the exception ResultHandler threw, unwrapped from
			// TargetInvocationException, or null when it returned.
			Type handler = typeof(Library).Assembly.GetType("WelmeVio.RSM.API.NTMSErrorHandler");
			Type function = typeof(Library).Assembly.GetType("WelmeVio.RSM.API.CFunction");
			MethodInfo result = handler.GetMethod("ResultHandler", BindingFlags.Static | BindingFlags.NonPublic);
			Func<int, string, Exception> map = (code, name) =>
			{
				try
				{
					result.Invoke(null, new object[] { code, Enum.Parse(function, name) });
					return null;
				}
				catch (TargetInvocationException e)
				{
					return e.InnerException;
				}
			};
			Assert.Null(map(0, "Eject"));
			// Code 122 is let through for GetGuids but raised for GetInfo, so whether a code is an
			// error depends on the function.
			Assert.Null(map(122, "GetGuids"));
			Assert.Equal(122, ((RSMException)map(122, "GetInfo")).ErrorCode);
			Assert.Equal("The specified media is offline.", map(4304, "Eject").Message);
			Assert.IsType<RSMBlockedException>(map(4316, "Mount"));
			// A code the handler does not know still becomes an RSMException that keeps the code.
			RSMException unknown = (RSMException)map(9999, "Inventory");
			Assert.Equal(9999, unknown.ErrorCode);
			Assert.Equal("Unknown RSMWrapper Exception", unknown.Message);
		}
	}
}
