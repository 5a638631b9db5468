/*
 * Classes that XmlSerializer maps onto the SAML 1.1 assertion elements: each XmlType puts its type
 * in the assertion namespace, XmlAttribute members become attributes and the rest become child
 * elements, written in member order. A ConditionsType time is written only while its Specified
 * partner is true. The statement classes form a hierarchy whose XmlInclude lists let the
 * serializer accept a derived statement where the base is declared and mark it with xsi:type.
 * SubjectType nests the name identifier and the confirmation methods, while the other statement
 * types and SignatureType declare no members of their own.
 */
namespace Belveren.Security.IdentityProvider.SAMLSchema {
  using System.Xml.Serialization;
  
  // The types AssertionType.cs references, from the SAML 1.1 assertion schema
  // (cs-sstc-schema-assertion-1.1.xsd) and xmldsig, with the members the assertion uses.
  
  /// <remarks/>
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:oasis:names:tc:SAML:1.0:assertion")]
  public class ConditionsType {
    
    private System.DateTime notBeforeField;
    
    /// <summary>
    /// Starts false, so a fresh ConditionsType writes neither time attribute until the matching
    /// Specified property is set.
    /// </summary>
    private bool notBeforeFieldSpecified;
    
    private System.DateTime notOnOrAfterField;
    
    private bool notOnOrAfterFieldSpecified;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public System.DateTime NotBefore {
      get {
        return this.notBeforeField;
      }
      set {
        this.notBeforeField = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool NotBeforeSpecified {
      // XmlSerializer pairs this with NotBefore by name: NotBefore is written only while this is
      // true, and reading a NotBefore attribute sets it true; XmlIgnore keeps the flag itself out
      // of the XML.
      get {
        return this.notBeforeFieldSpecified;
      }
      set {
        this.notBeforeFieldSpecified = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public System.DateTime NotOnOrAfter {
      // If this is set, for example to an hour after issue, but NotOnOrAfterSpecified is not, the
      // value is still left out of the XML.
      get {
        return this.notOnOrAfterField;
      }
      set {
        this.notOnOrAfterField = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool NotOnOrAfterSpecified {
      // Same pairing as NotBeforeSpecified, here for NotOnOrAfter.
      get {
        return this.notOnOrAfterFieldSpecified;
      }
      set {
        this.notOnOrAfterFieldSpecified = value;
      }
    }
  }
  
  /// <remarks/>
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(SubjectStatementAbstractType))]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(AttributeStatementType))]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(AuthenticationStatementType))]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(AuthorizationDecisionStatementType))]
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:oasis:names:tc:SAML:1.0:assertion")]
  public abstract class StatementAbstractType {
  }
  
  /// <remarks/>
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(AttributeStatementType))]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(AuthenticationStatementType))]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(AuthorizationDecisionStatementType))]
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:oasis:names:tc:SAML:1.0:assertion")]
  public abstract class SubjectStatementAbstractType : StatementAbstractType {
    
    /// <summary>
    /// Written as a Subject child element; while null, no element is written.
    /// </summary>
    private SubjectType subjectField;
    
    /// <remarks/>
    public SubjectType Subject {
      get {
        return this.subjectField;
      }
      set {
        this.subjectField = value;
      }
    }
  }
  
  /// <remarks/>
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:oasis:names:tc:SAML:1.0:assertion")]
  public class SubjectType {
    
    /// <summary>
    /// NameIdentifier precedes SubjectConfirmation in the output because the members are declared
    /// in that order.
    /// </summary>
    private NameIdentifierType nameIdentifierField;
    
    private SubjectConfirmationType subjectConfirmationField;
    
    /// <remarks/>
    public NameIdentifierType NameIdentifier {
      get {
        return this.nameIdentifierField;
      }
      set {
        this.nameIdentifierField = value;
      }
    }
    
    /// <remarks/>
    public SubjectConfirmationType SubjectConfirmation {
      get {
        return this.subjectConfirmationField;
      }
      set {
        this.subjectConfirmationField = value;
      }
    }
  }
  
  /// <remarks/>
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:oasis:names:tc:SAML:1.0:assertion")]
  public class NameIdentifierType {
    
    /// <summary>
    /// XmlText makes this the element's text, so Value "user1" gives
    /// &lt;NameIdentifier&gt;user1&lt;/NameIdentifier&gt; with no child element.
    /// </summary>
    private string valueField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTextAttribute()]
    public string Value {
      get {
        return this.valueField;
      }
      set {
        this.valueField = value;
      }
    }
  }
  
  /// <remarks/>
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:oasis:names:tc:SAML:1.0:assertion")]
  public class SubjectConfirmationType {
    
    /// <summary>
    /// Each array item becomes its own ConfirmationMethod element with no wrapping element: one URI
    /// gives one element, and a null array gives none.
    /// </summary>
    private string[] confirmationMethodField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("ConfirmationMethod", DataType="anyURI")]
    public string[] ConfirmationMethod {
      get {
        return this.confirmationMethodField;
      }
      set {
        this.confirmationMethodField = value;
      }
    }
  }
  
  /// <remarks/>
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:oasis:names:tc:SAML:1.0:assertion")]
  public class AuthenticationStatementType : SubjectStatementAbstractType {
    
    private string authenticationMethodField;
    
    /// <summary>
    /// With no Specified partner, this attribute is always written, at DateTime.MinValue if never
    /// set.
    /// </summary>
    private System.DateTime authenticationInstantField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
    public string AuthenticationMethod {
      get {
        return this.authenticationMethodField;
      }
      set {
        this.authenticationMethodField = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public System.DateTime AuthenticationInstant {
      // DateTime attributes are written as xs:dateTime text, so a UTC value carries the Z suffix.
      get {
        return this.authenticationInstantField;
      }
      set {
        this.authenticationInstantField = value;
      }
    }
  }
  
  /// <remarks/>
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:oasis:names:tc:SAML:1.0:assertion")]
  public class AttributeStatementType : SubjectStatementAbstractType {
  }
  
  /// <remarks/>
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:oasis:names:tc:SAML:1.0:assertion")]
  public class AuthorizationDecisionStatementType : SubjectStatementAbstractType {
  }
  
  /// <remarks/>
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#")]
  public class SignatureType {
  }
}
