// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Data.CheckSignDto;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// WS-Security signatures over the SOAP Body, and Body encryption.
    /// </summary>
    public class SoapService
    {
        private const string WsseNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string WsuNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        private const string TokenProfile = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3";
        private const string Base64Encoding = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary";

        private readonly KeyStorage _keys;

        public SoapService(KeyStorage keys)
        {
            _keys = keys;
        }

        /// <summary>
        /// For each signer a Security header for its actor with its certificate as a
        /// BinarySecurityToken and a signature over the Body.
        /// </summary>
        public void Sign(Stream content, Stream output, List<XmlSigner> signers)
        {
            var document = XmlService.Load(content);
            var envelope = document.DocumentElement;
            var body = Child(envelope, "Body") ?? throw new CryptographicException("В сообщении SOAP нет элемента Body");
            var bodyId = body.GetAttribute("Id", WsuNs);
            if (bodyId.Length == 0)
            {
                bodyId = "id-" + Guid.NewGuid().ToString("N");
                body.SetAttribute("xmlns:wsu", WsuNs);
                SetAttribute(body, "wsu", "Id", WsuNs, bodyId);
            }
            var header = Child(envelope, "Header");
            if (header == null)
            {
                header = document.CreateElement(envelope.Prefix, "Header", envelope.NamespaceURI);
                envelope.InsertBefore(header, body);
            }
            foreach (var signer in signers) header.AppendChild(CreateSecurity(document, bodyId, signer));
            document.Save(output);
        }

        /// <summary>
        /// Checks every signature of the message with the certificate its KeyInfo points to.
        /// </summary>
        public IVerifyResult Verify(Stream content)
        {
            var document = XmlService.Load(content);
            var result = new VerifyResult();
            foreach (XmlElement signature in document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl))
            {
                var info = new SignerVerifyInfo();
                try
                {
                    var signedXml = new WsuSignedXml(document);
                    signedXml.LoadXml(signature);
                    var link = signedXml.KeyInfo.OfType<KeyInfoNode>()
                                        .Select(n => n.Value.GetElementsByTagName("Reference", WsseNs).OfType<XmlElement>().FirstOrDefault())
                                        .FirstOrDefault(r => r != null)?.GetAttribute("URI");
                    var token = link?.StartsWith('#') == true ? signedXml.GetIdElement(document, link.Substring(1)) : null;
                    if (token == null) throw new CryptographicException("Не найден сертификат подписанта (BinarySecurityToken)");
                    info.Certificate = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(token.InnerText));
                    info.IsValidSign = signedXml.CheckSignature(info.Certificate, true);
                    if (!info.IsValidSign) info.ErrorMessage = "Подпись не верна";
                }
                catch (Exception ex) when (ex is CryptographicException or FormatException)
                {
                    info.ErrorMessage = ex.Message;
                }
                result.Signers.Add(info);
            }
            return result;
        }

        /// <summary>
        /// Replaces the Body's content by its EncryptedData, the AES key encrypted for the recipient;
        /// the sender takes no part.
        /// </summary>
        public void Encrypt(Stream content, Stream output, X509Certificate2Tx recipient, X509Certificate2Tx sender)
        {
            if (recipient == null) throw new ArgumentException("Не передан сертификат получателя");
            var document = XmlService.Load(content);
            var body = Child(document.DocumentElement, "Body") ?? throw new CryptographicException("В сообщении SOAP нет элемента Body");
            using var aes = Aes.Create();
            using var publicKey = recipient.Certificate.GetRSAPublicKey();
            var key = new EncryptedKey { EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncRSAOAEPUrl) };
            key.CipherData.CipherValue = EncryptedXml.EncryptKey(aes.Key, publicKey, true);
            key.KeyInfo.AddClause(new KeyInfoX509Data(recipient.Certificate));
            var encrypted = new EncryptedData
            {
                Type = EncryptedXml.XmlEncElementContentUrl,
                EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncAES256Url)
            };
            encrypted.CipherData.CipherValue = new EncryptedXml(document).EncryptData(body, aes, true);
            encrypted.KeyInfo.AddClause(new KeyInfoEncryptedKey(key));
            EncryptedXml.ReplaceElement(body, encrypted, true);
            document.Save(output);
        }

        /// <summary>
        /// Decrypts every EncryptedData with the key of the given certificate it was encrypted for.
        /// </summary>
        public void Decrypt(Stream content, Stream output, List<X509Certificate2Tx> certificates)
        {
            var document = XmlService.Load(content);
            var encryptedXml = new EncryptedXml(document);
            foreach (var element in document.GetElementsByTagName("EncryptedData", EncryptedXml.XmlEncNamespaceUrl).OfType<XmlElement>().ToList())
            {
                var encrypted = new EncryptedData();
                encrypted.LoadXml(element);
                var key = encrypted.KeyInfo.OfType<KeyInfoEncryptedKey>().FirstOrDefault()?.EncryptedKey
                          ?? throw new CryptographicException("В EncryptedData нет зашифрованного ключа");
                var recipient = key.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.Cast<X509Certificate2>())
                                   .Select(c => certificates.FirstOrDefault(my => my.Thumbprint == c.Thumbprint))
                                   .FirstOrDefault(my => my != null)
                                ?? throw new CryptographicException("Не найден сертификат получателя зашифрованного сообщения");
                using var privateKey = _keys.GetPrivateKey(recipient);
                using var aes = Aes.Create();
                aes.Key = EncryptedXml.DecryptKey(key.CipherData.CipherValue, privateKey,
                                                  key.EncryptionMethod.KeyAlgorithm == EncryptedXml.XmlEncRSAOAEPUrl);
                encryptedXml.ReplaceData(element, encryptedXml.DecryptData(encrypted, aes));
            }
            document.Save(output);
        }

        /// <summary>
        /// Decrypts with the keys of the certificates in the personal stores and on the tokens.
        /// </summary>
        public void Decrypt(Stream content, Stream output)
        {
            var certificates = _keys.CertificatesWithKeysAndTokens();
            try
            {
                Decrypt(content, output, certificates);
            }
            finally
            {
                certificates.ForEach(c => c.Dispose());
            }
        }

        /// <summary>
        /// The signer's Security header: the certificate as a BinarySecurityToken and a signature
        /// over the element with the body's id that points to that token.
        /// </summary>
        private XmlElement CreateSecurity(XmlDocument document, string bodyId, XmlSigner signer)
        {
            var envelope = document.DocumentElement;
            var security = document.CreateElement("wsse", "Security", WsseNs);
            if (!string.IsNullOrEmpty(signer.Actor))
                SetAttribute(security, envelope.Prefix, "actor", envelope.NamespaceURI, signer.Actor);
            var tokenId = "x509-" + Guid.NewGuid().ToString("N");
            var token = document.CreateElement("wsse", "BinarySecurityToken", WsseNs);
            token.SetAttribute("xmlns:wsu", WsuNs);
            token.SetAttribute("EncodingType", Base64Encoding);
            token.SetAttribute("ValueType", TokenProfile);
            SetAttribute(token, "wsu", "Id", WsuNs, tokenId);
            token.InnerText = Convert.ToBase64String(signer.Certificate.RawData);
            security.AppendChild(token);

            using var key = _keys.GetPrivateKey(signer.Certificate);
            var signedXml = new WsuSignedXml(document) { SigningKey = key };
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
            var reference = new Reference("#" + bodyId);
            reference.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(reference);
            var tokenReference = document.CreateElement("wsse", "SecurityTokenReference", WsseNs);
            var tokenLink = (XmlElement)tokenReference.AppendChild(document.CreateElement("wsse", "Reference", WsseNs));
            tokenLink.SetAttribute("URI", "#" + tokenId);
            tokenLink.SetAttribute("ValueType", TokenProfile);
            signedXml.KeyInfo.AddClause(new KeyInfoNode(tokenReference));
            if (!string.IsNullOrEmpty(signer.Id)) signedXml.Signature.Id = signer.Id;
            signedXml.ComputeSignature();
            security.AppendChild(document.ImportNode(signedXml.GetXml(), true));
            return security;
        }

        private static XmlElement Child(XmlElement parent, string localName) =>
            parent.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == localName && e.NamespaceURI == parent.NamespaceURI);

        private static void SetAttribute(XmlElement element, string prefix, string localName, string ns, string value)
        {
            var attribute = element.OwnerDocument.CreateAttribute(prefix, localName, ns);
            attribute.Value = value;
            element.SetAttributeNode(attribute);
        }

        /// <summary>
        /// SignedXml that also resolves references to wsu:Id, each id only when it is unique.
        /// </summary>
        private class WsuSignedXml : SignedXml
        {
            public WsuSignedXml(XmlDocument document) : base(document)
            {
            }

            public override XmlElement GetIdElement(XmlDocument document, string idValue)
            {
                var element = base.GetIdElement(document, idValue);
                if (element != null) return element;
                var found = document.GetElementsByTagName("*").OfType<XmlElement>()
                                    .Where(e => e.GetAttribute("Id", WsuNs) == idValue).Take(2).ToList();
                return found.Count == 1 ? found[0] : null;
            }
        }
    }
}
