using System.Windows.Forms;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Networking;


namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// A control panel form that can be recycled while it is floating.
	/// </summary> 
	public class TeltaNexControlForm : TeltaNexFormBase
	{
		#region Fields

		private System.ComponentModel.IContainer components;
        #endregion
        #region Constructor

        public TeltaNexControlForm()
        {
            InitializeComponent();
        }

		#endregion

		#region Protected Methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Components is set to null after disposal, so a second Dispose call skips it.
				if (components != null) 
				{
					components.Dispose();
					components = null;
				}
			}
			base.Dispose( disposing );
		}
		#endregion Protected Methods

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            this.SuspendLayout();
            this.AutoScrollMinSize = new System.Drawing.Size(1, 1);
            this.ClientSize = new System.Drawing.Size(120, 94);
            this.Name = "TeltaNexControlForm";
            this.ResumeLayout(false);
        }
        #endregion

        #region TeltaNexFormBase methods

        /// <summary>
        /// Reuse needs four things together: a new panel that is an TeltaNexControlForm, whose FormId
        /// node is not zero, and this form both floating and marked as a recycle point. A null
        /// candidate is never reused.
        /// </summary>
        public override bool CanRecycle(TeltaNexFormBase newForm)
        {
            if (newForm == null)
            {
                return false;
            }

            //only recycle if form is already recyclable, and incoming form is also a control panel, and form is floating:
            if ((newForm is TeltaNexControlForm) && newForm.FormId.node != 0 && this.IsFloating && this.IsRecyclePoint)
            {
                return true;
            }
            return false;
            }

        protected override void SetRecyclePoint()
        {
            if (TeltaNexApplication.Preferences != null)
            {
                // When Preferences is null, IsRecyclePoint keeps whatever value it already had. So
                // the user preference only applies once preferences have loaded.
                this.IsRecyclePoint = TeltaNexApplication.Preferences.RecycleControlPanel;
            }
        
        }
        #endregion
    }
}
