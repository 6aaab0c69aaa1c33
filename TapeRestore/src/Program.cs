using System;
using System.IO;

using WelmeVio.Tape;

namespace TapeRestore {
    /// <summary>
    /// Arguments are the destination folder and an optional drive number; the restore runs only
    /// when the folder exists, holds no files and the drive opens.
    /// </summary>
    class Program {
        private static string destinationDirectory;

        private static string driveNumberString = "0";
        private static int driveNumber = 0;

        private static string driveSymbol;

        private static bool driveIsOK;

        static void Main(string[] args) {
            PrintTitle();

            if (args.Length == 0 ) { 
                PrintInstructions();
                return;
            }

            // Always true here, since the empty case returned above; the first argument is the
            // destination.
            if (args.Length > 0) {
                destinationDirectory = args[0];                                    
            }

            if (args.Length > 1) {
                driveNumberString = args[1];
                
                // we can not have tape drive number that is not integer
                try {
                    // A number that does not parse ends the run after the usage text; with one
                    // argument the drive stays 0.
                    driveNumber = Convert.ToInt32(driveNumberString);
                } catch {
                    Console.WriteLine("Error: Invalid tape drive number!");
                    PrintInstructions();
                    return;
                }                                    
            }

            // determine if the destination directory is a valid empty directory
            try {
                if (!Directory.Exists(destinationDirectory)) {
                    Console.WriteLine("Error: The destination directory does not exist.");
                    return;
                }

                // Only files count here; a folder holding only subfolders passes as empty.
                string[] destinationlist = Directory.GetFiles(destinationDirectory);

                if (destinationlist.Length > 0) {
                    Console.WriteLine("Error: The destination directory is not empty.");
                    Console.WriteLine("TapeRestore will only restore backups to an empty directory.");
                    return;
                }
            }
            catch (Exception e) {
                Console.WriteLine("Unable to check destination.");
                Console.WriteLine(e.ToString());
                return;
            }

            
            // Create the directories if they don't exist.
            try {
                // The folder was already shown to exist, so this call normally has nothing to
                // create.
                Directory.CreateDirectory(destinationDirectory);
            } catch (Exception e) {
                Console.WriteLine("Unable to change or create directory. Please check your destination directory path.");
                Console.WriteLine(e.ToString());
                return;
            }

            // detect tape drive
            driveSymbol = GetTapeSymbol();
            driveIsOK = TestTapeDriveConnection();

            if (!driveIsOK) {
                Console.WriteLine("Tape drive connection failed.");
                return;
            }
            
            // start extracting the files
            StartExtract();
        }

        static void PrintTitle() {
            string title = "\nBackupAssist Tape Restore Utility";
            Console.WriteLine(title);
        }

        static void PrintInstructions() {
            Console.WriteLine("Usage :");
            Console.WriteLine("taperestore destination_directory tape_drive_number");
            Console.WriteLine("Eg. taperestore c:\\tapeBackupRestore");
            Console.WriteLine("       Restore to c:\\tapeBackupRestore from tape drive 0");
            Console.WriteLine("Eg. taperestore c:\\tapeBackupRestore 1");
            Console.WriteLine("       Restore to c:\\tapeBackupRestore from tape drive 1");
            Console.WriteLine("\nThe destination directory must be an existing empty directory.");
        }

        static string GetTapeSymbol() {
            // With drive number 1 this gives \\.\TAPE1, the Win32 device path for the second tape
            // drive.
            return "\\\\.\\TAPE" + driveNumber.ToString();
        }

        /// <summary>
        /// Only opens and closes the drive; no tape movement happens here.
        /// </summary>
        static bool TestTapeDriveConnection() {
            bool isTapeDriveOk = true;
            Tape tape = new Tape(GetTapeSymbol());

            try {
                tape.Open();

                if (tape.IsOpen) {
                    isTapeDriveOk = true;
                } else {
                    isTapeDriveOk = false;
                }
            }
            catch (TapeException te) {
                Console.WriteLine("Tape drive error :" + te.ToString());
                isTapeDriveOk = false;
            } finally { 
                // Runs even when Open threw, so Close is called on a tape that may never have
                // opened.
                tape.Close();
            }

            return isTapeDriveOk;
        }

