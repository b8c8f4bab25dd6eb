// Stand-in for the form-input library MediaFuture.Web.FormInput, which no registry serves: a field
// container around each question, and the manager that registers a page's fields.
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MediaFuture.Web.FormInput
{
    /// <summary>A container of one question's inputs.</summary>
    public class FormInputField : Panel
    {
    }

    public class FormInputManager
    {
        private readonly Page _Page;

        private FormInputManager(Page page)
        {
            _Page = page;
        }

        public static FormInputManager InitInstance(Page page)
        {
            return new FormInputManager(page);
        }

        /// <summary>Registers the page's fields in the hidden field FormInputFields, by their client IDs.</summary>
        public void AddAndRegisterFormInputControls()
        {
            _Page.ClientScript.RegisterHiddenField("FormInputFields", string.Join(",", FieldsIn(_Page).Select(f => f.ClientID)));
        }

        private static IEnumerable<FormInputField> FieldsIn(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is FormInputField)
                    yield return (FormInputField)control;
                foreach (var field in FieldsIn(control))
                    yield return field;
            }
        }
    }
}
