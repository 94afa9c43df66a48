using System.Security.Cryptography;
using System.Text;

namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// A password as it is kept and sent to the devices: the MD5 hash of its UTF-8 text. An empty
    /// password has an empty hash, which stands for "no password".
    /// </summary>
    public class MD5HashPassword
    {
        private byte[] _passwordHash;

        public MD5HashPassword(string password)
        {
            _passwordHash = hashPassword(password);
        }

        public MD5HashPassword(byte[] passwordHash)
        {
            _passwordHash = (passwordHash != null) ? passwordHash : new byte[0];
        }

        public byte[] PasswordHash
        {
            get { return _passwordHash; }
        }

        public bool IsEmpty()
        {
            return IsEmpty(_passwordHash);
        }

        /// <summary>
        /// True when the password's hash is this one; an empty password matches only an empty
        /// hash.
        /// </summary>
        public bool Matches(string password)
        {
            return SameHash(_passwordHash, hashPassword(password));
        }

        public static byte[] hashPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return new byte[0];
            }
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.UTF8.GetBytes(password));
            }
        }

        public static bool IsEmpty(byte[] passwordHash)
        {
            return passwordHash == null || passwordHash.Length == 0;
        }

        public static bool SameHash(byte[] a, byte[] b)
        {
            if (IsEmpty(a) || IsEmpty(b))
            {
                return IsEmpty(a) && IsEmpty(b);
            }
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
