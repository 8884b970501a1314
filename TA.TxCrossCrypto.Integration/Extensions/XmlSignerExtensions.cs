/*
 * Turns the request's SOAP signer entries into the library's XML signers. Each signer keeps its
 * actor and id, and its certificate is looked up by thumbprint in the "My" store. The lookup uses
 * a validator built from the request's certificate checks.
 */
using System.Collections.Generic;
using Processor.Interfaces.DTO.Sign.SignSoap;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;
using LibraryXmlSigner = TxCrossCrypto.Interface.XmlSigner;

namespace TA.TxCrossCrypto.Integration.Extensions
{
    public static class XmlSignerExtensions
    {
        /// <summary>
        /// The request's SOAP signers with their certificates from the current user's personal
        /// store; the caller disposes the certificates.
        /// </summary>
        public static List<LibraryXmlSigner> ConvertXmlSigners(this ITxCrossCrypto crypto, XmlSignerInfo signerInfo,
                                                               AdditionalCertParams certParams)
        {
            var signers = new List<LibraryXmlSigner>();
            // A null signerInfo or a null signer list gives an empty result, and a fresh validator
            // is created for each signer.
            foreach (var signer in signerInfo?.XmlSigners ?? new List<XmlSigner>())
            {
                signers.Add(new LibraryXmlSigner
                {
                    Certificate = crypto.GetCertificateByThumbprint(signer.Thumb, "My", crypto.CreateValidator(certParams)),
                    Actor = signer.Actor,
                    Id = signer.Id
                });
            }
            return signers;
        }
    }
}
