// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using TA.TxCrossCrypto.Interfaces;
using TxCrossCrypto.Interface.Data;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// A key storage: the root folder itself (the local storage) or a token, a folder "slot&lt;N&gt;"
    /// of the root (the device in slot N), optionally with a file "pin" holding its PIN.
    /// </summary>
    public class StorageFolder
    {
        public const string SlotPrefix = "slot";
        public const string PinFile = "pin";
        public const int LocalType = 1;
        public const int TokenType = 2;

        /// <summary>
        /// The type number of the one kind of token the stand-in knows.
        /// </summary>
        public const uint FolderTokenType = 1;

        public const uint MaxPinLength = 32;
        public const int MaxPinTries = 3;

        public StorageFolder(string path, ITokenInfo tokenInfo)
        {
            Path = path;
            TokenInfo = tokenInfo;
        }

        public string Path { get; }

        /// <summary>
        /// Null for the local storage.
        /// </summary>
        public ITokenInfo TokenInfo { get; }

        public string Name => Path;

        public string VolumeLabel => System.IO.Path.GetFileName(System.IO.Path.TrimEndingDirectorySeparator(Path));

        public int Type => TokenInfo == null ? LocalType : TokenType;

        /// <summary>
        /// The token of a folder named "slot&lt;N&gt;"; null for any other folder.
        /// </summary>
        public static StorageFolder FromTokenFolder(string path)
        {
            var name = System.IO.Path.GetFileName(path);
            return name.StartsWith(SlotPrefix) && ulong.TryParse(name.Substring(SlotPrefix.Length), out var slot)
                ? new StorageFolder(path, new TokenSlot(slot, FolderTokenType))
                : null;
        }

        public List<KeyContainer> Containers() =>
            Directory.Exists(Path)
                ? Directory.GetFiles(Path, "*" + KeyContainer.Extension).OrderBy(f => f).Select(f => KeyContainer.Load(this, f)).ToList()
                : new List<KeyContainer>();

        public KeyContainer FindContainer(string name) =>
            Containers().FirstOrDefault(c => c.Name == name)
            ?? throw new CryptographicException($"Не найден контейнер [{name}] в хранилище [{Name}]");

        /// <summary>
        /// For a token with a PIN: asks the callback until the right PIN or the tries run out.
        /// </summary>
        public void Unlock(ICrossCryptoCallback callback)
        {
            var pinPath = System.IO.Path.Combine(Path, PinFile);
            if (TokenInfo == null || !File.Exists(pinPath)) return;
            var pin = File.ReadAllText(pinPath).Trim();
            for (var triesLeft = MaxPinTries; triesLeft > 0; triesLeft--)
            {
                var given = callback.GetPin(TokenInfo.TokenType.ToString(), MaxPinLength, triesLeft, MaxPinTries,
                                            triesLeft < MaxPinTries);
                if (given == null) throw new CryptographicException($"Для работы с токеном [{VolumeLabel}] нужен ПИН-код");
                if (given == pin) return;
            }
            throw new CryptographicException($"ПИН-код токена [{VolumeLabel}] введён неверно {MaxPinTries} раза");
        }

        public StorageInfoTx Describe() => new StorageInfoTx
        {
            Name = Name,
            VolumeLabel = VolumeLabel,
            Type = Type,
            HasSpace = Directory.Exists(Path),
            TokenInfo = TokenInfo
        };
    }
}
