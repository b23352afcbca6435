using System;
using System.Security.Cryptography;
using System.Text;

namespace TelleTra.Device
{
    /// <summary>
    /// Identity of this device for the servers.
    /// </summary>
    public class DeviceLogic
    {
        /// <summary>
        /// A number that stays the same for this machine and user (MD5 of both names, hex).
        /// </summary>
        public string GetUniqueNumber()
        {
            using (MD5 obMd5 = MD5.Create())
            {
                byte[] arrHash = obMd5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
                return BitConverter.ToString(arrHash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
