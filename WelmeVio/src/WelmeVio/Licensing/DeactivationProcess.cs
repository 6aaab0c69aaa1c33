using System.Collections.Generic;

namespace WelmeVio.Licensing
{
	/// <summary>
	/// Gives activations back to the activation server, so that their keys can be used elsewhere.
	/// </summary>
	public class DeactivationProcess
	{
		private readonly List<Activation> activations = new List<Activation>();

		public void AddProduct(Product product, Activation activation)
		{
			activations.Add(activation);
		}

		/// <summary>
		/// True when the server released every activation.
		/// </summary>
		public bool Deactivate()
		{
			foreach (Activation activation in activations)
				if (!ActivationServer.Deactivate(activation.ProductKey, activation.Code))
					return false;
			return true;
		}
	}
}
