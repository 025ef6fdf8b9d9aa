<%@ Page Language="c#" AutoEventWireup="false" Inherits="ASPBarCodeNetCSharpDemo.WebForm1" %>
<html>
<body>
	<asp:Image id="BarcodeImage" runat="server" ImageUrl="coding.aspx" /><br>
	<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="default.htm">Back</asp:HyperLink>
</body>
</html>
