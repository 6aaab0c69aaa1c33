using System.Collections;
using System.Collections.Generic;

namespace WelmeVio.Functional
{
	/// <summary>
	/// A value or nothing; enumerates the value, if there is one. The default is Nothing.
	/// </summary>
	public struct Maybe<T> : IEnumerable<T>
	{
		private readonly bool hasValue;
		private readonly T value;

		private Maybe(T value)
		{
			this.value = value;
			hasValue = true;
		}

		public static Maybe<T> Nothing { get { return new Maybe<T>(); } }

		public static Maybe<T> Just(T value)
		{
			return new Maybe<T>(value);
		}

		public static implicit operator Maybe<T>(T value)
		{
			return Just(value);
		}

		public IEnumerator<T> GetEnumerator()
		{
			if (hasValue)
				yield return value;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
