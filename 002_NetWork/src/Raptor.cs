/*
 * Turns a Base64 string back into UTF-8 text by TripleDES decryption in ECB mode with PKCS7
 * padding.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class Raptor
{
    public static string D(string cypherString, bool useHasing, string key)
    {
        byte[] keyArray;
        byte[] Array_A = Convert.FromBase64String(cypherString);

        // With hashing, the MD5 of the key gives 16 bytes, a valid TripleDES key length for any
        // key text. Without hashing, the key's UTF-8 bytes must already be 16 or 24 long, or
        // setting Key throws.
        if (useHasing)
        {
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
            hashmd5.Clear();
        }
        else
        {
            keyArray = Encoding.UTF8.GetBytes(key);
        }

        TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();

        tdes.Key = keyArray;
        tdes.Mode = CipherMode.ECB;
        tdes.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = tdes.CreateDecryptor();
        try
        {
            byte[] resultArray = cTransform.TransformFinalBlock(Array_A, 0, Array_A.Length);
            tdes.Clear();
            return Encoding.UTF8.GetString(resultArray, 0, resultArray.Length);
        }
        catch (Exception e)
        {
            throw e;
        }
    }
}
