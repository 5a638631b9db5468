using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using Belveren.Security.IdentityProvider.SAMLSchema;

namespace Belveren.Security.IdentityProvider
{
  /// <summary> Builds signed SAML 1.1 assertions. </summary>
  public static class SAML {
    public const string AssertionNamespace = "urn:oasis:names:tc:SAML:1.0:assertion";
    const string UnspecifiedAuthenticationMethod = "urn:oasis:names:tc:SAML:1.0:am:unspecified";
    const string BearerConfirmation = "urn:oasis:names:tc:SAML:1.0:cm:bearer";

    static readonly XmlSerializer serializer = new XmlSerializer(typeof(AssertionType));

    /// <summary>
    /// An assertion that the user signed in now, valid from allowedSecondsBeforeIssue before now for
    /// lifetimeSeconds after it, signed enveloped with the key. The document keeps its whitespace
    /// and saves without an XML declaration, so its saved text verifies and is UTF-8 safe.
    /// </summary>
    public static XmlDocument GenerateAssertion(string user, uint allowedSecondsBeforeIssue, uint lifetimeSeconds, AsymmetricAlgorithm key) {
      DateTime now = DateTime.UtcNow;
      now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));

      AssertionType assertion = new AssertionType();
      assertion.MajorVersion = "1";
      assertion.MinorVersion = "1";
      assertion.AssertionID = "_" + RandomString.Next(32);
      assertion.Issuer = Issuer;
      assertion.IssueInstant = now;
      assertion.Conditions = new ConditionsType();
      assertion.Conditions.NotBefore = now.AddSeconds(-allowedSecondsBeforeIssue);
      assertion.Conditions.NotBeforeSpecified = true;
      assertion.Conditions.NotOnOrAfter = now.AddSeconds(lifetimeSeconds);
      assertion.Conditions.NotOnOrAfterSpecified = true;

      AuthenticationStatementType statement = new AuthenticationStatementType();
      statement.AuthenticationMethod = UnspecifiedAuthenticationMethod;
      statement.AuthenticationInstant = now;
      statement.Subject = new SubjectType();
      statement.Subject.NameIdentifier = new NameIdentifierType();
      statement.Subject.NameIdentifier.Value = user;
      statement.Subject.SubjectConfirmation = new SubjectConfirmationType();
      statement.Subject.SubjectConfirmation.ConfirmationMethod = new string[] { BearerConfirmation };
      assertion.Items = new StatementAbstractType[] { statement };

      StringWriter text = new StringWriter();
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.OmitXmlDeclaration = true;
      XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
      namespaces.Add("saml", AssertionNamespace);
      using (XmlWriter writer = XmlWriter.Create(text, settings)) { serializer.Serialize(writer, assertion, namespaces); }

      XmlDocument document = new AssertionDocument();
      document.PreserveWhitespace = true;
      document.LoadXml(text.ToString());
      Sign(document, assertion.AssertionID, key);
      return document;
    }

    /// <summary> The identity provider's own address, or the machine's name outside a request. </summary>
    static string Issuer {
      get {
        HttpContext context = HttpContext.Current;
        if (context == null) { return Environment.MachineName; }
        return context.Request.Url.GetLeftPart(UriPartial.Authority) + context.Request.ApplicationPath;
      }
    }

    /// <summary> Appends an enveloped ds:Signature over the assertion, referenced by its AssertionID. </summary>
    static void Sign(XmlDocument document, string assertionID, AsymmetricAlgorithm key) {
      AssertionSignedXml signedXml = new AssertionSignedXml(document);
      signedXml.SigningKey = key;
      signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
      Reference reference = new Reference("#" + assertionID);
      reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
      reference.AddTransform(new XmlDsigExcC14NTransform());
      signedXml.AddReference(reference);
      KeyInfo keyInfo = new KeyInfo();
      keyInfo.AddClause(new RSAKeyValue((RSA)key));
      signedXml.KeyInfo = keyInfo;
      signedXml.ComputeSignature();
      document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
    }

    /// <summary> Saves as its own text, with no XML declaration naming the writer's encoding. </summary>
    class AssertionDocument : XmlDocument {
      public override void Save(TextWriter writer) {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.OmitXmlDeclaration = true;
        using (XmlWriter xmlWriter = XmlWriter.Create(writer, settings)) { WriteTo(xmlWriter); }
      }
    }

    /// <summary> SignedXml that also finds an element by the AssertionID attribute of SAML 1.x. </summary>
    public class AssertionSignedXml : SignedXml {
      public AssertionSignedXml(XmlDocument document) : base(document) { }

      public AssertionSignedXml(XmlElement element) : base(element) { }

      public override XmlElement GetIdElement(XmlDocument document, string idValue) {
        XmlElement element = base.GetIdElement(document, idValue);
        if (element != null) { return element; }
        foreach (XmlElement assertion in document.GetElementsByTagName("Assertion", AssertionNamespace)) {
          if (assertion.GetAttribute("AssertionID") == idValue) { return assertion; }
        }
        return null;
      }
    }
  }
}
