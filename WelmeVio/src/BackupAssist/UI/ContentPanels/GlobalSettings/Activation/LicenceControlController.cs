using System.Collections.Generic;
using WelmeVio.Licensing;

namespace BackupAssist.UI.ContentPanels.GlobalSettings.Activation
{
	/// <summary>
	/// The licences shown in the product's settings.
	/// </summary>
	public class LicenceControlController
	{
		/// <summary>
		/// The products of the licence store that version 4/5 left in its data folder.
		/// </summary>
		public List<Product> LegacyProducts
		{
			get { return new ProductManager(System.IO.Path.Combine(WelmeVio.ProductData.Root, "v4", "Licence.xml")).Products; }
		}
	}
}
