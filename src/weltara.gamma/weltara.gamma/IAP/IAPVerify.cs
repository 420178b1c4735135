/*
 * Checks a purchase's signature as an RSA PKCS#1 v1.5 signature with SHA-1 over the UTF-8 bytes of
 * the signed data, using the Base64 public key in IAPConstants. Any exception, such as a malformed
 * key or signature, gives false instead of throwing. productId and transactionId are not used.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace WeltaRa.Gamma.IAP
{
    public class IAPVerify : IInAppBillingVerifyPurchase
    {
        public Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null)
        {
            try
            {
                using (var rsa = RSA.Create())
                {
                    rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(IAPConstants.PublicKey), out _);
                    return Task.FromResult(rsa.VerifyData(Encoding.UTF8.GetBytes(signedData),
                        Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
                }
            }
            catch (Exception)
            {
                return Task.FromResult(false);
            }
        }
    }
}
