/*
 * Checks a signed firmware package and, only when its RSA signature verifies, deserializes its
 * JSON body into a ScriptouchFirmware that GetValidatedFirmware hands back. ValidateFile and
 * ValidateBytes both feed raw bytes into one routine. That routine splits the text at the
 * signature markers and hashes the bytes before the begin marker with MD5. It then verifies the
 * base-64 signature between the markers against the public key of a certificate embedded in the
 * code. The result is kept in m_firmware, so a validate call must come before
 * GetValidatedFirmware.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;

namespace Obvodex.STSeries
{
    /// <summary>
    /// File Type to verify the CRC and parse the .sfu file.
    /// This class has the responsibilty to provide the validated firmware file ready for upgradation.
    /// </summary>
    /// <remarks>This file is to be included in release builds.</remarks>
    internal class FirmwareFileParser
    {
        /// <summary>
        /// Firmware information.
        /// </summary>
        private ScriptouchFirmware m_firmware;

        /// <summary>
        /// public constructor
        /// </summary>
        public FirmwareFileParser()
        {
            // Stays null until a signature verifies, so GetValidatedFirmware returns null before
            // any successful validation.
            m_firmware = null;
        }

        /// <summary>
        /// Validate Bytes
        /// </summary>
        public void ValidateBytes(byte[] _bytes)
        {
            // Shares the whole check with ValidateFile; the array is only read here, never
            // modified.
            ValidateBytesInternal(_bytes);
        }

        /// <summary>
        /// Validate a File
        /// </summary>
        public void ValidateFile(string _filename)
        {
            // Reads the whole file into memory at once; a missing or unreadable file throws from
            // File.ReadAllBytes before any signature check.
            ValidateBytesInternal(File.ReadAllBytes(_filename));
        }

        /// <summary>
        /// Validate Bytes
        /// </summary>
        private void ValidateBytesInternal(byte[] _bytes)
        {
            // The file consists of two parts: 1) the content, which is JSON, and
            // 2) the signature, stored in base-64 at the end, as defined by "SIGNATURE_BEGIN"
            // and "SIGNATURE_END".

            string fileText = System.Text.Encoding.UTF8.GetString(_bytes);
           
            // find beginning of the signature
            string SIGNATURE_BEGIN = "-----BEGIN SIGNATURE-----";
            // The first occurrence of each marker is the one used.
            int sigBeginIndex = fileText.IndexOf(SIGNATURE_BEGIN);
            int sigEndIndex = fileText.IndexOf("-----END SIGNATURE-----");
            // Either marker missing ends validation here, before any hashing, and leaves any
            // earlier result in m_firmware untouched.
            if (sigBeginIndex < 0 || sigEndIndex < 0) {
            	throw new STException("Firmware seems to be missing a signature");
            }

            // the content is the file minus the signature
            string content = fileText.Substring(0, sigBeginIndex);
        
            // now compute the md5 digital signature on the content portion of the signature file
            byte[] contentByteArray = new byte[sigBeginIndex];
            // The hash covers the raw input bytes ahead of the begin marker, not a re-encoding of
            // the content string.
            System.Array.Copy(_bytes, contentByteArray, contentByteArray.Length);
            
            MD5 md5Hash = MD5.Create();
            // This MD5 digest of the content is the value the provided signature is checked
            // against below.
            byte[] hash = md5Hash.ComputeHash(contentByteArray, 0, contentByteArray.Length);
            // Moves past the 25-character begin marker; for example, a marker at index 100 makes
            // the signature text start at 125 and run for sigEndIndex minus 125 characters.
            sigBeginIndex += SIGNATURE_BEGIN.Length;
			string signatureText = fileText.Substring(sigBeginIndex, sigEndIndex-sigBeginIndex)
			                      .Replace("\n", "");
			                   
            // Line feeds from the wrapped signature block are stripped first; text that is not
            // valid base-64 throws a FormatException here.
            byte[] providedSignature = Convert.FromBase64String(signatureText);

            // Base-64 certificate built into the code; only its public key is used, to verify
            // signatures.
            string certificateText = "MIIF6jCCA9ICCQDJE2JpJ0uZJDANBgkqhkiG9w0BAQUFADCBtjELMAkGA1UEBhMCVVMxDTALBgNVBAgMBE9oaW8xETAPBgNVBAcMCENvbHVtYnVzMR0wGwYDVQQKDBRTY3JpcHRlbCBDb3Jwb3JhdGlvbjEUMBIGA1UECwwLRW5naW5lZXJpbmcxHTAbBgNVBAMMFEZpcm13YXJlIFNpZ25pbmcgS2V5MTEwLwYJKoZIhvcNAQkBFiJFbmdpbmVlcmluZ0RlcGFydG1lbnRAc2NyaXB0ZWwuY29tMB4XDTEzMDYyMDE3NDMxOFoXDTEzMDcyMDE3NDMxOFowgbYxCzAJBgNVBAYTAlVTMQ0wCwYDVQQIDARPaGlvMREwDwYDVQQHDAhDb2x1bWJ1czEdMBsGA1UECgwUU2NyaXB0ZWwgQ29ycG9yYXRpb24xFDASBgNVBAsMC0VuZ2luZWVyaW5nMR0wGwYDVQQDDBRGaXJtd2FyZSBTaWduaW5nIEtleTExMC8GCSqGSIb3DQEJARYiRW5naW5lZXJpbmdEZXBhcnRtZW50QHNjcmlwdGVsLmNvbTCCAiIwDQYJKoZIhvcNAQEBBQADggIPADCCAgoCggIBAMG4RckojUwbf4vF/Hay+vnAo0CTdso2KAxY7AacN2dGCjIzJrh8KjgPylXnmUxNT8RiVy7sISX/TYatLbVY0euVFisow6IFW14poHbRMk+ORCXK7tYACZAiUQovMgeRtYVCRZ04MiOjUVBIr73wKKNap3st4AglW/v2s8KB64L4ZVVFK8d5ZQtSjNTTDo+0m3FWDlcWdKh7K2F8CRlkWgCf/qjs9z+B8eoZBQxrqOMVruA67KInfc2j8YIlCUyDl3PajFfqa9RWCemBcYjo1zzMcvWyxivoZX424Glznb5qsyNo36GcWqiEi0+kWSOHC/1wXBObL2GTXvGTy3eaWhi1ez3RS2xrtpFIPW2aJvVkYdR4WsQ4n5RrhwSmaZ8om1wGUee6RHwHW9E9t5d3xZ/mJP2+51YmTyu+NDjdZaJeJ9AvtC9tv6Mxmy22uoIxDzs6Nk9NykOROY+Mv29nmiN3MhttFBqdYA5gXGPQt5dbIzqVVfammoN1rUc5JzLuY5wOtTqbfclA+gKIpI+L4jtc6fz5wV+BAqncnnYw3n/liEwaFi1Rk7vRIy9iCKKk4bIrP4ByaMpvw/eTHpTt/NhL/5mknEmpOjAuMwvRaQ2pnhT/P7lLRFYqYbm0cfGXX8bzRTRZRh+vEygOoDIJ96EX230IIOSM3B01xq274sItAgMBAAEwDQYJKoZIhvcNAQEFBQADggIBAF7Yc6+pnbaS1K/BwI+rZRxWXYVfwPOR0Jr1y60PuarcLCHhxRiT++BDRN9QHiDaeQWSpLchyS4j77fbyrRxNySfxkKvz5IkYGlrdT2tmhZiDHjaz2u43QBVhBDxruIxvmgiKh6xgzIxT+Gmc1C/Mn0CHqoVDW4SKjTb2BXhWIYkQmjvO1V5hkLjFBcKcWEKpC6952Qu49F1DN6ggvZ1zNsqEySLUTH8Qkq2tjHTKkuqfDEn7XExBRe567uLA96JKo86xIVLy7QqZ6A5CABeYivhcVjDj8cokLVhhtmOH+7XLfd6O+qiSmiRnjV88QctghN/5wFEo9DObuushG+13czTtahnYxaQ5OeNxl8Ky9RTUgThFxZ5J1FoEOV9QbBLtJY4ujFlmoAbYDaWx4/GNrmlfQz0mFzHLeDLkPPBWUzTANwlM4QqSBtN4y5SpflQxz1O0gxxxK5+exjQaBubX3y4CisFkV5vfjszGG6DwAOUP7v1dDYlO5CZpjGhiQOSvqijQj9+n+FRz/uu7JehBSjJlkMHnrqrtVHi7ULb/bMigaoUQu7yxIkVIcTWCPafuvEfA7OkB37968N+B51uJOVdjVhj8AR1h5xNql1bFNQeZ8GDHCdwHiubpB8N85X0xO7GEWL7lIUmQyLgFKOp6CdbCD0A8qIq74LSRS3b9BXc";
            byte [] certificateBytes = Convert.FromBase64String(certificateText);
                        
            // use the RSA public certificate to decrypt the signature that was provided
            X509Certificate2 certificate = new X509Certificate2(certificateBytes);
            PublicKey publicKey = certificate.PublicKey;
            // The as cast yields null for any other key type, and the verification block below is
            // then skipped.
            RSACryptoServiceProvider rsaCryptoServiceProvider = publicKey.Key as RSACryptoServiceProvider;

            if (rsaCryptoServiceProvider != null)
            {
                // Checks PKCS#1 v1.5 signatures with the certificate's public key.
                RSAPKCS1SignatureDeformatter rsaDeformatter = new RSAPKCS1SignatureDeformatter(rsaCryptoServiceProvider);
                // .NET requires a hint as to how the signature was computed.
                rsaDeformatter.SetHashAlgorithm("MD5");

                // Hurray! It validated.
                if (rsaDeformatter.VerifySignature(hash, providedSignature)) {
                    // The JSON is deserialized only after the signature matches, and it replaces
                    // any firmware from an earlier call.
                    m_firmware = JsonConvert.DeserializeObject<ScriptouchFirmware>(content);
                } else {
                    throw new STException("Firmware signature is invalid");
                }                  
            }
        }

	    /// <summary>
	    /// get the validated and extracted firmware file
	    /// </summary>
	    public ScriptouchFirmware GetValidatedFirmware()
	    {
	        // Returns the last successfully verified firmware, or null if there is none; a later
	        // failed validation does not clear it.
	        return m_firmware;
	    }

    }
}
