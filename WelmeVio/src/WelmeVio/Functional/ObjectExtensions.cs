using System;

namespace WelmeVio.Functional
{
	public static class ObjectExtensions
	{
		/// <summary>
		/// Runs the action on the object when it is a T; does nothing otherwise, null included.
		/// </summary>
		public static void PerformIfAs<T>(this object value, Action<T> action) where T : class
		{
			T typed = value as T;
			if (typed != null)
				action(typed);
		}
	}
}
