using System;
using System.Threading;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Belveren.Security.IdentityProvider.Properties;

namespace Belveren.Security.IdentityProvider
{
  /// <summary> Issues SAML assertions in the form of artifacts or form-posts, based on the configuration settings </summary>
  public class _Default : System.Web.UI.Page {
    protected Form SAMLForm;
    protected HtmlInputHidden Target;
    protected HtmlInputHidden SAMLResponse;
    protected Label NoJavascript;
    protected HtmlButton ContinueButton;

    /// <summary>
    /// The order matters. Each Response.Redirect ends the request, so later steps never run without
    /// a key, a service provider or a signed-in user.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
      // Ensure the page isn't cached
      Response.Cache.SetCacheability(HttpCacheability.NoCache);

      if (NoJavascript != null) { NoJavascript.Text = Resources.NoJavascript; }
      if (ContinueButton != null) { ContinueButton.InnerText = Resources.ContinueButton; }
      AsymmetricAlgorithm key = null;

      // Get the private key and certificate from the PFX file in the configuration
      try { key = KeyManager.GetKeyFromPFX(Configuration.PFXFile, Configuration.PFXPassword); }
      catch(Exception ex) { Response.Redirect(ConfigurationError.Url("NoPrivateKey", ex.Message)); }

      // Get the URL of the relying party
      Uri serviceProvider = Configuration.ServiceProviderURL;
      if (serviceProvider == null) { Response.Redirect(ConfigurationError.Url("NoServiceProvider")); }

      // Retrieve the username
      string username = Thread.CurrentPrincipal.Identity.Name;
      // Both checks are needed. With anonymous access allowed, the user is either unauthenticated
      // or has an empty name.
      if (!Thread.CurrentPrincipal.Identity.IsAuthenticated || string.IsNullOrEmpty(username)) { Response.Redirect(ConfigurationError.Url("AnonymousEnabled")); }

      // Get the TARGET if there is one, otherwise use the default
      string target = Configuration.DefaultTarget;
      // An empty TARGET counts as absent and the configured default is used.
      if (!string.IsNullOrEmpty(Request.QueryString["TARGET"])) { target = Request.QueryString["TARGET"]; }

      // Generate the assertion using the current user, cert, and key
      var assertion = SAML.GenerateAssertion(username, Configuration.AllowedSecondsBeforeIssue, Configuration.AssertionLifetimeInSeconds, key);

      switch (Configuration.SAMLProfile) {
        case SAMLProfile.Artifact:
          // Create a new artifact for this assertion and store it
          string artifact = ArtifactController.NewArtifact(assertion, Configuration.ArtifactSourceID);

          // Send the user's browser to the relying party with the artifact and target
          string redirectUrl = string.Format("{0}?SAMLArt={1}&TARGET={2}", serviceProvider, HttpUtility.UrlEncode(artifact), HttpUtility.UrlEncode(target));
          // Both values are URL-encoded, so the artifact and target pass through as single query
          // parameters.
          Response.Redirect(redirectUrl); 
        break;

        case SAMLProfile.Post:
          // Convert the assertion to a string and then to Base64
          StringWriter sw = new StringWriter();
          assertion.Save(sw);
          // The XML is turned into UTF-8 bytes and then Base64 so that it can travel in a hidden
          // form field.
          SAMLResponse.Value = Convert.ToBase64String(Encoding.UTF8.GetBytes(sw.ToString()));

          // Send the assertion (Base64) plus the relay-state (target) via form post along with the destination URL
          Target.Value = target;
          // The page's form posts the Base64 assertion and target straight to the relying party.
          SAMLForm.Action = serviceProvider.ToString();
        break;
      }
    }
  }
}
