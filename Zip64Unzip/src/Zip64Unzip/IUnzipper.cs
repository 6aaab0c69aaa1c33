/*
 * Unzips an archive into a directory, raising an event to request passwords.
 */
namespace Zip64Unzip
{
	/// <summary>
	/// IUnzipper interface.  
	/// </summary>
	public interface IUnzipper
	{
		event DecryptionPasswordRequiredEventHandler DecryptionPasswordRequired;
		
		void Unzip(string zipFileToUnzip, string outputDir);
	}
}
