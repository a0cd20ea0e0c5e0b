<%@ Page Language="C#" Inherits="Welririx.DashboardImages.DashboardTemplateImage" %>
<form id="form1" runat="server"></form>