        static void StartExtract() {            
            string symbol = GetTapeSymbol();
            bool isFinished = false;

            Tape tape = new Tape(symbol);
            bool isTapeOk = true;
                        
            try {
                tape.Open();
            }
            catch (Exception e) {
                ExceptionHandling(e);
                isTapeOk = false; 
            }

            // This runs even when Open failed; the block size is read before isTapeOk is checked.
            uint tapeBlockSize = tape.TapeBlockSize;

            byte[] block = new byte[tapeBlockSize];
           
            if (isTapeOk) {
                try {
                    
                    // we rewind the tape to make sure that we are at the beginning of the tape
                    tape.Rewind();
                    // first block is the name of device, such as \\.\TAPE0
                    block = tape.ReadBlock();
                    // second block is firmware version of tape drive                    
                    block = tape.ReadBlock();
                                                      
                    string tempFilename = "";
                    string tempPath = "";

                    try {
                        // we need to deal with the possibility of file marks between files
                        while (!isFinished) {
                            // we generate a temporary file name and if the tape has more than one file, we use the file name recorded on tape by a job
                            tempFilename = Path.GetRandomFileName();                            
                            tempPath = Path.Combine(destinationDirectory, tempFilename);
                                                
                            block = new byte[tapeBlockSize];
                            try {
                                // Each pass reads one block into a fresh buffer before building
                                // the stream; a filemark here is swallowed and the loop goes on to
                                // the next file, while end of tape or no more data ends the loop.
                                tape.Read(block, tapeBlockSize); // to prevent the tape blocksize is 65536, while we declared block as 131072                                                                       
                            }
                            catch (FilemarkReachedException) {
                                // ignore this exception and read next block
                            }
                            catch (EndOfTapeException) {
                                Console.WriteLine("\nFinished extracting files from tape.");
                                isFinished = true;
                            }
                            catch (NoMoreDataException) {
                                Console.WriteLine("\nFinished extracting files from tape.");
                                isFinished = true;
                            }
                            
                            if (!isFinished) {
                                DBlockTapeFile tapefileTemp = new DBlockTapeFile();
                                Stream  streamTemp = null;

                                try {
                                    // Constructing the stream copies the current file from tape
                                    // into tempPath and fills tapefileTemp, which is why the
                                    // stream is closed right away and never read here.
                                    streamTemp = new TapeStreamReadDiskBuffer(tape, tapefileTemp, tempPath, false);
                                }
                                catch (Exception e) 
                                {
                                    // An IO failure sets isFinished, so the loop stops after this
                                    // pass; the part of the file read so far is removed, not
                                    // restored.
                                    Console.WriteLine("\nIO error! " + e.ToString());
                                    isFinished = true;
                                    File.Delete(tempPath);
                                    continue;
                                }
                                finally {
                                    // it is possible that we reached here due to an exception
                                    if (streamTemp != null) {
                                        streamTemp.Close();
                                    }
                                }

                                // The restored name keeps only the last segment of the path
                                // recorded on tape, so every file lands directly in the
                                // destination folder; a name an earlier file took gets a number,
                                // e.g. "report (2).txt", so neither is lost.
                                string fileName = Path.GetFileName(tapefileTemp.FullPath);
                                string destinationFilename = Path.Combine(destinationDirectory, fileName);
                                try 
                                {
                                    for (int number = 2; File.Exists(destinationFilename); number++)
                                    {
                                        destinationFilename = Path.Combine(destinationDirectory, Path.GetFileNameWithoutExtension(fileName) + " (" + number + ")" + Path.GetExtension(fileName));
                                    }

                                    File.Move(tempPath, destinationFilename);
                                }
                                catch (Exception e) 
                                {
                                    Console.WriteLine(e.ToString());
                                    // A failed rename leaves the temporary file in place under its
                                    // random name and stops the whole restore.
                                    break;
                                }                                

                                Console.WriteLine("Restored : " + destinationFilename);
                            }
                        }
                    }
                    catch (Exception e) 
                    {
                        // Only the temporary file of the pass that failed is removed; files
                        // already renamed stay in the destination.
                        File.Delete(tempPath);
                        Console.WriteLine("\n" + e);
                    }
                    finally 
                    {
                        // Close also runs in the outer finally, so on this path it is called
                        // twice.
                        tape.Close();
                    }
                }
                catch (Exception e) 
                {
                    ExceptionHandling(e);
                }
                finally 
                {
                    tape.Close();
                }
            }
        }

        static void ExceptionHandling(Exception e) {

            // Every branch below overwrites this initial value.
            string exceptionMessage = "Test";

            // if tape device is not in the correct mode, we turn off the program
            if (e is NoTapeInDriveException) {
                exceptionMessage = "No tape in tape drive.";
            }
            else if (e is OperationNotSupportedException) {
                exceptionMessage = "Operation is not supported by the tape drive.";
            }
            else if (e is NoTapeDriveException) {
                exceptionMessage ="Tape drive cannot be detected.";
            } else {
                exceptionMessage = e.ToString();
            }

            Console.WriteLine(exceptionMessage);
            
        }        
    }    
}
