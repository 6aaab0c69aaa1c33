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
		private readonly string store;

		protected ProductManager()
			: this(LicenceStore.DefaultFile)
		{
		}

		/// <summary>
		/// The products of another licence store, such as an earlier version's.
		/// </summary>
		public ProductManager(string store)
		{
			this.store = store;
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
				foreach (XmlElement record in LicenceStore.Load(store).GetElementsByTagName("Product"))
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
				string end = LicenceStore.Load(LicenceStore.DefaultFile).GetAttribute("trialExpires");
				return end.Length == 0 || DateTime.Parse(end, CultureInfo.InvariantCulture) < DateTimeEx.Now;
			}
		}
	}
}
