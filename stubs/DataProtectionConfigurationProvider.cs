// Stand-in for Windows DPAPI, which these Linux machines lack: a protected configuration provider
// that encrypts a section with AES under a key derived from this machine's name, so that, as with
// DPAPI's machine protection, a protected file reads back on the machine that wrote it. It is
// registered under the name DataProtectionConfigurationProvider in the target executable's .config.
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Stubs
{
    public class DataProtectionConfigurationProvider : ProtectedConfigurationProvider
    {
        /// <summary>
        /// The AES key: the SHA-256 hash of this machine's name.
        /// </summary>
        private static byte[] GetKey()
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
        }

        /// <summary>
        /// Encrypts the section's XML with a fresh IV; the cipher value holds the IV, then the
        /// cipher text.
        /// </summary>
        public override XmlNode Encrypt(XmlNode node)
        {
            byte[] cipherValue;
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetKey();
                aes.GenerateIV();
                byte[] cipherText = aes.EncryptCbc(Encoding.UTF8.GetBytes(node.OuterXml), aes.IV);
                cipherValue = new byte[aes.IV.Length + cipherText.Length];
                aes.IV.CopyTo(cipherValue, 0);
                cipherText.CopyTo(cipherValue, aes.IV.Length);
            }

            XmlDocument document = new XmlDocument();
            document.LoadXml("<EncryptedData><CipherData><CipherValue>" + Convert.ToBase64String(cipherValue)
                + "</CipherValue></CipherData></EncryptedData>");
            return document.DocumentElement;
        }

        /// <summary>
        /// Turns the EncryptedData element back into the section's XML.
        /// </summary>
        public override XmlNode Decrypt(XmlNode encryptedNode)
        {
            byte[] cipherValue = Convert.FromBase64String(encryptedNode.SelectSingleNode("CipherData/CipherValue").InnerText);
            string sectionXml;
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetKey();
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(cipherValue, iv, iv.Length);
                sectionXml = Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(cipherValue, iv.Length, cipherValue.Length - iv.Length), iv));
            }

            XmlDocument document = new XmlDocument() { PreserveWhitespace = true };
            document.LoadXml(sectionXml);
            return document.DocumentElement;
        }
    }
}
