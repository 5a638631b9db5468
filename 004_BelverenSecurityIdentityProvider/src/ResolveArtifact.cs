using System.Web;
using System.Xml;

namespace Belveren.Security.IdentityProvider
{
  /// <summary> Provides the web "form" that takes an artifact and responds with a SAML assertion </summary>
  public class ResolveArtifact : IHttpHandler {
    private const string ResponseContentType = "text/xml";

    public void ProcessRequest(HttpContext context) {
      // Get the body of the request as an XML document
      XmlDocument result = ArtifactController.ProcessSOAPRequest(context.Request.InputStream);

      // Format the response
      context.Response.ContentType = ResponseContentType;
      // The encoding is set before anything is written, so the writer over Response.Output
      // produces UTF-8.
      context.Response.ContentEncoding = System.Text.Encoding.UTF8;
      result.WriteTo(new XmlTextWriter(context.Response.Output));
    }

    /// <summary>
    /// One instance serves concurrent requests, so this handler must keep no per-request state in
    /// fields.
    /// </summary>
    public bool IsReusable { get { return true; } }
  }
}
