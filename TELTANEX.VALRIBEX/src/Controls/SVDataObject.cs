/*
 * Carries one or more StateVariable objects in a drag-and-drop or clipboard data object under one
 * format name, "StateVariable". Items arrive through the constructor, SetData or AddSV and build
 * up in one list. GetData hands back that list itself, not a copy.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    public class SVDataObject : DataObject
    {
        private List<StateVariable> _svs = new List<StateVariable>();

        public SVDataObject()
        {

        }

        public SVDataObject(StateVariable sv)
        {
            _svs.Add(sv);
        }

        /// <summary>
        /// Only the one custom format is reported; the standard formats of the DataObject base are
        /// not advertised.
        /// </summary>
        public override string[] GetFormats()
        {
            return new string[] { "StateVariable" };
        }

        public override bool GetDataPresent(string format)
        {
            if (format == "StateVariable")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Appends rather than replaces, so repeated calls build up the list. An array adds each
        /// element in order, and any other type throws.
        /// </summary>
        public override void SetData(object data)
        {

            if (data is StateVariable)
            {
                _svs.Add((StateVariable)data);
            }
            else if (data is StateVariable[])
            {
                StateVariable[] svs = (StateVariable[])data;
                foreach (StateVariable sv in svs)
                {
                    _svs.Add(sv);
                }
            }
            else
            {
                throw new Exception("Data is an unknown data type.  Cannot convert to StateVariable representation. ");
            }
        }

        /// <summary>
        /// Any format other than "StateVariable" gives null.
        /// </summary>
        public override object GetData(string format)
        {
            if (format == "StateVariable")
            {
                return _svs;
            }
            else
            {
                return null;
            }
        }

        public void AddSV(StateVariable sv)
        {
            _svs.Add(sv);
        }

        public int DataCount
        {
            get
            {
                return _svs.Count;
            }
        }
    }
}
