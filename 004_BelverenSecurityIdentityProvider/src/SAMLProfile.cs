namespace Belveren.Security.IdentityProvider
{
  /// <summary> The SAML 1.x browser profile used to hand assertions to the service provider. </summary>
  public enum SAMLProfile {
    /// <summary> Browser/POST: the assertion goes in a form posted to the service provider; the fallback. </summary>
    Post,
    /// <summary> Browser/Artifact: the service provider gets an artifact and resolves it with a SOAP request. </summary>
    Artifact
  }
}
