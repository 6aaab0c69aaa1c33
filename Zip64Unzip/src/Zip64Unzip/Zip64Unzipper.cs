/*
 * Extracts an archive with QuickZip, first without a password; if that fails because decryption
 * needs a password, it raises DecryptionPasswordRequired once and retries with the answer.
 */
using WelmeVio.Data.Zip;

namespace Zip64Unzip
{
	public class Zip64Unzipper : IUnzipper
	{
		public event DecryptionPasswordRequiredEventHandler DecryptionPasswordRequired;
		protected virtual string OnDecryptionPasswordRequired()
		{
			if (DecryptionPasswordRequired == null)
				return null;
			
			DecryptionPasswordRequiredEventArgs args = new DecryptionPasswordRequiredEventArgs();
			try 
			{
				DecryptionPasswordRequired(this, args);
			}
			catch {}

			return args.Password;
		}
		
		public Zip64Unzipper()
		{
		}

		public void Unzip(string zipFileToUnzip, string outputDir)
		{
			string password;
			try
			{
				QuickZip.Unzip(zipFileToUnzip, outputDir, true, true, true, new string[] { "*" });
			}
			catch (QuickZipException ex)
			{
				// No password from the event (no handler, a throwing handler, or a cancel)
				// rethrows the original error; a failed retry propagates as is.
				if (ex.InnerException is InvalidDecryptionPasswordException)
				{
					password = OnDecryptionPasswordRequired();
					if (password != null)
					{
						QuickZip.Unzip(zipFileToUnzip, outputDir, password, true, true, true, new string[] { "*" });
						return;
					}
				}
				throw;
			}
		}
	}
}
