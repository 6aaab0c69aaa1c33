using WelmeVio.Licensing;

namespace WelmeVio.BA.Licensing
{
	/// <summary>
	/// The products of the backup product, and its trial.
	/// </summary>
	public class BAProductManager : ProductManager
	{
		public static new BAProductManager GetInstance()
		{
			return new BAProductManager();
		}

		public bool IsTrialExpired { get { return TrialExpired; } }
	}
}
