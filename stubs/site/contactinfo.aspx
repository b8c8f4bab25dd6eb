<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Register TagPrefix="cc" TagName="ContactInfo" Src="~/Plugins/CervicalCancer/ContactInfoUserControl.ascx" %>
<%-- Stand-in host page that shows the plug-in's contact info control for the UserID query value. --%>
<script runat="server">
    // Shows the contact info of the user of the UserID query value.
    protected void Page_Load(object sender, EventArgs e)
    {
        using (new SecondOpinion.UnitOfWorkScope())
        {
            ContactInfo.LoadUserInfo(Convert.ToInt32(Request["UserID"]));
        }
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Contact info</title></head>
<body>
    <form id="form1" runat="server">
        <cc:ContactInfo ID="ContactInfo" runat="server" />
    </form>
</body>
</html>
