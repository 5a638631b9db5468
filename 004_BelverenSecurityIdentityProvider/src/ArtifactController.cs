using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Belveren.Security.IdentityProvider
{
  /// <summary>
  /// Keeps issued assertions in memory under SAML 1.1 type 0x0001 artifacts and hands each one
  /// out once, to the SOAP request that resolves its artifact.
  /// </summary>
  public static class ArtifactController {
    const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
    const string ProtocolNamespace = "urn:oasis:names:tc:SAML:1.0:protocol";

    static readonly Dictionary<string, XmlDocument> assertions = new Dictionary<string, XmlDocument>();
    static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

    /// <summary> Base64 of the type code 0x0001, the 20-character source ID and a random 20-byte handle. </summary>
    public static string NewArtifact(XmlDocument assertion, string sourceId) {
      byte[] artifact = new byte[42];
      artifact[1] = 1;
      Encoding.ASCII.GetBytes(sourceId, 0, 20, artifact, 2);
      byte[] handle = new byte[20];
      lock (random) { random.GetBytes(handle); }
      Array.Copy(handle, 0, artifact, 22, 20);
      string value = Convert.ToBase64String(artifact);
      lock (assertions) { assertions[value] = assertion; }
      return value;
    }

    /// <summary> The assertion kept under the artifact, or null; an artifact resolves only once. </summary>
    public static XmlDocument FindAssertion(string artifact) {
      XmlDocument assertion;
      lock (assertions) {
        if (!assertions.TryGetValue(artifact, out assertion)) { return null; }
        assertions.Remove(artifact);
      }
      return assertion;
    }

    /// <summary>
    /// Answers a SOAP 1.1 envelope holding a samlp:Request with a samlp:Response (status Success)
    /// holding the assertion of each known samlp:AssertionArtifact.
    /// </summary>
    public static XmlDocument ProcessSOAPRequest(Stream input) {
      XmlDocument request = new XmlDocument();
      request.PreserveWhitespace = true;
      request.Load(input);
      XmlNamespaceManager names = new XmlNamespaceManager(request.NameTable);
      names.AddNamespace("soap", SoapNamespace);
      names.AddNamespace("samlp", ProtocolNamespace);
      XmlElement samlRequest = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/samlp:Request", names);
      if (samlRequest == null) { throw new XmlException("The SOAP body holds no samlp:Request"); }

      XmlDocument result = new XmlDocument();
      result.PreserveWhitespace = true;
      XmlElement envelope = (XmlElement)result.AppendChild(result.CreateElement("soap", "Envelope", SoapNamespace));
      XmlElement body = (XmlElement)envelope.AppendChild(result.CreateElement("soap", "Body", SoapNamespace));
      XmlElement response = (XmlElement)body.AppendChild(result.CreateElement("samlp", "Response", ProtocolNamespace));
      response.SetAttribute("ResponseID", "_" + RandomString.Next(32));
      response.SetAttribute("InResponseTo", samlRequest.GetAttribute("RequestID"));
      response.SetAttribute("MajorVersion", "1");
      response.SetAttribute("MinorVersion", "1");
      response.SetAttribute("IssueInstant", XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc));
      XmlElement status = (XmlElement)response.AppendChild(result.CreateElement("samlp", "Status", ProtocolNamespace));
      XmlElement statusCode = (XmlElement)status.AppendChild(result.CreateElement("samlp", "StatusCode", ProtocolNamespace));
      statusCode.SetAttribute("Value", "samlp:Success");

      foreach (XmlElement artifact in samlRequest.SelectNodes("samlp:AssertionArtifact", names)) {
        XmlDocument assertion = FindAssertion(artifact.InnerText.Trim());
        if (assertion != null) { response.AppendChild(result.ImportNode(assertion.DocumentElement, true)); }
      }
      return result;
    }
  }
}
