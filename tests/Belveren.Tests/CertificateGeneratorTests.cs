/*
 * Runs the certificate generator under Mono in a fresh temporary folder, writes its standard input
 * and reads its standard output, then checks what it leaves there: a password-protected
 * private.pfx with a 2048-bit key valid for 25 years, and a public.cer with the same thumbprint
 * and no private key. A second run in the same folder must ask before overwriting, exit with 2 and
 * keep the file on "n", and replace it on "y".
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Belveren.Tests
{
    public class CertificateGeneratorTests
    {
        private static int Run(string folder, string input, out string output)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Belveren.Security.CertificateGenerator.exe") + "\"");
            start.WorkingDirectory = folder;
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(input);
                // Closing standard input means the tool gets end of input after the given answer
                // and cannot wait for more.
                process.StandardInput.Close();
                // Output is read to the end before WaitForExit, so a full output pipe cannot stall
                // the child while the test waits.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void WritesTheKeyPair()
        {
            string folder = NewFolder();
            string output;
            Assert.Equal(0, Run(folder, "", out output));
            Assert.Contains("Certificate generated successfully", output);
            X509Certificate2 pfx = new X509Certificate2(Path.Combine(folder, "private.pfx"), "PFX_PASSWORD_PLACEHOLDER");
            Assert.True(pfx.HasPrivateKey);
            Assert.Equal("CN=Belveren Inc.", pfx.Subject);
            Assert.Equal(pfx.NotBefore.AddYears(25), pfx.NotAfter);
            Assert.Equal(2048, pfx.PublicKey.Key.KeySize);
            X509Certificate2 cer = new X509Certificate2(Path.Combine(folder, "public.cer"));
            Assert.False(cer.HasPrivateKey);
            Assert.Equal(pfx.Thumbprint, cer.Thumbprint);
        }

        [Fact]
        public void AsksBeforeOverwriting()
        {
            string folder = NewFolder();
            string output;
            Assert.Equal(0, Run(folder, "", out output));
            byte[] before = File.ReadAllBytes(Path.Combine(folder, "private.pfx"));
            Assert.Equal(2, Run(folder, "n\n", out output));
            Assert.Contains("overwritten, continue? [y/n]", output);
            Assert.Equal(before, File.ReadAllBytes(Path.Combine(folder, "private.pfx")));
            Assert.Equal(0, Run(folder, "y\n", out output));
            // The check relies on each run making a new key pair, which gives different file
            // bytes.
            Assert.NotEqual(before, File.ReadAllBytes(Path.Combine(folder, "private.pfx")));
        }
    }
}
