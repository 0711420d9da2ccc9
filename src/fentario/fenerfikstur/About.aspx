<%@ Page Title="Hakkında" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="About.aspx.cs" Inherits="fenerfikstur.About" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <p>Fenerbahçe'nin fikstürü ve her maç için bir takvim dosyası.</p>
</asp:Content>
