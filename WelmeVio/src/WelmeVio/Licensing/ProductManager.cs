using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace WelmeVio.Licensing
{
	/// <summary>
	/// The products of the licence store.
	/// </summary>
	public class ProductManager
	{
		protected ProductManager()
		{
		}

		public static ProductManager GetInstance()
		{
			return new ProductManager();
		}

		public List<Product> Products
		{
			get
			{
				List<Product> products = new List<Product>();
				foreach (XmlElement record in LicenceStore.Load().GetElementsByTagName("Product"))
					products.Add(new Product(record));
				return products;
			}
		}

		/// <summary>
		/// The product the others belong to; null when there is none.
		/// </summary>
		public Product PrimaryProduct { get { return Products.Find(product => product.IsPrimary); } }

		/// <summary>
		/// True when the store sets no trial end, or it has passed.
		/// </summary>
		internal static bool TrialExpired
		{
			get
			{
				string end = LicenceStore.Load().GetAttribute("trialExpires");
				return end.Length == 0 || DateTime.Parse(end, CultureInfo.InvariantCulture) < DateTimeEx.Now;
			}
		}
	}
}
