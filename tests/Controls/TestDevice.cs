using System;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Tests.Controls
{
    /// <summary>
    /// A device made from the core for the control tests: one object with a gain, a mute, a meter,
    /// an enumerated mode, a name and a frequency, registered with the node collection manager.
    /// </summary>
    public sealed class TestDevice : IDisposable
    {
        public const ushort Address = 4001;
        public const uint ObjectAddress = 0x010203;
        public const ushort GainId = 1, MuteId = 2, MeterId = 3, ModeId = 4, NameId = 5, FreqId = 6;

        public readonly Node Node;
        public readonly Object Obj;

        public TestDevice() : this(Address)
        {
        }

        /// <summary>
        /// A second device of the same kind at another address.
        /// </summary>
        public TestDevice(ushort address)
        {
            Node = new Node(address, false, null);
            Node.Name = "Amp";
            NodeManager nm = new NodeManager(1, Node);
            Node.VirtualDevices.Add(nm);
            Obj = new Object(10, ObjectAddress, nm);
            Obj.Name = "Output";
            nm.Objects.Add(Obj);

            Add(GainId, "Gain", eSvValueTypes.SV_DT_FLOAT, -80, 10, 0, eSvUnits.DB, null);
            Add(MuteId, "Mute", eSvValueTypes.SV_DT_UINT8, 0, 1, 0, eSvUnits.None, null);
            Add(MeterId, "Level", eSvValueTypes.SV_DT_FLOAT, -60, 0, -60, eSvUnits.DB, null).IsSensor = true;
            Add(ModeId, "Mode", eSvValueTypes.SV_DT_UINT8, 0, 2, 0, eSvUnits.None, new string[] { "Off", "Low", "High" });
            Add(NameId, "Name", eSvValueTypes.SV_DT_STRING, 0, 0, "Stage left", eSvUnits.None, null);
            Add(FreqId, "Frequency", eSvValueTypes.SV_DT_FLOAT, 20, 20000, 1000, eSvUnits.HZ, null);
            NodeCollectionManager.Instance.AddNode(Node);
        }

        private StateVariable Add(ushort id, string name, eSvValueTypes type, double min, double max, object def,
            eSvUnits unit, string[] unitStrings)
        {
            StateVariable sv = new StateVariable(id, Obj);
            sv.ID = id;
            sv.Name = name;
            sv.DataType = type;
            sv.Min = min;
            sv.Max = max;
            sv.UnitType = unit;
            sv.UnitStrings = unitStrings;
            sv.DefaultValue = def;
            sv.Value = def;
            Obj.StateVariables.Add(sv);
            return sv;
        }

        public StateVariable this[ushort id]
        {
            get { return Obj.StateVariables[id]; }
        }

        /// <summary>
        /// An unattached item addressing one of the object's parameters.
        /// </summary>
        public static StateVariableItem ItemFor(ushort id)
        {
            return new StateVariableItem(new IQNetAddress(Address, 0, ObjectAddress), id, 0);
        }

        /// <summary>
        /// Binds a control to parameters the way a panel does: items first, then Attach.
        /// </summary>
        public static T Bind<T>(T control, params ushort[] ids) where T : TeltaNexSVControl
        {
            StateVariableItem[] items = new StateVariableItem[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                items[i] = ItemFor(ids[i]);
            }
            control.StateVariableItems = items;
            control.Attach();
            return control;
        }

        public void Dispose()
        {
            NodeCollectionManager.Instance.RemoveNode(Node.Address);
        }
    }

    /// <summary>
    /// Base of the fixtures that use the device: a new one for every test, removed after it.
    /// </summary>
    public abstract class DeviceTests
    {
        protected TestDevice _device;

        [SetUp]
        public void CreateDevice()
        {
            _device = new TestDevice();
        }

        [TearDown]
        public void RemoveDevice()
        {
            _device.Dispose();
        }
    }

    /// <summary>
    /// Puts controls on a shown form and plays mouse and key input to them.
    /// </summary>
    public static class ControlHost
    {
        public static Form Show(params Control[] controls)
        {
            Form form = new Form();
            form.ClientSize = new System.Drawing.Size(400, 300);
            int y = 0;
            foreach (Control c in controls)
            {
                c.Location = new System.Drawing.Point(0, y);
                y += c.Height;
                form.Controls.Add(c);
            }
            // The focus rests on a plain box, as on a panel: controls draw their focus rectangle
            // only when the entry assembly is known, which it is not under a test runner.
            TextBox focusSink = new TextBox();
            focusSink.Location = new System.Drawing.Point(0, y);
            form.Controls.Add(focusSink);
            form.ActiveControl = focusSink;
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static void Mouse(Control c, string handler, int x, int y, MouseButtons button = MouseButtons.Left, int delta = 0)
        {
            Invoke(c, handler, new MouseEventArgs(button, 1, x, y, delta));
        }

        public static void Invoke(Control c, string handler, params object[] args)
        {
            Type[] types = Array.ConvertAll(args, delegate(object a) { return a.GetType(); });
            MethodInfo m = c.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, types, null);
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            Application.DoEvents();
        }
    }
}
