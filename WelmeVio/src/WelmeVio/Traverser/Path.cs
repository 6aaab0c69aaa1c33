using System;
using System.Collections.Generic;
using WelmeVio.Functional;
using WelmeVio.IO;

namespace WelmeVio.Traverser
{
	/// <summary>
	/// A path of the file system, Windows or POSIX, as it was given: a drive path (E:\...), a UNC
	/// path (\\server\share\...) or a POSIX path. FullPath is where it is found on this system.
	/// </summary>
	public class Path
	{
		public static readonly Path Empty = new Path("");

		private readonly string logicalPath;

		public Path(string path)
		{
			logicalPath = path;
		}

		/// <summary>
		/// The path of a drive, UNC or absolute POSIX path; throws ArgumentException for any other text.
		/// </summary>
		public static Path FromString(string path)
		{
			if (string.IsNullOrEmpty(path) || path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0
				|| !(path.StartsWith("/") || path.StartsWith(@"\\") || (path.Length >= 3 && path.Substring(1, 2) == @":\" && char.IsLetter(path[0]))))
				throw new ArgumentException("'" + path + "' is not a full path", "path");
			return new Path(path);
		}

		/// <summary>
		/// The path as it was given.
		/// </summary>
		public string LogicalPath { get { return logicalPath; } }

		public string FullPath { get { return Drive.ToLocal(logicalPath); } }

		public bool IsEmpty { get { return logicalPath.Length == 0; } }

		public Maybe<DriveLetter> DriveLetter
		{
			get
			{
				if (logicalPath.Length >= 2 && logicalPath[1] == ':' && char.IsLetter(logicalPath[0]))
					return new DriveLetter(logicalPath[0]);
				return Maybe<DriveLetter>.Nothing;
			}
		}

		/// <summary>
		/// The path itself when it is a UNC path.
		/// </summary>
		public Maybe<string> IsUncPath
		{
			get { return logicalPath.StartsWith(@"\\") ? logicalPath : Maybe<string>.Nothing; }
		}

		/// <summary>
		/// The path of an entry in this folder.
		/// </summary>
		public Path Construct(Component name)
		{
			return new Path(logicalPath.TrimEnd(Separator) + Separator + name);
		}

		/// <summary>
		/// The folder that holds this path; Empty for a root.
		/// </summary>
		public Path Parent
		{
			get
			{
				string root = VolumeRoot.logicalPath;
				string trimmed = logicalPath.TrimEnd(Separator);
				if (trimmed.Length < root.Length)
					return Empty;
				int last = trimmed.LastIndexOf(Separator);
				return new Path(last < root.Length ? root : trimmed.Substring(0, last));
			}
		}

		/// <summary>
		/// The root of the path's volume: "E:\", "\\server\share\" or "/".
		/// </summary>
		public Path VolumeRoot
		{
			get
			{
				if (logicalPath.StartsWith("/"))
					return new Path("/");
				if (!logicalPath.StartsWith(@"\\"))
					return new Path(logicalPath.Substring(0, Math.Min(2, logicalPath.Length)) + @"\");
				string[] parts = logicalPath.Substring(2).Split('\\');
				return new Path(@"\\" + parts[0] + (parts.Length > 1 ? @"\" + parts[1] : "") + @"\");
			}
		}

		private char Separator { get { return logicalPath.StartsWith("/") ? '/' : '\\'; } }

		public override string ToString()
		{
			return logicalPath;
		}

		/// <summary>
		/// One name of a path.
		/// </summary>
		public class Component
		{
			private readonly string name;

			public Component(string name)
			{
				this.name = name;
			}

			public static explicit operator Component(string name)
			{
				return new Component(name);
			}

			public override string ToString()
			{
				return name;
			}
		}
	}
}
