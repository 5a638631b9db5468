using System;
using System.Configuration;

namespace Belveren.Security.IdentityProvider
{
  /// <summary>
  /// Every setting falls back to a built-in default when it is missing or fails to parse, so no
  /// getter here throws.
  /// </summary>
  public static class Configuration
  {
    /// <summary> Returns the SAML protocol to use when sending assertions to relying parties </summary>
    public static SAMLProfile SAMLProfile {
      get {
        // Matching ignores case, so "artifact" selects Artifact; a missing or unknown value gives
        // Post.
        try { return (SAMLProfile)Enum.Parse(typeof(SAMLProfile), ConfigurationManager.AppSettings["SAMLProfile"], true); }
        catch { return SAMLProfile.Post; }
      }
    }

    /// <summary> The number of seconds to listen for assertions before they've been issued.  Shouldn't be needed, but issue
    /// instants in the future are sometimes ignored in SAML validation.  This value is subtracted from the issue instant. </summary>
    public static uint AllowedSecondsBeforeIssue {
      get {
        // uint.Parse rejects negatives and fractions, so "-5" or "1.5" gives the default of 30.
        try { return uint.Parse(ConfigurationManager.AppSettings["AllowedSecondsBeforeIssue"]); } catch { return 30; }
      }
    }

    /// <summary> The length in seconds that an assertion will be valid. </summary>
    public static uint AssertionLifetimeInSeconds {
      get {
        try { return uint.Parse(ConfigurationManager.AppSettings["AssertionLifetimeInSeconds"]); } catch { return 60; }
      }
    }

    /// <summary> URL of the ServiceProvider. When requests are sent to the IdP, they will be redirected to here with 
    /// the TARGET and other SAML query string parameters. </summary>
    public static Uri ServiceProviderURL { get {
        // A missing or malformed URL returns null, so callers must check for null before use.
        try { return new Uri(ConfigurationManager.AppSettings["ServiceProviderURL"]); } catch { return null; }
      }
    }

    /// <summary> Returns the default target if the ServiceProvider does not provide one. </summary>
    public static string DefaultTarget {
      get {
        string s = ConfigurationManager.AppSettings["DefaultTarget"];
        return string.IsNullOrEmpty(s) ? "default" : s;
      }
    }

    /// <summary> Returns the Artifact source ID.  This value is used to generate the artifacts sent to the relying party.
    /// This must be exactly 20 characters and must be url-safe.  It's also possible to create an "custom" artifact, which
    /// is a 42-character string that has the source ID prepended.  In that case, modify ArtifactController.FindAssertion()
    /// to find the right assertion based on the artifact. </summary>
    public static string ArtifactSourceID { get {
        string id = ConfigurationManager.AppSettings["ArtifactSourceID"];
        // Any value not exactly 20 characters long, including a missing one, is replaced by the
        // built-in ID.
        return id != null && id.Length == 20 ? id : "redecHhBQKIpwzmDAOYV";
      }
    }

    /// <summary> Path to the PFX file holding both the private key and certificate for the IdP.  This file can be generated
    /// with the Microsoft-supplied makecert (http://msdn2.microsoft.com/en-us/library/t9k91ct0(VS.80).aspx). </summary>
    public static string PFXFile {
      get {
        string s = ConfigurationManager.AppSettings["PFXFile"];
        return string.IsNullOrEmpty(s) ? "private.pfx" : s;
      }
    }

    /// <summary> Returns the password used to open the PFX file. </summary>
    public static string PFXPassword {
      get {
        string s = ConfigurationManager.AppSettings["PFXPassword"];
        return string.IsNullOrEmpty(s) ? "wKXQIaJCIQoXredecLBvjcINjspDj" : s;
      }
    }
  }
}
