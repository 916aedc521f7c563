// Stand-in for the Tools.DotNETCommon library: only the members this program calls.
using System.IO;

namespace Tools.DotNETCommon
{
	public class FileSystemReference
	{
		public readonly string FullName;

		public FileSystemReference(string InPath)
		{
			FullName = Path.GetFullPath(InPath);
		}

		public override string ToString()
		{
			return FullName;
		}
	}

	public class DirectoryReference : FileSystemReference
	{
		public DirectoryReference(string InPath) : base(InPath)
		{
		}
	}

	public class FileReference : FileSystemReference
	{
		public FileReference(string InPath) : base(InPath)
		{
		}

		public static FileReference Combine(DirectoryReference BaseDirectory, string Fragment)
		{
			return new FileReference(Path.Combine(BaseDirectory.FullName, Fragment));
		}

		public static bool Exists(FileReference Location)
		{
			return File.Exists(Location.FullName);
		}
	}
}
