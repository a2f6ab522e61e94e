/*
 * Reads the file at the path given to the constructor as text or bytes, again on every call.
 */
using System.IO;

namespace Client
{
	public class ResourceFile : IResourceFile
	{
		private string path;

		public ResourceFile(string path)
		{
			this.path = path;
		}

		public string ReadAllText()
		{
			return File.ReadAllText(this.path);
		}

		public byte[] ReadAllBytes()
		{
			return File.ReadAllBytes(this.path);
		}
	}
}
