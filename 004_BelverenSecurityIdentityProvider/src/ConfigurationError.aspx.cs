using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Belveren.Security.IdentityProvider.Properties;

namespace Belveren.Security.IdentityProvider
{
  /// <summary> Displays the configuration error based on the key passed by the query string </summary>
  public class ConfigurationError : Page {
    protected HtmlForm form1;
    protected Label configurationError;
    protected Label errorMessage;

    /// <summary> Gets the ConfigurationError URL based on the key </summary>
    public static string Url(string errorKey) { return "~/ConfigurationError.aspx?error=" + HttpUtility.UrlEncode(errorKey); }

    /// <summary> Gets the ConfigurationError URL based on the key and given a detailed message. </summary>
    public static string Url(string errorKey, string message) { return Url(errorKey) + "&message=" + HttpUtility.UrlEncode(message); }

    /// <summary> Gets the error key being passed from the query string. </summary>
    string ErrorKey { get { return Request.QueryString["error"]; } }

    /// <summary> Gets the detailed message passed from the original URL </summary>
    string DetailedMessage { get { return Request.QueryString["message"]; } }

    /// <summary> Retrieves the error message in the user's locale based on the error key passed from the original URL. </summary>
    string ErrorString {
      get {
        string s = null;
        // Exceptions are swallowed, including the one GetString throws for a missing error key, so
        // the page still renders.
        try { s = Resources.ResourceManager.GetString(ErrorKey); } catch { }
        // The label renders raw HTML, so the raw key from the query string is encoded before
        // display.
        if(string.IsNullOrEmpty(s)) { s = HttpUtility.HtmlEncode(ErrorKey); }
        return s;
      }
    }

    protected void Page_Load(object sender, System.EventArgs e) {
      // Ensure the page isn't cached
      Response.Cache.SetCacheability(HttpCacheability.NoCache);

      // Fill-in the UI text.
      configurationError.Text = Resources.ConfigurationError;
      errorMessage.Text       = ErrorString;
      // The detail text comes from the query string and is HTML-encoded before it is appended to
      // the label.
      if(DetailedMessage != null) errorMessage.Text += "  " + HttpUtility.HtmlEncode(DetailedMessage);
    }
  }
}
