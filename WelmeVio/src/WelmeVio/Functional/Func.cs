namespace WelmeVio.Functional
{
	/// <summary>
	/// A function of one argument.
	/// </summary>
	public delegate TResult Func<T, TResult>(T argument);
}
