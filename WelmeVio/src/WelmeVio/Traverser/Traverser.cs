using System.Collections.Generic;

namespace WelmeVio.Traverser
{
	/// <summary>
	/// Names shared by the traversers.
	/// </summary>
	public class Traverser
	{
		/// <summary>
		/// The files of a folder by name.
		/// </summary>
		public interface IFileDictionary : IEnumerable<KeyValuePair<Path.Component, FileInfo>>
		{
		}
	}
}
