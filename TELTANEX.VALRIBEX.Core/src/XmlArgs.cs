namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    /// <summary>
    /// What an item reading itself from venue XML needs to know about the venue it is read into.
    /// </summary>
    public class XmlArgs
    {
        private string _workgroup;

        /// <param name="workgroup">The workgroup the venue is opened in</param>
        public XmlArgs(string workgroup)
        {
            _workgroup = workgroup;
        }

        public string Workgroup
        {
            get { return _workgroup; }
        }
    }
}
