/*
 * RSA helpers that encrypt and decrypt UTF-8 text with keys given as XML strings in the
 * RSAKeyValue format. Encrypt and Decrypt each create a fresh provider, load the key through
 * FromXmlStringExt, use OAEP padding and carry ciphertext as Base64. Output of Encrypt under a
 * public key is meant for Decrypt under the matching private key. No key state is kept between
 * calls; subclasses hold the key strings.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace VolleyballChampionshipsMultiWebServiceProvider.RSA
{
    public abstract class RSABase
    {
        protected string Encrypt(string textToEncrypt, string publicKeyString)
        {
            byte[] bytesToEncrypt = Encoding.UTF8.GetBytes(textToEncrypt);

            // The 2048 only sizes the provider's initial generated key, and FromXmlStringExt
            // replaces it, so the effective size follows the imported modulus. With a 2048-bit
            // key, OAEP with SHA-1 accepts at most 214 plaintext bytes (256 - 2*20 - 2); longer
            // UTF-8 input makes Encrypt throw a CryptographicException.
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                try
                {
                    FromXmlStringExt(rsa, publicKeyString);
                    byte[] encryptedData = rsa.Encrypt(bytesToEncrypt, true);
                    return Convert.ToBase64String(encryptedData);
                }
                finally
                {
                    // Runs even when import or encryption throws, so the key is not kept in the
                    // provider's key container after disposal.
                    rsa.PersistKeyInCsp = false;
                }
            }
        }

        protected string Decrypt(string textToDecrypt, string privateKeyString)

        {
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                try
                {
                    FromXmlStringExt(rsa, privateKeyString);
                    // Throws FormatException if the input is not valid Base64, before any
                    // decryption is attempted.
                    byte[] encryptedData = Convert.FromBase64String(textToDecrypt);
                    // Needs the private parts (D, P, Q and the rest) in the XML; a key holding
                    // only Modulus and Exponent cannot decrypt.
                    byte[] encryptedAgain = rsa.Decrypt(encryptedData, fOAEP: true);
                    return Encoding.UTF8.GetString(encryptedAgain);
                }
                finally
                {
                    rsa.PersistKeyInCsp = false;
                }
            }
        }

        public void FromXmlStringExt(System.Security.Cryptography.RSA rsa, string xmlString)
        {
            RSAParameters parameters = default(RSAParameters);

            var doc = new XmlDocument();
            doc.LoadXml(xmlString);

            // The root must be RSAKeyValue and any other root throws; malformed XML already throws
            // inside LoadXml.
            if (doc.DocumentElement.Name.Equals("RSAKeyValue"))
            {
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "Modulus":
                            // Each recognized element is Base64-decoded, empty text leaves that
                            // parameter null, and unrecognized elements are skipped. A public key
                            // with only Modulus and Exponent is enough for encryption.
                            parameters.Modulus = ((string.IsNullOrEmpty(node.InnerText)) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "Exponent":
                            parameters.Exponent = ((string.IsNullOrEmpty(node.InnerText)) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "P":
                            parameters.P = ((string.IsNullOrEmpty(node.InnerText)) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "Q":
                            parameters.Q = ((string.IsNullOrEmpty(node.InnerText)) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "DP":
                            parameters.DP = ((string.IsNullOrEmpty(node.InnerText)) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "DQ":
                            parameters.DQ = ((string.IsNullOrEmpty(node.InnerText)) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "InverseQ":
                            parameters.InverseQ = ((string.IsNullOrEmpty(node.InnerText)) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "D":
                            parameters.D = ((string.IsNullOrEmpty(node.InnerText)) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                    }
                }
            }
            else
            {
                throw new Exception("Invalid XML RSA key.");
            }

            rsa.ImportParameters(parameters);
        }
    }
}
