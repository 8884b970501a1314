/*
 * Extension methods that map a certificate-request input DTO onto the crypto library's request
 * parameters and map the library's results back to the output DTO. Nothing is validated; values
 * are copied or converted field by field.
 */
using System.Security.Cryptography.X509Certificates;
using Helpers.Strings;
using Processor.Interfaces.DTO.CertOperation.CreateCertificateRequest;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Data.ReenroleManager;
using TxCrossCrypto.Interface.Enums;

namespace Processor.Support
{
    public static class DtoConverter
    {
        /// <summary>
        /// The caller supplies the store location, since the input carries none; the numeric
        /// provider code is cast straight to CspType.
        /// </summary>
        public static CertRequestParams ConvertToCertReq(this InputDto input, StoreLocation storeLocation)
        {
            return new CertRequestParams
            {
                DN = input.Dn,
                EKU = input.Eku,
                ExportedKey = input.ExportedKey,
                IdentificationKind = input.IdentificationKind,
                LocalProvider = (CspType)input.LocalProvider,
                Months = input.Months,
                Password = input.Password,
                StoreLocation = storeLocation,
                StorageName = input.StorageName,
                AltNames = AltNamesConverter.ConvertAltNames(input.AltNames)
            };
        }

        /// <summary>
        /// The token variant carries token details instead of store, storage, password, key export
        /// and validity months.
        /// </summary>
        public static TokenCertRequestParams ConvertToTokenReq(this InputDto input)
        {
            return new TokenCertRequestParams()
            {
                TokenInfo = TxCrossTokenInfo.ConvertTokenInfo(input.TokenInfo),
                IdentificationKind = input.IdentificationKind,
                LocalProvider = (CspType)input.LocalProvider,
                EKU = input.Eku,
                DN = input.Dn,
                AltNames = AltNamesConverter.ConvertAltNames(input.AltNames)
            };
        }

        /// <summary>
        /// Names pass through ConvertToBase64, and the request bytes become standard base64, e.g.
        /// bytes 1, 2, 3 give "AQID"; certExpired is false unless the caller passes it.
        /// </summary>
        public static OutputDto ConvertOutDto(this ICertRequestResult res, byte[] resContent, bool certExpired = false)
        {
            return new OutputDto()
            {
                ContainerName = res.ContainerName.ConvertToBase64(),
                BdRequest = System.Convert.ToBase64String(resContent),
                VolumeLabel = res.VolumeLabel,
                StorageName = res.StorageName,
                StorageNameBase64 = res.StorageName.ConvertToBase64(),
                StorageType = res.StorageType,
                CertExpired = certExpired
            };
        }
        /// <summary>
        /// The short result fills only the container name, request and expiry, leaving the volume
        /// label and storage fields at their defaults.
        /// </summary>
        public static OutputDto ConvertOutDto(this IShortCertRequestResult res, byte[] resContent, bool certExpired = false)
        {
            return new OutputDto()
            {
                ContainerName = res.ContainerName.ConvertToBase64(),
                BdRequest = System.Convert.ToBase64String(resContent),
                CertExpired = certExpired,
            };
        }
    }
}
