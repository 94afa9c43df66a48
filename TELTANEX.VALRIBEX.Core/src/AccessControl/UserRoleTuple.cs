namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// A user of a set-up template: the name and password of the user who gets one permission set
    /// of every device.
    /// </summary>
    public class UserRoleTuple
    {
        private string _name;
        private string _password;
        private AccessControlInfo.RoleIndex _role;

        public UserRoleTuple(string name, string password, AccessControlInfo.RoleIndex role)
        {
            _name = name;
            _password = password;
            _role = role;
        }

        public string Name
        {
            get { return _name; }
        }

        public string Password
        {
            get { return _password; }
        }

        public AccessControlInfo.RoleIndex Role
        {
            get { return _role; }
        }
    }
}
