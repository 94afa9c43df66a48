using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Security.Permissions;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using System.Collections.Generic;
using System.Linq;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Toolbox item that drops the whole top-level group of a control, keeping the grouping tree
    /// and the relative positions of its members.
    /// </summary>
    public class TeltaNexGroupedToolboxItem : ToolboxItem
    {
        public List<TeltaNexControl> ctrlList;        //TeltaNexControl being represented
        public DesignerTransaction transaction = null;
        private Guid _newGroupGuid = Guid.NewGuid();

        public TeltaNexGroupedToolboxItem(TeltaNexControl ctrl)
        {
            // The list holds only the discrete TeltaNexControl items of the top-level group; any
            // other groupable kinds are left out.
            IEnumerable<IGroupable> group = ctrl.GetTopLevelGroup().GetDiscreteItems();
            ctrlList = new List<TeltaNexControl>(group.OfType<TeltaNexControl>());

            //Necessary to create the component
            AssemblyName = ctrl.GetType().Assembly.GetName(true);
            TypeName = ctrl.GetType().FullName;
        }

        private delegate void SetPropertiesMethodHandler(Control newCtrl, Control copyCtrl, Point offset, IDesignerHost host);

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override System.ComponentModel.IComponent[] CreateComponentsCore(IDesignerHost host)
        {
            //Needs to take care of moving the whole pile as opposed to just one control
            int idx = 0;
            IComponent[] components = new IComponent[ctrlList.Count];
            List<IGroupable> listOfRoots = GroupOwner.GetGroupOwnersForSet(ctrlList.OfType<IGroupable>());
            // Duplicated before any new controls exist so each new control can be inserted into
            // the copied tree and not the original.
            IEnumerable<IGroupable> newGroupStructure = GroupOwner.DuplicateGroupStructure(listOfRoots);


            //Find the upper-leftmost point in this group
            Point upperLeft = new Point(int.MaxValue, int.MaxValue);
            foreach (TeltaNexControl oldCtrl in ctrlList)
            {
                upperLeft.X = Math.Min(oldCtrl.Location.X, upperLeft.X);
                upperLeft.Y = Math.Min(oldCtrl.Location.Y, upperLeft.Y);
            }

            foreach (TeltaNexControl copyCtrl in ctrlList)
            {
                //We need to create a component of similar type to the container this item represents so 
                //that CopyPasteable(Container1,Container2) doesn't throw an error when it checks the types.
                Control newCtrl = null;
                newCtrl = (Control)host.CreateComponent(copyCtrl.GetType());

                //The newly created toolbox item shouldn't respond to live changes 
                //(already responded to by the item set on the form)
                ILiveControl lc = newCtrl as ILiveControl;
                if (lc != null)
                    lc.LiveControl = false;

                //The newly created toolbox item shouldn't be visible  (it will be made visible after new ctrl will be positioned)
                newCtrl.Visible = false;
                newCtrl.Size = copyCtrl.Size;
                // Offset from the group's upper-left corner, e.g. a control at (120,80) with the
                // corner at (100,50) gives (20,30).
                Point pos = new Point(copyCtrl.Location.X - upperLeft.X, copyCtrl.Location.Y - upperLeft.Y);


                //Do the copying/pasting to the new control
                Control root = host.RootComponent as Control;
                // BeginInvoke is asynchronous, so the properties and position are applied after
                // this method has returned the components.
                root.BeginInvoke(new SetPropertiesMethodHandler(OnSetProperties), new object[] { newCtrl, copyCtrl, pos, host });

                //Add this newly created control to the new list
                IDiscreetGroupable resultAsGroupable = newCtrl as IDiscreetGroupable;
                // Takes the source parent Guid so that insertion finds the matching node in the
                // duplicated tree; the cast throws if the control is not IDiscreetGroupable.
                resultAsGroupable.ParentGuid = ((IDiscreetGroupable)copyCtrl).ParentGuid;

                foreach (IGroupable root_temp in newGroupStructure)
                {
                    GroupOwner.InsertDiscreetItemsIntoGroupStructure(root_temp, resultAsGroupable);
                }

                // Fills the array back to front, so the last control in the list is returned
                // first.
                components[components.Length - idx - 1] = newCtrl;
                idx++;
            }

            //All resulting Guids need to be different
            foreach (IGroupable gp in newGroupStructure)
            {
                GroupOwner.GenerateNewGuidsForGroupingTree(gp);
            }

            return components;
        }

        private void OnSetProperties(Control newCtrl, Control copyCtrl, Point offset, IDesignerHost host)
        {
            IComponentChangeService changeSvc =
                (IComponentChangeService)host.GetService(
                    typeof(IComponentChangeService));
            transaction = host.CreateTransaction("Drag Drop Grouped Control");
            using (transaction)
            {
                try
                {
                    if (newCtrl is IXMLSerializableControl)
                    {
                        //Optimization, since serialization handles our scaling, 
                        //we should not fire size change
                        newCtrl.Visible = false;
                        bool createNew = true;
                        // Looks up by Name here, whereas the single-item version looks up by
                        // CtrlName.
                        IComponent existingComponent = host.Container.Components[copyCtrl.Name];
                        if (existingComponent != null)
                        {
                            createNew = false;
                        }

                        
                        TeltaNexControlHelper.CopySerializableControl(newCtrl, (IXMLSerializableControl)copyCtrl, false, createNew);
                        // Applied after the serialized copy, so the offset is added to whatever
                        // location the copy set.
                        newCtrl.Location = new Point(newCtrl.Location.X + offset.X, newCtrl.Location.Y + offset.Y);
                        newCtrl.Visible = true;
                        newCtrl.Show();
                    }
                    else
                    {
                        TeltaNexControlHelper.CopyControl(newCtrl, copyCtrl, false, host);
                    }
                }
                catch (Exception ex)
                {
                    TeltaNexLog.Log(ex);
                }
                transaction.Commit();
            }

            changeSvc.OnComponentChanged(newCtrl, null, null, null);
            // Moves focus back to the form after each control finishes; this runs once per control
            // in the group.
            newCtrl.FindForm().Focus();
        }

    }
}
