using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GalveLio.Logic
{
    class QEncryptDecrypt
    {
        public static string Encrypt(string strText, string strPassword)
        {
            string strRetVal = "";
            try
            {
                if (strText == null)
                {
                    return null;
                }
                if (strPassword == null)
                {
                    strPassword = String.Empty;
                }
                byte[] textBytes = System.Text.Encoding.UTF8.GetBytes(strText);
                byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(strPassword);
                strRetVal = Encrypt(textBytes, passwordBytes);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }

            return strRetVal;
        }

        public static byte[] Encrypt(byte[] data, string strPassword)
        {
            byte[] arrEncByte = null;
            try
            {
                if (data == null)
                {
                    return null;
                }
                if (strPassword == null)
                {
                    strPassword = String.Empty;
                }
                byte[] passwordBytes = Encoding.ASCII.GetBytes(strPassword);
                arrEncByte = Encrypt1(data, passwordBytes);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }

            return arrEncByte;
        }

        public static string Decrypt(string strEncryptedText, string strPassword)
        {
            string strRetVal = "";
            try
            {
                if (strEncryptedText == null)
                {
                    return null;
                }
                if (strPassword == null)
                {
                    strPassword = String.Empty;
                }
                byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(strPassword);
                int n = int.Parse(strEncryptedText.Substring(0, 2));
                string strIv = strEncryptedText.Substring(2, n);
                string strEnctxt = strEncryptedText.Substring(n + 2);
                byte[] encryptedTextBytes = System.Convert.FromBase64String(strEnctxt);
                byte[] iv = System.Convert.FromBase64String(strIv);
                byte[] decryptedBytes = Decrypt(encryptedTextBytes, passwordBytes, iv);
                strRetVal = System.Text.Encoding.UTF8.GetString(decryptedBytes);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
            return strRetVal;
        }

        public static byte[] Decrypt(byte[] encryptedData, string strPassword)
        {
            byte[] arrDecData = null;
            try
            {
                if (encryptedData == null)
                {
                    return null;
                }
                if (strPassword == null)
                {
                    strPassword = String.Empty;
                }
                byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(strPassword);
                byte[] arrEncData = new byte[encryptedData.Length - 16];
                byte[] arrIV = new byte[16];
                for (int i = 0; i < encryptedData.Length; i++)
                {
                    if (i < 16)
                    {
                        arrIV[i] = encryptedData[i];
                    }
                    else
                    {
                        arrEncData[i - 16] = encryptedData[i];
                    }
                }
                arrDecData = Decrypt(arrEncData, passwordBytes, arrIV);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
            return arrDecData;
        }

        private static string Encrypt(byte[] textBytes, byte[] passwordBytes)
        {
            string strRetVal = "";
            try
            {
                byte[] saltBytes = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
                using (MemoryStream ms = new MemoryStream())
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);

                        AES.KeySize = 256;
                        AES.BlockSize = 128;
                        AES.Key = key.GetBytes(AES.KeySize / 8);
                        AES.GenerateIV();

                        AES.Padding = PaddingMode.PKCS7;
                        AES.Mode = CipherMode.CBC;
                        string strIV = Convert.ToBase64String(AES.IV);


                        byte[] encrypted;
                        using (CryptoStream cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(textBytes, 0, textBytes.Length);
                            cs.Close();
                        }
                        encrypted = ms.ToArray();

                        strRetVal = strIV.Length.ToString("00") + strIV + Convert.ToBase64String(encrypted);
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
            return strRetVal;
        }

        private static byte[] Encrypt1(byte[] textBytes, byte[] passwordBytes)
        {
            byte[] arrRetVal = null;
            try
            {
                byte[] saltBytes = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
                using (MemoryStream ms = new MemoryStream())
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);

                        AES.KeySize = 256;
                        AES.BlockSize = 128;
                        AES.Key = key.GetBytes(AES.KeySize / 8);
                        AES.GenerateIV();

                        AES.Padding = PaddingMode.PKCS7;
                        AES.Mode = CipherMode.CBC;

                        byte[] encrypted;
                        using (CryptoStream cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(textBytes, 0, textBytes.Length);
                            cs.Close();
                        }
                        encrypted = ms.ToArray();

                        arrRetVal = new byte[AES.IV.Length + encrypted.Length];
                        AES.IV.CopyTo(arrRetVal, 0);
                        encrypted.CopyTo(arrRetVal, AES.IV.Length);
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
            return arrRetVal;
        }

        public static bool Encrypt(string strFilePath, string strOutputFile, string strPassword)
        {
            bool blRetVal = false;
            try
            {
                byte[] saltBytes = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
                byte[] ivBytes = new byte[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
                byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(strPassword);
                using (FileStream fStreamOutput = new FileStream(strOutputFile, FileMode.CreateNew))
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);

                        AES.KeySize = 256;
                        AES.BlockSize = 128;
                        AES.Key = key.GetBytes(AES.KeySize / 8);
                        AES.IV = ivBytes;

                        AES.Padding = PaddingMode.PKCS7;
                        AES.Mode = CipherMode.CBC;

                        using (CryptoStream cs = new CryptoStream(fStreamOutput, AES.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            int data;
                            using (FileStream fsIn = new FileStream(strFilePath, FileMode.Open))
                            {
                                while ((data = fsIn.ReadByte()) != -1)
                                    cs.WriteByte((byte)data);
                                cs.Close();
                            }
                        }
                        blRetVal = true;
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
            return blRetVal;
        }

        private static byte[] Decrypt(byte[] encryptedTextBytes, byte[] passwordBytes, byte[] iv)
        {
            byte[] arrRetVal = null;
            try
            {
                byte[] saltBytes = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
                using (MemoryStream ms = new MemoryStream())
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);
                        AES.KeySize = 256;
                        AES.BlockSize = 128;
                        AES.Key = key.GetBytes(AES.KeySize / 8);
                        AES.IV = iv;
                        AES.Mode = CipherMode.CBC;
                        AES.Padding = PaddingMode.PKCS7;

                        using (var cs = new CryptoStream(ms, AES.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(encryptedTextBytes, 0, encryptedTextBytes.Length);
                            cs.Close();
                        }
                        arrRetVal = ms.ToArray();
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
            return arrRetVal;
        }

        private static bool Decrypt(string strInputFile, string strOutputFile, byte[] passwordBytes, byte[] iv)
        {
            bool blRetVal = false;
            try
            {
                byte[] saltBytes = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
                byte[] ivBytes = new byte[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
                using (FileStream fStreamInput = new FileStream(strInputFile, FileMode.Open))
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);
                        AES.KeySize = 256;
                        AES.BlockSize = 128;
                        AES.Key = key.GetBytes(AES.KeySize / 8);
                        AES.IV = ivBytes;
                        AES.Mode = CipherMode.CBC;
                        AES.Padding = PaddingMode.PKCS7;

                        using (var cs = new CryptoStream(fStreamInput, AES.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            int data;
                            FileStream fStreamOutput = new FileStream(strOutputFile, FileMode.Create);
                            while ((data = cs.ReadByte()) != -1)
                                fStreamOutput.WriteByte((byte)data);
                            fStreamOutput.Close();
                            cs.Close();
                        }
                        blRetVal = true;
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
            return blRetVal;
        }
    }
}
