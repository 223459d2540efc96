/*
 * Signs the text of an input file on a smart card and writes a report to an output file. Main
 * redirects Console output into a memory stream, so every log line is captured, including the ones
 * Signer prints. It gets an ECDSA signature from Signer and DER-encodes it. It then checks the
 * signature against the public key of the user certificate read from the card, and reads the CA
 * certificate. The output file starts with "1" or "0", followed by the captured log or the
 * exception text.
 */
using System.IO;
using System.Text;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;


namespace Fiskalschnittstelle
{
    /// <summary>
    /// Reads key=value pairs from the process arguments, matching keys case-insensitively. Unknown
    /// keys are ignored, including the program path that GetCommandLineArgs returns first, and a
    /// repeated key overwrites the earlier value.
    /// </summary>
    internal class RuntimeArgs
    {
        public readonly string InputFile;
        public readonly string OutputFile;
        public readonly string Pin;

        public RuntimeArgs()
        {
            var myargs = System.Environment.GetCommandLineArgs();
            foreach (var arg in myargs)
            {
                // Only the first '=' splits, so "pin=a=b" gives the value "a=b". An argument with
                // no '=', or one that starts with '=', is taken whole as a key with a null value.
                var k = arg.IndexOf('=');
                var a = k > 0 ? arg.Substring(0, k) : arg;
                var p = k > 0 ? arg.Substring(k + 1) : null;
                switch (a.ToLower())
                {
                    case "if":
                        this.InputFile = p;
                        break;
                    case "of":
                        this.OutputFile = p;
                        break;
                    case "pin":
                        this.Pin = p;
                        break;
                }
            }
        }

        public void CheckParams()
        {
            // File.Exists is false for a null path, so a missing if= argument also ends here.
            // OutputFile is not checked.
            if (!File.Exists(InputFile))
                throw new FileNotFoundException(InputFile);

            if (string.IsNullOrWhiteSpace(Pin))
                throw new InvalidParameterException("Pin is null or empty");
        }
    }

    internal class Program
    {
        /// <summary>
        /// Set at the start of Main and read by PIN_BCD, which Signer uses to build its PIN verify
        /// command.
        /// </summary>
        public static RuntimeArgs Settings;

        public static string PIN_BCD
        {
            // A six-digit PIN "123456" gives "26123456ffffffff", 16 hex characters that
            // ToByteArray turns into 8 bytes.
            get { return "2" + Settings.Pin.Length + Settings.Pin + "ffffffff"; }
        }

        private static void Main(string[] args)
        {
            Settings = new RuntimeArgs();
            var success = false;
            string message = null;
            try
            {
                Settings.CheckParams();
                using (var stream = new MemoryStream())
                {
                    var writer = new StreamWriter(stream);
                    // Redirected before Signer is created, so its reader-name and APDU log lines
                    // land in this stream rather than on the console.
                    System.Console.SetOut(writer);
                  
                    byte[] data = Encoding.UTF8.GetBytes(File.ReadAllText(Settings.InputFile));
                    byte[] rsaSignature = null;
                    byte[] ecdsaSignature = null;

                    string base64Ecdsa = null;

                    var keyType = Signer.KeyType.Ecdsa;
                    var signer = new Signer();

                    var signature = signer.Sign(data, keyType);
                    if (signature == null)
                        throw new System.Exception("Could not create signature");

                    if (keyType == Signer.KeyType.Rsa)
                    {
                        rsaSignature = signature;
                    }
                    else if (keyType == Signer.KeyType.Ecdsa)
                    {
                        ecdsaSignature = signature;
                        // The SHA-256withECDSA verifier below takes a DER-encoded signature, so
                        // rsaSignature holds whichever form gets verified. The raw card answer is
                        // kept only for Base64.
                        rsaSignature = Signer.DerEncodeSignature(ecdsaSignature);
                        base64Ecdsa = System.Convert.ToBase64String(ecdsaSignature);
                    }

                    X509Certificate userCert = signer.ReadCertificateFromCard(Signer.APDU_SELECT_USER_CERTEF);
                    AsymmetricKeyParameter publicKeyParameter = userCert.GetPublicKey();
                   
                    SubjectPublicKeyInfo subjectPublicKeyInfo = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(publicKeyParameter);
                    // The DER encoding of the key's bit string, not of the whole
                    // SubjectPublicKeyInfo.
                    byte[] derPublicKey = subjectPublicKeyInfo.PublicKeyData.GetDerEncoded();

                    System.Console.WriteLine("PublicKey:" + Program.ByteArrayToString(derPublicKey));

                    ISigner sigVerifier = null;
                    if (keyType == Signer.KeyType.Rsa)
                        sigVerifier = SignerUtilities.GetSigner("SHA256withRSA");
                    else if (keyType == Signer.KeyType.Ecdsa)
                        sigVerifier = SignerUtilities.GetSigner("SHA-256withECDSA");

                    sigVerifier.Init(false, publicKeyParameter);
                    sigVerifier.BlockUpdate(data, 0, data.Length);

                    // The result is only logged; a failed check still leaves success true.
                    bool verified = sigVerifier.VerifySignature(rsaSignature);

                    System.Console.WriteLine("signature Verified:" + verified.ToString());

                    System.Console.WriteLine("user certificate serial:" + userCert.SerialNumber);

                    X509Certificate cacert = signer.ReadCertificateFromCard(Signer.APDU_SELECT_CA_CERTEF);
                    System.Console.WriteLine("ca certificate serial:" + cacert.SerialNumber);

                    // Without the flush, text still buffered in the writer would be missing from
                    // the message.
                    writer.Flush();
                    stream.Position = 0;
                    var reader = new StreamReader(stream);
                    message = reader.ReadToEnd();
                }

                success = true;
            }
            catch (System.Exception ex)
            {
                // The captured log is dropped here; only the exception text is reported.
                message = ex.ToString();
            }

            try
            {
                message = (success ? "1" : "0") + System.Environment.NewLine + message;
                File.WriteAllText(Settings.OutputFile, message);
            }
            catch (System.Exception ex)
            {
                // Reached, for example, when no of= argument gave a path. Console.Error was not
                // redirected, and the exit code otherwise stays 0.
                System.Console.Error.WriteLine(ex.ToString());
                System.Environment.ExitCode = 1;
            }
        }

        /// <summary>
        /// {0xAB, 0x01} becomes "AB-01" and then "AB01": uppercase hex with no separators, unlike
        /// the lowercase output of ToHexString.
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            string hex = System.BitConverter.ToString(ba);
            return hex.Replace("-", "");
        }
    }
}
