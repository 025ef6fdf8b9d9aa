<%@ Application Inherits="ASPBarCodeNetCSharpDemo.Global" %>
