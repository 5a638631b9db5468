<%@ Page Language="C#" AutoEventWireup="true" EnableViewState="false" Inherits="Belveren.Security.IdentityProvider._Default" %>
<%@ Register TagPrefix="idp" Namespace="Belveren.Security.IdentityProvider" Assembly="Belveren.Security.IdentityProvider" %>
<!DOCTYPE html>
<html>
<head>
  <title>Belveren</title>
</head>
<body onload="document.forms[0].submit()">
  <idp:Form id="SAMLForm" method="post" runat="server">
    <input type="hidden" id="Target" runat="server" />
    <input type="hidden" id="SAMLResponse" runat="server" />
    <noscript>
      <p><asp:Label id="NoJavascript" runat="server" /></p>
      <button type="submit" id="ContinueButton" runat="server"></button>
    </noscript>
  </idp:Form>
</body>
</html>
