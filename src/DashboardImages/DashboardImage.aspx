<%@ Page Language="C#" Inherits="Welririx.DashboardImages.DashboardImage" %>
