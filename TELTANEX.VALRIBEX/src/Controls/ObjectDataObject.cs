using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Drag-and-drop carrier for device objects, the twin of SVDataObject: it reports only the
    /// "Object" format and holds its objects in one list.
    /// </summary>
    public class ObjectDataObject : DataObject
    {
        private List<Storage.Object> _objects = new List<Storage.Object>();

        public ObjectDataObject()
        {

        }

        public override string[] GetFormats()
        {
            return new string[] { "Object" };
        }

        /// <summary>
        /// Only "Object" is reported as present, even when the list is empty.
        /// </summary>
        public override bool GetDataPresent(string format)
        {
            if (format == "Object")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts one Object or an array of them and appends to what is already held. Any other
        /// type throws.
        /// </summary>
        public override void SetData(object data)
        {
            if (data is Storage.Object)
            {
                _objects.Add((Storage.Object)data);
            }
            else if (data is Storage.Object[])
            {
                Storage.Object[] objects = (Storage.Object[])data;
                foreach (Storage.Object obj in objects)
                {
                    _objects.Add(obj);
                }
            }
            else
            {
                throw new Exception("Data is an unknown data type.  Cannot convert to Object representation. ");
            }
        }

        /// <summary>
        /// For "Object" returns the live List of Storage.Object, so callers that change it change
        /// this object's contents; any other format gives null.
        /// </summary>
        public override object GetData(string format)
        {
            if (format == "Object")
            {
                return _objects;
            }
            else
            {
                return null;
            }
        }

        public void AddObject(Storage.Object obj)
        {
            _objects.Add(obj);
        }

        public int DataCount
        {
            get
            {
                return _objects.Count;
            }
        }
    }
}
