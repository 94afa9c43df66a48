/*
 * Holds one parameter's network address and display settings for a multi-parameter control, laid
 * out for editing in a property grid. The address is kept in an IQNetAddress, and its node,
 * virtual device and object fields are shown through the Node, VD and Object properties. The
 * parameter number is one field shown under two names: the hidden SVID and the visible Param. The
 * copy constructor copies every field and rebuilds the address through IQNetAddress's own
 * constructor. Max and Min are stored as free text and are not parsed here.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexEventLog;


namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Summary description for SVEle.
	/// </summary>
    [TypeConverter(typeof(SVEleConverter))]
    public class SVEle
    {
        /// <summary>
        /// Backs Node, VD and Object. The constructors create it, and the iAddr setter can swap in
        /// another address, which those properties then read and write.
        /// </summary>
        IQNetAddress m_iAddr;
        /// <summary>
        /// The same value is exposed as SVID, which is hidden from the grid and the designer, and
        /// as Param, which is visible.
        /// </summary>
        private ushort m_SVID;
        private ushort m_nubIdx;
        private bool m_Primary;
        private Color m_Color=Color.White;
        string m_Max="";
        string m_Min = "";

        public SVEle()
        {
            // A fresh address is created so that Node, VD and Object can be read or set right
            // after construction.
            m_iAddr = new IQNetAddress();
        }

        public SVEle(SVEle rhs)
        {
            // The source's address is passed to the IQNetAddress constructor instead of being
            // assigned directly.
            m_iAddr = new IQNetAddress(rhs.m_iAddr);
            m_SVID = rhs.m_SVID;
            m_nubIdx = rhs.m_nubIdx;
            m_Color = rhs.m_Color;
            m_Max = rhs.m_Max;
            m_Min = rhs.m_Min;
            m_Primary = rhs.m_Primary;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IQNetAddress iAddr
        {
            get { return m_iAddr; }
            set { m_iAddr = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ushort SVID
        {
            get { return m_SVID; }
            set { m_SVID = value; }
        }

        /// <summary>
        /// The parameter's device address
        /// </summary>
        /// 
        [Category("\t\t\t\t\t\tHiQnet Address")]
        [DisplayName("Device Address")]
        [PropertyOrder(100)]
        [Description("The parameter's device address")]
        public ushort Node
        {
            get { return m_iAddr.node; }
            set { m_iAddr.node = value; }
        }

        [DisplayName("Virtual Device Index")]
        [Category("\t\t\t\t\t\tHiQnet Address")]
        [Description("This is the device's virtual device index")]
        [PropertyOrder(110)]
        public byte VD
        {
            get { return m_iAddr.vd; }
            set { m_iAddr.vd = value; }
        }

        [Category("\t\t\t\t\t\tHiQnet Address")]
        [DisplayName("Object Address")]
        [Description("This is the object address")]
        [PropertyOrder(120)]
        public string Object
        {
            get
            {
                // Shows bytes b0, b1 and b2 of Obj's FourByte view joined by dots. For example,
                // bytes 1, 2 and 3 display as "1.2.3".
                FourByte fb = new FourByte(m_iAddr.Obj);
                return fb.b0.ToString() + "." + fb.b1.ToString() + "." + fb.b2.ToString();
            }
            set 
            {
                try
                {
                    string[] objs = value.Split(new char[] { '.' });
                    if (objs.Length == 3)
                    {
                        // The new value is built from zero, and its whole uval replaces Obj, so
                        // nothing from the previous value is merged in.
                        FourByte fb = new FourByte(0);
                        // A part that is not a number, or lies outside 0 to 255, makes byte.Parse
                        // throw. The catch logs the error, and Obj keeps its old value because the
                        // assignment is never reached.
                        fb.b0 = byte.Parse(objs[0]);
                        fb.b1 = byte.Parse(objs[1]);
                        fb.b2 = byte.Parse(objs[2]);
                        m_iAddr.Obj = fb.uval;
                    }
                }
                catch(Exception e)
                {
                    TeltaNexLog.Log(e);
                }
            }
        }

        /// <summary>
        /// This is the visible name for m_SVID, the same field that SVID exposes.
        /// </summary>
        [PropertyOrder(130)]
        [DisplayName("Parameter ID")]
        [Category("\t\t\t\t\t\tHiQnet Address")]
        public ushort Param
        {
            get { return m_SVID; }
            set { m_SVID = value; }
        }

        [PropertyOrder(135)]
        [Description("When a control has multiple control points, which control point this parameter is associated with.")]
        [DisplayName("Control Point ID")]
        [Category("\t\t\t\t\t\tHiQnet Address")]
        public ushort NubIdx
        {
            get { return m_nubIdx; }
            set { m_nubIdx = value; }
        }

        [DisplayName("Is Primary Parameter?")]
        [PropertyOrder(140)]
        [Category("\t\t\t\t\t\tHiQnet Address")]
        public bool Primary
        {
            get { return m_Primary; }
            set { m_Primary = value; }
        }

        [Category("\t\t\t\t\tControl")]
        [DisplayName("Arrow Color")]
        [PropertyOrder(130)]
        public Color Color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        [PropertyOrder(130)]
        [DisplayName("Label")]
        [Category("\t\t\t\t\tControl")]
        public string PopupLabel
        {
            get { return null; }
            set { }
        }

        [DisplayName("Parameter Maximum")]
        [Category("\t\t\t\t\tControl")]
        [PropertyOrder(130)]
        public string Max
        {
            get { return m_Max; }
            set { m_Max = value; }
        }

        [PropertyOrder(130)]
        [Category("\t\t\t\t\tControl")]
        [DisplayName("Parameter Minimum")]
        public string Min
        {
            get { return m_Min; }
            set { m_Min = value; }
        }
    }
}
