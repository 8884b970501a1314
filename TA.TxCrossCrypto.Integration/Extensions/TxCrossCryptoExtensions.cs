/*
 * Extension methods on the crypto library that build certificate validators and find certificates
 * for the handlers. The validators are CertificateTxValidator instances with different options. A
 * lookup either opens a store by location and name and passes the validator to the store's find
 * method, or loads a certificate from base64 and validates it directly. GetCertificateBySearchType
 * picks the lookup from a search parameter, and GetCertificates and GetCertificate apply it to a
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Processor.Interfaces.DTO.BaseInfo;
using TA.TxCrossCrypto.Integration.Interfaces;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TA.TxCrossCrypto.Integration.Extensions
{
    /// <summary>
    /// Finding and checking certificates for the handlers.
    /// </summary>
    public static class TxCrossCryptoExtensions
    {
        /// <summary>
        /// The given parameters alone decide the checks.
        /// </summary>
        public static ICertificateTxValidator CreateValidator(this ITxCrossCrypto crypto, AdditionalCertParams certParams) =>
            new CertificateTxValidator(certParams);

        /// <summary>
        /// No additional parameters; a private key is required.
        /// </summary>
        public static ICertificateTxValidator CreateValidatorOnlyForPrivateKey(this ITxCrossCrypto crypto) =>
            new CertificateTxValidator(null, onlyWithPrivateKey: true);

        /// <summary>
        /// Certificates with a private key that have not expired at the given date.
        /// </summary>
        public static ICertificateTxValidator CreateValidatorForReenroll(this ITxCrossCrypto crypto, AdditionalCertParams certParams,
                                                                         DateTime validAt) =>
            new CertificateTxValidator(new AdditionalCertParams { CheckChain = certParams.CheckChain, CheckCrl = certParams.CheckCrl,
                                                                  CheckTimeValidity = false, GostOnly = certParams.GostOnly },
                                       onlyWithPrivateKey: true, notExpiredAt: validAt);

        /// <summary>
        /// The store defaults to the current user's. The validator goes to the store's search,
        /// which decides what happens when nothing matches.
        /// </summary>
        public static X509Certificate2Tx GetCertificateByThumbprint(this ITxCrossCrypto crypto, string thumbprint, string storeName,
                                                                    ICertificateTxValidator validModel,
                                                                    StoreLocation location = StoreLocation.CurrentUser) =>
            crypto.OpenStore(location, storeName).FindByThumb(thumbprint, validModel);

        public static X509Certificate2Tx GetCertificateByThumbprintInMachineStore(this ITxCrossCrypto crypto, string thumbprint,
                                                                                  string storeName, ICertificateTxValidator validModel) =>
            crypto.GetCertificateByThumbprint(thumbprint, storeName, validModel, StoreLocation.LocalMachine);

        /// <summary>
        /// Unlike the thumbprint search, this one has no location choice and always uses the
        /// current user's stores.
        /// </summary>
        public static X509Certificate2Tx GetCertificateBySerialNumber(this ITxCrossCrypto crypto, string serialNumber, string storeName,
                                                                      ICertificateTxValidator validModel) =>
            crypto.OpenStore(StoreLocation.CurrentUser, storeName).FindBySerialNumber(serialNumber, validModel);

        /// <summary>
        /// The certificate given as base64 DER, if it passes the checks.
        /// </summary>
        public static X509Certificate2Tx GetCertificateByPublicKey(this ITxCrossCrypto crypto, string base64Certificate,
                                                                   ICertificateTxValidator validModel)
        {
            // Null or empty input fails with ArgumentException before any decoding. Text that is
            // not base64 fails in Convert with a FormatException.
            if (string.IsNullOrEmpty(base64Certificate))
                throw new ArgumentException("Передано пустое описание сертификата!");
            // The bytes are loaded as one certificate and wrapped before validation.
            var certificate = new X509Certificate2Tx(X509CertificateLoader.LoadCertificate(Convert.FromBase64String(base64Certificate)));
            // A null validator accepts any certificate that loads.
            if (validModel == null || validModel.IsValid(certificate)) return certificate;
            // A rejected certificate is disposed here, since the caller never receives it.
            certificate.Dispose();
            throw new CryptographicException("Переданный сертификат не прошёл проверку действительности!");
        }

        /// <summary>
        /// Another name for GetCertificateByPublicKey, with the same checks.
        /// </summary>
        public static X509Certificate2Tx CreateCertByPublicKeyBase64(this ITxCrossCrypto crypto, string base64Certificate,
                                                                     ICertificateTxValidator validModel) =>
            crypto.GetCertificateByPublicKey(base64Certificate, validModel);

        /// <summary>
        /// One certificate from the request's store in the current user's stores, checked as the
        /// request asks.
        /// </summary>
        public static X509Certificate2Tx GetCertificateBySearchType(this ITxCrossCrypto crypto, MinimalInputUniversalObjectDto input,
                                                                    CertFindParams findParams)
        {
            // One validator, built from the request's defaults, serves every search type.
            var validator = crypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(input));
            // subjectName searches by subject and personalCertThumb by thumbprint, both in the
            // current user's store named by the request. Any other type, including one not listed
            // here, treats DataToSearch as a base64 certificate and ignores the store name.
            return findParams.TypeToSearchBy switch
            {
                CertParams.subjectName => crypto.OpenStore(StoreLocation.CurrentUser, input.StoreName)
                                                .FindBySubjectName(findParams.DataToSearch, validator),
                CertParams.personalCertThumb => crypto.GetCertificateByThumbprint(findParams.DataToSearch, input.StoreName, validator),
                _ => crypto.GetCertificateByPublicKey(findParams.DataToSearch, validator)
            };
        }

        public static List<X509Certificate2Tx> GetCertificates(this ITxCrossCrypto crypto, List<CertFindParams> findParams,
                                                               MinimalInputUniversalObjectDto input)
        {
            // The results keep the order of findParams, so an empty list gives an empty list.
            var certificates = new List<X509Certificate2Tx>();
            try
            {
                foreach (var param in findParams) certificates.Add(crypto.GetCertificateBySearchType(input, param));
                return certificates;
            }
            catch
            {
                // If any search throws, the certificates already found are disposed before the
                // rethrow, so the caller gets either all of them or none.
                certificates.ForEach(c => c.Dispose());
                throw;
            }
        }

        /// <summary>
        /// The first of the certificates asked for; null when none is asked for.
        /// </summary>
        public static X509Certificate2Tx GetCertificate(this ITxCrossCrypto crypto, List<CertFindParams> findParams,
                                                        MinimalInputUniversalObjectDto input) =>
            findParams.Count == 0 ? null : crypto.GetCertificateBySearchType(input, findParams.First());
    }
}
