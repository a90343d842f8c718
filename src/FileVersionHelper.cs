/*
 * Computes the MD5 digest of a file, an ASCII string or a byte array and returns it as 32
 * lower-case hex characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public static class FileVersionHelper 
{
	public static string Md5SumFile(string filename) 
	{
		byte[] btFileToHash = File.ReadAllBytes(filename);
		return Md5Sum(btFileToHash);
	}

	public static string Md5SumString(string input) 
	{
		ASCIIEncoding asciiEncoding = new ASCIIEncoding();
		// ASCII encoding turns each non-ASCII character into '?', so strings that differ only in
		// such characters get the same hash.
		byte[] btInputToHash = asciiEncoding.GetBytes(input);
		return Md5Sum(btInputToHash);
	}
	
	public static string Md5Sum(byte[] inputBytes) 
	{   
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(inputBytes);
		string hashString = string.Empty;
		
		for (int i = 0; i < hash.Length; i++) {
			// Base-16 conversion drops leading zeros, so 0x0a gives "a"; the padding restores it
			// to "0a".
			hashString += Convert.ToString(hash [i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}
}
