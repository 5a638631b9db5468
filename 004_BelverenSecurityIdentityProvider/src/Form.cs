using System.Web.UI.HtmlControls;

namespace Belveren.Security.IdentityProvider
{
  /// <summary> A server form whose action can be set, so it can post to the service provider. </summary>
  public class Form : HtmlForm {
  }
}
