using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
namespace TeltaLor.Utils
{
    internal static class X509
    {
        internal const string CaPublicKey = @"3082020A0282020100ADE82473F41437F39B9E2B57281C87BEDCB7DF38908C6E3CE657A078F775C2A2FEF56A6EF6004F28DBDE68866C4493B6B163FD14126BBF1FD2EA319B217ED1333CBA48F5DD79DFB3B8FF12F1219A4BC18A8671694A66666C8F7E3C70BFAD292206F3E4C0E680AEE24B8FB7997E94039FD347977C99482353E838AE4F0A6F832ED149578C8074B6DA2FD0388D7B0370211B75F2303CFA8FAEDDDA63ABEB164FC28E114B7ECF0BE8FFB5772EF4B27B4AE04C12250C708D0329A0E15324EC13D9EE19BF10B34A8C3F89A36151DEAC870794F46371EC2EE26F5B9881E1895C34796C76EF3B906279E6DBA49A2F26C5D010E10EDED9108E16FBB7F7A8F7C7E50207988F360895E7E237960D36759EFB0E72B11D9BBC03F94905D881DD05B42AD641E9AC0176950A0FD8DFD5BD121F352F28176CD298C1A80964776E4737BACEAC595E689D7F72D689C50641293E593EDD26F524C911A75AA34C401F46A199B5A73A516E863B9E7D72A712057859ED3E5178150B038F8DD02F05B23E7B4A1C4B730512FCC6EAE050137C439374B3CA74E78E1F0108D030D45B7136B407BAC130305C48B7823B98A67D608AA2A32982CCBABD83041BA2830341A1D605F11BC2B6F0A87C863B46A8482A88DC769A76BF1F6AA53D198FEB38F364DEC82B0D0A28FFF7DBE21542D422D0275DE179FE18E77088AD4EE6D98B3AC6DD27516EFFBC64F533434F0203010001";

        /// <summary>
        /// Pins the certificate authority by public key on top of the platform's policy result, so
        /// a chain or host name the platform rejects is refused whatever key it carries.
        /// </summary>
        public static bool ValidateAgainstCertificateAuthority(
            HttpRequestMessage request,
            X509Certificate2 certificate,
            X509Chain chain,
            SslPolicyErrors policyErrors)
        {
            // Some platforms pass an empty chain, so it is built here before the authority can be
            // picked out.
            if (chain.ChainElements.Count == 0)
            {
                chain.Build(certificate);
            }

            // Takes the third chain element, or the last one if the chain is shorter. With leaf,
            // intermediate and root, that is the root.
            var cert = chain.ChainElements.Cast<X509ChainElement>().Take(3).LastOrDefault()
                ?.Certificate;
            // Compares the hex public key exactly. A policy error, a missing element, or any other
            // key rejects the connection.
            return policyErrors == SslPolicyErrors.None && (cert?.GetPublicKeyString() == CaPublicKey);
        }
    }
}
