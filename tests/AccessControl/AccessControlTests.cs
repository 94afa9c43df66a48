using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.AccessControl
{
    /// <summary>
    /// A venue with the test device and access control off; after each test access control is off
    /// again and only the administrator is left, logged in.
    /// </summary>
    public abstract class AccessControlTests : DeviceTests
    {
        protected const string AdminPassword = "secret";

        protected sealed class TestApplication : ISimpleApplication
        {
            public bool IsDirty { get; set; }
        }

        protected TestApplication _app = new TestApplication();

        protected static SASession Session
        {
            get { return AccessControlManager.CurrentSession; }
        }

        [TearDown]
        public void TurnAccessControlOff()
        {
            AccessControlManager.Deactivate();
            Session.UserList.RemoveAll(delegate(SAUser user) { return !user.IsAdministrator; });
            Session.CurrentUser = AccessControlManager.AdminUser;
            Session.CurrentMode = acConfigMode.NONE;
            Session.ClearDeviceRoles(TestDevice.Address);
            _device.Node.NodeManager.SetDeviceRoles(NodeManager.NewDeviceRoles());
        }

        /// <summary>
        /// Access control on with AdminPassword, and a user logged in who has this permission set
        /// on the test device.
        /// </summary>
        protected SAUser LogInUserWithSet(AccessControlInfo.RoleIndex set)
        {
            AccessControlManager.Activiate(MD5HashPassword.hashPassword(AdminPassword));
            SAUser user = new SAUser("operator", new MD5HashPassword("op"));
            user.SetRoleIndex(TestDevice.Address, set);
            Session.AddUser(user);
            Session.CurrentUser = user;
            return user;
        }

        protected static T Get<T>(object owner, string field)
        {
            return Field<T>(owner, field);
        }

        internal static T Field<T>(object owner, string field)
        {
            Type type = owner.GetType();
            FieldInfo info = null;
            while (info == null && type != null)
            {
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                type = type.BaseType;
            }
            return (T)info.GetValue(owner);
        }

        protected static void Click(Control control, string handler)
        {
            ControlHost.Invoke(control, handler, control, EventArgs.Empty);
        }

        /// <summary>
        /// Clicks the middle of a cell of a shown grid, as the mouse does.
        /// </summary>
        protected static void ClickCell(DataGridViewCell cell)
        {
            System.Drawing.Rectangle r = cell.DataGridView.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, false);
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
            {
                ControlHost.Mouse(cell.DataGridView, handler, r.X + r.Width / 2, r.Y + r.Height / 2);
            }
        }
    }
}

namespace TELTANEX.VALRIBEX.Tests.AccessControl
{
    /// <summary>
    /// Plays a user's answers to the modal windows a click opens: each step acts on the first open
    /// window of its kind, in turn, while the windows wait for input.
    /// </summary>
    public sealed class ModalScript : IDisposable
    {
        public sealed class Step
        {
            public Predicate<Form> Accepts;
            public Action<Form> Act;
        }

        private readonly Queue<Step> _steps;

        public ModalScript(params Step[] steps)
        {
            _steps = new Queue<Step>(steps);
            System.Windows.Forms.Application.Idle += OnIdle;
        }

        public static Step On<T>(Action<T> act) where T : Form
        {
            return new Step { Accepts = delegate(Form form) { return form is T; }, Act = delegate(Form form) { act((T)form); } };
        }

        /// <summary>
        /// A step that answers a message box with OK, noting its text.
        /// </summary>
        public static Step AnswerMessage(List<string> texts)
        {
            return new Step
            {
                Accepts = delegate(Form form) { return form.GetType().Name == "MessageBoxForm"; },
                Act = delegate(Form form)
                {
                    texts.Add(AccessControlTests.Field<string>(form, "msgbox_text"));
                    form.DialogResult = DialogResult.OK;
                }
            };
        }

        private void OnIdle(object sender, EventArgs e)
        {
            if (_steps.Count == 0)
            {
                return;
            }
            foreach (Form form in System.Windows.Forms.Application.OpenForms)
            {
                if (form.Visible && form.Modal && _steps.Peek().Accepts(form))
                {
                    // Taken off first: the step's click may open another window in turn.
                    _steps.Dequeue().Act(form);
                    return;
                }
            }
        }

        public void Dispose()
        {
            System.Windows.Forms.Application.Idle -= OnIdle;
        }
    }
}
