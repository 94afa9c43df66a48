using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A form together with its id, the forms its device offers and its own kind; what a device
    /// hands the host to display.
    /// </summary>
    public class FormProxy
    {
        private Form _form;
        private FormId _formId;
        private FormsAvailable _formsAvailable;
        private FormTypes _formType;

        public FormProxy(Form form, FormId formId, FormsAvailable formsAvailable, FormTypes formType)
        {
            _form = form;
            _formId = formId;
            _formsAvailable = formsAvailable;
            _formType = formType;
        }

        public Form Form
        {
            get { return _form; }
        }

        public FormId FormId
        {
            get { return _formId; }
        }

        public FormsAvailable FormsAvailable
        {
            get { return _formsAvailable; }
        }

        public FormTypes FormType
        {
            get { return _formType; }
        }
    }

    /// <summary>
    /// FormsAvailable bits of a form that is not bound to one mode of the program.
    /// </summary>
    public enum FormSigAvailability : byte
    {
        NotFixed = FormTypes.TypeNormal | FormTypes.TypeSimple
    }

    /// <summary>
    /// The kinds of form a device offers, as FormTypes bits.
    /// </summary>
    public class FormsAvailable
    {
        private byte _forms;

        public FormsAvailable(byte forms)
        {
            _forms = forms;
        }

        public bool IsNormal
        {
            get { return (_forms & (byte)FormTypes.TypeNormal) != 0; }
        }

        public bool IsSimple
        {
            get { return (_forms & (byte)FormTypes.TypeSimple) != 0; }
        }
    }
}
