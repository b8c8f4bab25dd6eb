// Stand-in for AjaxControlToolkit's ModalPopupExtender, which no registry serves: its popup panel
// starts hidden, its target shows it, and its OK and cancel controls hide it again.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class ModalPopupExtender : Control
    {
        public string TargetControlID { get; set; }
        public string PopupControlID { get; set; }
        public string OkControlID { get; set; }
        public string CancelControlID { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            var popup = (WebControl)NamingContainer.FindControl(PopupControlID);
            popup.Style["display"] = "none";
            SetDisplayOnClick(TargetControlID, popup, "block");
            SetDisplayOnClick(OkControlID, popup, "none");
            SetDisplayOnClick(CancelControlID, popup, "none");
        }

        private void SetDisplayOnClick(string controlID, WebControl popup, string display)
        {
            var control = controlID == null ? null : (WebControl)NamingContainer.FindControl(controlID);
            if (control != null)
                control.Attributes["onclick"] = "document.getElementById('" + popup.ClientID + "').style.display='" + display + "'; return false;";
        }
    }
}
