/*
 * Serves as the Windows Forms designer for TeltaNexControl components, and does three jobs. It
 * trims the property grid using the control's own hidden-property lists. It locks selection when
 * the control's TeltaNexLocked flag is set. While a mouse drag is in progress, it turns AllowDrop
 * off on the SV controls of the containing CustomControlPanel. Initialize stores the cast
 * component that SelectionRules reads, and OnMouseDragBegin and OnMouseDragEnd switch AllowDrop
 * off and back on as a pair around the base drag handling.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Collections;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls
{
    public class TeltaNexBaseDesigner : ControlDesigner
    {
        /// <summary>
        /// Stays null until Initialize runs, or when the component is not a TeltaNexControl;
        /// SelectionRules then skips the lock check.
        /// </summary>
        private TeltaNexControl m_teltanexControl = null;

        public TeltaNexBaseDesigner()
        {
            // ControlDesigner.EnableDragDrop turns drag-and-drop handling on for this designer;
            // derived designers can switch it back off after this constructor has run.
            this.EnableDragDrop(true);
        }
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            m_teltanexControl = component as TeltaNexControl;
        }
        protected override void PostFilterProperties(IDictionary properties)
        {
            base.PostFilterProperties(properties);

            // Direct cast, so a control that does not implement IHiddenProperties throws
            // InvalidCastException here rather than being skipped.
            IHiddenProperties iHiddenControl = (IHiddenProperties)(object)this.Control;

            // During code generation only the factory list is applied, otherwise only the regular
            // HiddenProperties list; names absent from the dictionary leave it unchanged.
            if (TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.InCodeDom)
            {
                foreach (string name in iHiddenControl.FactoryHiddenProperties)
                {
                    properties.Remove(name);
                }
            }
            else
            {
                foreach (string name in iHiddenControl.HiddenProperties)
                {
                    properties.Remove(name);
                }
            }
        }
        public override SelectionRules SelectionRules
        {
            get
            {
                // The lock check comes first, so a locked control can be neither moved nor sized,
                // whatever the Locked property lookup below finds.
                if (m_teltanexControl != null && m_teltanexControl.TeltaNexLocked)
                {
                    return System.Windows.Forms.Design.SelectionRules.Locked;
                }
                // Controls that hide the designer's own Locked property (TeltaNexLocked stands for
                // it) are otherwise free to move and size.
                if (TypeDescriptor.GetProperties(Component)["Locked"] == null)
                {
                    return System.Windows.Forms.Design.SelectionRules.Visible | System.Windows.Forms.Design.SelectionRules.Moveable | System.Windows.Forms.Design.SelectionRules.AllSizeable;
                }

                return base.SelectionRules;
            }
        }
        /// <summary>
        /// args carries a boxed bool from WalkForm; only TeltaNexSVControl and
        /// TeltaNexComplexSVControl instances are touched, and every other visited control keeps
        /// its AllowDrop.
        /// </summary>
        private void UpdateDragDropCallback(System.Windows.Forms.Control ctrl, object args)
        {
            bool bDragDropEnabled = (bool)args;
            if (ctrl is TeltaNexSVControl || ctrl is TeltaNexComplexSVControl)
            {
                ctrl.AllowDrop = bDragDropEnabled;
            }
        }
        protected override void OnMouseDragBegin(int x, int y)
        {
            TeltaNexControl designCtrl = this.Component as TeltaNexControl;
            CustomControlPanel panel = designCtrl.ParentForm as CustomControlPanel;
            // Nothing is changed unless the control sits on a CustomControlPanel; the panel's SV
            // controls stop accepting drops for as long as the drag lasts.
            if (panel != null)
            {
                panel.WalkForm(new FormWalkerCallback(UpdateDragDropCallback), false);
            }
            base.OnMouseDragBegin(x, y);
        }
        protected override void OnMouseDragEnd(bool cancel)
        {
            TeltaNexControl designCtrl = this.Component as TeltaNexControl;
            CustomControlPanel panel = designCtrl.ParentForm as CustomControlPanel;

            // AllowDrop is set back to true whether or not the drag was cancelled.
            if (panel != null)
            {
                panel.WalkForm(new FormWalkerCallback(UpdateDragDropCallback), true);
            }
            base.OnMouseDragEnd(cancel);
        }
    }
}
