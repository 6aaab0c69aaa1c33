using System;
using System.Xml;

namespace WelmeVio.Licensing
{
	/// <summary>
	/// The activations of the licence store, by product key.
	/// </summary>
	public class ActivationManager
	{
		public static ActivationManager GetInstance()
		{
			return new ActivationManager();
		}

		/// <summary>
		/// The key's activation (keys compare without case); null when it was never activated.
		/// </summary>
		public Activation this[string productKey]
		{
			get
			{
				foreach (XmlElement record in LicenceStore.Load(LicenceStore.DefaultFile).GetElementsByTagName("Activation"))
					if (string.Equals(record.GetAttribute("key"), productKey, StringComparison.OrdinalIgnoreCase))
						return new Activation(record.GetAttribute("key"), record.GetAttribute("code"));
				return null;
			}
		}
	}
}
