using System;

namespace WelmeVio
{
	/// <summary>
	/// Marks code that coverage measurement leaves out.
	/// </summary>
	public class CoverageExcludeAttribute : Attribute
	{
	}
}
