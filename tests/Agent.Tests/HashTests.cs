/*
 * Checks the agent's hashing requests against GOST R 34.11 digests, using the 2012 standard's
 * example values or digests computed locally with BouncyCastle. Gost3411GetHash and MrCalcHash
 * hash in one request. The block-hash requests form a sequence on one connection:
 * GetHashObjectByHash issues a key, HashData feeds chunks under it, GetHash and GetHashTyped read
 * the result, and ReleaseHash frees the key, after which the key must be rejected. Replies carry
 * base64 hashes, which Hex turns into lowercase hex before comparison.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using TxCrossCrypto.Implementation;
using Xunit;

namespace Agent.Tests
{
    /// <summary>
    /// The hashing jobs and the provider version, through the agent's request path.
    /// </summary>
    public class HashTests
    {
        // GOST R 34.11-2012, example 1: 63 ASCII bytes and their 256- and 512-bit hashes.
        private static readonly byte[] Message = Encoding.ASCII.GetBytes("012345678901234567890123456789012345678901234567890123456789012");
        /// <summary>
        /// Lowercase hex, the form Hex produces.
        /// </summary>
        private const string Hash256 = "9d151eefd8590b89daa6ba6cb74af9275dd051026bb149a452fd84e5e57b5500";
        private const string Hash512 = "1b54d01a4af5b9d5cc3d86d68d285462b19abc2475222f35c085122be4ba1ffa00ad30f8767b3a82384c6574f024c311e2a481332b08ef7f41797891c1646f48";

        [Fact]
        public async Task Gost3411GetHash_HashesWithGost2012_256()
        {
            using var client = new AgentClient();

            var reply = await client.Call(new { methodName = "Gost3411GetHash", data = Convert.ToBase64String(Message) });
            // Empty data must hash as the empty message; its expected value is computed locally
            // rather than written as a constant.
            var empty = await client.Call(new { methodName = "Gost3411GetHash", data = "" });

            Assert.Equal(Hash256, Hex(reply.GetProperty("hash").GetString()));
            Assert.Equal(Convert.ToHexStringLower(Digest(new Gost3411_2012_256Digest(), Array.Empty<byte>())),
                Hex(empty.GetProperty("hash").GetString()));
        }

        [Fact]
        public async Task MrCalcHash_UsesGost2012_256ByDefault()
        {
            using var client = new AgentClient();

            var reply = await client.Call(new { methodName = "MrCalcHash", content = Convert.ToBase64String(Message) });

            Assert.Equal(Hash256, Hex(reply.GetProperty("hash_content").GetString()));
        }

        /// <summary>
        /// The uppercase name checks that algorithm names are matched without regard to case. The
        /// null row is filled below with the BouncyCastle Gost3411Digest, the GOST R 34.11-94 hash.
        /// </summary>
        [Theory]
        [InlineData("provgost2012256", Hash256)]
        [InlineData("PROVGOST2012512", Hash512)]
        [InlineData("provgost2001dh", null)]
        public async Task BlockHash_OverRequestsOfOneConnection_EqualsOneShotDigest(string hashAlgorithm, string expected)
        {
            expected ??= Convert.ToHexStringLower(Digest(new Gost3411Digest(), Message));
            using var client = new AgentClient();

            var key = (await client.Call(new { methodName = "GetHashObjectByHash", hashAlgorithm })).GetProperty("hashObjectKey").GetString();
            // The 63-byte message goes in as 25, 25 and 13 bytes, so the result holds only if the
            // hash state carries across requests.
            foreach (var chunk in Message.Chunk(25))
            {
                var fed = await client.Call(new { methodName = "HashData", hashObjectKey = key, data = Convert.ToBase64String(chunk) });
                Assert.True(fed.GetProperty("result").GetBoolean());
            }
            var hash = await client.Call(new { methodName = "GetHash", hashObjectKey = key });
            // GetHashTyped must still give the same value after GetHash, so reading the hash does
            // not end the object.
            var typed = await client.Call(new { methodName = "GetHashTyped", hashObjectKey = key });
            var released = await client.Call(new { methodName = "ReleaseHash", hashObjectKey = key });

            Assert.Equal(expected, Hex(hash.GetProperty("hash").GetString()));
            Assert.Equal(expected, Hex(typed.GetProperty("hash").GetString()));
            Assert.True(released.GetProperty("result").GetBoolean());
            // After release, all three methods must fail with "не найден"; data is sent empty only
            // so that HashData's request has the field.
            foreach (var method in new[] { "GetHash", "HashData", "ReleaseHash" })
                AssertError(await client.Call(new { methodName = method, hashObjectKey = key, data = "" }), "не найден");
        }

        [Fact]
        public async Task BlockHash_NeverIssuedKeyOrUnknownAlgorithm_IsError()
        {
            using var client = new AgentClient();

            // A fresh Guid is a key the agent never issued; an unsupported algorithm name must be
            // rejected with its own message.
            AssertError(await client.Call(new { methodName = "GetHash", hashObjectKey = Guid.NewGuid() }), "не найден");
            AssertError(await client.Call(new { methodName = "GetHashObjectByHash", hashAlgorithm = "sha256" }), "Unsupported hash algorithm");
        }

        [Fact]
        public async Task GetCspVersion_ReportsStandInNameAndAssemblyVersion()
        {
            using var client = new AgentClient();
            // The expected version is taken from the assembly holding TxHash, and only its major
            // and minor parts are compared.
            var version = typeof(TxHash).Assembly.GetName().Version;

            var reply = await client.Call(new { methodName = "GetCSPVersion" });

            Assert.Equal(TxCrossCryptoService.ProviderName, reply.GetProperty("name").GetString());
            Assert.Equal(version.Major, reply.GetProperty("major").GetInt32());
            Assert.Equal(version.Minor, reply.GetProperty("minor").GetInt32());
        }

        /// <summary>
        /// An error reply must have a category field and an error text containing the given
        /// fragment.
        /// </summary>
        private static void AssertError(JsonElement reply, string message)
        {
            Assert.True(reply.TryGetProperty("category", out _));
            Assert.Contains(message, reply.GetProperty("error").GetString());
        }

        private static string Hex(string base64) => Convert.ToHexStringLower(Convert.FromBase64String(base64));

        /// <summary>
        /// One-shot BouncyCastle hash: GetDigestSize sizes the output buffer, and DoFinal writes
        /// the result into it.
        /// </summary>
        private static byte[] Digest(IDigest digest, byte[] data)
        {
            digest.BlockUpdate(data, 0, data.Length);
            var hash = new byte[digest.GetDigestSize()];
            digest.DoFinal(hash, 0);
            return hash;
        }
    }
}
