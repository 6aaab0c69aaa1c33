using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace WelmeVio.Licensing
{
	/// <summary>
	/// The licence store, Licensing\Licence.xml under the data root, which the installer and the
	/// activation write: the trial's end, the products with their keys and the capabilities they
	/// grant, and the activations of keys.
	///   &lt;Licence trialExpires="2027-01-31"&gt;
	///     &lt;Product name="..." key="..." primary="true" trial="false" capabilities="CanInstall,..."/&gt;
	///     &lt;Activation key="..." code="..."/&gt;
	/// With no store, or one that cannot be read, the product is unlicensed and its trial over.
	/// </summary>
	internal static class LicenceStore
	{
		public static string DefaultFile { get { return Path.Combine(ProductData.Root, "Licensing", "Licence.xml"); } }

		public static XmlElement Load(string file)
		{
			XmlDocument store = new XmlDocument();
			try
			{
				store.LoadXml(File.ReadAllText(file));
				if (store.DocumentElement.GetAttribute("trialExpires").Length > 0)
					DateTime.Parse(store.DocumentElement.GetAttribute("trialExpires"), CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				store.LoadXml("<Licence/>");
			}
			return store.DocumentElement;
		}
	}
}
