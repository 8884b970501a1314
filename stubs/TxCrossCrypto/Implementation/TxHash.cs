// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Utilities;
using HashAlgorithm = TxCrossCrypto.Interface.Enums.HashAlgorithm;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// One-shot and block hashing; block hash objects are keyed by Guid and live as long as this
    /// object.
    /// </summary>
    public class TxHash
    {
        private readonly Dictionary<Guid, IDigest> _blockHashes = new();

        public byte[] CalcHash(Stream data, HashAlgorithm algorithm = HashAlgorithm.GOST_R3411_2012_256)
        {
            var digest = CreateDigest(algorithm);
            Update(digest, data);
            return Finish(digest);
        }

        public Guid InitHashByBlock(HashAlgorithm algorithm)
        {
            var key = Guid.NewGuid();
            _blockHashes.Add(key, CreateDigest(algorithm));
            return key;
        }

        public bool HashBlockData(Guid hashObjectKey, Stream data)
        {
            Update(GetBlockHash(hashObjectKey), data);
            return true;
        }

        /// <summary>
        /// The hash of all data fed so far; the object itself stays as it is.
        /// </summary>
        public byte[] GetHash(Guid hashObjectKey) => Finish((IDigest)((IMemoable)GetBlockHash(hashObjectKey)).Copy());

        public bool ReleaseBlockHashObject(Guid hashObjectKey) =>
            _blockHashes.Remove(hashObjectKey) ? true : throw NotFound(hashObjectKey);

        private IDigest GetBlockHash(Guid hashObjectKey) =>
            _blockHashes.TryGetValue(hashObjectKey, out var digest) ? digest : throw NotFound(hashObjectKey);

        private static CryptographicException NotFound(Guid hashObjectKey) =>
            new($"Объект хэширования [{hashObjectKey}] не найден или уже освобождён");

        private static IDigest CreateDigest(HashAlgorithm algorithm) => algorithm switch
        {
            HashAlgorithm.GOST_R3411_94       => new Gost3411Digest(),
            HashAlgorithm.GOST_R3411_2012_256 => new Gost3411_2012_256Digest(),
            HashAlgorithm.GOST_R3411_2012_512 => new Gost3411_2012_512Digest(),
            HashAlgorithm.SHA1                => new Sha1Digest(),
            HashAlgorithm.SHA256              => new Sha256Digest(),
            HashAlgorithm.SHA384              => new Sha384Digest(),
            HashAlgorithm.SHA512              => new Sha512Digest(),
            _                                 => throw new CryptographicException($"Неподдерживаемый алгоритм хэширования [{algorithm}]")
        };

        private static void Update(IDigest digest, Stream data)
        {
            var buffer = new byte[81920];
            int read;
            while ((read = data.Read(buffer, 0, buffer.Length)) > 0)
                digest.BlockUpdate(buffer, 0, read);
        }

        private static byte[] Finish(IDigest digest)
        {
            var hash = new byte[digest.GetDigestSize()];
            digest.DoFinal(hash, 0);
            return hash;
        }
    }
}
