/*
 * Holds a single drive letter, stored in upper case, and compares instances by that letter alone.
 * The ==, !=, Equals and GetHashCode members all go through the letter, so instances built from
 * 'e' and 'E' are equal.
 */
using System;

namespace WelmeVio.IO
{
	/// <summary>
	/// The letter of a Windows drive; None is no drive.
	/// </summary>
	[Serializable]
	public class DriveLetter
	{
		public static readonly DriveLetter None = new DriveLetter();

		private readonly char letter;

		private DriveLetter()
		{
		}

		public DriveLetter(char letter)
		{
			if (!char.IsLetter(letter))
				throw new ArgumentException("'" + letter + "' is not a drive letter", "letter");
			// Upper-casing makes 'e' and 'E' equal and gives them the same hash.
			this.letter = char.ToUpperInvariant(letter);
		}

		/// <summary>
		/// The drive's root, e.g. "E:\".
		/// </summary>
		public string Path { get { return letter + @":\"; } }

		public override string ToString()
		{
			return letter + ":";
		}

		public static bool operator ==(DriveLetter a, DriveLetter b)
		{
			// Two nulls are equal, and null never equals an instance.
			return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.letter == b.letter);
		}

		public static bool operator !=(DriveLetter a, DriveLetter b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			// Anything that is not a DriveLetter becomes null, so Equals gives false for it.
			return this == other as DriveLetter;
		}

		public override int GetHashCode()
		{
			// The letter's character code, e.g. 69 for E.
			return letter;
		}
	}
}
