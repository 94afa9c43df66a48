using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// 
    /// Class: NodeDataObject
    ///  
    /// Description: Manage a list of nodes. 
    /// This class became very important for drag and drop mechanism in WinForms. 
    /// We declare what format we use in our class in order to convert to complex objects so we can obtain unboxing of the data we declare.
    /// </summary>
    public class NodeDataObject : DataObject
    {
        /// <summary>
        /// Starts empty, so a fresh object reports DataCount 0 and GetData("Node") returns an empty
        /// list, not null.
        /// </summary>
        private List<Node> _nodes = new List<Node>();

        /// <summary>
        /// Default Constructor
        /// </summary>
        public NodeDataObject()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="n">A node to be added</param>
        public NodeDataObject(Node n)
        {
            // The argument is not checked, so a null here becomes a null entry.
            _nodes.Add(n);
        }

        /// <summary>
        /// Obtain a string that declares what format our data will use.  In this case, we only need the expolicit format type. 
        /// </summary>
        /// <returns>
        ///     Returns what format of data that our DataObject is carrying. 
        /// </returns>
        public override string[] GetFormats()
        {
            // We don't really need all the different formats, since our format is very specific.
            return new string[] {
                                 // Preferred format, but with no type conversion allowed
                                 "Node",  
                             };
        }

        /// <summary>
        /// Determins if the given format is what we are suppose to work with.  
        /// </summary>
        /// <returns>
        /// true/false to determine if the format is the right format.
        /// </returns>
        public override bool GetDataPresent(string format)
        {
            // Comparison is exact and case-sensitive, so both spellings must match character for
            // character.
            if (format == "Node" ||
                format == "TELTANEX.VALRIBEX.Storage.Node"
                    )
                return true;
            return false;
        } 
         
        /// <summary>
        /// SetData gets your data from whatever the drag source was - and it's your responsibility to convert it to whatever form external applications
        /// are going to expect.
        /// </summary>
        /// <param name="data">the drag and drop source data.</param>
        public override void SetData(object data)
        {
            // A null argument matches neither type test and reaches the exception, but a null
            // element inside an array is stored as it is.
            if (data is Node)
                _nodes.Add((Node)data);
            else if (data is Node[])
            {
                Node[] n = (Node[]) data;
                // Elements are appended in array order after any nodes already held. Duplicates
                // are kept, so two SetData calls with [A, B] give four entries.
                foreach (Node nn in n)
                    _nodes.Add(nn);
            }
            else
                throw new Exception("Data is an unknown data type.  " +
                    "Cannot convert to Node representation. ");
        }

        /// <summary>
        /// Returns the data for the requested format - in this case our list of Node objects.
        /// </summary>
        /// <param name="format">The format for which do you need to obtain data</param>
        /// <returns>the list of your data</returns>
        public override object GetData(string format)
        {
            // Only the names that GetDataPresent accepts yield data, and the caller gets the live
            // list rather than a copy, so its changes show up here. Any other name returns null.
            if (format == "Node" ||
                format == "TELTANEX.VALRIBEX.Storage.Node")
                return _nodes;
            else
                return null;
        }

        /// <summary>
        /// Add new node data to the list
        /// </summary>
        /// <param name="n">Node data</param>
        public void AddNode(Node n)
        {
            _nodes.Add(n);
        }

        /// <summary>
        /// Get the total amount of nodes.
        /// </summary>
        public int DataCount
        {
            // Counts every entry, including duplicates and nulls.
            get { return _nodes.Count; }
        }
    }
}
