namespace JiveLib
{
    using System;
    using System.Configuration;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// To Encrypt / Dencrypt.
    /// </summary>
    public class CryptorEngine
    {

        /// <summary>
        /// Encrypt a string using symetric algorithm.
        /// </summary>
        /// <param name="toEncrypt">string Too Encrypt</param>
        /// <param name="useHashing">use hashing of the key</param>
        /// <returns>string An Encrypted string</returns>
        public static string Encrypt(string toEncrypt, bool useHashing)
        {
            // The result is Base64 of PKCS7-padded 8-byte blocks. A 5-byte input gives 8 bytes (12
            // chars), and an 8-byte input gives 16 bytes (24 chars). Null input throws here,
            // because nothing is caught.
            byte[] keyArray;
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

            string key = "<SECRET_KEY>";

            // if hashing was used get the hash code with regards to your key
            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }
            else
            {
                // if hashing was not implemented get the byte code of the key
                keyArray = Encoding.UTF8.GetBytes(key);
            }

            // set the secret key for the tripleDES algorithm
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            // mode of operation. there are other 4 modes.
            // We choose ECB(Electronic code Book)
            ICryptoTransform cTransform = tdes.CreateEncryptor();

            // transform the specified region of bytes array to resultArray
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            // Release resources held by TripleDes Encryptor
            tdes.Clear();

            // Return the encrypted data into unreadable text format
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// Encrypt bytes using symetric algorithm.
        /// </summary>
        /// <param name="toEncryptArray">bytes Too Encrypt</param>
        /// <param name="key">key to encrypt with</param>
        /// <returns>Encrypted bytes</returns>
        public static byte[] Encrypt(byte[] toEncryptArray, string key)
        {
            // Any failure, including a null array, is caught and yields null, so callers must
            // check the result.
            byte[] resultArray = null;

            try
            {
                // get the hash code with regards to your key
                byte[] keyArray;
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                // The key string becomes a 16-byte MD5 digest. Only the byte overload of Decrypt
                // with the same string reverses this.
                keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();

                //Key for Tripple DES Algo.
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                tdes.Key = keyArray;
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;

                // mode of operation. there are other 4 modes.
                // We choose ECB(Electronic code Book)
                ICryptoTransform cTransform = tdes.CreateEncryptor();

                // transform the specified region of bytes array to resultArray
                resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                // Release resources held by TripleDes Encryptor
                tdes.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return resultArray;
        }
        
        /// <summary>
        /// Dencrypt/decrypt a string using symetric algorithm.
        /// <param name="cipherString">An Encrypted string</param>
        /// </summary>
        public static string Decrypt(string cipherString, bool useHashing)
        {
            byte[] keyArray;
            // This throws FormatException if the text is not Base64. A wrong key or wrong
            // useHashing value normally fails at TransformFinalBlock with a padding error.
            byte[] toDecryptArray = Convert.FromBase64String(cipherString);

            AppSettingsReader settingsReader = new AppSettingsReader();

            string key = "<SECRET_KEY>";

            // if hashing was used get the hash code with regards to your key
            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }
            else
            {
                // if hashing was not implemented get the byte code of the key
                keyArray = Encoding.UTF8.GetBytes(key);
            }

            // set the secret key for the tripleDES algorithm
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            // mode of operation. there are other 4 modes. We choose ECB(Electronic code Book)
            ICryptoTransform cTransform = tdes.CreateDecryptor();

            // transform the specified region of bytes array to resultArray
            byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

            // Release resources held by TripleDes Encryptor
            tdes.Clear();

            // Return the decrypted text
            return UTF8Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// Dencrypt/decrypt bytes using symetric algorithm.
        /// <param name="toEncryptArray">Encrypted bytes</param>
        /// <param name="key">key to decrypt with</param>
        /// </summary>
        public static byte[] Decrypt(byte[] toEncryptArray, string key)
        {
            // Failures are caught and return null, so a wrong key is not told apart from other
            // errors.
            byte[] resultArray = null;
            try
            {
                // get the hash code with regards to your key
                byte[] keyArray;

                AppSettingsReader settingsReader = new AppSettingsReader();

                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();

                // set the secret key for the tripleDES algorithm
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                tdes.Key = keyArray;
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;

                // mode of operation. there are other 4 modes. We choose ECB(Electronic code Book)
                ICryptoTransform cTransform = tdes.CreateDecryptor();

                // transform the specified region of bytes array to resultArray
                resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                // Release resources held by TripleDes Encryptor
                tdes.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return resultArray;
        }
    }
}
