// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.IO;
using System.Security.Cryptography.Xml;
using System.Xml;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// XMLDSig signing and XML Encryption of whole documents.
    /// </summary>
    public class XmlService
    {
        private readonly KeyStorage _keys;

        public XmlService(KeyStorage keys)
        {
            _keys = keys;
        }

        /// <summary>
        /// Appends to the document element an enveloped signature over the whole document, with
        /// the signer's certificate in KeyInfo.
        /// </summary>
        public void Sign(Stream content, Stream output, X509Certificate2Tx certificate)
        {
            var document = Load(content);
            using var key = _keys.GetPrivateKey(certificate);
            var signedXml = new SignedXml(document) { SigningKey = key };
            var reference = new Reference("");
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            reference.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(reference);
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(certificate.Certificate));
            signedXml.ComputeSignature();
            document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
            document.Save(output);
        }

        /// <summary>
        /// Replaces the document element by its EncryptedData: an AES key encrypted for the certificate.
        /// </summary>
        public void Encrypt(Stream content, Stream output, X509Certificate2Tx certificate)
        {
            var document = Load(content);
            var encrypted = new EncryptedXml(document).Encrypt(document.DocumentElement, certificate.Certificate);
            EncryptedXml.ReplaceElement(document.DocumentElement, encrypted, false);
            document.Save(output);
        }

        /// <summary>
        /// The document as it is, whitespace included, so signatures and decryption keep it intact.
        /// </summary>
        public static XmlDocument Load(Stream content)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            document.Load(content);
            return document;
        }
    }
}
