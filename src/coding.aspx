<%@ Page Language="c#" AutoEventWireup="false" Inherits="ASPBarCodeNetCSharpDemo.coding" %>
