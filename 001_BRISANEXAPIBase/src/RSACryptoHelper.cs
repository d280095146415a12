/*
 * Manages an RSA key pair kept in a named machine-level key container, and encrypts and decrypts
 * byte arrays with it. RSAPersistKeyInCSP creates or opens the container and exports the public
 * modulus and exponent as XML fragments. RSAEncryptWithPublicKey wraps that string back into an
 * RSAKeyValue document, so a holder of only the public part can encrypt. RSAEncrypt and RSADecrypt
 * reopen the container by name, so decryption works only with that container's key and the same
 * padding choice. Failures come back as status 1 or null rather than as exceptions.
 */
using System.Security.Cryptography;
using System.Xml.Linq;
using Gurock.SmartInspect.PostSharp;

namespace BRISANEX.API.Base
{
    [SiTrace]
    [SiException]
    public static class RSACryptoHelper
    {
        public static int RSAPersistKeyInCSP(string ContainerName, out string publicKey)
        {
            int result = 0;
            publicKey = "";
            try
            {
                CspParameters cspParams = new CspParameters();
                cspParams.KeyContainerName = ContainerName;
                // Every method uses these same flags, so each one opens the key from the machine
                // store rather than from the user profile.
                cspParams.Flags = CspProviderFlags.UseMachineKeyStore | CspProviderFlags.UseArchivableKey;
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048, cspParams);
                XElement keyXml = XElement.Parse(rsa.ToXmlString(true));
                // ToString keeps the element tags, giving
                // "<Modulus>…</Modulus><Exponent>…</Exponent>", which is the form
                // RSAEncryptWithPublicKey expects inside its wrapper.
                publicKey += keyXml.Element("Modulus").ToString();
                publicKey += keyXml.Element("Exponent").ToString();
            }
            catch
            {
                // On any failure publicKey stays empty and 1 is returned; 0 means success.
                result = 1;
            }
            return result;
        }

        public static void RSADeleteKeyInCSP(string ContainerName)
        {
            try
            {
                CspParameters cspParams = new CspParameters
                {
                    KeyContainerName = ContainerName,
                    Flags = CspProviderFlags.UseMachineKeyStore | CspProviderFlags.UseArchivableKey
                };
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspParams);
                // Turning persistence off before Clear deletes the key from the container instead
                // of only releasing it.
                rsa.PersistKeyInCsp = false;
                rsa.Clear();
            }
            catch
            {
            }
        }

        public static byte[] RSAEncrypt(byte[] DataToEncrypt, string ContainerName, bool DoOAEPPadding)
        {
            try
            {
                CspParameters cspParams = new CspParameters
                {
                    KeyContainerName = ContainerName,
                    Flags = CspProviderFlags.UseMachineKeyStore | CspProviderFlags.UseArchivableKey
                };
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspParams);
                return rsa.Encrypt(DataToEncrypt, DoOAEPPadding);
            }
            catch
            {
                // Null marks any failure, such as data too long for the key, so callers must check
                // for it.
                return null;
            }
        }

        public static byte[] RSAEncryptWithPublicKey(byte[] DataToEncrypt, string publicKey, bool DoOAEPPadding)
        {
            try
            {
                string keyXml = "<RSAKeyValue>" + publicKey + "</RSAKeyValue>";
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(keyXml);
                    return rsa.Encrypt(DataToEncrypt, DoOAEPPadding);
                }
            }
            catch
            {
                return null;
            }
        }

        public static byte[] RSADecrypt(byte[] DataToDecrypt, string ContainerName, bool DoOAEPPadding)
        {
            try
            {
                CspParameters cspParams = new CspParameters
                {
                    KeyContainerName = ContainerName,
                    Flags = CspProviderFlags.UseMachineKeyStore | CspProviderFlags.UseArchivableKey
                };
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspParams);
                return rsa.Decrypt(DataToDecrypt, DoOAEPPadding);
            }
            catch
            {
                return null;
            }
        }
    }
}
