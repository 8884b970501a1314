// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.IO;
using TA.TxCrossCrypto.Interfaces;
using TxCrossCrypto.Implementation;
using TxCrossCrypto.Interface.Base;

namespace TA.TxCrossCrypto.Wrapper
{
    /// <summary>
    /// Creates the library's entry object.
    /// </summary>
    public static class TxCrossCryptoFactoryWrapper
    {
        /// <summary>
        /// Root folder of the key containers and tokens (a setting; the agent sets it from its
        /// configuration).
        /// </summary>
        public static string StorageRoot { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".txcrosscrypto");

        public static ITxCrossCrypto Create(ICrossCryptoCallback callback) => new TxCrossCryptoService(callback, StorageRoot);
    }
}
