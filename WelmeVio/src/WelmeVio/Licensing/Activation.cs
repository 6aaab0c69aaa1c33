namespace WelmeVio.Licensing
{
	/// <summary>
	/// The activation of a product key on this machine.
	/// </summary>
	public class Activation
	{
		public readonly string ProductKey;
		public readonly string Code;

		internal Activation(string productKey, string code)
		{
			ProductKey = productKey;
			Code = code;
		}
	}
}
