<%@ Page Title="Giriş" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="fenerfikstur.Account.Login" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <asp:Login ID="LoginUser" runat="server" />
    <asp:HyperLink ID="RegisterHyperLink" runat="server">Kayıt ol</asp:HyperLink>
</asp:Content>
