/*
 * Drives a PC/SC smart-card reader to sign a hash on the card and to read certificates from it.
 * The constructor connects to the first matching reader and reads the card OS version, which later
 * picks the PIN verify command. If the constructor fails, it releases the connection before
 * rethrowing. Sign hashes the data, sends a fixed series of APDUs and returns the card's answer as
 * the signature. Every command goes through TransmitApdu, which splits off the two-byte status
 * word, logs it and returns only the data part.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using PCSC;
using PCSC.Exceptions;
using PCSC.Utils;
using RegisterIntegration.Extensions;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;

namespace Fiskalschnittstelle
{
    public class Signer
    {
        public enum KeyType
        {
            Rsa,
            Ecdsa
        }

        #region APDU-COMMANDS

        public static readonly byte[] APDU_GETDATA_CARDOSVERSION = "00ca018202".ToByteArray();
        public static readonly byte[] APDU_SERIAL_NO = "00ca018108".ToByteArray();
        public static readonly byte[] APDU_SELECT_QESDF = "00a40804021fff".ToByteArray();
        public static readonly byte[] APDU_SELECT_USER_CERTEF = "00a40804041160c001".ToByteArray();
        public static readonly byte[] APDU_SELECT_CA_CERTEF = "00a408040411606301".ToByteArray();
        public static readonly byte[] APDU_SELECT_ROOT_CERTEF = "00a408040411606302".ToByteArray();
        public static readonly byte[] APDU_PIN_COUNT = "00200081".ToByteArray();
        public static readonly byte[] APDU_PIN_VERIFY_50 = "002000810c".ToByteArray();
        /// <summary>
        /// Rebuilt on every access from Program.PIN_BCD, so Program.Settings must hold a PIN before
        /// Sign runs on a 5.3 card.
        /// </summary>
        public static byte[] APDU_PIN_VERIFY_53 { get { return ("0020008108" + Program.PIN_BCD).ToByteArray(); } }
        public static readonly byte[] APDU_READBINARY = "00B00000000100".ToByteArray();
        public static readonly byte[] APDUHEADER_PSO_CDS = "002a9e9a".ToByteArray();
        public static readonly byte[] APDU_MSE = "0022F304".ToByteArray();

        #endregion

        /// <summary>
        /// Once the constructor returns, this holds "5.0" or "5.3", and Sign compares against those
        /// exact strings.
        /// </summary>
        private string cardOsVersion;

        private SCardReader Reader { get; set; }

        private IntPtr Pci { get; set; }

        public Signer()
        {
            var _context = new SCardContext();
            _context.Establish(SCardScope.System);

            try
            {
                string[] readerNames = _context.GetReaders();
                for (int i = 0; i < readerNames.Length; i++)
                {
                    var status = _context.GetReaderStatus(readerNames[i]);
                    var state = status.CurrentState;

                    // Connects the first reader whose upper-cased name contains one of four
                    // fragments, in shared mode with protocol T1; later readers are skipped.
                    if (readerNames[i].ToUpper().Contains("CHERRY") || readerNames[i].ToUpper().Contains("ACS") || readerNames[i].ToUpper().Contains("GEMALTO") || readerNames[i].ToUpper().Contains("FEITIAN"))
                    {
                        System.Console.WriteLine("reader name: " + readerNames[i]);
                        Reader = new SCardReader(_context);
                        Reader.Connect(readerNames[i], SCardShareMode.Shared, SCardProtocol.T1);
                        break;
                    }
                }

                if (Reader == null)
                    throw new System.Exception("Reader not connected");

                if(Reader.IsConnected)
                    Pci = SCardPCI.GetPci(Reader.ActiveProtocol);
                else
                    throw new System.Exception("Card not connected");


                var response = this.TransmitApdu(APDU_GETDATA_CARDOSVERSION, null);
                // A reply with fewer than two data bytes throws IndexOutOfRangeException here,
                // which the catch below also handles.
                if (response[0] == 0xC9 && response[1] == 0x03)
                    this.cardOsVersion = "5.3";
                else if (response[0] == 0xC9 && response[1] == 0x01)
                    this.cardOsVersion = "5.0";
                else
                    throw new System.Exception("card version not supported");
            }
            catch
            {
                // On any failure it disconnects if connected, releases the context and rethrows
                // the original exception.
                if (Reader != null && Reader.IsConnected)
                    Reader.Disconnect(SCardReaderDisposition.Leave);
                _context.Release();
                throw;
            }
        }

        /// <summary>
        /// Bytes 0 to 3 hold the header, bytes 4 to 6 hold 0x00, 0x00 and the length, the data
        /// starts at byte 7, and 0x01, 0x02 close the command. A 32-byte hash gives a 41-byte
        /// command with 0x20 in byte 6. The (byte) cast keeps only the low eight bits of the
        /// length.
        /// </summary>
        public static byte[] PsoCdsApdu(byte[] sigData)
        {
            byte[] apdu = new byte[7 + sigData.Length + 2];
            Array.Copy(APDUHEADER_PSO_CDS,0, apdu, 0, APDUHEADER_PSO_CDS.Length);
            Array.Copy(new byte[] { 0x00, 0x00, (byte)sigData.Length }, 0, apdu, 4, 3);
            Array.Copy(sigData, 0, apdu, 7, sigData.Length);
            Array.Copy(new byte[] { 0x01, 0x02 }, 0, apdu, 7 + sigData.Length, 2);

            return apdu;
        }

        public byte[] Sign(byte[] data, KeyType keyType = KeyType.Rsa)
        {
            SHA256Managed hashstring = new SHA256Managed();
            byte[] hash = hashstring.ComputeHash(data);

            byte[] dataToSign = null;
            // RSA signs the DER encoding of a DigestInfo holding the SHA-256 identifier and the
            // hash; ECDSA signs the bare 32-byte hash.
            if (keyType == KeyType.Rsa)
            {
                DigestInfo di = new DigestInfo(new AlgorithmIdentifier(NistObjectIdentifiers.IdSha256), hash);
                dataToSign = di.GetDerEncoded();
            }
            else if (keyType == KeyType.Ecdsa)
            {
                dataToSign = hash;
            }
            
            var psoCdsApdu = PsoCdsApdu(dataToSign);
            System.Console.WriteLine("psoCdsApdu: " + psoCdsApdu.ToHexString());
            // These commands run in this fixed order before the signature. Their status words are
            // only logged, so the series continues whatever the card answers.
            this.TransmitApdu(APDU_SERIAL_NO, "serialNumber");
            this.TransmitApdu(APDU_SELECT_QESDF, "select");
            this.TransmitApdu(APDU_PIN_COUNT, "pinCount");

            if (this.cardOsVersion == "5.0")
                this.TransmitApdu(APDU_PIN_VERIFY_50, "verify");
            else if (this.cardOsVersion == "5.3")
                this.TransmitApdu(APDU_PIN_VERIFY_53, "verify");

            if (keyType == KeyType.Rsa)
                this.TransmitApdu(APDU_MSE, "mse");

            var response = this.TransmitApdu(psoCdsApdu, "signature");
            // Getting no data bytes is the only failure this method detects.
            if (response.Length == 0)
                throw new System.Exception("Error while crating signature");

            return response;
        }

        /// <summary>
        /// Treats the input as r followed by s and reads each half as an unsigned big-endian
        /// integer. The pair is wrapped in a DER SEQUENCE of two INTEGERs. A 64-byte input gives a
        /// 32-byte r and a 32-byte s; with an odd length, the extra byte goes to s.
        /// </summary>
        public static byte[] DerEncodeSignature(byte[] signature)
        {
            Org.BouncyCastle.Math.BigInteger r = new Org.BouncyCastle.Math.BigInteger(1, signature.Take(signature.Length / 2).ToArray());
            Org.BouncyCastle.Math.BigInteger s = new Org.BouncyCastle.Math.BigInteger(1, signature.Skip(signature.Length / 2).ToArray());

            Asn1EncodableVector v = new Asn1EncodableVector();
            v.Add(new DerInteger(r));
            v.Add(new DerInteger(s));

            var derSig = new DerSequence(v).GetDerEncoded();
            // What gets logged here is the raw input, not the DER result.
            System.Console.WriteLine("Formated signature:{0}", System.Convert.ToBase64String(signature));
            return derSig;
        }

        public X509Certificate ReadCertificateFromCard(byte[] selectApdu)
        {
            var response = this.TransmitApdu(selectApdu, "select cert");
            var certBytes = new System.Collections.Generic.List<byte>();
            byte counter = 0x00;
            bool readCert = true;
            do
            {
                // bytesToRead is the same array object as the static APDU_READBINARY, so writing
                // byte 2 changes the command sent next. The passes send it with byte 2 set to 0,
                // 1, 2 and so on.
                var bytesToRead = APDU_READBINARY;

                bytesToRead[2] = counter;
                response = this.TransmitApdu(APDU_READBINARY, null);
                // Reading stops at the first reply with no data bytes. counter is a byte, so after
                // 255 it wraps to 0.
                if (response.Length > 0)
                {
                    certBytes.AddRange(response);
                    readCert = true;
                    counter++;
                }
                else
                    readCert = false;

            } while (readCert);

            var certParser = new X509CertificateParser();
            // The data bytes from every pass are joined and parsed as one X.509 certificate.
            return certParser.ReadCertificate(certBytes.ToArray());
        }


        private byte[] TransmitApdu(byte[] apdu, string logPrefix)
        {
            byte[] responseApdu = new byte[512];

            // Transmit receives the buffer by reference, and the status word is taken from the
            // last two bytes of the buffer it leaves.
            SCardError transmitError = Reader.Transmit(Pci, apdu, ref responseApdu);
            // Only transport errors throw; a card status other than 9000 is logged, not raised.
            if (transmitError != SCardError.Success)
            {
                throw new PCSCException(transmitError, SCardHelper.StringifyError(transmitError));
            }
            var endOfBuffer = responseApdu.Length;
            var sw = responseApdu.Skip(endOfBuffer - 2).Take(2).ToArray().ToHexString();

            //log apdu
            if (sw.Equals("9000"))
            {
                if (logPrefix != null)
                {
                    System.Console.WriteLine(logPrefix + ": OK: " + responseApdu.ToHexString());
                }
            }
            else
            {
                if (logPrefix != null)
                    System.Console.WriteLine(logPrefix + ": " + responseApdu.ToHexString());
            }

            // Everything but the status word is returned, so a reply that is only a status word
            // becomes an empty array.
            return responseApdu.Take(endOfBuffer-2).ToArray();
        }
    }
}
