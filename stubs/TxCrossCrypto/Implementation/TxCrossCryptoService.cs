// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using TA.TxCrossCrypto.Interfaces;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data;
using TxCrossCrypto.Interface.Enums;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// The library's one object per caller scope; block hashes live as long as it does.
    /// </summary>
    public class TxCrossCryptoService : ITxCrossCrypto
    {
        public TxCrossCryptoService(ICrossCryptoCallback callback, string storageRoot)
        {
            var keys = new KeyStorage(storageRoot, callback);
            var pkcs7 = new Pkcs7Signer(keys);
            var pkcs7Encryptor = new Pkcs7Encryptor(keys);
            var raw = new RawEncryptor(keys);
            var xml = new XmlService(keys);
            var soap = new SoapService(keys);
            Hash = new TxHash();
            Sign = new SignOperations { Pkcs7 = pkcs7, Raw = new RawSigner(keys), Xml = xml, Soap = soap };
            VerifySign = new VerifyOperations { Pkcs7 = pkcs7, Soap = soap };
            Encrypt = new EncryptOperations { Pkcs7 = pkcs7Encryptor, Raw = raw, Xml = xml, Soap = soap };
            Decrypt = new DecryptOperations { Pkcs7 = pkcs7Encryptor, Raw = raw, Soap = soap };
            ReenroleManager = new TxReenroleManager(keys);
            Keys = keys;
        }

        /// <summary>
        /// The provider name GetCspVersion reports.
        /// </summary>
        public const string ProviderName = "TxCrossCrypto stand-in provider";

        public TxHash Hash { get; }
        public SignOperations Sign { get; }
        public VerifyOperations VerifySign { get; }
        public EncryptOperations Encrypt { get; }
        public DecryptOperations Decrypt { get; }
        public TxReenroleManager ReenroleManager { get; }
        internal KeyStorage Keys { get; }

        public ITxCertStore OpenStore(StoreLocation location, string storeName) => new TxCertStore(location, storeName, Keys);

        /// <summary>
        /// The stand-in's own provider name and version, whatever provider type is asked for.
        /// </summary>
        public CspVersion GetCspVersion(CspType cspType)
        {
            var version = typeof(TxCrossCryptoService).Assembly.GetName().Version;
            return new CspVersion { ProvName = ProviderName, MajorVer = (uint)version.Major, MinorVer = (uint)version.Minor };
        }
    }
}
