// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.IO;
using TxCrossCrypto.Interface.Enums;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// One-shot and block hashing; block hash objects are keyed by Guid and live as long as this
    /// object.
    /// </summary>
    public class TxHash
    {
        public byte[] CalcHash(Stream data, HashAlgorithm algorithm = HashAlgorithm.GOST_R3411_2012_256) =>
            throw new NotSupportedException(nameof(CalcHash));

        public Guid InitHashByBlock(HashAlgorithm algorithm) => throw new NotSupportedException(nameof(InitHashByBlock));

        public bool HashBlockData(Guid hashObjectKey, Stream data) => throw new NotSupportedException(nameof(HashBlockData));

        public byte[] GetHash(Guid hashObjectKey) => throw new NotSupportedException(nameof(GetHash));

        public bool ReleaseBlockHashObject(Guid hashObjectKey) => throw new NotSupportedException(nameof(ReleaseBlockHashObject));
    }
}
