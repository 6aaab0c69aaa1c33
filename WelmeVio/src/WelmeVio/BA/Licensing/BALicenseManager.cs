using WelmeVio.Licensing;

namespace WelmeVio.BA.Licensing
{
	/// <summary>
	/// What the licences of the backup product allow.
	/// </summary>
	public class BALicenseManager
	{
		public static BALicenseManager GetInstance()
		{
			return new BALicenseManager();
		}

		/// <summary>
		/// True when a usable product grants the capability.
		/// </summary>
		public bool HasCapability(BACapabilities capability)
		{
			foreach (Product product in ProductManager.GetInstance().Products)
				if (product.IsAvailable && product.Grants(capability.ToString()))
					return true;
			return false;
		}
	}
}
