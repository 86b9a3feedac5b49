/*
 * Encrypts or decrypts a file in place. Each method reads the whole file, runs it through DES in
 * ECB mode with PKCS7 padding, and writes the result back over the same path. Both methods derive
 * their key from EKey, so decryption only works with the same EKey the file was encrypted with.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Encrypt and Decrypt a file.
/// </summary>
public static class EncryptionSystem
{
    /// <summary>
    /// Default encrypt key
    /// </summary>
    public static string EKey = "KEY_HERE";

    /// <summary>
    /// Encrypt the file at path
    /// </summary>
    /// <param name="path">file path</param>
    public static void EncryptFile(string path)
    {
        byte[] toEncryptArray = File.ReadAllBytes(path);

        using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
        {
            // DES takes an 8-byte key, so EKey must encode to exactly 8 UTF-8 bytes or these
            // assignments throw.
            des.IV = Encoding.UTF8.GetBytes(EKey);
            des.Key = Encoding.UTF8.GetBytes(EKey);

            des.Mode = CipherMode.ECB;
            // PKCS7 pads up to the 8-byte DES block: a 13-byte file becomes 16 bytes, a 16-byte
            // file becomes 24, and an empty file becomes 8.
            des.Padding = PaddingMode.PKCS7;

            using (MemoryStream mStream = new MemoryStream())
            {
                CryptoStream cStream = new CryptoStream(mStream,
                    des.CreateEncryptor(),
                    CryptoStreamMode.Write);

                cStream.Write(toEncryptArray, 0, toEncryptArray.Length);
                // Emits the padded final block; without this call, ToArray below would miss the
                // last block.
                cStream.FlushFinalBlock();

                File.WriteAllBytes(path, mStream.ToArray());
            }
        }
    }

    /// <summary>
    /// Decrypt the file at path
    /// </summary>
    /// <param name="path">file path</param>
    public static void DecryptFile(string path)
    {
        byte[] toDecryptArray = File.ReadAllBytes(path);

        using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
        {
            des.IV = Encoding.UTF8.GetBytes(EKey);
            des.Key = Encoding.UTF8.GetBytes(EKey);

            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;

            using (MemoryStream mStream = new MemoryStream())
            {
                CryptoStream cStream = new CryptoStream(mStream,
                    des.CreateDecryptor(),
                    CryptoStreamMode.Write);

                cStream.Write(toDecryptArray, 0, toDecryptArray.Length);
                // Checks and strips the PKCS7 padding, so the written file has its original length
                // again.
                cStream.FlushFinalBlock();

                File.WriteAllBytes(path, mStream.ToArray());
            }
        }
    }
}
