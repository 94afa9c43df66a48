using System.Collections.Generic;
using System.Xml.Linq;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// A named set of the program's windows that the user calls up together.
    /// </summary>
    public class FormStateCollection
    {
        private string _name;

        public FormStateCollection(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }
    }

    /// <summary>
    /// The window sets of a venue, as the venue file keeps them.
    /// </summary>
    public static class WindowSets
    {
        /// <summary>
        /// A "WindowSets" element holding a "WindowSet" element for each set.
        /// </summary>
        public static XElement ToXml(List<FormStateCollection> windowSets)
        {
            XElement sets = new XElement("WindowSets");
            foreach (FormStateCollection set in windowSets)
            {
                sets.Add(new XElement("WindowSet", new XAttribute("Name", set.Name)));
            }
            return sets;
        }

        public static List<FormStateCollection> FromXml(XElement element)
        {
            List<FormStateCollection> sets = new List<FormStateCollection>();
            foreach (XElement set in element.Elements("WindowSet"))
            {
                sets.Add(new FormStateCollection(set.Attribute("Name").Value));
            }
            return sets;
        }
    }
}
