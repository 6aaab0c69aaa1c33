/*
 * Runs one command-line verb against Removable Storage through the WelmeVio.RSM classes and turns
 * the outcome into an exit code: 0 on success, 1 on a failed operation or a caught exception, and
 * 2 with the usage text when the verb is unknown. The first argument picks the verb and the second
 * its target, which is a drive guid, a library or pool name, or an option. Eject, dismount,
 * inventory and prepare return the drive call's own int result as the exit code.
 */
using System;
using WelmeVio.RSM;
using WelmeVio.RSM.Exceptions;

namespace RSMExample
{
	/// <summary>
	/// An example caller of the WelmeVio.RSM library: lists what Removable Storage holds and runs
	/// one operation on it.
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			// Missing arguments become empty strings, so an absent verb falls through the switch
			// to the usage text.
			string verb = args.Length > 0 ? args[0] : "";
			string arg = args.Length > 1 ? args[1] : "";
			try
			{
				switch (verb)
				{
					case "libraries":
						// "all" lists every library; anything else lists tape libraries, passing
						// true only for "active", so "tape" and no argument both pass false.
						foreach (Library library in arg == "all" ? Library.GetLibraries() : Library.GetTapeLibraries(arg == "active"))
							Console.WriteLine(library);
						return 0;
					case "library":
						Guid guid;
						// Text that parses as a guid selects the library by id; any other text is
						// taken as its name.
						Library found = Guid.TryParse(arg, out guid) ? new Library(guid) : new Library(arg);
						Console.WriteLine("{0} / type {1} / enabled {2} / present {3}", found, found.LibraryType, found.IsEnabled, found.IsPresent);
						foreach (TapeDrive drive in found.GetTapeDrives())
							Console.WriteLine("  " + drive);
						return 0;
					case "drives":
						foreach (TapeDrive drive in TapeDrive.GetTapeDrives())
							Console.WriteLine("{0} / {1} / {2} / enabled {3} / present {4} / {5}", drive.Guid, drive.Name, drive.DeviceName, drive.Enabled, drive.IsPresent, drive.GetStatus());
						return 0;
					case "tape":
						Console.WriteLine(new TapeDrive(new Guid(arg)).GetTapeInDrive());
						return 0;
					case "eject":
						return new TapeDrive(new Guid(arg)).Eject();
					case "dismount":
						return new TapeDrive(new Guid(arg)).Dismount();
					case "inventory":
						return new TapeDrive(new Guid(arg)).Inventory(1000);
					case "prepare":
						return new TapeDrive(new Guid(arg)).PrepareTape();
					case "pools":
						foreach (string pool in MediaPoolNavigator.GetMediaPoolList())
							Console.WriteLine(pool);
						return 0;
					case "pool":
						MediaPoolNavigator navigator = new MediaPoolNavigator();
						// An unknown pool name ends with exit code 1 and prints nothing.
						if (!navigator.NavigateToPool(arg))
							return 1;
						Console.WriteLine("{0} / free pool {1}", navigator, navigator.IsFreePool);
						// A null result from GetTapes prints no tapes instead of throwing.
						foreach (Tape tape in navigator.GetTapes() ?? new Tape[0])
							Console.WriteLine("  {0} / pool {1}", tape, tape.GetFullMediaPoolName());
						// FullName is read after this call for the parallel free pool, so the
						// navigator and its tapes are printed first.
						if (navigator.NavigateToParallelFree())
							Console.WriteLine("parallel free pool: " + navigator.FullName);
						return 0;
					case "label":
						// A missing name or description throws IndexOutOfRangeException, which the
						// general catch turns into exit code 1.
						return new TapeDrive(new Guid(arg)).WriteMTFHeader(args[2], args[3]) ? 0 : 1;
					case "usage":
						ulong capacity, used;
						// Capacity and used are printed even when GetUsage fails; only the exit
						// code shows the failure.
						bool ok = new TapeDrive(new Guid(arg)).GetUsage(out capacity, out used);
						Console.WriteLine("capacity {0} / used {1}", capacity, used);
						return ok ? 0 : 1;
					case "service":
						// Any other argument, such as "status", changes nothing and only reports
						// the service.
						if (arg == "start")
							RSMService.ServiceStart(RSMServiceType.RSM, 30);
						else if (arg == "stop")
							RSMService.ServiceStop(RSMServiceType.RSM, 30);
						Console.WriteLine("{0}: {1} ({2})", RSMService.GetServiceName(RSMServiceType.RSM),
							RSMService.GetServiceStatus(RSMServiceType.RSM), RSMService.GetStartupType(RSMServiceType.RSM));
						return 0;
				}
			}
			catch (RSMException e)
			{
				// RSMException and its subclasses print their own type name and Win32 or NTMS
				// error code.
				Console.WriteLine("{0}: {1} (code {2})", e.GetType().Name, e.Message, e.ErrorCode);
				return 1;
			}
			catch (Exception e)
			{
				// E.g. a malformed guid, or a service that cannot be started.
				Console.WriteLine("{0}: {1}", e.GetType().Name, e.Message);
				return 1;
			}
			// Reached only when no case matched, since every case returns.
			Console.WriteLine("Usage: RSMExample libraries [all|tape|active] | library <guid|name> | drives | pools | pool <full name>");
			Console.WriteLine("       | tape|eject|dismount|inventory|prepare|usage <drive guid> | label <drive guid> <name> <description>");
			Console.WriteLine("       | service [status|start|stop]");
			return 2;
		}
	}
}
