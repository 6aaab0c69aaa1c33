using System;
using System.Xml;

namespace WelmeVio.Licensing
{
	/// <summary>
	/// A licensed product: its key (empty when it has none), and whether it may be used.
	/// </summary>
	public class Product
	{
		private readonly XmlElement record;

		internal Product(XmlElement record)
		{
			this.record = record;
		}

		public string ProductKey { get { return record.GetAttribute("key"); } }

		public bool IsPrimary { get { return record.GetAttribute("primary") == "true"; } }

		public bool IsInTrial { get { return record.GetAttribute("trial") == "true"; } }

		/// <summary>
		/// Usable: an activated key, or a trial that has not expired.
		/// </summary>
		public bool IsAvailable
		{
			get
			{
				if (IsInTrial)
					return !ProductManager.TrialExpired;
				return ProductKey.Length > 0 && ActivationManager.GetInstance()[ProductKey] != null;
			}
		}

		public bool Grants(string capability)
		{
			return Array.IndexOf(record.GetAttribute("capabilities").Split(','), capability) >= 0;
		}
	}
}
