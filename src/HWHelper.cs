/*
 * Reads hardware details through WMI and hashes them. Each GetHardwareInfo overload enumerates the
 * instances of a WMI class and returns one property, as text, of the first instance that
 * qualifies. If none qualifies, it returns an empty string. GetHardwareHash joins such strings and
 * returns their MD5 digest.
 */
using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace IXRARIO.Platform.Common
{
    /// <summary>
    /// 硬件操作工具
    /// </summary>
    public static class HWHelper
    {
        /// <summary>
        /// 获取硬件信息
        /// </summary>
        public static string GetHardwareInfo(string wmiClassName, string wmiPropertyName)
        {
            StringBuilder buffer = new StringBuilder();
            using ManagementClass managementClass = new ManagementClass(wmiClassName);
            using ManagementObjectCollection managementObjects = managementClass.GetInstances();
            foreach (ManagementObject managementObject in managementObjects)
            {
                // An instance whose property read throws is skipped and the next one tried; the
                // finally disposes every instance visited, including the one that supplied the
                // value before break leaves the loop.
                try
                {
                    object info = managementObject[wmiPropertyName];
                    buffer.Append(info);
                    break;
                }
                catch
                {
                    // 忽略异常信息
                    continue;
                }
                finally
                {
                    managementObject.Dispose();
                }
            }

            return buffer.ToString();
        }
        /// <summary>
        /// 获取硬件信息
        /// </summary>
        public static string GetHardwareInfo(string wmiClassName, string wmiPropertyName, string wmiFlag)
        {
            StringBuilder buffer = new StringBuilder();
            using ManagementClass managementClass = new ManagementClass(wmiClassName);
            using ManagementObjectCollection managementObjects = managementClass.GetInstances();
            foreach (ManagementObject managementObject in managementObjects)
            {
                try
                {
                    // Only an instance whose flag property converts to exactly "True" qualifies;
                    // the comparison is case-sensitive, and an instance that lacks the flag
                    // property throws and is skipped.
                    if (string.Compare(Convert.ToString(managementObject[wmiFlag]), bool.TrueString) == 0)
                    {
                        object info = managementObject[wmiPropertyName];
                        buffer.Append(info);
                        break;
                    } 
                }
                catch
                {
                    // 忽略异常信息
                    continue;
                }
                finally
                {
                    managementObject.Dispose();
                }
            }

            return buffer.ToString();
        }
        /// <summary>
        /// 获取硬件信息的MD5散列值
        /// </summary>
        public static byte[] GetHardwareHash(Encoding encoding, params string[] infos)
        {
            StringBuilder buffer = new StringBuilder();
            // Strings are joined in order with no separator, so ("ab", "c") and ("a", "bc") give
            // the same hash; a null array hashes the empty string.
            foreach (string info in (object.ReferenceEquals(infos, null)) ? new string[] { } : infos)
            {
                buffer.Append(info);
            }

            using (MD5CryptoServiceProvider md5Crypto = new MD5CryptoServiceProvider())
            {
                byte[] bytes = encoding.GetBytes(buffer.ToString());
                // The MD5 digest is always 16 bytes, whatever the input length.
                return md5Crypto.ComputeHash(bytes);
            }
        }
    }
}
