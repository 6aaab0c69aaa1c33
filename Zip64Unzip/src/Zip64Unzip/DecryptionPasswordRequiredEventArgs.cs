/*
 * Event data and delegate for requesting an archive password; a Password left null means none was
 * given.
 */
using System;

namespace Zip64Unzip
{
	public class DecryptionPasswordRequiredEventArgs : EventArgs
	{
		private string password;
		public string Password { get { return password; } set { password = value; } }
	}

	public delegate void DecryptionPasswordRequiredEventHandler(object sender, DecryptionPasswordRequiredEventArgs args);
	
	
}
