/*
 * Password-based AES encryption for strings, byte arrays and files. A 32-byte key is derived from
 * the ASCII password with Rfc2898DeriveBytes over 1000 iterations, and data is processed in CBC
 * mode with PKCS7 padding and 16-byte blocks. The string and byte methods generate a random IV per
 * call and store it with the ciphertext, which the matching Decrypt overloads read back. The
 * string form is a two-digit length, the Base64 IV and the Base64 ciphertext; the byte form is 16
 * IV bytes followed by the ciphertext. The file methods use a fixed IV and stream byte by byte.
 * Errors are caught and logged, so callers get an empty string, null or false instead of an
 * exception.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace JiveLib {
	public class EncryptDecrypt
	{
		#region Encrypt
		/// <summary>
		/// Text is UTF-8 encoded, but the password is ASCII, so non-ASCII password characters
		/// become '?'. Null text returns null; a null password is treated as empty.
		/// </summary>
		public static string Encrypt(string strText, string strPassword)
		{
            string strEncrypt = "";
            try
            {
                if (strText == null)
                { return null; }

                if (strPassword == null)
                { strPassword = String.Empty; }

                byte[] textBytes = System.Text.Encoding.UTF8.GetBytes(strText);
                byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(strPassword);
                strEncrypt = Encrypt(textBytes, passwordBytes);
            }catch(Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
            return strEncrypt;
		}
		
		/// <summary>
		/// Byte-array counterpart: returns the IV followed by the ciphertext, or null for null data
		/// or on failure.
		/// </summary>
		public static byte[] Encrypt(byte[] data, string strPassword)
        {
            byte[] b = null;
            try { 
                if (data == null)
                { return null; }
        
                if (strPassword == null)
                { strPassword = String.Empty; }

                byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(strPassword);
                b = Encrypt1(data, passwordBytes);
            }catch(Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
            return b;
		}
		#endregion
		
		#region Decrypt
		public static string Decrypt(string strEncryptedText, string strPassword)
		{
            string strDecrypt = "";
            try
            {
                if (strEncryptedText == null)
                { return null; }

                if (strPassword == null)
                { strPassword = String.Empty; }

                byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(strPassword);

                // Parses the layout written by the string Encrypt. A 16-byte IV is 24 Base64
                // characters, so the text starts with "24", the IV fills the next 24 characters,
                // and the ciphertext begins at index 26.
                int intIvLength = int.Parse(strEncryptedText.Substring(0, 2));
                string strIv = strEncryptedText.Substring(2, intIvLength);
                string strEncrytedMsg = strEncryptedText.Substring(intIvLength + 2);

                byte[] encryptedTextBytes = System.Convert.FromBase64String(strEncrytedMsg);
                byte[] iv = System.Convert.FromBase64String(strIv);

                byte[] decryptedBytes = Decrypt(encryptedTextBytes, passwordBytes, iv);
                // A CryptographicException or format error, from a wrong password, altered text or
                // a bad length prefix, is caught and leaves "" as the result.
                strDecrypt = System.Text.Encoding.UTF8.GetString(decryptedBytes);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strDecrypt;
		}
		
		public static byte[] Decrypt(byte[] encryptedData, string strPassword)
		{
            byte[] b = null;
            try
            {
                if (encryptedData == null)
                { return null; }

                if (strPassword == null)
                { strPassword = String.Empty; }

                byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(strPassword);
                // Input shorter than 16 bytes makes this length negative, which throws and yields
                // null; exactly 16 bytes gives an empty ciphertext.
                byte[] MsgData = new byte[encryptedData.Length - 16];
                byte[] initVec = new byte[16];

                // The first 16 bytes are the IV that Encrypt1 wrote; the rest is ciphertext.
                for (int i = 0; i < encryptedData.Length; i++)
                {
                    if (i < 16)
                        initVec[i] = encryptedData[i];
                    else
                        MsgData[i - 16] = encryptedData[i];
                }

                b = Decrypt(MsgData, passwordBytes, initVec);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return b;
		}
		#endregion
		
		#region Basic Encryption and Decryption Implementation
		/// <summary>
		/// A new random IV each call means equal plaintexts give different outputs. The IV is
		/// placed in front as Base64, preceded by its length as two digits.
		/// </summary>
		private static string Encrypt(byte[] textBytes, byte[] passwordBytes)
		{
            string strCryptedData = "";
            try
            {
                byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>");
                using (MemoryStream ms = new MemoryStream())
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {
                        // PBKDF2 with 1000 iterations; GetBytes(256 / 8) takes a 32-byte key for
                        // AES-256.
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 0x3e8);
                        AES.KeySize = 0x100;
                        // BlockSize is set before GenerateIV so the IV is 16 bytes; with 128-bit
                        // blocks this Rijndael instance is AES.
                        AES.BlockSize = 0x80;
                        AES.Key = key.GetBytes(AES.KeySize / 8);
                        AES.GenerateIV();
                        AES.Padding = PaddingMode.PKCS7;
                        AES.Mode = CipherMode.CBC;

                        string strIVBase64 = Convert.ToBase64String(AES.IV);

                        using (CryptoStream cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(textBytes, 0, textBytes.Length);
                            // Closing the CryptoStream writes the final padded block; reading ms
                            // before this would lose it. MemoryStream.ToArray still works after
                            // the stream is closed.
                            cs.Close();
                        }

                        byte[] strCryptByteArray = ms.ToArray();
                        strCryptedData = strIVBase64.Length.ToString("00") + strIVBase64 + Convert.ToBase64String(strCryptByteArray);
                    }
                }

            }catch(Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
            return strCryptedData;
		}

        /// <summary>
        /// Same encryption as the string version, but returns raw bytes: 16 IV bytes then the
        /// ciphertext, the layout that Decrypt(byte[], string) splits.
        /// </summary>
        private static byte[] Encrypt1(byte[] textBytes, byte[] passwordBytes)
        {
            byte[] strEncrypteddMsgByteArray = null;
            try {
            byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>");
            using (MemoryStream ms = new MemoryStream())
            {
                using (RijndaelManaged AES = new RijndaelManaged())
                {
                    Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 0x3e8);
                    AES.KeySize = 0x100;
                    AES.BlockSize = 0x80;
                    AES.Key = key.GetBytes(AES.KeySize / 8);
                    AES.GenerateIV();
                    AES.Padding = PaddingMode.PKCS7;
                    AES.Mode = CipherMode.CBC;

                    using (CryptoStream cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(textBytes, 0, textBytes.Length);
                        cs.Close();
                    }
                    byte[] strCryptByteArray = ms.ToArray();
                    strEncrypteddMsgByteArray = new byte[AES.IV.Length + strCryptByteArray.Length];
                    AES.IV.CopyTo(strEncrypteddMsgByteArray, 0);
                    strCryptByteArray.CopyTo(strEncrypteddMsgByteArray, AES.IV.Length);
                }
            }

        }catch(Exception ex) {
            Console.WriteLine(ex.StackTrace);
        }
        return strEncrypteddMsgByteArray;
        }

        /// <summary>
        /// Encrypts a file into a new file using a fixed IV of sixteen 1 bytes, copying one byte at
        /// a time through the CryptoStream. FileMode.CreateNew throws if the output already exists,
        /// and the catch turns that into false.
        /// </summary>
        private static bool Encrypt(string strFilePath, string strOutputFile, byte[] passwordBytes)
        {
            bool blStatus = false;
            try {
                byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>");
                byte[] strIv = new byte[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

                using (FileStream fs = new FileStream(strOutputFile, FileMode.CreateNew))
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 0x3e8);
                        AES.KeySize = 0x100;
                        AES.BlockSize = 0x80;
                        AES.Key = key.GetBytes(AES.KeySize / 8);
                        AES.IV = strIv;
                        AES.Padding = PaddingMode.PKCS7;
                        AES.Mode = CipherMode.CBC;

                        using (CryptoStream cs = new CryptoStream(fs, AES.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            using (FileStream fs1 = new FileStream(strFilePath, FileMode.Open))
                            {
                                int data;
                                while ((data = fs1.ReadByte()) != -1)
                                    cs.WriteByte((byte)data);
                            }
                            cs.Close();
                        }
                        blStatus = true;
                    }
                }
            }catch(Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
            return blStatus;
        }
		
		/// <summary>
		/// Core decryption shared by the string and byte overloads. Salt, iteration count and key
		/// size must match the encryptors exactly, or the padding check fails and null is returned.
		/// </summary>
		private static byte[] Decrypt(byte[] encryptedTextBytes, byte[] passwordBytes, byte[] iv)
        {
            byte[] decryptedBytes = null;
            try
            {
                byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>");
                using (MemoryStream ms = new MemoryStream())
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 0x3e8);

                        AES.KeySize = 0x100;
                        AES.BlockSize = 0x80;
                        AES.Key = key.GetBytes(AES.KeySize / 8);
                        AES.IV = iv;
                        AES.Mode = CipherMode.CBC;
                        AES.Padding = PaddingMode.PKCS7;

                        using (CryptoStream cs = new CryptoStream(ms, AES.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(encryptedTextBytes, 0, encryptedTextBytes.Length);
                            cs.Close();
                        }
                        decryptedBytes = ms.ToArray();
                    }
                    
                }
            }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
                return decryptedBytes;
		}

        /// <summary>
        /// Decrypts a downloaded file, as CloseDia calls it, using salt bytes 1 to 8 and sixteen 1
        /// bytes as the IV; the file must have been encrypted with the same password, salt and IV.
        /// The output is created or overwritten. A null password throws in GetBytes, so this
        /// returns false instead of treating it as empty like the other overloads.
        /// </summary>
        public static bool Decrypt(string strInputFile, string strOutputFile, string strPassword)
        {
            bool blStatus = false;
            try
            {
                // as GalveLio's QEncryptDecrypt.Encrypt writes the uploaded file
                byte[] saltBytes = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
                byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(strPassword);
                byte[] strIv = new byte[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

                using (FileStream fs = new FileStream(strInputFile, FileMode.Open))
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 0x3e8);

                        AES.KeySize = 0x100;
                        AES.BlockSize = 0x80;
                        AES.Key = key.GetBytes(AES.KeySize / 8);
                        AES.IV = strIv;
                        AES.Mode = CipherMode.CBC;
                        AES.Padding = PaddingMode.PKCS7;


                        // Read mode decrypts while reading the input. Padding is checked at the
                        // end of the stream, so a wrong key can leave a partly written output
                        // before the catch returns false.
                        using (CryptoStream cs = new CryptoStream(fs, AES.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (FileStream fs1 = new FileStream(strOutputFile, FileMode.Create))
                            {
                                int data;
                                while ((data = cs.ReadByte()) != -1)
                                    fs1.WriteByte((byte)data);

                                cs.Close();
                            }
                        }
                        blStatus = true;
                    }
                }
            }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
                return blStatus;    
        }
		#endregion
	}  
}
