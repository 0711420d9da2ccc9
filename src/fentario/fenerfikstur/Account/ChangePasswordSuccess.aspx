<%@ Page Title="Şifre Değiştirildi" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="ChangePasswordSuccess.aspx.cs" Inherits="fenerfikstur.Account.ChangePasswordSuccess" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <p>Şifreniz değiştirildi.</p>
</asp:Content>
