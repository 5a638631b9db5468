<%@ Page Language="C#" AutoEventWireup="true" EnableViewState="false" Inherits="Belveren.Security.IdentityProvider.ConfigurationError" %>
<!DOCTYPE html>
<html>
<head>
  <title>Belveren</title>
</head>
<body>
  <form id="form1" runat="server">
    <h1><asp:Label id="configurationError" runat="server" /></h1>
    <p><asp:Label id="errorMessage" runat="server" /></p>
  </form>
</body>
</html>
