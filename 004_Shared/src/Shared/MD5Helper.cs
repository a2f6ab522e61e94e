using System.Security.Cryptography;
using System.Text;

namespace Shared
{
	public static class MD5Helper
	{
		public static string msdnGetMd5Hash(string input) 
		{
      		return msdnGetMd5Hash(_stringToAscii(input));
    	}
		
        public static string msdnGetMd5Hash(byte[] data) 
		{
			// Compute the hash.
			using (MD5 md5Hasher = MD5.Create())
				data = md5Hasher.ComputeHash(data); 
			
			// Create a new Stringbuilder to collect the bytes
			// and create a string.
			StringBuilder sBuilder = new StringBuilder(); 
			
			// Loop through each byte of the hashed data 
			// and format each one as a hexadecimal string.
			for (int i = 0; i < data.Length; i++) 
			{ 
				sBuilder.Append(data[i].ToString("x2")); 
			} 
			
			// Return the hexadecimal string.
			return sBuilder.ToString();
		}
		
		private static byte[] _stringToAscii(string s)
		{
			byte[] retval = new byte[s.Length];
			for (int ix = 0; ix < s.Length; ++ix)
			{
				char ch = s[ix];
				if (ch <= 0x7f)
					retval[ix] = (byte)ch;
				else
					retval[ix] = (byte)'?';
			}
			return retval;
		}
    }
}
