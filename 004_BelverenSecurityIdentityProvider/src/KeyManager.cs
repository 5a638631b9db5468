using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;

namespace Belveren.Security.IdentityProvider
{
  /// <summary> Reads the identity provider's signing key. </summary>
  public static class KeyManager {
    /// <summary> The private key of the PFX file; a relative path is taken from the site's folder. </summary>
    public static AsymmetricAlgorithm GetKeyFromPFX(string path, string password) {
      string file = Path.Combine(HttpRuntime.AppDomainAppPath ?? string.Empty, path);
      X509Certificate2 certificate = new X509Certificate2(file, password, X509KeyStorageFlags.Exportable);
      if (!certificate.HasPrivateKey) { throw new CryptographicException("The PFX file holds no private key: " + file); }
      return certificate.PrivateKey;
    }
  }
}
