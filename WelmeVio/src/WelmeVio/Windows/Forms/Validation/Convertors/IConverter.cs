namespace WelmeVio.Windows.Forms.Validation.Convertors
{
	/// <summary>
	/// Turns text a user typed into the form it is used in.
	/// </summary>
	public interface IConverter
	{
		string Convert(string textToConvert);
	}
}
