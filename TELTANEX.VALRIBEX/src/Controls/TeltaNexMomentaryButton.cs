/*
 * A momentary push button: an accepted left press writes the on value to SVString and starts the
 * time timer, and a release, a loss of focus or the timer's elapse writes the off value back. The
 * constructor builds the four state indication items before it sets the size, because outside the
 * panel the size comes from the on item's backing image. CreatingControlOnCCPanel picks between
 * the _AH images with ON/OFF labels and the plain images with empty labels. The ctrlDown flag
 * makes the control skip one press that follows a capture change made with Ctrl held. MorphMe
 * copies values and state items from latching or on/off buttons before the base morph runs.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Resources;
using TELTANEX.VALRIBEX.Controls;


namespace TELTANEX.VALRIBEX.Controls
{
	[Designer (typeof(TeltaNexBaseDesigner))]
	[Description ("Momentary Button Control") ]
	[ToolboxName ("Button - Momentary")]
	[ToolboxOrder (33)]
	[ToolboxBitmap (typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.ButtonMomentary.png")]
	[TeltaNexControlAttribute()]
	public class TeltaNexMomentaryButton :TeltaNexOnOffButton , IHProStateIndicationControl
	{
		/// <summary>
		/// True from an accepted left press until the next release, loss of focus or timer elapse;
		/// OnLostFocus writes the off value only while this is set.
		/// </summary>
		private bool buttonPressed;
		private ImageInfoItem m_ImageInfo = new ImageInfoItem();
		/// <summary>
		/// Set by OnMouseCaptureChanged while Ctrl is held and cleared by the next left press,
		/// which then leaves SVString unchanged.
		/// </summary>
		private bool ctrlDown;

		public TeltaNexMomentaryButton()
		{
			InitializeComponent();

			// Five control types registered for the base class's morph support; MorphMe below
			// treats latching and on/off sources specially.
			this._SupportedMorphTypes = new Type[] { 
			typeof(TeltaNexButton),
            typeof(TeltaNexBtnList),
            typeof(TeltaNexCheckBox),
            typeof(TeltaNexOnOffButton),
            typeof(TeltaNexLatchingButton)};

			// Must run before the size is set below, since the non-panel branch reads the on
			// item's backing image dimensions.
			InitializeStateIndications();

			if (TeltaNexControl.CreatingControlOnCCPanel)
			{
				// Panel controls get a fixed 66x20 size and a bold 8 point font instead of the
				// image size.
				this.Size = new Size(66, 20);
				this.Font = new System.Drawing.Font("Estrangelo Edessa", 8, FontStyle.Bold);
			}
			else
			{
				// Matches the control to the pixel size of the on-state backing image.
				this.Size = new Size(this.stateIndicatorOnItem.BackingImage.Size.Width, this.stateIndicatorOnItem.BackingImage.Size.Height);
			}
			this.HelpLink = "Button_-_Momentary.htm";
			
		}

		protected override void InitializeStateIndications()
		{
			TELTANEX.VALRIBEX.Controls.ImageLibrarian librarian = ImageLibrarian.Instance;
			ImageInfoItem onImage;
			ImageInfoItem offImage;

			// The same flag picks the image set here and the label texts below; the panel variant
			// uses the _AH images.
			if (TeltaNexControl.CreatingControlOnCCPanel)
			{
				onImage = librarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png", ResType.THIS_DLL);
				offImage = librarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png", ResType.THIS_DLL);
			}
			else
			{
				onImage = librarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown.png", ResType.THIS_DLL);
				offImage = librarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp.png", ResType.THIS_DLL);
			}

			// The flash items take the same onImage and offImage values as the steady items, and
			// every item gets ObsoleteStateValue "1".
			if (TeltaNexControl.CreatingControlOnCCPanel)
			{
				stateIndicatorOnItem = new StateIndicationItem();
				stateIndicatorOnItem.StateName = "ON";
				stateIndicatorOnItem.LabelText = "ON";
				stateIndicatorOnItem.LabelColor = Color.WhiteSmoke;
				stateIndicatorOnItem.BackingColor = Color.FromArgb(0, 192, 0);
				stateIndicatorOnItem.BackingImageInfo = onImage;
				stateIndicatorOnItem.ObsoleteStateValue = "1";

				stateIndicatorOffItem = new StateIndicationItem();
				stateIndicatorOffItem.StateName = "OFF";
				stateIndicatorOffItem.LabelText = "OFF";
				stateIndicatorOffItem.LabelColor = Color.WhiteSmoke;
				stateIndicatorOffItem.BackingColor = Color.FromArgb(100, 100, 100);
				stateIndicatorOffItem.BackingImageInfo = offImage;
				stateIndicatorOffItem.ObsoleteStateValue = "1";

				stateIndicatorFlashOnItem = new StateIndicationItem();
				stateIndicatorFlashOnItem.StateName = "Flash On";
				stateIndicatorFlashOnItem.LabelText = "ON";
				stateIndicatorFlashOnItem.LabelColor = Color.WhiteSmoke;
				stateIndicatorFlashOnItem.BackingColor = Color.FromArgb(0, 192, 0);
				stateIndicatorFlashOnItem.BackingImageInfo = onImage;
				stateIndicatorFlashOnItem.ObsoleteStateValue = "1";

				stateIndicatorFlashOffItem = new StateIndicationItem();
				stateIndicatorFlashOffItem.StateName = "Flash Off";
				stateIndicatorFlashOffItem.LabelText = "OFF";
				stateIndicatorFlashOffItem.LabelColor = Color.WhiteSmoke;
				stateIndicatorFlashOffItem.BackingColor = Color.FromArgb(100, 100, 100);
				stateIndicatorFlashOffItem.BackingImageInfo = offImage;
				stateIndicatorFlashOffItem.ObsoleteStateValue = "1";
			}
			else
			{
				// Outside the panel the labels are empty, so only the backing image and colour
				// show the state; the names use On/Off casing rather than ON/OFF.
				stateIndicatorOnItem = new StateIndicationItem();
				stateIndicatorOnItem.StateName = "On";
				stateIndicatorOnItem.LabelText = "";
				stateIndicatorOnItem.LabelColor = Color.LightGray;
				stateIndicatorOnItem.BackingColor = Color.FromArgb(0, 192, 0);
				stateIndicatorOnItem.BackingImageInfo = onImage;
				stateIndicatorOnItem.ObsoleteStateValue = "1";

				stateIndicatorOffItem = new StateIndicationItem();
				stateIndicatorOffItem.StateName = "Off";
				stateIndicatorOffItem.LabelText = "";
				stateIndicatorOffItem.LabelColor = Color.LightGray;
				stateIndicatorOffItem.BackingColor = Color.FromArgb(100, 100, 100);
				stateIndicatorOffItem.BackingImageInfo = offImage;
				stateIndicatorOffItem.ObsoleteStateValue = "1";

				stateIndicatorFlashOnItem = new StateIndicationItem();
				stateIndicatorFlashOnItem.StateName = "Flash On";
				stateIndicatorFlashOnItem.LabelText = "";
				stateIndicatorFlashOnItem.LabelColor = Color.LightGray;
				stateIndicatorFlashOnItem.BackingColor = Color.FromArgb(0, 192, 0);
				stateIndicatorFlashOnItem.BackingImageInfo = onImage;
				stateIndicatorFlashOnItem.ObsoleteStateValue = "1";

				stateIndicatorFlashOffItem = new StateIndicationItem();
				stateIndicatorFlashOffItem.StateName = "Flash Off";
				stateIndicatorFlashOffItem.LabelText = "";
				stateIndicatorFlashOffItem.LabelColor = Color.LightGray;
				stateIndicatorFlashOffItem.BackingColor = Color.FromArgb(100, 100, 100);
				stateIndicatorFlashOffItem.BackingImageInfo = offImage;
				stateIndicatorFlashOffItem.ObsoleteStateValue = "1";
			}
		}
		/// <summary>
		/// Leaves StateVariableItems as an empty array, which OnMouseUp treats as the case with no
		/// state variables until items are assigned.
		/// </summary>
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// TeltaNexMomentaryButton
			// 
			this.Name = "TeltaNexMomentaryButton";
			this.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[] { }; // empty list/array
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Fixed version number, hidden from the property grid and not written by the designer
		/// serializer.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override double Version { get { return 1.2; } }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName { get { return "Momentary Button"; } }

		/// <summary>
		/// Behaviour stays with the base class; the override only attaches the 68,46 designer
		/// default and the copy-paste attribute.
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
		
		/// <summary>
		/// Runs when the timer started by an accepted press elapses: it stops the timer, then
		/// releases the button as if the mouse had gone up.
		/// </summary>
		public override void TimeTimerEvent(object Sender, System.Timers.ElapsedEventArgs e)
		{
            StopTimeTimer();
			buttonPressed = false;
			SVString = m_OffValue;
			InvalidateEx();
		}

		/// <summary>
		/// Always loads the _AH image set, whichever set the constructor chose, then repaints and
		/// refreshes the four property grid entries by property name.
		/// </summary>
		protected override void ResetImages(object sender, EventArgs e)
		{
			ImageLibrarian librarian = ImageLibrarian.Instance;
			this.stateIndicatorOnItem.BackingImageInfo = librarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png", ResType.THIS_DLL);
			this.stateIndicatorOffItem.BackingImageInfo = librarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png", ResType.THIS_DLL);
			this.stateIndicatorFlashOnItem.BackingImageInfo = librarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png", ResType.THIS_DLL);
			this.stateIndicatorFlashOffItem.BackingImageInfo = librarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png", ResType.THIS_DLL);

			InvalidateEx();

			RefreshPropertyGrid("OnStateIndicationItem");
			RefreshPropertyGrid("OffStateIndicationItem");
			RefreshPropertyGrid("FlashOnStateIndicationItem");
			RefreshPropertyGrid("FlashOffStateIndicationItem");
		}


		/// <summary>
		/// Base handling runs first; only a left press at run time on a writeable control changes
		/// the state.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{			
			base.OnMouseDown(e);
			if ((IsWriteable) && (e.Button == MouseButtons.Left) && (!DesignMode))
			{
				// A press that comes after a Ctrl capture change clears the flag and writes
				// nothing; the matching release still writes the off value.
				if (ctrlDown)
				{
					ctrlDown = false; // reset and don't check
				}
				else
				{
					// The flag and the timer are set before the on value is written, so a timer
					// elapse or a loss of focus can later release the button.
					buttonPressed = true;
					StartTimeTimer();
					this.SVString = m_OnValue;
					InvalidateEx();
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{			 
			base.OnMouseUp(e);
			if ((IsWriteable) && (e.Button == MouseButtons.Left) && (!DesignMode))
			{
				buttonPressed = false;
				// With no state variables, the local m_state is cleared so the button's own state
				// reads as off.
				if (this.StateVariableItems.Length == 0) // To write local button state for no SV case
				{
					this.m_state = 0;
				}
				this.SVString = m_OffValue;
				InvalidateEx();
			}
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			// GetAsyncKeyState sets bit 0x8000 while the key is down; a result of 0x8001, for
			// example, masks to 0x8000 and marks Ctrl as held.
			if (IsWriteable && (!DesignMode) && (TeltaNexControl.GetAsyncKeyState((int)Keys.ControlKey) & 0x8000) == 0x8000)
			{
				ctrlDown = true;
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			// Releases only a button that is still held, so losing focus in the middle of a press
			// does not leave the on value written.
			if ((IsWriteable) && (!DesignMode))
			{
				if (buttonPressed)
				{
					buttonPressed = false;
					this.SVString = m_OffValue;
					InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Adds Action and TimerInterval to whatever the base class already hides.
		/// </summary>
		public override System.Collections.ArrayList HiddenProperties
		{
			get
			{
				ArrayList hiddenArray = base.HiddenProperties;
				hiddenArray.Add("Action");
				hiddenArray.Add("TimerInterval");
				return hiddenArray;
			}
		}

		/// <summary>
		/// Adds the same two names to the factory hidden list.
		/// </summary>
		public override System.Collections.ArrayList FactoryHiddenProperties
		{
			get
			{
				ArrayList hiddenArray = base.FactoryHiddenProperties;
				hiddenArray.Add("Action");
				hiddenArray.Add("TimerInterval");
				return hiddenArray;
			}
		}

		/// <summary>
		/// TeltaNexLatchingButton is checked before TeltaNexOnOffButton, so a latching source takes
		/// the first branch; any other source type skips both and only base.MorphMe runs.
		/// </summary>
		public override void MorphMe(TeltaNexControl srcCtrl)
		{
			Assembly MyAssembly = Assembly.GetExecutingAssembly();

			if (srcCtrl is TeltaNexLatchingButton)
			{
				// From a latching button only OnValue and the four items are taken; OffValue keeps
				// this control's own value.
				this.OnValue = ((TeltaNexLatchingButton)srcCtrl).OnValue;
				this.OnStateIndicationItem = ((TeltaNexLatchingButton)srcCtrl).OnStateIndicationItem;
				this.OffStateIndicationItem = ((TeltaNexLatchingButton)srcCtrl).OffStateIndicationItem;
				this.FlashOnStateIndicationItem = ((TeltaNexLatchingButton)srcCtrl).FlashOnStateIndicationItem;
				this.FlashOffStateIndicationItem = ((TeltaNexLatchingButton)srcCtrl).FlashOffStateIndicationItem;
			}
			else if (srcCtrl is TeltaNexOnOffButton)
			{
				this.OnValue = ((TeltaNexOnOffButton)srcCtrl).OnValue;
				this.OnStateIndicationItem = ((TeltaNexOnOffButton)srcCtrl).OnStateIndicationItem;
				// Items taken from an on/off button get the _AH images from the manifest resources
				// and the standard green or grey backing colours.
				this.OnStateIndicationItem.BackingImage = new System.Drawing.Bitmap(MyAssembly.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png"));
				this.OnStateIndicationItem.BackingColor = Color.FromArgb(0, 192, 0);
				this.OffValue = ((TeltaNexOnOffButton)srcCtrl).OffValue;
				this.OffStateIndicationItem = ((TeltaNexOnOffButton)srcCtrl).OffStateIndicationItem;
				this.OffStateIndicationItem.BackingImage = new System.Drawing.Bitmap(MyAssembly.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png"));
				this.OffStateIndicationItem.BackingColor = Color.FromArgb(100, 100, 100);
				this.FlashOnStateIndicationItem = ((TeltaNexOnOffButton)srcCtrl).FlashOnStateIndicationItem;
				this.FlashOnStateIndicationItem.BackingImage = new System.Drawing.Bitmap(MyAssembly.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png"));
				this.FlashOnStateIndicationItem.BackingColor = Color.FromArgb(0, 192, 0);
				this.FlashOffStateIndicationItem = ((TeltaNexOnOffButton)srcCtrl).FlashOffStateIndicationItem;
				this.FlashOffStateIndicationItem.BackingImage = new System.Drawing.Bitmap(MyAssembly.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png"));
				this.FlashOffStateIndicationItem.BackingColor = Color.FromArgb(100, 100, 100);
			}
			// Base morphing runs last, after the type-specific values are in place.
			base.MorphMe(srcCtrl);
		}
	}
}
