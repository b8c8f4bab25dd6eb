namespace FormPlugin_CervicalCancer
{
    public partial class ContactInfoUserControl
    {
        protected global::System.Web.UI.WebControls.LinkButton lnkContactInfo;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeContactInfo;

        protected global::System.Web.UI.WebControls.Panel pnlContactInfo;

        protected global::System.Web.UI.WebControls.LinkButton lnkCancel2;

        protected global::System.Web.UI.WebControls.Label lblUserName;

        protected global::System.Web.UI.WebControls.Label lblEmail;

        protected global::System.Web.UI.WebControls.ListView lstvPhoneNumbers;

        protected global::System.Web.UI.WebControls.ListView lstvAddresses;

        protected global::System.Web.UI.WebControls.LinkButton lnkCancel;
    }
}
