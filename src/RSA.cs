/*
 * Decrypts Base64 DES ciphertext with a key and IV held in static fields; ByteStringToString then
 * decodes a second Base64 layer and reads the result as UTF-8.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class RSA
{
    private static string key = "KEY_HERE";
    private static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    public static string ByteStringToString(string str)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(DecryptDES(str)));
    }
    /// <summary>
    /// The key's UTF-8 bytes must be 8 long for DES. Any failure, such as bad Base64, bad padding
    /// or a wrong key size, requests an application quit and returns null.
    /// </summary>
    public static string DecryptDES(string decryptString)
    {
        try
        {
            byte[] rgbKey = Encoding.UTF8.GetBytes(key);
            byte[] rgbIV = Keys;
            byte[] inputByteArray = Convert.FromBase64String(decryptString);
            DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            cStream.Close();
            return Encoding.UTF8.GetString(mStream.ToArray());
        }
        catch
        {
            Application.Quit();
            return null;
        }
    }
}
