/*
 * Creates a new 2048-bit RSA key and an X.509 certificate valid for 25 years, then writes it to
 * private.pfx and public.cer in the working directory. If either file already exists, it asks the
 * user before replacing them. The exit code is 0 on success, 1 on any error and 2 when the user
 * declines.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.Mentalis.Security.Certificates;

namespace Belveren.Security.CertificateGenerator
{
    class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("Belveren Certificate Generator");
            Console.WriteLine("------------------------------");

            try
            {
                if (File.Exists("private.pfx") || File.Exists("public.cer"))
                {
                    Console.Write("Warning: existing key files will be overwritten, continue? [y/n] ");
                    // Console.Read returns only the first character typed, after the user presses
                    // Enter, so any answer other than y or Y cancels the run.
                    char answer = (char)Console.Read();
                    if (answer != 'y' && answer != 'Y')
                    {
                        return 2;
                    }
                }

                // File.Delete does nothing for a missing file, so both calls are safe when only
                // one file exists; a locked or protected file throws and returns 1.
                File.Delete("private.pfx");
                File.Delete("public.cer");
            }
            catch (Exception)
            {
                Console.Error.WriteLine("Could not overwrite existing key files");
                return 1;
            }

            try
            {
                CertificateSettings settings = new CertificateSettings();
                settings.StartDate = DateTime.UtcNow;
                settings.EndDate = settings.StartDate.AddYears(25);

                // A 2048-bit key, since the default of 1024 bits is too weak to last 25 years.
                RSACryptoServiceProvider provider = new RSACryptoServiceProvider(2048);
                X509Certificate2 certificate = new X509Certificate2(X509CertificateGenerator.Create(provider, "CN=Belveren Inc.", settings));

                // The PFX export carries the private key, protected by the given password.
                byte[] privateKey = certificate.Export(X509ContentType.Pfx, "PFX_PASSWORD_PLACEHOLDER");
                using (FileStream stream = File.Create("private.pfx"))
                {
                    stream.Write(privateKey, 0, privateKey.Length);
                }

                // The Cert export holds only the certificate and public key, with no private key.
                byte[] publicKey = certificate.Export(X509ContentType.Cert);
                using (FileStream stream = File.Create("public.cer"))
                {
                    stream.Write(publicKey, 0, publicKey.Length);
                }

                Console.WriteLine("Certificate generated successfully");
                return 0;
            }
            catch (Exception Exc)
            {
                // Failures in key generation, export or writing print only the exception message.
                Console.Error.WriteLine(Exc.Message);
                return 1;
            }
        }
    }
}
