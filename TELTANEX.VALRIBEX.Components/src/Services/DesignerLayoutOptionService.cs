/*
 * Supplies Windows Forms designer layout settings for snap lines, grid visibility and grid size.
 * LayoutDesignerOptions overrides these three settings, each passing straight through to the base
 * DesignerOptions. DesignerLayoutOptionService keeps the options object given to its constructor
 * and exposes it as the "General" collection nested under "WindowsFormsDesigner".
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Resources;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Components.Services
{
    internal class LayoutDesignerOptions : DesignerOptions
    {
        public override bool UseSnapLines
        {
            get { return base.UseSnapLines; }
            set { base.UseSnapLines = value; }
        }

        public override bool ShowGrid
        {
            get { return base.ShowGrid; }
            set { base.ShowGrid = value; }
        }

        public override Size GridSize
        {
            get { return base.GridSize; }
            set { base.GridSize = value; }
        }
    }

    internal class DesignerLayoutOptionService : DesignerOptionService
    {
        LayoutDesignerOptions layoutOptions;
        public DesignerLayoutOptionService(LayoutDesignerOptions options)
        {
            this.layoutOptions = options;
        }

        protected override void PopulateOptionCollection(DesignerOptionCollection options)
        {
            // Only the root collection, which has no parent, gets the nested collections.
            if (options.Parent == null)
            {
                DesignerOptionCollection wfDesigner = this.CreateOptionCollection(options, "WindowsFormsDesigner", null);
                // The stored options object supplies the property values shown in this collection.
                DesignerOptionCollection general = this.CreateOptionCollection(wfDesigner, "General", this.layoutOptions);
            }
        }
    }

}
