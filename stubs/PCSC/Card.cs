// Stand-in for the signature card in the PC/SC reader (CardOS 5.3, ISO 7816-4 APDUs): it answers the commands
// Fiskalschnittstelle sends. Its EC P-256 signing key, a CA certificate and a user certificate issued by that CA for
// the key are made by BouncyCastle when the card is first used. Its PIN is the environment variable
// PCSC_STANDIN_PIN, 123456 when that is unset; a wrong PIN leaves signing refused.
using System;
using System.Collections.Generic;
using System.Linq;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.X509;

namespace PCSC
{
    internal class Card
    {
        private static readonly SecureRandom Random = new SecureRandom();
        private readonly string pin = Environment.GetEnvironmentVariable("PCSC_STANDIN_PIN") ?? "123456";
        private readonly byte[] serial = SecureRandom.GetNextBytes(Random, 8);
        // Files by path from the MF; a DF has no content.
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private readonly AsymmetricCipherKeyPair userKey = NewKey();
        private string selected;
        private bool pinVerified;
        private int triesLeft = 3;

        public Card()
        {
            var caKey = NewKey();
            var caName = new X509Name("CN=PC/SC stand-in CA");
            files["1FFF"] = null;
            files["11606301"] = Certificate(caName, caName, caKey.Public, caKey.Private);
            files["1160C001"] = Certificate(caName, new X509Name("CN=PC/SC stand-in signer"), userKey.Public, caKey.Private);
        }

        private static AsymmetricCipherKeyPair NewKey()
        {
            var generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(SecObjectIdentifiers.SecP256r1, Random));
            return generator.GenerateKeyPair();
        }

        private static byte[] Certificate(X509Name issuer, X509Name subject, AsymmetricKeyParameter publicKey, AsymmetricKeyParameter issuerKey)
        {
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(new BigInteger(63, Random).Add(BigInteger.One));
            generator.SetIssuerDN(issuer);
            generator.SetSubjectDN(subject);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(2));
            generator.SetPublicKey(publicKey);
            return generator.Generate(new Asn1SignatureFactory("SHA256withECDSA", issuerKey, Random)).GetEncoded();
        }

        /// <summary>Answers one command APDU with its response data and status word.</summary>
        public byte[] Transmit(byte[] apdu)
        {
            if (apdu.Length < 4)
                return Sw(0x6700);
            // Header only; header + Le; header + Lc + data [+ Le]; lengths short or extended (a 00 byte first).
            bool ext = apdu.Length > 5 && apdu[4] == 0;
            int start = ext ? 7 : 5, lc = 0, le = 0;
            if (apdu.Length == 5)
                le = apdu[4] == 0 ? 256 : apdu[4];
            else if (ext && apdu.Length == 7)
                le = apdu[5] << 8 | apdu[6];
            else if (apdu.Length > 5)
            {
                lc = ext ? apdu[5] << 8 | apdu[6] : apdu[4];
                int rest = apdu.Length - start - lc;
                if (rest < 0 || rest > (ext ? 2 : 1))
                    return Sw(0x6700);
                le = rest == 0 ? 0 : ext ? apdu[apdu.Length - 2] << 8 | apdu[apdu.Length - 1] : apdu[apdu.Length - 1];
            }
            var data = apdu.Skip(start).Take(lc).ToArray();
            int p1p2 = apdu[2] << 8 | apdu[3];

            switch (apdu[1])
            {
                case 0xCA: // GET DATA
                    if (p1p2 == 0x0182)
                        return Sw(0x9000, 0xC9, 0x03); // card OS version 5.3
                    if (p1p2 == 0x0181)
                        return Sw(0x9000, serial);
                    return Sw(0x6A88);
                case 0xA4: // SELECT by path from the MF
                    var path = Hex.ToHexString(data).ToUpperInvariant();
                    if (apdu[2] != 0x08 || !files.ContainsKey(path))
                        return Sw(0x6A82);
                    selected = path;
                    return Sw(0x9000);
                case 0x20: // VERIFY; without data it reports the retry counter
                    return Verify(data);
                case 0x2A: // PERFORM SECURITY OPERATION: COMPUTE DIGITAL SIGNATURE over the hash as given
                    if (p1p2 != 0x9E9A)
                        return Sw(0x6A86);
                    if (!pinVerified)
                        return Sw(0x6982);
                    var signer = new ECDsaSigner();
                    signer.Init(true, new ParametersWithRandom(userKey.Private, Random));
                    var rs = signer.GenerateSignature(data);
                    return Sw(0x9000, BigIntegers.AsUnsignedByteArray(32, rs[0]).Concat(BigIntegers.AsUnsignedByteArray(32, rs[1])).ToArray());
                case 0xB0: // READ BINARY of the selected EF
                    var file = selected == null ? null : files[selected];
                    if (file == null)
                        return Sw(0x6986);
                    int offset = (apdu[2] & 0x7F) << 8 | apdu[3];
                    if (offset >= file.Length)
                        return Sw(0x6B00);
                    int wanted = le == 0 ? (ext ? 65536 : 256) : le;
                    var chunk = file.Skip(offset).Take(wanted).ToArray();
                    return Sw(chunk.Length < wanted ? 0x6282 : 0x9000, chunk);
                default:
                    return Sw(0x6D00);
            }
        }

        // PIN block format 2: nibbles 2, PIN length, PIN digits, F padding to 8 bytes.
        private byte[] Verify(byte[] block)
        {
            if (block.Length == 0)
                return Sw(pinVerified ? 0x9000 : 0x63C0 | triesLeft);
            if (triesLeft == 0)
                return Sw(0x6983);
            var hex = Hex.ToHexString(block).ToUpperInvariant();
            int length = block[0] & 0x0F;
            pinVerified = block.Length == 8 && block[0] >> 4 == 2 && length <= 14
                && hex.Substring(2, length) == pin && hex.Substring(2 + length).Trim('F') == "";
            triesLeft = pinVerified ? 3 : triesLeft - 1;
            return Sw(pinVerified ? 0x9000 : 0x63C0 | triesLeft);
        }

        private static byte[] Sw(int sw, params byte[] data)
        {
            return data.Concat(new[] { (byte)(sw >> 8), (byte)sw }).ToArray();
        }
    }
}
