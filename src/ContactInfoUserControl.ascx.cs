/*
 * Shows a user's name, email, phone numbers and addresses in labels and list views, and hides the
 * contact-info link when the request carries a webview value. The integer overload fetches the
 * user through Bus.Dal and hands it to the User overload, which fills the controls. If no user is
 * found, the controls are left as they were. UserID is kept in ViewState so it survives postbacks.
 */
namespace FormPlugin_CervicalCancer
{
    using MediaFuture.Web.FormInput;
    using SecondOpinion;
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public partial class ContactInfoUserControl : SOBaseUserControl
    {
        public int UserID
        {
            get
            {
                // Returns 0 until a value has been stored.
                if (ViewState["UserID"] != null)
                    return Convert.ToInt32(ViewState["UserID"]);
                else
                    return 0;
            }
            set
            {
                ViewState["UserID"] = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request["webview"] != null)
            {
                lnkContactInfo.Visible = false;
            }
        }

        public void LoadUserInfo(int userID)
        {
            User user = Bus.Dal.GetUserByUserID(userID);

            if (user != null)
                LoadUserInfo(user);
        }

        public void LoadUserInfo(User user)
        {
            lblEmail.Text = user.Email;
            lblUserName.Text = user.FirstName + " " + user.LastName;

            lstvPhoneNumbers.DataSource = user.PhoneNumbers;
            lstvPhoneNumbers.DataBind();

            lstvAddresses.DataSource = user.Addresses;
            lstvAddresses.DataBind();
        }
    }
}
