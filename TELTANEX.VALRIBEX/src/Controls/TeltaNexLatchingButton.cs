/*
 * Defines a latching on/off button built on TeltaNexOnOffButton with four state indication items
 * (On, Off, Flash On, Flash Off). Their labels, colors and backing images depend on the static
 * TeltaNexControl.CreatingControlOnCCPanel flag. The constructor runs InitializeComponent, lists
 * the control types this one can morph into, and then sizes itself either to a fixed size or to
 * the On item's image. ResetImages swaps all four items to the _AH images and refreshes their
 * property grid rows. MorphMe copies values and state items from a momentary or on/off source
 * before handing off to the base class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Reflection;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Storage;
namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The toolbox icon is an embedded PNG resource found through the assembly of the resfinder
    /// type.
    /// </summary>
    [ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.ButtonLatching.png")]
    [Designer(typeof(TeltaNexBaseDesigner))]
    [Description("Latching Button Control")]
    [ToolboxName("Button - Latching")]
    [ToolboxOrder(32)]
    [TeltaNexControl]
    public class TeltaNexLatchingButton : TeltaNexOnOffButton
    {
        public TeltaNexLatchingButton()
            : base()
        {
            // InitializeComponent runs first, so the name and the empty StateVariableItems are in
            // place before the morph types and size are set.
            this.InitializeComponent();
            //setup the types that this control can morph into
            _SupportedMorphTypes = new Type[] {typeof(TeltaNexButton), typeof(TeltaNexBtnList), typeof(TeltaNexCheckBox), typeof(TeltaNexOnOffButton), typeof(TeltaNexMomentaryButton)};
            // With CreatingControlOnCCPanel set, the control gets a fixed 66x20 size and a bold
            // 8pt font.
            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                this.Size = new Size(66, 20);
                this.Font = new Font("Estrangelo Edessa", 8, FontStyle.Bold);
            }
            else
            {
                // Otherwise it takes the pixel size of the On item's backing image, so
                // stateIndicatorOnItem and its BackingImage must already be non-null here or this
                // line throws a NullReferenceException.
                this.Size = new Size(this.stateIndicatorOnItem.BackingImage.Size.Width, this.stateIndicatorOnItem.BackingImage.Size.Height);
            }
            this.HelpLink = "Button_-_Latching.htm";
        }

        /// <summary>
        /// Builds the four state items from scratch. The flag chooses both the image pair (the _AH
        /// variants when set) and the label style: set gives visible ON/OFF text in WhiteSmoke,
        /// unset gives empty labels in LightGray. In both branches the on-side items use green
        /// (0,192,0) with the OnDown image, and the off-side items use gray (100,100,100) with the
        /// OffUp image.
        /// </summary>
        protected override void InitializeStateIndications()
        {
            ImageLibrarian mobjImageLib = ImageLibrarian.Instance;
            ImageInfoItem buttonOnDown;
            ImageInfoItem buttonOffUp;

            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                buttonOnDown = mobjImageLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png", ResType.THIS_DLL);
                buttonOffUp = mobjImageLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png", ResType.THIS_DLL);
            }
            else
            {
                buttonOnDown = mobjImageLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown.png", ResType.THIS_DLL);
                buttonOffUp = mobjImageLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp.png", ResType.THIS_DLL);
            }

            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                stateIndicatorOnItem = new StateIndicationItem();
                stateIndicatorOnItem.StateName = "On";
                stateIndicatorOnItem.LabelText = "ON";
                stateIndicatorOnItem.LabelColor = Color.WhiteSmoke;
                stateIndicatorOnItem.BackingColor = Color.FromArgb(0, 192, 0);
                stateIndicatorOnItem.BackingImageInfo = buttonOnDown;
                stateIndicatorOnItem.ObsoleteStateValue = "1";
                stateIndicatorOffItem = new StateIndicationItem();
                stateIndicatorOffItem.StateName = "OFF";
                stateIndicatorOffItem.LabelText = "OFF";
                stateIndicatorOffItem.LabelColor = Color.WhiteSmoke;
                stateIndicatorOffItem.BackingColor = Color.FromArgb(100, 100, 100);
                stateIndicatorOffItem.BackingImageInfo = buttonOffUp;
                stateIndicatorOffItem.ObsoleteStateValue = "1";
                // The Flash items repeat the On and Off settings field for field, and only
                // StateName differs, so flashing shows the same two looks.
                stateIndicatorFlashOnItem = new StateIndicationItem();
                stateIndicatorFlashOnItem.StateName = "Flash On";
                stateIndicatorFlashOnItem.LabelText = "ON";
                stateIndicatorFlashOnItem.LabelColor = Color.WhiteSmoke;
                stateIndicatorFlashOnItem.BackingColor = Color.FromArgb(0, 192, 0);
                stateIndicatorFlashOnItem.BackingImageInfo = buttonOnDown;
                stateIndicatorFlashOnItem.ObsoleteStateValue = "1";
                stateIndicatorFlashOffItem = new StateIndicationItem();
                stateIndicatorFlashOffItem.StateName = "Flash Off";
                stateIndicatorFlashOffItem.LabelText = "OFF";
                stateIndicatorFlashOffItem.LabelColor = Color.WhiteSmoke;
                stateIndicatorFlashOffItem.BackingColor = Color.FromArgb(100, 100, 100);
                stateIndicatorFlashOffItem.BackingImageInfo = buttonOffUp;
                stateIndicatorFlashOffItem.ObsoleteStateValue = "1";
            }
            else
            {
                stateIndicatorOnItem = new StateIndicationItem();
                stateIndicatorOnItem.StateName = "On";
                stateIndicatorOnItem.LabelText = "";
                stateIndicatorOnItem.LabelColor = Color.LightGray;
                stateIndicatorOnItem.BackingColor = Color.FromArgb(0, 192, 0);
                stateIndicatorOnItem.BackingImageInfo = buttonOnDown;
                stateIndicatorOnItem.ObsoleteStateValue = "1";

                ImageInfoItem offUpButtonImage = mobjImageLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp.png", ResType.THIS_DLL);

                stateIndicatorOffItem = new StateIndicationItem();
                stateIndicatorOffItem.StateName = "Off";
                stateIndicatorOffItem.LabelText = "";
                stateIndicatorOffItem.LabelColor = Color.LightGray;
                stateIndicatorOffItem.BackingColor = Color.FromArgb(100, 100, 100);
                stateIndicatorOffItem.BackingImageInfo = buttonOffUp;
                stateIndicatorOffItem.ObsoleteStateValue = "1";

                stateIndicatorFlashOnItem = new StateIndicationItem();
                stateIndicatorFlashOnItem.StateName = "Flash On";
                stateIndicatorFlashOnItem.LabelText = "";
                stateIndicatorFlashOnItem.LabelColor = Color.LightGray;
                stateIndicatorFlashOnItem.BackingColor = Color.FromArgb(0, 192, 0);
                stateIndicatorFlashOnItem.BackingImageInfo = buttonOnDown;
                stateIndicatorFlashOnItem.ObsoleteStateValue = "1";

                stateIndicatorFlashOffItem = new StateIndicationItem();
                stateIndicatorFlashOffItem.StateName = "Flash Off";
                stateIndicatorFlashOffItem.LabelText = "";
                stateIndicatorFlashOffItem.LabelColor = Color.LightGray;
                stateIndicatorFlashOffItem.BackingColor = Color.FromArgb(100, 100, 100);
                stateIndicatorFlashOffItem.BackingImageInfo = buttonOffUp;
                stateIndicatorFlashOffItem.ObsoleteStateValue = "1";
            }
        }

        /// <summary>
        /// Sets the control name and an empty StateVariableItems array between SuspendLayout and
        /// ResumeLayout(false), so no layout pass runs while they change or right afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.Name = "TeltaNexLatchingButton";
            this.StateVariableItems = new StateVariableItem[0];
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Hidden from the property grid and never written by the designer serializer.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override double Version
        {
            get { return 1.2; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string HappyClassName
        {
            get
            {
                return "Latching Button";
            }
        }

        /// <summary>
        /// The override only delegates to the base. It exists to attach the attributes: the 68x46
        /// DefaultValue lets the designer treat that size as the default and skip serializing it.
        /// </summary>
        [DefaultValue(typeof(Size), "68,46")]
        [TeltaNexCopyPasteProperty(false)]
        public override Size ControlSize
        {
            get
            {
                return base.ControlSize;
            }
            set
            {
                base.ControlSize = value;  
            }
        }

        #region Overridden Methods

        /// <summary>
        /// Points all four items at the _AH images regardless of how the flag was set when they
        /// were built, then repaints with InvalidateEx. The (object, EventArgs) signature lets it
        /// serve as an event handler.
        /// </summary>
        protected override void ResetImages(object sender, EventArgs e)
        {
            ImageLibrarian mobjImageLib = ImageLibrarian.Instance;
            this.stateIndicatorOnItem.BackingImageInfo = mobjImageLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png", ResType.THIS_DLL);
            this.stateIndicatorOffItem.BackingImageInfo = mobjImageLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png", ResType.THIS_DLL);
            this.stateIndicatorFlashOnItem.BackingImageInfo = mobjImageLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png", ResType.THIS_DLL);
            this.stateIndicatorFlashOffItem.BackingImageInfo = mobjImageLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png", ResType.THIS_DLL);
            this.InvalidateEx();
            // We'll need to refresh the appropriate items in the grid to show the new value.
            this.RefreshPropertyGrid("OnStateIndicationItem");
            this.RefreshPropertyGrid("OffStateIndicationItem");
            this.RefreshPropertyGrid("FlashOnStateIndicationItem");
            this.RefreshPropertyGrid("FlashOffStateIndicationItem");
        }

        #endregion Overridden Methods

        #region Duplicated from TeltaNexOnOffButton

        /// <summary>
        /// Appends TimerInterval to the list the base returns, so it is hidden on top of everything
        /// the base already hides; FactoryHiddenProperties below does the same.
        /// </summary>
        public override ArrayList HiddenProperties
        {
            get
            {
                ArrayList al = base.HiddenProperties;
                al.Add("TimerInterval");
                return al;
            }
        }

        public override ArrayList FactoryHiddenProperties
        {
            get
            {
                ArrayList al = base.FactoryHiddenProperties;
                al.Add("TimerInterval");
                return al;
            }
        }

        private ImageInfoItem m_ImageInfo = new ImageInfoItem();

        /// <summary>
        /// The two type tests are separate ifs rather than else-if, so a source that matches both
        /// runs both blocks, and the second overwrites OnValue and the state items. For example,
        /// morphing from another TeltaNexLatchingButton passes the TeltaNexOnOffButton test,
        /// because this class derives from it.
        /// </summary>
        public override void MorphMe(TeltaNexControl srcCtrl)
        {
            Assembly assy = Assembly.GetExecutingAssembly();

            if (srcCtrl is TeltaNexMomentaryButton)
            {
                TeltaNexMomentaryButton TheCtrl = (TeltaNexMomentaryButton)srcCtrl;

                this.OnValue = TheCtrl.OnValue;
                this.OnStateIndicationItem = TheCtrl.OnStateIndicationItem;
                this.OffStateIndicationItem = TheCtrl.OffStateIndicationItem;
                // The flash pair takes the source's On and Off items, so the flash visuals start
                // out matching the steady ones.
                this.FlashOnStateIndicationItem = TheCtrl.OnStateIndicationItem;
                this.FlashOffStateIndicationItem = TheCtrl.OffStateIndicationItem;

            }
            if (srcCtrl is TeltaNexOnOffButton)
            {

                TeltaNexOnOffButton TheCtrl = (TeltaNexOnOffButton)srcCtrl;

                this.OnValue = TheCtrl.OnValue;

                // After each item is assigned from the source, its backing image is reloaded from
                // the _AH resource and its color is reset to green or gray, replacing what the
                // source used.
                this.OnStateIndicationItem = TheCtrl.OnStateIndicationItem;
                // GetManifestResourceStream needs the full embedded resource name; a name that
                // doesn't match returns null, and the Bitmap constructor then throws.
                this.OnStateIndicationItem.BackingImage = new Bitmap(assy.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png"));
                this.OnStateIndicationItem.BackingColor = Color.FromArgb(0, 192, 0);

                this.OffStateIndicationItem = TheCtrl.OffStateIndicationItem;
                this.OffStateIndicationItem.BackingImage = new Bitmap(assy.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png"));
                this.OffStateIndicationItem.BackingColor = Color.FromArgb(100, 100, 100);
            
                this.FlashOnStateIndicationItem = TheCtrl.OnStateIndicationItem;
                this.FlashOnStateIndicationItem.BackingImage = new Bitmap(assy.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png"));
                this.FlashOnStateIndicationItem.BackingColor = Color.FromArgb(0, 192, 0);

                this.FlashOffStateIndicationItem = TheCtrl.OffStateIndicationItem;
                this.FlashOffStateIndicationItem.BackingImage = new Bitmap(assy.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png"));
                this.FlashOffStateIndicationItem.BackingColor = Color.FromArgb(100, 100, 100);
            
            }

            // The base call runs last, after this class has already taken its values from srcCtrl.
            base.MorphMe(srcCtrl);
        }

        #endregion
    }
}
