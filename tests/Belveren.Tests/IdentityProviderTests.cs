/*
 * Drives the SAML identity provider site over HTTP. Requests carry Basic credentials or a SOAP
 * body, and the tests read back the posted form, the redirect, or the artifact resolution
 * response. Assertions are checked by verifying their XML signature against the site's public
 * certificate and reading the subject's name. For settings other than those of the running site,
 * `WithSetting` copies the site to a temporary folder, changes one appSettings value, and starts
 * it on a random port through the host script. It stops and deletes the copy afterwards, even if
 * the test fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using Belveren.Security.IdentityProvider;
using Xunit;

namespace Belveren.Tests
{
    /// <summary>
    /// Against the running site (host/idp.sh start, as .ci/run does); other settings are tried on
    /// a copy of the site served on another port.
    /// </summary>
    public class IdentityProviderTests
    {
        /// <summary>
        /// Climbs five levels from the test output folder to the site project. Its src folder
        /// provides the pages, bin, web.config and certificates, and its host folder provides
        /// idp.sh.
        /// </summary>
        private static readonly string Project = Path.GetFullPath(Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "004_BelverenSecurityIdentityProvider"));
        /// <summary>
        /// The IDP_URL environment variable overrides the default local address of the running
        /// site.
        /// </summary>
        private static readonly string Site = Environment.GetEnvironmentVariable("IDP_URL") ?? "http://127.0.0.1:8080/";

        private static HttpWebResponse Send(string url, string user, string soap)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // Only a request with neither credentials nor a SOAP body follows redirects. The
            // Artifact test's authenticated request therefore gets its 302 back with the Location
            // header readable, while the anonymous configuration tests read whatever page they end
            // on.
            request.AllowAutoRedirect = soap == null && user == null;
            if (user != null)
                request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":secret"));
            if (soap != null)
            {
                request.Method = "POST";
                request.ContentType = "text/xml";
                byte[] body = Encoding.UTF8.GetBytes(soap);
                // The body must be written before GetResponse, because the request is sent at that
                // point.
                using (Stream stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
            }
            return (HttpWebResponse)request.GetResponse();
        }

        private static string Read(HttpWebResponse response)
        {
            // Disposing the response as well as the reader releases the connection once the body
            // is read.
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream())) return reader.ReadToEnd();
        }

        private static string Field(string html, string name)
        {
            // The pattern needs the name attribute to come before value within the same tag.
            // Without a match, Groups[1].Value is an empty string, not null.
            return Regex.Match(html, "name=\"" + name + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary> Checks the signature of the assertion in the document with public.cer. </summary>
        private static string VerifiedUser(XmlDocument document)
        {
            // XPath needs these prefixes bound to the SAML assertion and XML signature namespaces
            // to locate the Signature and NameIdentifier elements.
            XmlNamespaceManager names = new XmlNamespaceManager(document.NameTable);
            names.AddNamespace("saml", SAML.AssertionNamespace);
            names.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
            // The signature is the one inside the Assertion element. It is checked against the
            // public key in src/public.cer, and the test fails before any user name is returned if
            // it does not verify.
            SAML.AssertionSignedXml signed = new SAML.AssertionSignedXml(document);
            signed.LoadXml((XmlElement)document.SelectSingleNode("//saml:Assertion/ds:Signature", names));
            X509Certificate2 certificate = new X509Certificate2(Path.Combine(Project, "src", "public.cer"));
            Assert.True(signed.CheckSignature(certificate.PublicKey.Key));
            return document.SelectSingleNode("//saml:Assertion/saml:AuthenticationStatement/saml:Subject/saml:NameIdentifier", names).InnerText;
        }

        /// <summary> Serves a copy of the site with one setting changed on another port, for the action. </summary>
        private static void WithSetting(string key, string value, Action<string> action)
        {
            // A GUID in the folder name keeps parallel or repeated runs from sharing a copy.
            string copy = Path.Combine(Path.GetTempPath(), "idp-" + key + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(copy, "bin"));
            // Only the pages, the private key file and the bin assemblies are copied. The
            // web.config is written separately after one setting is changed.
            foreach (string file in new[] { "Default.aspx", "ConfigurationError.aspx", "private.pfx" })
                File.Copy(Path.Combine(Project, "src", file), Path.Combine(copy, file));
            foreach (string file in Directory.GetFiles(Path.Combine(Project, "src", "bin")))
                File.Copy(file, Path.Combine(copy, "bin", Path.GetFileName(file)));
            // Finds the appSettings entry by key and replaces its value. A key missing from
            // web.config gives a null cast here and a NullReferenceException.
            XmlDocument config = new XmlDocument();
            config.Load(Path.Combine(Project, "src", "web.config"));
            ((XmlElement)config.SelectSingleNode("//appSettings/add[@key='" + key + "']")).SetAttribute("value", value);
            config.Save(Path.Combine(copy, "web.config"));
            // Next(1000) returns 0 to 999, so the port falls between 18000 and 18999.
            string port = (18000 + new Random().Next(1000)).ToString();
            Host("start", copy, port);
            try
            {
                action("http://127.0.0.1:" + port + "/");
            }
            finally
            {
                Host("stop", copy, port);
                Directory.Delete(copy, true);
                // The ".run" folder is the one Host passes to the script as IDP_RUN. It is removed
                // along with the copy.
                Directory.Delete(copy + ".run", true);
            }
        }

        private static void Host(string command, string site, string port)
        {
            // The command is passed to idp.sh through bash. The site folder, port and run folder
            // reach the script only as environment variables.
            ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(Project, "host", "idp.sh") + " " + command);
            start.UseShellExecute = false;
            start.EnvironmentVariables["IDP_SITE"] = site;
            start.EnvironmentVariables["IDP_PORT"] = port;
            start.EnvironmentVariables["IDP_RUN"] = site + ".run";
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                // Waiting and asserting a zero exit code means a failed start or stop stops the
                // test at once.
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void PostsASignedAssertionForTheUser()
        {
            // The TARGET query value is expected back in the form's Target field. The form must
            // post to the configured service provider address.
            string html = Read(Send(Site + "Default.aspx?TARGET=t", "alice", null));
            Assert.Contains("action=\"http://localhost/ServiceProvider/\"", html);
            Assert.Equal("t", Field(html, "Target"));
            XmlDocument assertion = new XmlDocument();
            // Whitespace must be preserved when loading, or the signed XML would change and its
            // signature check would fail.
            assertion.PreserveWhitespace = true;
            assertion.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(Field(html, "SAMLResponse"))));
            Assert.Equal("alice", VerifiedUser(assertion));
            XmlElement conditions = (XmlElement)assertion.GetElementsByTagName("Conditions", SAML.AssertionNamespace)[0];
            // The gap between NotBefore and NotOnOrAfter must be exactly 90 seconds, written as 30
            // + 60.
            Assert.Equal(TimeSpan.FromSeconds(30 + 60), XmlConvert.ToDateTime(conditions.GetAttribute("NotOnOrAfter"), XmlDateTimeSerializationMode.Utc)
                - XmlConvert.ToDateTime(conditions.GetAttribute("NotBefore"), XmlDateTimeSerializationMode.Utc));
            // Without a TARGET parameter, the Target field falls back to "default".
            Assert.Equal("default", Field(Read(Send(Site + "Default.aspx", "alice", null)), "Target"));
        }

        [Fact]
        public void ArtifactResolvesOnceToTheSignedAssertion()
        {
            // Under the Artifact profile, the site redirects to the service provider with a
            // SAMLArt parameter instead of posting the assertion.
            WithSetting("SAMLProfile", "Artifact", delegate(string site)
            {
                string location;
                using (HttpWebResponse response = Send(site + "Default.aspx?TARGET=t", "alice", null))
                {
                    Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                    location = response.Headers["Location"];
                }
                Assert.StartsWith("http://localhost/ServiceProvider/?SAMLArt=", location);
                string artifact = HttpUtility.ParseQueryString(new Uri(location).Query)["SAMLArt"];
                Assert.Equal("t", HttpUtility.ParseQueryString(new Uri(location).Query)["TARGET"]);
                byte[] bytes = Convert.FromBase64String(artifact);
                // The decoded artifact must be 42 bytes, and the 20 bytes from offset 2 must equal
                // a fixed ASCII string.
                Assert.Equal(42, bytes.Length);
                Assert.Equal("redecHhBQKIpwzmDAOYV", Encoding.ASCII.GetString(bytes, 2, 20));

                // The template contains no braces other than {0}, so string.Format only inserts
                // the artifact.
                const string soap = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                    "<samlp:Request xmlns:samlp=\"urn:oasis:names:tc:SAML:1.0:protocol\" MajorVersion=\"1\" MinorVersion=\"1\" RequestID=\"_r1\" IssueInstant=\"2024-01-01T00:00:00Z\">" +
                    "<samlp:AssertionArtifact>{0}</samlp:AssertionArtifact></samlp:Request></soap:Body></soap:Envelope>";
                XmlDocument resolved = new XmlDocument();
                resolved.PreserveWhitespace = true;
                resolved.LoadXml(Read(Send(site + "ResolveArtifact.ashx", null, string.Format(soap, artifact))));
                // The response must echo RequestID _r1 as InResponseTo and report success. The
                // assertion it carries must verify and name alice.
                Assert.Contains("InResponseTo=\"_r1\"", resolved.OuterXml);
                Assert.Contains("Value=\"samlp:Success\"", resolved.OuterXml);
                Assert.Equal("alice", VerifiedUser(resolved));
                // Resolving the same artifact a second time, or a second 42-byte value, must
                // return no assertion; "Assertion " with its space matches an opening tag that has
                // attributes.
                foreach (string again in new[] { artifact, Convert.ToBase64String(new byte[42]) })
                    Assert.DoesNotContain("Assertion ", Read(Send(site + "ResolveArtifact.ashx", null, string.Format(soap, again))));
            });
        }

        [Fact]
        public void ConfigurationErrorsLandOnTheirMessages()
        {
            // The running site, queried without credentials, answers with the message about
            // turning off anonymous access.
            Assert.Contains("Turn off anonymous access", Read(Send(Site + "Default.aspx", null, null)));
            // An empty service provider URL and an unreadable PFX file each produce their own
            // message page.
            WithSetting("ServiceProviderURL", "", site =>
                Assert.Contains("No service provider is configured", Read(Send(site + "Default.aspx", null, null))));
            WithSetting("PFXFile", "missing.pfx", site =>
                Assert.Contains("could not read its private key", Read(Send(site + "Default.aspx", null, null))));
        }
    }
}
