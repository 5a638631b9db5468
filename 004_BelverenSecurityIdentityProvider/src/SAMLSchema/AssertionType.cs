namespace Belveren.Security.IdentityProvider.SAMLSchema {
  using System.Xml.Serialization;
  
  /// <remarks/>
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:oasis:names:tc:SAML:1.0:assertion")]
  [System.Xml.Serialization.XmlRootAttribute("Assertion", Namespace="urn:oasis:names:tc:SAML:1.0:assertion", IsNullable=false)]
  public class AssertionType {
    
    private ConditionsType conditionsField;
    
    private object[] adviceField;
    
    private StatementAbstractType[] itemsField;
    
    private SignatureType signatureField;
    
    private string majorVersionField;
    
    private string minorVersionField;
    
    private string assertionIDField;
    
    private string issuerField;
    
    private System.DateTime issueInstantField;
    
    /// <remarks/>
    public ConditionsType Conditions {
      get {
        return this.conditionsField;
      }
      set {
        this.conditionsField = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("", typeof(System.Xml.XmlElement), IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("AssertionIDReference", typeof(string), DataType="NCName", IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("Assertion", typeof(AssertionType), IsNullable=false)]
    public object[] Advice {
      get {
        return this.adviceField;
      }
      set {
        this.adviceField = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("SubjectStatement", typeof(SubjectStatementAbstractType))]
    [System.Xml.Serialization.XmlElementAttribute("AttributeStatement", typeof(AttributeStatementType))]
    [System.Xml.Serialization.XmlElementAttribute("AuthenticationStatement", typeof(AuthenticationStatementType))]
    [System.Xml.Serialization.XmlElementAttribute("AuthorizationDecisionStatement", typeof(AuthorizationDecisionStatementType))]
    [System.Xml.Serialization.XmlElementAttribute("Statement", typeof(StatementAbstractType))]
    public StatementAbstractType[] Items {
      get {
        return this.itemsField;
      }
      set {
        this.itemsField = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#")]
    public SignatureType Signature {
      get {
        return this.signatureField;
      }
      set {
        this.signatureField = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
    public string MajorVersion {
      get {
        return this.majorVersionField;
      }
      set {
        this.majorVersionField = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
    public string MinorVersion {
      get {
        return this.minorVersionField;
      }
      set {
        this.minorVersionField = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="ID")]
    public string AssertionID {
      get {
        return this.assertionIDField;
      }
      set {
        this.assertionIDField = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Issuer {
      get {
        return this.issuerField;
      }
      set {
        this.issuerField = value;
      }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public System.DateTime IssueInstant {
      get {
        return this.issueInstantField;
      }
      set {
        this.issueInstantField = value;
      }
    }
  }
}
