// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and the generated tangle
// classes. Not Unity's code: a plain stand-in written from the calls in Utils/IAP.cs. Every receipt is refused
// (IAPSecurityException) unless a test registered it first with CrossPlatformValidator.RegisterReceiptForTest.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        private class Receipt : IPurchaseReceipt
        {
            public string transactionID { get; set; }
            public string productID { get; set; }
            public DateTime purchaseDate { get; set; }
        }

        private static readonly Dictionary<string, Receipt> s_testReceipts = new Dictionary<string, Receipt>();

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>Tests only: makes Validate accept this receipt as a purchase of productId.</summary>
        public static void RegisterReceiptForTest(string receipt, string productId)
        {
            s_testReceipts[receipt] = new Receipt { transactionID = "test-" + (s_testReceipts.Count + 1), productID = productId, purchaseDate = DateTime.UtcNow };
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            Receipt receipt;
            if (unityIAPReceipt == null || !s_testReceipts.TryGetValue(unityIAPReceipt, out receipt))
                throw new IAPSecurityException("Receipt refused: there is no store");
            return new IPurchaseReceipt[] { receipt };
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
