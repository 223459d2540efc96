/*
 * Runs Fiskalschnittstelle.exe as a separate process, through mono when the tests run on Mono,
 * passing if=, of= and pin= arguments. The card PIN is supplied in the PCSC_STANDIN_PIN
 * environment variable. The tests then read the output file: its first line is "1" after a
 * verified signature, or "0" followed by the error text. One test instead checks the exit code and
 * standard error when the output file cannot be written. The same file also unit-tests DER
 * encoding of a raw r‖s signature and the hex string helpers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Fiskalschnittstelle;
using RegisterIntegration.Extensions;
using Xunit;

namespace NetInfoman.Tests.Fiskalschnittstelle
{
    // The program runs as its own process, as it is started, with the PC/SC stand-in card (PIN set to 123456).
    public class FiskalschnittstelleTests
    {
        /// <summary>
        /// Every run gets its own temporary folder with in.txt written in it, so inputFile can also
        /// name a file that is not there. The output lines are read before the folder is deleted.
        /// </summary>
        private static string[] Run(string inputFile, string pin)
        {
            var dir = Path.Combine(Path.GetTempPath(), "fiskal-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "in.txt"), "Beleg 1\nSumme 12,50 EUR\n");
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Fiskalschnittstelle.exe");
            var args = $"\"if={Path.Combine(dir, inputFile)}\" \"of={Path.Combine(dir, "out.txt")}\" \"pin={pin}\"";
            // The type Mono.Runtime only resolves under Mono, and in that case mono is started
            // with the exe path as its first argument.
            var mono = Type.GetType("Mono.Runtime") != null;
            // UseShellExecute must be false for the EnvironmentVariables set on the next line to
            // reach the child process.
            var start = new ProcessStartInfo(mono ? "mono" : exe, mono ? $"\"{exe}\" {args}" : args) { UseShellExecute = false, WorkingDirectory = dir };
            start.EnvironmentVariables["PCSC_STANDIN_PIN"] = "123456";
            using (var process = Process.Start(start))
                process.WaitForExit();
            // This relies on the program writing out.txt even when it fails, which is what
            // FailureWritesZeroAndError expects.
            var lines = File.ReadAllLines(Path.Combine(dir, "out.txt"));
            Directory.Delete(dir, true);
            return lines;
        }

        [Fact]
        public void SignsFileAndVerifiesSignatureWithCardCertificate()
        {
            var lines = Run("in.txt", "123456");
            Assert.Equal("1", lines[0]);
            Assert.Contains("signature Verified:True", lines);
            Assert.Contains(lines, l => l.StartsWith("ca certificate serial:"));
        }

        [Theory]
        [InlineData("in.txt", "", "Pin is null or empty")]
        [InlineData("missing.txt", "123456", "FileNotFoundException")]
        [InlineData("in.txt", "654321", "Error while crating signature")]
        public void FailureWritesZeroAndError(string inputFile, string pin, string error)
        {
            // Each case makes a different step fail: an empty pin, an input file that does not
            // exist, and a PIN that differs from the card's 123456. The error appears on the
            // second line.
            var lines = Run(inputFile, pin);
            Assert.Equal("0", lines[0]);
            Assert.Contains(error, lines[1]);
        }

        [Fact]
        public void UnwritableOutputFileEndsWithErrorAndExitCode()
        {
            // GetTempFileName creates an empty input file. The output is placed in input +
            // "-missing", a folder that does not exist, so writing it fails.
            var input = Path.GetTempFileName();
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Fiskalschnittstelle.exe");
            var args = $"\"if={input}\" \"of={Path.Combine(input + "-missing", "out.txt")}\" pin=123456";
            var mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, mono ? $"\"{exe}\" {args}" : args) { UseShellExecute = false, RedirectStandardError = true };
            start.EnvironmentVariables["PCSC_STANDIN_PIN"] = "123456";
            using (var process = Process.Start(start))
            {
                // Standard error is read to the end before WaitForExit, so the child cannot block
                // on a full redirected pipe.
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                File.Delete(input);
                Assert.Equal(1, process.ExitCode);
                Assert.Contains("DirectoryNotFoundException", error);
            }
        }

        [Fact]
        public void DerEncodesRawRAndS()
        {
            // r is 32 bytes, starting with 0x80 and ending with 0x01. s starts with 0x00, then
            // 0x7F, and ends with 0x02.
            var r = new byte[32]; r[0] = 0x80; r[31] = 0x01;
            var s = new byte[32]; s[1] = 0x7F; s[31] = 0x02;
            var der = Signer.DerEncodeSignature(r.Concat(s).ToArray());
            // r has its high bit set, so it gets a 00 byte; s loses its leading 00.
            var expected = new byte[] { 0x30, 0x44, 0x02, 0x21, 0x00 }.Concat(r).Concat(new byte[] { 0x02, 0x1F }).Concat(s.Skip(1));
            // The outer length is 0x44 = 68, made of (2 + 33) for r and (2 + 31) for s. That gives
            // 0x21 = 33 bytes for r with its 00 prefix and 0x1F = 31 bytes for s.
            Assert.Equal(expected, der);
        }

        [Fact]
        public void HexHelpersConvertBothWays()
        {
            // Mixed-case hex input parses, while ToHexString always writes lowercase.
            var bytes = "00a40804021FFF".ToByteArray();
            Assert.Equal(new byte[] { 0x00, 0xA4, 0x08, 0x04, 0x02, 0x1F, 0xFF }, bytes);
            Assert.Equal("00a40804021fff", bytes.ToHexString());
        }
    }
}
