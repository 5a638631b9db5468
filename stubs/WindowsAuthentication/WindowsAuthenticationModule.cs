// Stand-in for IIS Windows authentication, a sign-in service that cannot run here. On
// AuthenticateRequest it signs the request in as the user name of the Basic Authorization header,
// WITHOUT checking any password; a request without the header stays anonymous.
using System;
using System.Security.Principal;
using System.Text;
using System.Web;

namespace WindowsAuthenticationStandIn
{
	public class WindowsAuthenticationModule : IHttpModule
	{
		public void Init(HttpApplication application)
		{
			application.AuthenticateRequest += delegate(object sender, EventArgs e)
			{
				HttpContext context = ((HttpApplication)sender).Context;
				string name = string.Empty;
				string header = context.Request.Headers["Authorization"];
				if (header != null && header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
				{
					string credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
					name = credentials.Split(':')[0];
				}
				// An empty name makes an unauthenticated, anonymous identity.
				context.User = new GenericPrincipal(new GenericIdentity(name, name.Length == 0 ? string.Empty : "Basic"), new string[0]);
			};
		}

		public void Dispose()
		{
		}
	}
}
