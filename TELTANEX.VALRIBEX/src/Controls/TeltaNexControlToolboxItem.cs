using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Security.Permissions;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Networking;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Toolbox item that drops a copy of one existing TeltaNexControl onto a form, keeping the
    /// source control as the template.
    /// </summary>
    public class TeltaNexControlToolboxItem : ToolboxItem
    {
        public TeltaNexControl ctrl = null;        //TeltaNexControl being represented
        public DesignerTransaction transaction = null;
        private IQNetAddress addr = null;

        public TeltaNexControlToolboxItem(TeltaNexControl ctrl)
        {
            this.ctrl = ctrl ;

            //Necessary to create the component
            AssemblyName = ctrl.GetType().Assembly.GetName(true);
            TypeName = ctrl.GetType().FullName;

            //Add an IQNetAddress if we have one
            if (ctrl is TeltaNexSVControl)
            {
                TeltaNexSVControl control = (TeltaNexSVControl)ctrl;
                StateVariableItem svItem = control.GetPrimarySVItem();
                if (svItem != null && svItem.OBJ != null)
                {
                    ushort node = svItem.OBJ.Node.Address;
                    UInt32 obj = svItem.OBJ.Address;
                    byte dev = svItem.OBJ.VirtualDevice.Index;
                    addr = new IQNetAddress(node, dev, obj);
                }
            }
        }

        private delegate void SetPropertiesMethodHandler(Control c, IDesignerHost host);

        /// <summary>
        /// Creation runs only under full trust; the copy itself is marshalled onto the root
        /// control's UI thread.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override System.ComponentModel.IComponent[] CreateComponentsCore(IDesignerHost host)
        {
            Control ctrlToReturn = null;

            //We need to create a component of similar type to the container this item represents so 
            //that CopyPasteable(Container1,Container2) doesn't throw an error when it checks the types.
            ctrlToReturn = (Control)host.CreateComponent(ctrl.GetType());

            //The newly created toolbox item shouldn't respond to live changes 
            //(already responded to by the item set on the form)
            ILiveControl lc = ctrlToReturn as ILiveControl;
            if (lc != null)
                lc.LiveControl = false;

            //The newly created toolbox item shouldn't be visible  (it will be made visible after new ctrl will be positioned)
            ctrlToReturn.Visible = false;
            ctrlToReturn.Size = ctrl.Size;

            //Do the copying/pasting to the new control
            Control root = host.RootComponent as Control;
            // Invoke is synchronous, so the properties are copied before the component is returned
            // to the designer.
            root.Invoke(new SetPropertiesMethodHandler(OnSetProperties), new object[] { ctrlToReturn, host });

            return new IComponent[] { ctrlToReturn };
        }

        /// <summary>
        /// Copies the template's state into the new control inside one designer transaction so the
        /// drop can be undone as a single step.
        /// </summary>
        private void OnSetProperties(Control c, IDesignerHost host)
        {
            IComponentChangeService changeSvc =
                (IComponentChangeService)host.GetService(
                    typeof(IComponentChangeService));
            // The transaction is kept in a public field, and the field is overwritten on every
            // drop.
            transaction = host.CreateTransaction("Drag Drop Factory Control");
            using (transaction)
            {
                try
                {
                    bool createNew = true;
                    IComponent existingComponent = null;

                    // Only a null ctrl takes the else branch, and that branch passes the null ctrl
                    // on to CopyControl.
                    if (ctrl != null)
                    {
                        //Optimization, since serialization handles our scaling, 
                        //we should not fire size change
                        c.Visible = false;
                        createNew = true;
                        // If a component with the template's name already exists on the form, the
                        // copy is made with createNew false.
                        existingComponent = host.Container.Components[ctrl.CtrlName];
                        if (existingComponent != null)
                        {
                            createNew = false;
                        }
                        TeltaNexControlHelper.CopySerializableControl(c, (IXMLSerializableControl)ctrl, false, createNew);
                        c.Visible = true;
                        c.Show();
                    }
                    else
                    {
                        TeltaNexControlHelper.CopyControl(c, ctrl, false, host);
                    }
                }
                catch (Exception ex)
                {
                    TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log(ex);
                }
                transaction.Commit();
            }

            // Change notification is raised after the commit and reports no specific member or
            // values.
            changeSvc.OnComponentChanged(c, null, null, null);
        }

    }
}
