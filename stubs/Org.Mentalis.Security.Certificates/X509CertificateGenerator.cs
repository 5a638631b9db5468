// Replacement for Org.Mentalis.Security.Certificates (not served): the members the certificate
// generator calls. BouncyCastle signs a self-signed X.509 v3 certificate with the provider's key
// and packs certificate and private key into a PKCS#12 blob with no password, which
// X509Certificate2 loads with its private key.
using System;
using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Org.Mentalis.Security.Certificates
{
	public class CertificateSettings
	{
		private DateTime startDate;
		private DateTime endDate;

		public DateTime StartDate
		{
			get { return startDate; }
			set { startDate = value; }
		}

		public DateTime EndDate
		{
			get { return endDate; }
			set { endDate = value; }
		}
	}

	public static class X509CertificateGenerator
	{
		public static byte[] Create(RSACryptoServiceProvider provider, string subject, CertificateSettings settings)
		{
			// Mono writes a key number that begins with a zero byte into a PFX in a form its own
			// reader then rejects, so such a key is replaced before the certificate is made.
			RSAParameters parameters = provider.ExportParameters(true);
			while (Array.Exists(new byte[][] { parameters.D, parameters.P, parameters.Q, parameters.DP, parameters.DQ, parameters.InverseQ }, number => number[0] == 0))
			{
				using (RSACryptoServiceProvider other = new RSACryptoServiceProvider(provider.KeySize))
				{
					parameters = other.ExportParameters(true);
				}
				provider.ImportParameters(parameters);
			}
			AsymmetricCipherKeyPair keys = DotNetUtilities.GetRsaKeyPair(provider);
			SecureRandom random = new SecureRandom();
			X509Name name = new X509Name(subject);

			X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
			generator.SetSerialNumber(BigInteger.ProbablePrime(120, random));
			generator.SetIssuerDN(name);
			generator.SetSubjectDN(name);
			generator.SetNotBefore(settings.StartDate);
			generator.SetNotAfter(settings.EndDate);
			generator.SetPublicKey(keys.Public);
			X509Certificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, random));

			Pkcs12Store store = new Pkcs12StoreBuilder().Build();
			X509CertificateEntry entry = new X509CertificateEntry(certificate);
			store.SetCertificateEntry(subject, entry);
			store.SetKeyEntry(subject, new AsymmetricKeyEntry(keys.Private), new X509CertificateEntry[] { entry });
			using (MemoryStream pfx = new MemoryStream())
			{
				store.Save(pfx, new char[0], random);
				return pfx.ToArray();
			}
		}
	}
}
