using System.Text;

namespace OBRERIX.CW.SharedLibrary
{
	/// <summary>
	/// Packs a serialized command for the request body: the JSON text as UTF-8 bytes.
	/// </summary>
	public static class StringPacker
	{
		public static byte[] Pack(string text)
		{
			return Encoding.UTF8.GetBytes(text ?? string.Empty);
		}
	}
}
