using System.Collections.Generic;
using System.Xml;

using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// A model of a processing block made of several parameters (an AGC's target, window,
    /// thresholds, ...), handed to a graph as a whole through AttachComplexDataModel.
    /// </summary>
    public abstract class TeltaNexComplexDataModel
    {
        protected List<StateVariableItem> _StateVariableItems = new List<StateVariableItem>();

        /// <summary>The model's parameters.</summary>
        public List<StateVariableItem> StateVariableItems
        {
            get { return _StateVariableItems; }
        }

        /// <summary>True when every parameter of the model is bound to its device.</summary>
        public bool isAttached
        {
            get
            {
                foreach (StateVariableItem svi in _StateVariableItems)
                {
                    if (svi == null || !svi.isAttached)
                        return false;
                }
                return _StateVariableItems.Count > 0;
            }
        }

        /// <summary>Lets go of the parameters.</summary>
        public abstract void Detach();

        /// <summary>Writes the model's parameters as panel XML.</summary>
        public virtual void ToXml(XmlTextWriter w)
        {
            w.WriteStartElement("ParameterList");
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                svi.ToXml(w);
            }
            w.WriteEndElement();
        }
    }
}
