/*
 * Implements a Windows Forms on/off button that writes one of two configured strings to its state
 * variable when toggled and redraws itself from that variable's later values. A toggle happens on
 * mouse down, mouse up or click, depending on Action; the space key simulates the same mouse
 * event. Painting picks one of four state indication items (on, off, flash on, flash off) from
 * m_state, the flash phase, FlashInPhase and EnableFlashing. One static 500 ms timer is shared by
 * every instance loaded at runtime; each tick updates every registered button's flash phase. A
 * separate per-instance timer switches the button back after TimerInterval milliseconds, and
 * settings round-trip through a property hashtable and an XML complex-property block.
 */
namespace TELTANEX.VALRIBEX.Controls
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Xml;
	using System.Timers;

	using TELTANEX.VALRIBEX.Utils;
	using TELTANEX.VALRIBEX.Storage;
	using TELTANEX.VALRIBEX.TeltaNexEventLog;
	using Object = System.Object;

	#region "OnOffButton documentation"
	/// <summary> 
	/// Visual control used to create a grouped set of buttons
	/// </summary>
	#endregion
	[TeltaNexControl]
	[Designer(typeof(TeltaNexBaseDesigner))]
	[Description("On/Off Button Control")]
	[ToolboxName("Button - On/Off")]
	[ToolboxOrder(35)]
	[ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.ButtonOnOff.png")]
	public class TeltaNexOnOffButton : TeltaNexSVControl, IHProStateIndicationControl, IDrawFastControl
	{

		#region "Designer code"

		// define standard size & position for controls
		protected const int DefaultHeight	= 20;
		/// <summary>
		/// Set by the constructor to 66 on a panel and 60 elsewhere, then combined with
		/// DefaultHeight to give the starting Size.
		/// </summary>
		protected int DefaultWidth;
		// keep *default* origins in fixed locations to maintain save/restore compatibility

		private void InitializeComponent() 
		{ 

		}

		#endregion

		#region "Internal Variables"
		#region "Private"
		/// <summary>
		/// Tick period in milliseconds of the shared flash timer. UpdateButton flips the phase
		/// every 1, 2 or 3 ticks, so Fast, Normal and Slow change the picture every 500, 1000 and
		/// 1500 ms.
		/// </summary>
		private const int flashTimerInterval = 500;
		/// <summary>
		/// Holds the same -1 that the StateCacheUnused property returns.
		/// </summary>
		protected const float m_stateCacheUnused = -1f;
		/// <summary>
		/// The four items DrawButton chooses between. The public setters and ReadComplexProperties
		/// replace these objects outright, and Dispose disposes them.
		/// </summary>
		protected StateIndicationItem stateIndicatorOnItem;
		protected StateIndicationItem stateIndicatorOffItem;
		protected StateIndicationItem stateIndicatorFlashOnItem;
		protected StateIndicationItem stateIndicatorFlashOffItem;

		/// <summary>
		/// Anchor point for the label. With centering on, it is the top-left of the default text
		/// box centred in the control, and SetTextOffset centres each label on that box. With
		/// centering off, it is the label's top-left corner.
		/// </summary>
		private Point textOffset = new Point(0,0);

		// class variables
		private static ArrayList flashInstances;
		/// <summary>
		/// Static, so at most one shared flash timer is created while it stays true. Dispose resets
		/// it only when the last registered button releases the timer.
		/// </summary>
		private static bool flashTimerStarted = false;
		/// <summary>
		/// UpdateButton advances the flash phase only while this is true. The out-of-phase branches
		/// of DrawButton also test it.
		/// </summary>
		private bool enableFlashing = false;

		/// <summary>
		/// True while this instance sits in the shared flash list. Dispose removes the instance
		/// only in that case.
		/// </summary>
		protected bool addedToTimer = false;
		/// <summary>
		/// Flash phase, flipped by UpdateButton and read by DrawButton to choose between a flash
		/// item and a plain item.
		/// </summary>
		private bool timerEventTriggered = false;
		
		// member variables
		private System.Timers.Timer flashTimer; 
		/// <summary>
		/// The value selects how many 500 ms ticks pass between phase flips: Fast 1, Normal 2, Slow
		/// 3.
		/// </summary>
		public enum TimerIntervalEnum { Slow, Normal, Fast }

		/// <summary>
		/// Ticks counted since the last phase flip. It returns to 0 whenever the flip happens.
		/// </summary>
		private int intervalCounter = 0;
	
		/// <summary> When intervalCounter equals this it's time to toggle </summary>
		private int timerInterval = 0;

		/// <summary>
		/// Per-instance timer for timed buttons. It is created when the button switches on with a
		/// nonzero TimerInterval, and its handler switches the button back off. As a
		/// System.Timers.Timer with no SynchronizingObject, it raises Elapsed on a thread-pool
		/// thread.
		/// </summary>
		private System.Timers.Timer timeTimer;

		/// <summary>
		/// Mirrors whether timeTimer is running. UserChangeState reads it to decide whether to
		/// start or stop that timer.
		/// </summary>
		private bool timerStarted = false;

		/// <summary>
		/// Chooses which mouse event toggles the state: OnDown, OnUp or OnClick.
		/// </summary>
		private OnOffAction m_ClickAction;

		/// <summary>
		/// Default backing images loaded by InitializeStateIndications. ResetImages copies them
		/// back into the four items.
		/// </summary>
		private ImageInfoItem	onImage;
		private ImageInfoItem	offImage;
		#endregion
		#region "protected"
		private ImageInfoItem m_ImageInfo = new ImageInfoItem();
		/// <summary>
		/// Strings written to SVString when the button switches on or off.
		/// StateVariableValueChanged also compares them, ignoring case, with the variable's display
		/// string. Attached fills either one from the variable's positions 1 and 0 when it is empty
		/// or fails to parse.
		/// </summary>
		protected string m_OnValue = "";
		protected string m_OffValue = "";
		private String m_MixedText = "";
		/// <summary>
		/// 1 means on and 0 means off. DrawButton paints no indication item for any other value.
		/// </summary>
		protected int m_state = 0;

		/// <summary>
		/// When true, the flash item shows while timerEventTriggered is true. When false, it shows
		/// while the flag is false, so an in-phase button and an out-of-phase button that started
		/// flashing together alternate against each other.
		/// </summary>
		private bool flashInPhase = true;
		protected static ImageInfoItem m_backingImageInfo;

		/// <summary>
		/// Backing field for BlinkInterval. UpdateButton reads it on every tick.
		/// </summary>
		private TimerIntervalEnum intervalString = TimerIntervalEnum.Normal;
		#endregion
		#endregion

		#region "Constructors"

		/// <summary>
		/// Initial size and styling depend on the static TeltaNexControl.CreatingControlOnCCPanel
		/// flag. The same flag later chooses the default state items.
		/// </summary>
		public TeltaNexOnOffButton()
		{
			InitializeComponent();

			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);

			// For panel creation the width becomes 66 and the text becomes a bold 8 pt font in
			// WhiteSmoke. Otherwise the width is 60 and the inherited font is kept.
			if (TeltaNexControl.CreatingControlOnCCPanel)
			{
				DefaultWidth = 66;
				Font = new Font( "Estrangelo Edessa", 8, FontStyle.Bold );
				TextColor = Color.WhiteSmoke;
			}
			else
			{
				DefaultWidth = 60;
			}

			// Setting Size can raise OnResize before the state items exist. ComputeDefaultTextSize
			// then takes its null branch and measures the sample string "XpX" instead of a label.
			Size = new Size(DefaultWidth, DefaultHeight);
			BackColor = Color.Transparent;

			// This virtual call runs in the base constructor, so an override in a derived class
			// runs before that derived class's constructor body has set its own fields.
			InitializeStateIndications();

			// Marks the button as usable with both numeric and text state variables.
			_controlType = TELTANEX.VALRIBEX.Controls.eControlCompatibility.Numeric | TELTANEX.VALRIBEX.Controls.eControlCompatibility.Text;

			// Types this control can be morphed to or from. MorphMe below adds special handling
			// for the button, check box and button list sources; the others get only the base
			// copy.
			_SupportedMorphTypes = new Type[] {

				typeof(TeltaNexButton),
				typeof(TeltaNexBtnList),
				typeof(TeltaNexCheckBox),        
				typeof(TeltaNexLatchingButton), 
				typeof(TeltaNexMomentaryButton),
				typeof(TeltaNexTextBox)

			};

			HelpLink = "Button_-_On_Off.htm";
		}


		/// <summary>
		/// Builds fresh default items for On, Off, Flash On and Flash Off. On a panel, each flash
		/// item copies its steady item (same label, colours and image), so a default panel button
		/// looks the same in both phases until it is edited. Elsewhere the labels are empty and
		/// Flash On uses a red backing.
		/// </summary>
		protected virtual void InitializeStateIndications()
		{
			// Panel buttons get separate pressed and released images; other buttons share a single
			// image for all four items.
			if (TeltaNexControl.CreatingControlOnCCPanel)
			{
				onImage = ImageLibrarian.Instance.LookupResource( "TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png", ResType.THIS_DLL );
				offImage = ImageLibrarian.Instance.LookupResource( "TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png", ResType.THIS_DLL );
			}
			else
			{
				// onImage and offImage refer to the same ImageInfoItem object here, so ResetImages
				// puts that one image back into all four items.
				onImage = offImage = ImageLibrarian.Instance.LookupResource("TELTANEX.VALRIBEX.Controls.Images.OnOffButton.png", TELTANEX.VALRIBEX.Controls.ResType.THIS_DLL);
			}

			if (TeltaNexControl.CreatingControlOnCCPanel)
			{

				stateIndicatorOnItem = new StateIndicationItem();
				stateIndicatorOnItem.StateName = "On";
				stateIndicatorOnItem.LabelText = "ON";
				stateIndicatorOnItem.LabelColor = Color.WhiteSmoke;
				stateIndicatorOnItem.BackingColor = Color.FromArgb(0, 192, 0);
				stateIndicatorOnItem.BackingImageInfo = onImage;
				stateIndicatorOnItem.ObsoleteStateValue = "1";

				stateIndicatorOffItem = new StateIndicationItem();			
				stateIndicatorOffItem.StateName = "Off";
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
				stateIndicatorOnItem = new StateIndicationItem();
				stateIndicatorOnItem.StateName = "On";
				stateIndicatorOnItem.LabelText = "";
				stateIndicatorOnItem.LabelColor = Color.LightGray;
				stateIndicatorOnItem.BackingColor = Color.Green;
				stateIndicatorOnItem.BackingImageInfo = onImage;
				stateIndicatorOnItem.ObsoleteStateValue = "1";

				stateIndicatorOffItem = new StateIndicationItem();			
				stateIndicatorOffItem.StateName = "Off";
				stateIndicatorOffItem.LabelText = "";			
				stateIndicatorOffItem.LabelColor = Color.LightGray;			
				stateIndicatorOffItem.BackingColor = Color.DarkGray;
				stateIndicatorOffItem.BackingImageInfo = offImage;
				stateIndicatorOffItem.ObsoleteStateValue = "1";

				stateIndicatorFlashOnItem = new StateIndicationItem();			
				stateIndicatorFlashOnItem.StateName = "Flash On";
				stateIndicatorFlashOnItem.LabelText = "";
				stateIndicatorFlashOnItem.LabelColor = Color.LightGray;
				stateIndicatorFlashOnItem.BackingColor = Color.Red;
				stateIndicatorFlashOnItem.BackingImageInfo = onImage;
				stateIndicatorFlashOnItem.ObsoleteStateValue = "1";

				stateIndicatorFlashOffItem = new StateIndicationItem();			
				stateIndicatorFlashOffItem.StateName = "Flash Off";
				stateIndicatorFlashOffItem.LabelText = "";
				stateIndicatorFlashOffItem.LabelColor = Color.LightGray;
				stateIndicatorFlashOffItem.BackingColor = Color.DarkGray;
				stateIndicatorFlashOffItem.BackingImageInfo = offImage;
				stateIndicatorFlashOffItem.ObsoleteStateValue = "1";
			}
		}

		/// <summary>
		/// Runs once per type, before any instance exists. Every button then shares this one list.
		/// </summary>
		static TeltaNexOnOffButton()
		{
			flashInstances = new ArrayList();
			// The synchronized wrapper makes each single call (Add, Remove, Contains, indexer)
			// atomic. The multi-step sequences elsewhere are wrapped in lock blocks.
			flashInstances = ArrayList.Synchronized(flashInstances);
		}

		protected static ImageInfoItem _backingOnImageInfo;
		protected static ImageInfoItem _backingOffImageInfo;
		protected static ImageInfoItem _backingOnFlashImageInfo;
		protected static ImageInfoItem _backingOffFlashImageInfo;
		protected static ImageInfoItem defaultImage;
		#endregion

		#region "Dispose"

		// Ensure that any objects started on creation that may not be disposed
		// of by the system are disposed of before the control goes out of scope.
		protected override void Dispose( bool disposing )
		{
			// Only managed cleanup is done, and only when disposing is true. In both cases
			// base.Dispose runs at the end.
			if (disposing)
			{
				// Removing this instance first ensures the heir chosen below is a different,
				// still-live button.
				if (addedToTimer)
				{
					lock(flashInstances)
					{
						flashInstances.Remove(this);
						addedToTimer = false;
					}
				}

				// Unhooks and disposes the timed timer so it cannot fire into a disposed control.
				if (timeTimer != null)
				{
					timeTimer.Stop();
					timeTimer.Elapsed -= new ElapsedEventHandler  (this.TimeTimerEvent);
					timeTimer.Dispose();
					timeTimer = null;		
				}

				// flashTimer is non-null only on the instance that created the shared timer or
				// inherited it. If other buttons remain, the running timer is handed to the first
				// of them. Example: A created the timer and B and C are loaded; disposing A moves
				// Elapsed to B.FlashTimerEvent, which still updates B and C.
				if (flashTimer != null)
				{
					flashTimer.Elapsed -= new ElapsedEventHandler  (this.FlashTimerEvent);
					// The heir is read under the lock so the count check and the index read see
					// the same list.
					TeltaNexOnOffButton heir = null;
					lock(flashInstances)
					{
						if (flashInstances.Count > 0)
							heir = (TeltaNexOnOffButton)flashInstances[0];
					}
					// The timer is not restarted, so the phase timing for the remaining buttons
					// carries on without a gap.
					if (heir != null)
					{
						// Another registered control takes over the shared flash timer.
						flashTimer.Elapsed += new ElapsedEventHandler  (heir.FlashTimerEvent);
						heir.flashTimer = flashTimer;
						flashTimer = null;
					}
					else
					{
						// With no buttons left, the timer is destroyed and flashTimerStarted is
						// cleared so the next OnLoad creates a new timer.
						flashTimer.Stop();
						flashTimer.Dispose();
						flashTimer = null;		
						flashTimerStarted = false;
					}
				}

				if (m_ImageInfo != null)
				{
					m_ImageInfo = null;
				}

				// Each item is disposed and nulled. Property getters called after disposal return
				// null.
				if (stateIndicatorOnItem != null)
				{
					stateIndicatorOnItem.Dispose();
					stateIndicatorOnItem = null;
				}

				if (stateIndicatorOffItem != null)
				{
					stateIndicatorOffItem.Dispose();
					stateIndicatorOffItem = null;
				}

				if (stateIndicatorFlashOnItem != null)
				{
					stateIndicatorFlashOnItem.Dispose();
					stateIndicatorFlashOnItem = null;
				}

				if (stateIndicatorFlashOffItem != null)
				{
					stateIndicatorFlashOffItem.Dispose();
					stateIndicatorFlashOffItem = null;
				}
		
			}

			base.Dispose( disposing );
		}

		#endregion

		#region "Control Implementation"

		#region "General Control Properties"

		/// <summary> Returns Version </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override double Version
		{
			// ReadProperties treats any saved version below this value, other than 0, as the older
			// flat format.
			get { return 1.2; }
		}

		/// <summary> Returns the Class Name </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get 
			{
				return "Button - On/Off";
			}
		}

		/// <summary> Gets or sets the Font </summary>
		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(200)]
		[Description("The font of the text.")]
		[Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(TeltaNexFontContverter))]
		[DefaultValue(typeof(System.Drawing.Font), "Microsoft Sans Serif")]
		public override System.Drawing.Font Font
		{
			// Passes straight through to base.Font; the override exists only to attach designer
			// attributes. LabelFont exposes the same value under the Button category.
			get { return base.Font; }
			set { base.Font = value; }
		}		

		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(210)]
		[DisplayName( "Text Offset" )]
		[Description("The offset for the text.")]
		public Point TextOffset
		{
			// Direct access to the anchor point. A caller can set it while centering is on, but
			// OnResize, OnFontChanged and the label setters overwrite it when centering applies.
			get
			{
				return textOffset;
			}
			set
			{
				// Only redraws; centering is not turned off here.
				textOffset = value;
				InvalidateEx();
			}
		}

		private bool _enableTextCentering = true;

		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(218)]
		[DisplayName( "Center Text" )]
		[DefaultValue(typeof(bool), "true")]
		[Description("Centers the text onto the control.")]
		public bool EnableTextCentering
		{
			get
			{
				return _enableTextCentering;
			}
			// Turning centering on recomputes the offset from the current size. Example: a 60x20
			// control whose default text measures 30x13 gets (15, 3), because (20-13)/2 = 3.5
			// truncates to 3. Turning it off keeps the last offset, so the text starts where it
			// was.
			set
			{
				_enableTextCentering = value;
				// Measured even when centering is being turned off, though the result is used only
				// in the true branch.
				SizeF textSize = ComputeDefaultTextSize(null);
				
				if (value == true)
				{
					textOffset.X = (int) ( ( this.Width - textSize.Width ) / 2 );
					textOffset.Y = (int) ( ( this.Height - textSize.Height ) / 2 );
				}

				// The grid is refreshed because TextOffset is hidden or shown according to this
				// flag through DynamicHiddenProperties.
				RefreshPropertyGrid();
				InvalidateEx();
			}
		}

		/// <summary> Gets or sets the control size </summary>
		[TeltaNexCopyPasteProperty(false)]
		[DefaultValue(typeof(System.Drawing.Size), "60,20")]
		public override System.Drawing.Size ControlSize
		{
			// Passes through to the base; the "60,20" default matches the non-panel starting size.
			get { return base.ControlSize; }
			set { base.ControlSize = value; }
		}

		/// <summary>
		/// Adds designer verbs when the control is placed on a design surface. It does nothing at
		/// runtime, because Container is an IDesignerHost only under a designer.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			// A null host or designer means there is no design surface, and the method stops here.
			System.ComponentModel.Design.IDesignerHost host = this.Container as System.ComponentModel.Design.IDesignerHost;
			if (host != null)
			{
				System.ComponentModel.Design.IDesigner designer = host.GetDesigner(this);
				if (designer != null)
				{
					bool helpVerb = false;
					bool restoreVerb = false;

					// Verbs are matched by their text, so repeated parent changes do not add
					// duplicates.
					foreach (System.ComponentModel.Design.DesignerVerb verb in designer.Verbs)
					{
						if (verb.Text == "Help")
						{
							helpVerb = true;
						}

						if (verb.Text == "Reset Images")
						{
							restoreVerb = true;
						}
					}					

					// "Reset Images" is inserted at index 0 and "Help" at index 1, which puts both
					// at the top of the verb menu in that order.
					if (restoreVerb == false)
					{
						designer.Verbs.Insert(0, new System.ComponentModel.Design.DesignerVerb("Reset Images", new System.EventHandler(ResetImages)));
					}

					if (helpVerb == false)
					{
						designer.Verbs.Insert(1, new System.ComponentModel.Design.DesignerVerb("Help", new System.EventHandler(ControlHelp)));
					}
				}
			}
		}

		/// <summary>
		/// Opens the help topic named by _helpLink inside the SA_Help.chm file, under the
		/// application's help namespace.
		/// </summary>
		private void ControlHelp(object sender, EventArgs e)
		{
			Help.ShowHelp(this, TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/" + _helpLink);
		}

		/// <summary>
		/// Restores the default images into all four items, while keeping their colours and labels.
		/// </summary>
		protected virtual void ResetImages(object sender, EventArgs e)
		{
			stateIndicatorOnItem.BackingImageInfo = onImage;
			stateIndicatorOffItem.BackingImageInfo = offImage;
			stateIndicatorFlashOnItem.BackingImageInfo = onImage;
			stateIndicatorFlashOffItem.BackingImageInfo = offImage;

			InvalidateEx();
			// Each item property is refreshed by name so the grid shows the new image values.
			RefreshPropertyGrid("OnStateIndicationItem");
			RefreshPropertyGrid("OffStateIndicationItem");
			RefreshPropertyGrid("FlashOnStateIndicationItem");
			RefreshPropertyGrid("FlashOffStateIndicationItem");			
		}
		#endregion

		#region "Control Parameters"		
		
		/// <summary> Gets or sets value to send up to device </summary>
		[Category("\t\t\t\t\t\tParameters")]
		[PropertyOrder(200)]
		[DisplayName("On Value")]
		[Description("The value sent when the button is pressed.")]
		[DefaultValue(typeof(string), "")]
		public string OnValue
		{
			get 
			{ 
				return m_OnValue; 
			} 
			// Localizes the value when NeedsLocalization is true and then validates it. If either
			// step throws, the old value is kept and the error is shown in the designer or logged
			// at runtime. The string is checked against the state variable only later, in
			// Attached.
			set
			{
				try
				{					
					// Localization happens before validation, so the stored string is the
					// localized form.
					if (NeedsLocalization == true)
					{
						value = LocalizeUnitString(value);
					}

					m_OnValue = SVStringValidate(value);						
				}
				catch (Exception e)
				{						
					// The error goes to a message box only in design mode; at runtime it is
					// logged, so nothing is shown to the user.
					if (this.DesignMode)
					{
						MessageBox.Show(e.Message, "Error: Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else 
						TeltaNexEventLog.TeltaNexLog.Log(0, logType.Error, logCategory.ENGINEERING_CONFIGURATION,
							logPriority.Normal, DateTime.Now, "OnOffButton On Set Error", e.Message);
				}
			} 
		}

		/// <summary> Gets or sets value to send up to device </summary>
		[Category("\t\t\t\t\t\tParameters")]
		[PropertyOrder(210)]
		[DisplayName("Off Value")]
		[Description("The value sent when the button is released.")]
		[DefaultValue(typeof(string), "")]
		public string OffValue
		{
			get 
			{ 
				return m_OffValue; 
			} 
			set
			{
				try
				{					
					if (NeedsLocalization == true)
					{
						value = LocalizeUnitString(value);
					}
				
					m_OffValue = SVStringValidate(value);												
				}
				catch (Exception e)
				{						
					if (this.DesignMode)
					{
						MessageBox.Show(e.Message, "Error: Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else 
						TeltaNexEventLog.TeltaNexLog.Log(0, logType.Error, logCategory.ENGINEERING_CONFIGURATION,
							logPriority.Normal, DateTime.Now, "OnOffButton Off Set Error", e.Message);
				}
			}
		}		

		/// <summary> Gets or sets the State Image </summary>
		[Browsable(false)]
		public StateIndicationItem StateButtonIndicationItem
		{
			// An alias for the On item that stores the caller's object itself. Unlike
			// OnStateIndicationItem, it makes no copy, does not recentre and does not redraw.
			get
			{
				return stateIndicatorOnItem;
			}
			set
			{
				stateIndicatorOnItem = value;
			}
		}

		/// <summary> Gets or sets the multi-state button action </summary>
		[Category("\t\t\t\tButton")]
		[PropertyOrder(400)]
		[DisplayName("Button Action" )]
		[Description("Determines when an event occurs when the button is clicked.")]
		[DefaultValue(typeof(OnOffAction), "OnDown")]	
		public OnOffAction Action
		{
			// Only stores the choice; the mouse and key handlers read it on every event.
			get 
			{ 
				return m_ClickAction; 
			} 
			set 
			{ 
				m_ClickAction = value; 
			}
		}	

		[PropertyOrder(410)]
		[Category("\t\t\t\tButton")]
		[DisplayName("Font")]
		[Description("The font of the text.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(TeltaNexFontContverter))]
		[DefaultValue(typeof(System.Drawing.Font), "Microsoft Sans Serif")]
		public System.Drawing.Font LabelFont
		{
			// Shares base.Font with Font, but this setter also redraws. WriteProperties saves the
			// font under the "LabelFont" key.
			get { return base.Font; }
			set { base.Font = value; InvalidateEx(); }
		}		

		/// <summary> Gets or sets the On State Indication Items </summary>
		[PropertyOrder(412)]
		[Category("\t\t\t\tButton")]
		[DisplayName("On Indication" )]
		[Description("Sets the Button Label, Label Color, Background Color, and Background Image for the On State.")]
		[Editor( "TELTANEX.VALRIBEX.Controls.StateIndicationEditor", typeof( System.Drawing.Design.UITypeEditor ) )]
		[TypeConverter( typeof( IHProStateIndicationConverter ) )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[TeltaNexCopyPasteProperty(true)]
		public StateIndicationItem OnStateIndicationItem
		{
			get
			{
				return stateIndicatorOnItem;
			}
			// The getter returns the live item, so callers that change it in place (MorphMe does
			// this) skip the recentring below.
			set
			{
				// Stores a copy made from the editor's object, so later edits to that object do
				// not reach this button.
				stateIndicatorOnItem = new StateIndicationItem(value);

				// Recentres the offset whether or not EnableTextCentering is set, because the
				// label sizes may have changed.
				SizeF textSize = ComputeDefaultTextSize(null);
				textOffset.X = (int) ( ( this.Width - textSize.Width ) / 2 );
				textOffset.Y = (int) ( ( this.Height - textSize.Height ) / 2 );

				InvalidateEx();
			}
		}

		/// <summary> Gets or sets the Off State Indication Items </summary>
		[PropertyOrder(413)]
		[Category("\t\t\t\tButton")]
		[DisplayName("Off Indication" )]
		[Description("Sets the Button Label, Label Color, Background Color, and Background Image for the Off State.")]
		[Editor( "TELTANEX.VALRIBEX.Controls.StateIndicationEditor", typeof( System.Drawing.Design.UITypeEditor ) )]
		[TypeConverter( typeof( IHProStateIndicationConverter ) )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[TeltaNexCopyPasteProperty(true)]
		public StateIndicationItem OffStateIndicationItem
		{
			get
			{
				return stateIndicatorOffItem;
			}
			set
			{
				stateIndicatorOffItem = new StateIndicationItem(value);

				SizeF textSize = ComputeDefaultTextSize(null);
				textOffset.X = (int) ( ( this.Width - textSize.Width ) / 2 );
				textOffset.Y = (int) ( ( this.Height - textSize.Height ) / 2 );

				InvalidateEx();
			}
		}

		/// <summary> Gets or sets the Flash On State Indication Items </summary>
		[PropertyOrder(417)]
		[Category("\t\t\t\tButton")]
		[DisplayName("Flash On Indication" )]
		[Description("Sets the Button Label, Label Color, Background Color, and Background Image for the Flash On State.")]
		[Editor( "TELTANEX.VALRIBEX.Controls.StateIndicationEditor", typeof( System.Drawing.Design.UITypeEditor ) )]
		[TypeConverter( typeof( IHProStateIndicationConverter ) )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[TeltaNexCopyPasteProperty(false)]
		public StateIndicationItem FlashOnStateIndicationItem
		{
			get
			{
				return stateIndicatorFlashOnItem;
			}
			set
			{
				stateIndicatorFlashOnItem = new StateIndicationItem(value);

				SizeF textSize = ComputeDefaultTextSize(null);
				textOffset.X = (int) ( ( this.Width - textSize.Width ) / 2 );
				textOffset.Y = (int) ( ( this.Height - textSize.Height ) / 2 );

				InvalidateEx();
			}
		}

		/// <summary> Gets or sets the Flash Off State Indication Items </summary>
		[PropertyOrder(418)]
		[Category("\t\t\t\tButton")]
		[DisplayName("Flash Off Indication" )]
		[Description("Sets the Button Label, Label Color, Background Color, and Background Image for the Flash Off State.")]
		[Editor( "TELTANEX.VALRIBEX.Controls.StateIndicationEditor", typeof( System.Drawing.Design.UITypeEditor ) )]
		[TypeConverter( typeof( IHProStateIndicationConverter ) )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[TeltaNexCopyPasteProperty(false)]
		public StateIndicationItem FlashOffStateIndicationItem
		{
			get
			{
				return stateIndicatorFlashOffItem;
			}
			set
			{
				stateIndicatorFlashOffItem = new StateIndicationItem(value);

				SizeF textSize = ComputeDefaultTextSize(null);
				textOffset.X = (int) ( ( this.Width - textSize.Width ) / 2 );
				textOffset.Y = (int) ( ( this.Height - textSize.Height ) / 2 );

				InvalidateEx();
			}
		}

		/// <summary>Enables the button to flash</summary>
		[Category("\t\t\t\tButton")]
		[PropertyOrder(414)]
		[DisplayName("Enable Flashing")]
		[Description("Enables the button to flash")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool EnableFlashing
		{
			get{ return enableFlashing; }
			// Disabling stops UpdateButton from advancing the phase, but the phase flag keeps its
			// last value.
			set
			{ 
				enableFlashing = value; 	
				InvalidateEx();
			}
		}		
		
		[Category("\t\t\t\tButton")]
		[PropertyOrder(415)]
		[DisplayName("Flash Frequency")]
		[Description("Set the flashing frequency for a button. ")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public TimerIntervalEnum BlinkInterval
		{
			// The new rate is read by UpdateButton on the next tick; this setter does not redraw.
			get { return intervalString; }
			set { intervalString = value; } 
		}
        
		[Category("\t\t\t\tButton")]
		[PropertyOrder(416)]
		[DisplayName("Flash In Phase")]
		[Description("Determines if the button will flash in or out of phase with other buttons.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool FlashInPhase
		{
			get { return flashInPhase; } 
			// Takes effect on the redraw requested here.
			set 
			{ 
				flashInPhase = value; 
				InvalidateEx();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TimerEventTriggered
		{
			// Exposes the flash phase, hidden from the designer and from serialization.
			get { return timerEventTriggered; }
			set { timerEventTriggered = value; }
		}

		/// <summary> Gets or sets the color of the text </summary>
		[Browsable(false)]
		[PropertyOrder(420)]
		[Category("\t\t\t\tButton")]
		[DisplayName("Text Color")]
		[Description("The color of the text.")]
		[DefaultValue(typeof(System.Drawing.Color), "Black")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color TextColor
		{
			// Maps to base.ForeColor. The label colours drawn come from the items, and the legacy
			// branch of ReadProperties copies a saved TextColor into all four items.
			get 
			{ 
				return base.ForeColor; 
			} 
			set 
			{ 
				base.ForeColor = value; 
				InvalidateEx();
			}
		}

		[PropertyOrder(435)]
		[Category("\t\t\t\tButton")]
		[DisplayName("Timed(ms)")]
		[Description("Determines how long a button will remain active when it is pressed. " )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int TimerInterval
		{			
			get
			{
				return timerInterval;
			}
			// Timed duration in milliseconds; 0 turns timed mode off because StartTimeTimer then
			// does nothing. Example: 2000 makes a click switch the button on and the timer switch
			// it off 2 s later.
			set
			{
				// A negative value is rejected and the previous interval kept, with a message box
				// in the designer or a log entry at runtime.
				if ( value >= 0 )
				{
					timerInterval = value;
				}
				else
				{
					if (this.DesignMode)
					{
						MessageBox.Show("Invalid Value", "Timer Property", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						TeltaNexEventLog.TeltaNexLog.Log(0, logType.Error, logCategory.ENGINEERING_CONFIGURATION,
							logPriority.Normal, DateTime.Now, "TeltaNexButton or derivative TimerInterval invalid", 
							"The value for the Timer Interval should be no less than 0");
					}
				}
			}		
		}

		[Category("\t\t\t\tButton")]
		[PropertyOrder(490)]
		[DisplayName("Mixed Text")]
		[Description("The text on the button when in a mixed state.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue("")]
		[Obsolete("We are not using this anymore")]
		public String MixedText
		{
			// Stores the text and redraws; nothing in the drawing code reads it.
			get { return m_MixedText; }
			set { m_MixedText = value; InvalidateEx();}
		}
	
		/// <summary> Gets or sets the color when the button's on </summary>
		[Category("\t\t\t\tButton")]
		[PropertyOrder(450)]
		[DisplayName("On Color")]
		[Description("The color of the button in the on state.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Color OnColor
		{
			get 
			{
				return stateIndicatorOnItem.BackingColor;
			}
			// Changes only the On item's backing colour, not the Flash On item's colour. The
			// getter has no null check, unlike this setter.
			set 
			{
				if (stateIndicatorOnItem != null)
				{
					stateIndicatorOnItem.BackingColor = value;
				}
				InvalidateEx();
			}
		}

		/// <summary> Gets or sets the color when the button is off </summary>
		[Category("\t\t\t\tButton")]
		[PropertyOrder(460)]
		[DisplayName("Off Color")]
		[Description("The color of the button in the off state.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Color OffColor
		{
			get 
			{
				return stateIndicatorOffItem.BackingColor;
			}
			set 
			{
				if (stateIndicatorOffItem != null)
				{
					stateIndicatorOffItem.BackingColor = value;
				}
				InvalidateEx();
			}
		}

		/// <summary> Gets or sets the text when the button's on </summary>
		[Category("\t\t\t\tButton")]
		[PropertyOrder(470)]
		[DisplayName("On Text")]
		[Description("The text on the button when in the on state.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(typeof(String), "")]
		[Browsable(false)]
		public string OnText
		{
			get 
			{
				return stateIndicatorOnItem.LabelText;
			}
			// Sets only the On item's label, then recentres the offset whether or not centering is
			// enabled.
			set 
			{ 
				if (stateIndicatorOnItem != null)
				{
					stateIndicatorOnItem.LabelText = value;
				}
				// Uses the average of the on and off label sizes, so changing one label moves the
				// anchor for both.
				SizeF textSize = ComputeDefaultTextSize(null);
				textOffset.X = (int) ((this.Width - textSize.Width)/2);
				textOffset.Y = (int) ((this.Height - textSize.Height)/2);
				InvalidateEx();
			}
		}

		/// <summary> Gets or sets the text when the button is off </summary>
		[Category("\t\t\t\tButton")]
		[PropertyOrder(480)]
		[DisplayName("Off Text")]
		[Description("The text on the button when in the off state.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(typeof(String), "")]
		[Browsable(false)]
		public string OffText
		{
			get 
			{
				return stateIndicatorOffItem.LabelText;
			}
			set 
			{
				if (stateIndicatorOffItem != null)
				{
					stateIndicatorOffItem.LabelText = value;
				}
				SizeF textSize = ComputeDefaultTextSize(null);
				textOffset.X = (int) ((this.Width - textSize.Width)/2);
				textOffset.Y = (int) ((this.Height - textSize.Height)/2);
				InvalidateEx();
			}
		}

		/// <summary> Gets or sets the image, use only in a CCP screen </summary>
		[Category("\t\t\t\tButton")]
		[PropertyOrder(430)]
		[DisplayName("Button Image" )]
		[Description("USE ONLY in DevStudio Not in SystemArchitect.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof( System.Drawing.Design.UITypeEditor ))]
		[Browsable(false)]
		[Obsolete("The Image property is being depreciated, use BackingImage in the IndicationItems.")]
		public System.Drawing.Image Image
		{
			// The getter returns null and the setter discards its value; backing images come from
			// the four items.
			get
			{
				return null;
			}
			set
			{
			}
		}
		#endregion
	
		#region "Unknown"
		/// <summary> replaced t/f with On Off Text</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool State
		{
			get 
			{
				if (m_state == 1)
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			// Writes the on or off value to SVString and redraws. Unlike UserChangeState, it
			// neither starts nor stops the timed timer.
			set 
			{
				if (value)
				{
					m_state = 1;
					SVString = m_OnValue;
				}
				else
				{
					m_state = 0;
					SVString = m_OffValue;
				}
				InvalidateEx();
			}
		}
		#endregion 
		#endregion

		#region "Events"
		/// <summary> See Base Class for Documentation </summary>
		/// <param name="e">Event Argument</param>
		protected override void OnMouseDown( System.Windows.Forms.MouseEventArgs e )
		{
			// The base handler runs first, so base-level mouse handling happens before any toggle.
			base.OnMouseDown(e);

			// Toggles only for a left press on a writable control at runtime with OnDown selected,
			// and not during a drag-and-drop, so dragging a button does not flip it.
			if( IsWriteable == true &&
				m_ClickAction == OnOffAction.OnDown && 
				e.Button == System.Windows.Forms.MouseButtons.Left &&
				this.DesignMode == false &&
				dragDropActive == false)
			{
				UserChangeState();
			}
		}

		/// <summary> See Base Class for Documentation </summary>
		/// <param name="e">Event Arguments</param>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if ((IsWriteable == true) &&
				(m_ClickAction == OnOffAction.OnUp) &&
				(e.Button == System.Windows.Forms.MouseButtons.Left) &&
				(this.DesignMode == false) &&
				dragDropActive == false)
			{
				UserChangeState();
			}
		}

		/// <summary> See Base Class for Documentation </summary>
		/// <param name="e">Event Argument</param>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			// The cursor is updated on every move, so it follows changes to Greyed without any
			// other hook.
			base.OnMouseMove(e);

			if (Greyed == false)
			{
				this.Cursor = Cursors.Hand;
			}
			else
			{
				this.Cursor = Cursors.Arrow;
			}
		}

		/// <summary> See Base Class for Documentation </summary>
		/// <param name="e">Event Argument</param>
		protected override void OnMouseClick( System.Windows.Forms.MouseEventArgs e )
		{
			// Toggles for a left click on a writable control with OnClick selected. Neither
			// DesignMode nor the drag state is checked here.
			if( IsWriteable == true && 
				e.Button == System.Windows.Forms.MouseButtons.Left &&
				m_ClickAction == OnOffAction.OnClick )
			{
				UserChangeState();
			}

			// The base click handler runs after the state has changed.
			base.OnMouseClick(e);
		}

		#region "Size and Position"

		/// <summary>See Base Class for Documentation</summary>
		/// <param name="e">Event Argument</param>
		protected override void OnResize( EventArgs e)
		{
			// The offset is recomputed before base.OnResize, so the repaint that ResizeRedraw
			// triggers already uses the new position.
			if (_enableTextCentering == true)
			{
				SizeF textSize = ComputeDefaultTextSize(null);

				textOffset.X = (int) ( ( this.Width - textSize.Width ) / 2 );
				textOffset.Y = (int) ( ( this.Height - textSize.Height ) / 2 );
			}

			// With centering off the offset is left alone, so the text keeps its position relative
			// to the top-left corner.
			base.OnResize( e );
		}

		/// <summary> See Base Class for Documentation </summary>
		/// <param name="e">Event Argument</param>
		protected override void OnFontChanged( EventArgs e )
		{	
			// Reuses OnResize to recentre for the new font size. This also raises the Resize event
			// through base.OnResize.
			OnResize (e);
			base.OnFontChanged(e);		
		}

		/// <summary> Computes the Default Text Size for Text Centering </summary>
		/// <returns> Returns the Size of the Font </returns>
		protected SizeF ComputeDefaultTextSize(Graphics dc)
		{			
			bool NeedsToDispose = false;
			Bitmap b = null;

			// Without a supplied Graphics, a throwaway bitmap the size of the control supplies
			// one; both are disposed before returning.
			if (dc == null)
			{
				NeedsToDispose = true;

				b = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb);
				dc = Graphics.FromImage (b);
			}

			string s;
			SizeF ret;

			// A null On item means the items are not built yet (the constructor's first resize).
			// Measuring then falls back to the sample string.
			if (stateIndicatorOnItem != null)
			{
				int indicationCount = 0;
				
				SizeF onTextSize = new SizeF();
				SizeF offTextSize = new SizeF();

				if( stateIndicatorOnItem.LabelText != "")
				{
					s = stateIndicatorOnItem.LabelText;
					onTextSize = dc.MeasureString (s, Font);
					indicationCount++;

				}

				if( stateIndicatorOffItem.LabelText != "")
				{
					s = stateIndicatorOffItem.LabelText;
					offTextSize = dc.MeasureString (s, Font);
					indicationCount++;
				}

				// With no labels, the sample string stands in, so the offset still centres a box
				// of text height.
				if(indicationCount == 0)
				{
					s = "XpX";
					ret = new SizeF (dc.MeasureString (s, Font));
				}
				else
				{
					// The sizes of empty labels stay zero and are not counted, so the sum divided
					// by the count averages only the labels that were measured.
					float averageWidth = ((offTextSize.Width + onTextSize.Width)/indicationCount);
					float averageHeight = ((offTextSize.Height + onTextSize.Height)/indicationCount);

					ret = new SizeF(averageWidth, averageHeight);	
				}
			}
			else
			{
				s = "XpX";
				ret = new SizeF (dc.MeasureString (s, Font));
			}

			// Only the objects created here are disposed; a Graphics passed in by the caller stays
			// open.
			if ( NeedsToDispose == true ) 
			{
				dc.Dispose();
				b.Dispose();
			}

			return ret;
		}
		#endregion
		#endregion

		#region "Timers"

		/// <summary> Stops the godzilla duration timer </summary>	
		protected void StopTimeTimer ()
		{
			// timerStarted belongs to this instance, so each button tracks its own timer.
			timerStarted = false;
			// Safe to call repeatedly: the timer is unhooked and disposed only when it exists, and
			// the flag is cleared in every case.
			if ( timeTimer != null )
			{
				timeTimer.Stop();
				timeTimer.Elapsed -= new ElapsedEventHandler (this.TimeTimerEvent);
				timeTimer.Dispose();
				timeTimer = null;		
			}
		}

		/// <summary> Starts the godzilla duration timer </summary>
		protected void StartTimeTimer ()
		{
			// Starts only if no timer exists, none is marked as running and the interval is
			// nonzero. The timer repeats by default, but its handler stops it on the first
			// Elapsed, so it fires once.
			if ((timeTimer == null) && (timerStarted == false) && timerInterval != 0)
			{
				timerStarted = true;
				timeTimer = new System.Timers.Timer();
				timeTimer.Elapsed += new ElapsedEventHandler (this.TimeTimerEvent);
				timeTimer.Interval = timerInterval;
				timeTimer.Enabled = true;
			}
		}
		#endregion

		#region "State Management"	

		/// <summary>
		/// Flips between on and off, writes the matching value to SVString and redraws. Switching
		/// on starts the timed timer; switching off stops it. Example with TimerInterval 1000: a
		/// click turns the button on and starts the timer. One second later TimeTimerEvent stops
		/// the timer and calls here again, which sets 0 and writes the off value.
		/// </summary>
		private void UserChangeState()
		{
	
			// In the on state, a running timer is stopped before switching off, so an early manual
			// off cancels the pending automatic one.
			if (m_state == 1)	
			{
				if (timerStarted == true)
				{
					StopTimeTimer();
				}
				m_state = 0;
				SVString = m_OffValue;
			}
			else 
			{
				// The guard also keeps a second on-toggle from starting a second timer.
				if (timerStarted == false)
				{
					StartTimeTimer();
				}
				m_state = 1;
				SVString = m_OnValue;
			}

			InvalidateEx();
		}
		#endregion

		#region "Loading"

		/// <summary> See Base Class for Documentation </summary>
		/// <param name="e"></param>
		protected override void OnLoad( EventArgs e )
		{
			// Registers the button for flashing, but only at runtime, so buttons in the designer
			// never flash.
			base.OnLoad( e );

			// In the designer, OnLoad does not register the button or create the timer.
			if( this.DesignMode == false )
			{
				lock( flashInstances )
				{
					// The Contains check keeps a repeated OnLoad from adding the same button
					// twice, which would double its tick rate.
					if ( flashInstances.Contains (this) == false)
					{
						flashInstances.Add (this);
						addedToTimer = true;
					}
				}

				// no need to create a new thread if the one already exists....
				if ( flashTimerStarted == false )
				{
					// The first button loaded at runtime creates the shared timer and supplies its
					// handler. Later buttons only join the list.
					flashTimerStarted = true;		
					flashTimer = new System.Timers.Timer (flashTimerInterval);
					flashTimer.Elapsed += new ElapsedEventHandler (this.FlashTimerEvent);
					flashTimer.AutoReset = true;
					flashTimer.Enabled = true;
				}
			}
		}

		/// <param name="e"></param>
		protected override void OnGotFocus( EventArgs e )
		{
			// A redraw is needed because DrawButton draws the focus rectangle only while the
			// control has focus.
			InvalidateEx();

			base.OnGotFocus(e);			
		}

		/// <param name="e"></param>
		protected override void OnLostFocus( EventArgs e )
		{
			InvalidateEx();

			base.OnLostFocus(e);			
		}
		#endregion

		#region "ContextMenu"

		/// <summary>See Base Class for Documentation </summary>
		public override void SetupContextMenu()
		{	
			// The mixed-state editor entry is added before base.SetupContextMenu, but only when
			// the button is writable and bound to several parameters.
			if(IsWriteable == true)
			{
				if(HasMultipleParameters)
				{
					ToolStripMenuItem mixedMenu = new ToolStripMenuItem();
					mixedMenu.Text = "Mixed State Editor";
					mixedMenu.Click += new EventHandler(MixedStateEditor);
					_contexMenuStrip.Items.Add(mixedMenu);
				}
			}

			base.SetupContextMenu();
		}

		/// <summary> Sets Up the Mixed State Editor </summary>
		/// <param name="sender"> the object </param>
		/// <param name="e"> Event Argument </param>
		private void MixedStateEditor (Object sender, EventArgs e)
		{
			// Shows the slider dialog modally for this control's state variables, with the on/off
			// preference.
			PopupMVSliders svSliders = new PopupMVSliders();
			svSliders.StateVariableItems = StateVariableItems;
			svSliders.CallingControl = this;
			svSliders.ControlPreferrence = PreferredControl.ON_OFF;
			svSliders.Generate();
			// ShowDialog blocks until the dialog closes, so disposing right after it is in order.
			svSliders.ShowDialog();
			svSliders.Dispose();
		}

		#endregion

		#region "Keyboard"

		/// <summary> See Base Class for Documentation </summary>
		/// <param name="e">Event Argument</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);

			// At runtime, Space simulates a left click at the centre of the control, with a click
			// count of 1 and no wheel movement.
			if ((this.DesignMode == false) && (e.KeyCode == Keys.Space))
			{
				MouseEventArgs m = new MouseEventArgs(MouseButtons.Left, 1, this.Width/2, this.Height/2, 0);

				// For OnDown and OnUp, both a down and an up are sent, and exactly one of them
				// matches the chosen action. The button toggles once either way.
				switch(m_ClickAction)
				{
					case (OnOffAction.OnDown):
					{
						OnMouseDown(m);
						OnMouseUp(m);
						break;
					}
					case (OnOffAction.OnUp):
					{
						OnMouseDown(m);
						OnMouseUp(m);
						break;
					}
					case (OnOffAction.OnClick):
					{
						OnMouseClick(m);
						break;
					}
				}
			}
		}

		#endregion
	
		#region "Flashing Events"

		/// <summary> Flash Timer Event </summary>
		/// <param name="Sender"> Sender Object </param>
		/// <param name="e"> Event Information </param>
		public virtual void FlashTimerEvent (Object Sender, ElapsedEventArgs e) // "virtual" required here
		{
			// Updates every registered button, whichever instance's handler the timer is calling,
			// so passing the timer to an heir keeps all buttons flashing.
			ArrayList instancesToUpdate;
	
			// The list is copied under the lock, so a button added or removed during the loop
			// cannot break the enumeration.
			lock(flashInstances.SyncRoot)
			{
				instancesToUpdate = new ArrayList(flashInstances);
			}

			// Runs on the timer's thread-pool thread. UpdateButton is virtual, so derived buttons
			// can change how they react to a tick.
			foreach (TeltaNexOnOffButton ctl in instancesToUpdate)
			{
				ctl.UpdateButton();		// "virtual" required here
			}
		}

		/// <summary> Timer event handler. </summary>
		/// <param name="Sender">The system.</param>
		/// <param name="e">Event Arguments of the timer</param>
		public virtual void TimeTimerEvent (Object Sender, ElapsedEventArgs e) // "virtual" required here
		{
			// The timer is stopped first, so timerStarted is false before UserChangeState switches
			// the button off.
			StopTimeTimer();
			UserChangeState();
		}

		/// <summary> Update the button State </summary>
		protected virtual void UpdateButton()	// "virtual" required here
		{
			// Counts ticks and flips the phase when the count reaches the rate's threshold.
			// Example for Normal: tick 1 sets the counter to 1 with no flip; tick 2 reaches 2,
			// flips and resets, so the picture changes every 1000 ms.
			if (enableFlashing)
			{
				// The counter is shared by all three rates, so the threshold that applies is the
				// one for the current BlinkInterval.
				intervalCounter++;
	
				// fast rate for flash
				if ((intervalString == TimerIntervalEnum.Fast) && (intervalCounter == 1))
				{
					intervalCounter = 0;
					timerEventTriggered = !timerEventTriggered; 
				}
				//else normal rate for flash
				else if ((intervalString == TimerIntervalEnum.Normal ) && (intervalCounter == 2)) // updates every second button flash
				{
					intervalCounter = 0;
					timerEventTriggered = !timerEventTriggered; 
				}
				//slow rate for flash
				else if ((intervalString == TimerIntervalEnum.Slow ) && (intervalCounter == 3))// updates every thrid button flash
				{
					intervalCounter = 0;
					timerEventTriggered = !timerEventTriggered;
				}

				// The redraw is requested on every tick while flashing is enabled, even when no
				// flip happened.
				InvalidateEx();
			}
		}
		#endregion

		#region "Drawing"

		/// <summary> Draws the control </summary>
		/// <param name="gr"> the graph </param>
		public override void Draw(System.Drawing.Graphics gr)
		{
			// Draws into an off-screen bitmap and copies it to gr in one step, so the partial
			// layers are never shown.
			UndoExTransparentStyle();	// required here
			
			// Sized to the client area; every layer below draws into this bitmap, not into gr.
			Bitmap bmpTemp = new Bitmap(this.Width, this.Height);
			Graphics dcTemp = Graphics.FromImage(bmpTemp);
						
			// Draw background image and parent's background
			// without this line, the controlm, when draggin results as a purple box
			DrawBackground(bmpTemp, dcTemp);

			DrawFast(dcTemp); 

			// The highlight is drawn last so it lies over the button and the alert icons.
			DrawHighlightImage(dcTemp, bmpTemp, ClientRectangle );
  
			// Finally draw ourself onto e.Graphics
			gr.DrawImageUnscaled(bmpTemp, 0, 0, this.Width, this.Height);
			// Both temporaries are disposed after the copy, so nothing holds the bitmap between
			// paints.
			dcTemp.Dispose();
			bmpTemp.Dispose();
		}

		/// <summary> Custom control painting code. </summary>
		/// <param name="dc">Graphics context created by Draw method</param>
		public void DrawFast(Graphics dc)
		{			
			// Besides Draw, callers of the IDrawFastControl interface can use this to paint
			// straight onto a Graphics they provide.
			if (this.DesignMode == false) // design mode does not handle inheritance very cleanly; so bypass
				DrawFastBackground(dc);												// required here

			// When the control is not readable, only the background and the alert icons are drawn.
			if (IsReadable == true)	{
				SolidBrush textBrush = new SolidBrush (AdjustColor(this.ForeColor,TeltaNexControl.greyMatrix));
					
				StringFormat stringFormat = new StringFormat();

				// Centre alignment works together with SetTextOffset, which returns a rectangle
				// already sized around the label. Without centering, the default near alignment
				// starts the text at the offset.
				if (_enableTextCentering == true)
				{
					stringFormat.Alignment = StringAlignment.Center;
					stringFormat.LineAlignment = StringAlignment.Center;
				}

				// The current m_state selects the on or off branch inside DrawButton.
				DrawButton(m_state,dc, ClientRectangle, stringFormat);		// required here

				textBrush.Dispose();
				stringFormat.Dispose();
			}

			// Alert icons are drawn whether or not the control is readable.
			DrawBang(dc);															// required here
		}

		/// <summary> Draws the ALERT Icon 2004, SystemArchitecht Only </summary>
		/// <param name="dc">Draws the Graph with the Alert Icon</param>
		public void DrawBang(Graphics dc)
		{
			// The alert icon sits 2 px in from the top-right corner; the red icon is used when
			// detached, and other attach modes draw none. The mixed-state icon sits at (4, 4), at
			// its own size.
			if(OverrideAlert == false)
			{
				// "directly" attached
				if (_controlAttachMode == TELTANEX.VALRIBEX.Controls.ControlAttachMode.Attached)
				{
					// The position is measured from the right edge, so the icon follows the
					// control when it is resized.
					dc.DrawImage(AlertIcon, Width - AlertIcon.Width - 2, 2);
				}
				else if (_controlAttachMode == TELTANEX.VALRIBEX.Controls.ControlAttachMode.Detached)
				{
					dc.DrawImage(AlertIconRed,  Width- AlertIcon.Width - 2, 2);
				}
				//else indirect? draw nothing
			}

			// Checked separately from OverrideAlert, so the mixed icon can appear even when the
			// attach icons are turned off.
			if(MixedState == true)
				dc.DrawImage(AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
		}

		/// <summary> Draw the text for the button </summary>
		/// <param name="labelText"> The Label Text to Draw</param>
		/// <param name="dc"> the graph</param>
		/// <returns></returns>
		public Rectangle SetTextOffset(string labelText ,Graphics dc)
		{
			// Returns the rectangle the label is drawn into. A null or empty label returns an
			// empty rectangle, so DrawString draws nothing.
			string s = labelText;		

			// Both null and "" count as empty here.
			if ((s != null) && (s != ""))
			{
				Rectangle scaledButtonSize;

				// With centering on, this label is centred on the centre of the default text box
				// placed at textOffset. Example: offset (15, 3), default box 30x13 and "ON"
				// measuring 20x13 give a centre of (30, 9.5) and a rectangle of (20, 3, 23, 13)
				// after the 3 px width padding.
				if (_enableTextCentering == true)
				{
					// boxSize measures this label, while textSize is the averaged default box that
					// sets the centre.
					SizeF boxSize = dc.MeasureString (s, Font);
					SizeF textSize = ComputeDefaultTextSize(dc);
					float xCenter = textOffset.X + textSize.Width/2;
					float yCenter = textOffset.Y + textSize.Height/2;
					int x = (int)(xCenter - (boxSize.Width / 2));
					int y = (int)(yCenter - (boxSize.Height / 2));

					// Negative corners are clamped to the control's edge before the wrap shift
					// below.
					if (x < 0) 
						x = 0;

					if (y < 0) 
						y = 0;

					/********** here was added for text wrapping from the textbox  **********/
					
					int modifier = 0;

					// A label wider than the control is wrapped. The modifier counts the extra
					// lines, rounded half away from zero, and the width is capped at the control
					// width minus 3.
					if (boxSize.Width > Width)
					{
						// Example: a 130 px label in a 60 px control gives 130/60 ≈ 2.17, which
						// rounds to 2.
						modifier = (int)Math.Round(boxSize.Width / this.Width, MidpointRounding.AwayFromZero);
						boxSize.Width = this.Width - 3;
					}
					else
					{
						boxSize.Width = boxSize.Width+3;
					}

					if (boxSize.Height > Height)
					{
						boxSize.Height = this.Height;
					}
		
					// Each extra line moves the top up by half a text height and makes the box one
					// text height taller. With the earlier example (y = 3, height 13, modifier 2),
					// that gives y = -10 and a height of 39, so the top can fall outside the
					// control.
					scaledButtonSize = new Rectangle( new Point (x, (y - ((int)((textSize.Height/2)*modifier)))), new Size((int)boxSize.Width, (int)boxSize.Height + ((int)textSize.Height * modifier)) );
				}
				else
				{					
					// Changes the field itself, so a negative X offset stays at 0 after the first
					// draw.
					if (textOffset.X < 0)	
						textOffset.X = 0;
					
					Point point2 = TextOffset;

					scaledButtonSize = new Rectangle(point2.X, TextOffset.Y, this.Width, this.Height);
				}

				return scaledButtonSize;
			}
			else
			{
				// An empty label gets a zero-sized rectangle.
				Rectangle scaledButtonSize = new Rectangle(0,0,0,0);
				return scaledButtonSize;
			}
		}

		/// <summary> Draws the button if of motion type </summary>
		/// <param name="item"> State Indication Item </param>
		/// <param name="dc"> the graph</param>
		/// <param name="rect"> teh rectangle</param>
		/// <param name="stringFormat"> the string format</param>
		/// <param name="brush"> the brush</param>
		private void DrawIndicationItem (StateIndicationItem item, Graphics dc, Rectangle rect, StringFormat stringFormat, SolidBrush brush)
		{
			// Backing colour first, then the optional image, then the label, so later layers cover
			// earlier ones.
			dc.FillRectangle(new SolidBrush(item.BackingColor), rect);

			// The image layer is skipped when the item has no backing image, leaving only the
			// colour.
			if (item.BackingImage != null)
			{
				// The image is stretched over the whole rect through the base class's DrawState
				// helper, with 0.09f as its last argument.
				DrawImageUsingDrawState (dc, item.BackingImage, rect, 0.09f);
			}

			// The label rectangle is computed per item, because each item's label has its own
			// measured size.
			Rectangle scaledButtonLabel = SetTextOffset(item.LabelText, dc);
			dc.DrawString (item.LabelText, this.Font, brush, scaledButtonLabel, stringFormat);
		}

		/// <summary> Draws the buttons according to the current state </summary>
		/// <param name="state"> The Current State</param>
		/// <param name="dc"> the graph</param>
		/// <param name="rect"> the rectangle</param>
		/// <param name="stringFormat"> the formatted string</param>
		public void DrawButton(int state, Graphics dc, Rectangle rect, StringFormat stringFormat)
		{
			// On state with flashing in phase: Flash On while the phase flag is true, otherwise
			// On. On state out of phase: Flash On while flashing is enabled and the flag is false,
			// otherwise On. The off state mirrors this with the Off and Flash Off items.
			if (state == 1)
			{
				// This branch does not test enableFlashing, so the phase flag alone picks the
				// item.
				if (flashInPhase)
				{
					if (timerEventTriggered) 
					{
						SolidBrush textOnBrush = new SolidBrush(stateIndicatorFlashOnItem.LabelColor);
						DrawIndicationItem (stateIndicatorFlashOnItem, dc, rect, stringFormat, textOnBrush);	
					}
					else
					{
						SolidBrush textOnBrush = new SolidBrush(stateIndicatorOnItem.LabelColor);
						DrawIndicationItem (stateIndicatorOnItem, dc, rect, stringFormat, textOnBrush);					
					}
				}
				else
				{
					// When flashing is disabled, this test fails, so an out-of-phase button shows
					// its steady item.
					if (enableFlashing && !timerEventTriggered)
					{
						SolidBrush textOnBrush = new SolidBrush(stateIndicatorFlashOnItem.LabelColor);
						DrawIndicationItem (stateIndicatorFlashOnItem, dc, rect, stringFormat, textOnBrush);	
					}
					else
					{
						SolidBrush textOnBrush = new SolidBrush(stateIndicatorOnItem.LabelColor);
						DrawIndicationItem (stateIndicatorOnItem, dc, rect, stringFormat, textOnBrush);					
					}
				}
			}
			else if(state == 0)
			{
				// Same choice as the on branch, using the Off and Flash Off items.
				if (flashInPhase)
				{
					if (timerEventTriggered)
					{
						SolidBrush textOffBrush = new SolidBrush(stateIndicatorFlashOffItem.LabelColor);
						DrawIndicationItem (stateIndicatorFlashOffItem, dc, rect, stringFormat, textOffBrush);
					}
					else
					{
						SolidBrush textOffBrush = new SolidBrush(stateIndicatorOffItem.LabelColor);
						DrawIndicationItem (stateIndicatorOffItem, dc, rect, stringFormat, textOffBrush);
					}
				}
				else
				{
					if (enableFlashing && !timerEventTriggered)
					{
						SolidBrush textOffBrush = new SolidBrush(stateIndicatorFlashOffItem.LabelColor);
						DrawIndicationItem (stateIndicatorFlashOffItem, dc, rect, stringFormat, textOffBrush);
					}
					else
					{
						SolidBrush textOffBrush = new SolidBrush(stateIndicatorOffItem.LabelColor);
						DrawIndicationItem (stateIndicatorOffItem, dc, rect, stringFormat, textOffBrush);
					}
				}
			}

			// The focus rectangle is drawn only when focus display is enabled, the control has
			// focus, and the process's entry assembly does not have one particular name.
			if ( ( SeeFocus) &&
				 ( this.Focused ) &&
				 ( System.Reflection.Assembly.GetEntryAssembly().GetName().Name != "BandManager" ) )
			{
				Rectangle focusRect = new Rectangle(0,0, this.Width, this.Height);
				// Inset 4 px on each side, so it sits inside the button's edge.
				focusRect.Inflate(-4,-4);
				ControlPaint.DrawFocusRectangle(dc, focusRect);
			}
		}
		#endregion

		#region "State Variable Overrides"

		/// <summary> See Base Class for Documentation </summary>
		public override void Attached()
		{	
			// Prepares the button for a newly attached state variable: resets each item's cached
			// state, then checks both strings against the primary variable, replacing missing or
			// unparseable ones with the variable's own text for positions 1 and 0.
			foreach (StateVariableItem i in _StateVariableItems)
			{
				i.stateCache = StateCacheUnused;
			}

			// Without a primary variable, the strings are left as they are and the base Attached
			// call is skipped, because of the early return.
			StateVariable sv = GetPrimarySV();
			if(sv == null)
				return;

			eSvUnits units = GetSVUnits(sv);
	
			// Parsing is used only as a check; the result is discarded, and any exception clears
			// the string so the default below replaces it.
			if (m_OnValue !="")
			{				
				try
				{							
					sv.UnitStringToValueAttributed(m_OnValue,units);
				}
		
				catch 
				{
					m_OnValue = "";
				}
			}

			// Example: an empty OnValue becomes the variable's formatted text for position 1, in
			// its current units.
			if (m_OnValue == "")
			{				
				m_OnValue = sv.UnitPosToString(1, units, Format, true);
			}

			if (m_OffValue !="")
			{				
				try
				{						
					sv.UnitStringToValueAttributed(m_OffValue,units);
				}
		
				catch 
				{
					m_OffValue = "";
				}
			}

			if (m_OffValue == "")
			{
				m_OffValue = sv.UnitPosToString(0, units, Format, true);
			}

			base.Attached ();
		}

		/// <summary> See Base Class for Documentation</summary>
		public override void Detach()
		{
			// The off state is set only when at least one variable was bound.
			if(_StateVariableItems.Count > 0)
				m_state = 0;
			
			base.Detach();
		}

		/// <summary> Event Handler for State Variable changes </summary>
		/// <param name="obj"> the Storage Object</param>
		/// <param name="svid"> the State Variable ID</param>
		public override void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
		{
			// For each bound item matching obj and svid, converts the variable's display string to
			// 0 or 1 by comparing it with the off and on strings. Only the first item drives
			// m_state; the others update their cache only. A redraw happens only when some cached
			// state actually changed.
			if(IsReadable == true)
			{
				bool actuallyChanged = false;

				// Walks every item, because the same object and id pair can be bound more than
				// once.
				for(int i = 0; i < _StateVariableItems.Count; i++)
				{
					StateVariableItem item = (StateVariableItem)_StateVariableItems[i];
			
					// Items whose variable is not resolved are skipped.
					if(item.OBJ == obj && item.svID == svid && item.SV != null)
					{
						string sv = item.SV.GetUnitString(GetSVUnits(item.SV), Format, DisplayUnits);
						// The starting value is the cached state, so a string matching neither
						// value keeps the previous state.
						int rawState = (int)item.stateCache;
				
						// The on test runs after the off test, so if both strings match the same
						// text, the result is on. Comparison ignores case: "ON" matches "On".
						if(string.Compare(sv, m_OffValue, true) == 0)
						{
							rawState = 0;
						}
						if(string.Compare(sv, m_OnValue, true) == 0)
						{
							rawState = 1;
						}

						// After Attached resets the cache to -1, the first matched value always
						// differs from it and is treated as a change.
						if(rawState != item.stateCache)
						{
							item.stateCache = rawState;
							actuallyChanged = true;

							// Index 0 is the primary variable, so it alone sets the visible state.
							if(i == 0)
							{
								m_state = rawState;
							}
						}
					}
				}

				// Redraws only on a real change, which avoids repaints for repeated values.
				if(actuallyChanged)
				{
					InvalidateEx();
				}
			}
			// The base handler runs even when the control is not readable.
			base.StateVariableValueChanged(obj, svid);
		}

		/// <summary> See Base Class for Documentation </summary>
		protected override void ValueUnitChanged()
		{
			// Converts the stored strings into the new units after the base has switched them, so
			// the comparisons in StateVariableValueChanged keep matching.
			base.ValueUnitChanged();

			// With no primary variable, both strings stay in their old units.
			StateVariable sv = GetPrimarySV();
			if(sv != null)
			{
				m_OnValue = sv.ConvertUnitStringTo(m_OnValue, GetSVUnits(sv), Format);
				m_OffValue = sv.ConvertUnitStringTo(m_OffValue, GetSVUnits(sv), Format);
			}
		}

		/// <summary> Returns a potential state cache object accounting for no states </summary>
		[Browsable(false)]
		protected override float StateCacheUnused
		{
			// -1 matches neither 0 nor 1, so a reset cache makes the next real value count as a
			// change.
			get
			{	
				return -1;
			}
		}
		#endregion

		#region "Dynamically Hiding Properties"

		/// <summary> See Base Class for Documentation </summary>
		public override ArrayList HiddenProperties
		{
			get
			{
				// Adds to the base list the names this button hides from the property grid. These
				// include Font (shown as LabelFont instead) and the older appearance properties
				// that the state items replace.
				ArrayList props = base.HiddenProperties;


				props.Add("AccessibleDescription");
				props.Add("AccessibleName");
				props.Add("AccessibleRole");
				props.Add("RightToLeft" );
				
				props.Add("AllowDrop" );
				props.Add("ContextMenu" );
				props.Add("Enabled");
				
				props.Add("ImeMode");
				props.Add("Locked");

				props.Add("CausesValidation");
				
				props.Add("Modifiers");

				props.Add("AutoScroll");			
				props.Add("AutoScrollMargin");
				props.Add("AutoScrollMinSize");
				props.Add("State" );
				props.Add("BackColor");				
				props.Add("Cursor");
			
				props.Add("Visible" );
				props.Add("DynamicProperties");
				props.Add("Tag");

		
				props.Add("DataBindings");
				
				props.Add("Anchor");
				props.Add("Dock" );
				props.Add("DockPadding");
				
				props.Add("BackgroundImage");
				props.Add("BackgroundImageInfo");
				props.Add("Font");
				props.Add("ForeColor");	
				props.Add("Image");
				props.Add("TextColor");
				props.Add("OnColor");
				props.Add("OffColor");
				props.Add("OnText");
				props.Add("OffText");
				props.Add("ImageInfo");
				props.Add("MixedText");

				return props;
			}
		}

		/// <summary>See Base Class for Documentation</summary>
		public override ArrayList FactoryHiddenProperties
		{
			get
			{
				// Adds ImageInfo to the base list.
				ArrayList props = base.FactoryHiddenProperties;
					
				props.Add("ImageInfo");						

				return props;
			}
		}

		/// <summary> See Base Class Documentation </summary>
		public override ArrayList DynamicHiddenProperties
		{
			get
			{
				// Rebuilt each time it is read, so the grid reflects the current centering flag.
				ArrayList props = base.DynamicHiddenProperties;

				// The manual offset is hidden while centering is on, because OnResize and the
				// label setters overwrite it.
				if(_enableTextCentering == true)
				{
					props.Add("TextOffset");
				}

				return props;
			}
		}

		#endregion

		#region "Version Control and Backwards compatibility"

		#region "Complex Properties"

		/// <summary> See Base Class for Documentation </summary>
		/// <param name="w"></param>
		public override void WriteComplexProperties(XmlTextWriter w)
		{
			// write start tag
			w.WriteStartElement("ComplexProperties");
			// This tag must match exactly the string ReadComplexProperties checks, or the block is
			// passed to the base reader.
			w.WriteAttributeString("Tag", "TeltaNexOnOffButton_1.1");

			// Writes the four items in a fixed order (On, Off, Flash On, Flash Off) inside
			// IndicationItemList. The reader matches them by element name.
			w.WriteStartElement("IndicationItemList");

			w.WriteStartElement("IndicationOnItem");			
			w.WriteAttributeString("StateName", stateIndicatorOnItem.StateName);					
			w.WriteAttributeString("LabelText", stateIndicatorOnItem.LabelText);	
			w.WriteAttributeString("LabelColor", Safe.FromColor(stateIndicatorOnItem.LabelColor));	
			w.WriteAttributeString("BackingColor", Safe.FromColor(stateIndicatorOnItem.BackingColor));			
			// Only an image handle is written. An image with no handle yet (-1) is registered with
			// the librarian first, and the handle is kept on the item for later saves.
			if (stateIndicatorOnItem.BackingImage != null)
			{
				if (stateIndicatorOnItem.BackingImageHandle == -1)
				{
					ImageInfoItem i = ImageLibrarian.Instance.LookupResource(stateIndicatorOnItem.BackingImage, TELTANEX.VALRIBEX.Controls.ResType.FILE);
					stateIndicatorOnItem.BackingImageHandle = i.Handle;
				}
				w.WriteAttributeString("Image", stateIndicatorOnItem.BackingImageHandle.ToString());
			}
			w.WriteEndElement();
		
			
			w.WriteStartElement("IndicationOffItem");			
			w.WriteAttributeString("StateName", stateIndicatorOffItem.StateName);					
			w.WriteAttributeString("LabelText", stateIndicatorOffItem.LabelText);	
			w.WriteAttributeString("LabelColor", Safe.FromColor(stateIndicatorOffItem.LabelColor));	
			w.WriteAttributeString("BackingColor", Safe.FromColor(stateIndicatorOffItem.BackingColor));			
			if (stateIndicatorOffItem.BackingImage != null)
			{
				if (stateIndicatorOffItem.BackingImageHandle == -1)
				{
					ImageInfoItem i = ImageLibrarian.Instance.LookupResource(stateIndicatorOffItem.BackingImage, TELTANEX.VALRIBEX.Controls.ResType.FILE);
					stateIndicatorOffItem.BackingImageHandle = i.Handle;
				}
				w.WriteAttributeString("Image", stateIndicatorOffItem.BackingImageHandle.ToString());
			}
			w.WriteEndElement();

			w.WriteStartElement("IndicationFlashOnItem");			
			w.WriteAttributeString("StateName", stateIndicatorFlashOnItem.StateName);					
			w.WriteAttributeString("LabelText", stateIndicatorFlashOnItem.LabelText);	
			w.WriteAttributeString("LabelColor", Safe.FromColor(stateIndicatorFlashOnItem.LabelColor));	
			w.WriteAttributeString("BackingColor", Safe.FromColor(stateIndicatorFlashOnItem.BackingColor));			
			if (stateIndicatorFlashOnItem.BackingImage != null)
			{
				if (stateIndicatorFlashOnItem.BackingImageHandle == -1)
				{
					ImageInfoItem i = ImageLibrarian.Instance.LookupResource(stateIndicatorFlashOnItem.BackingImage, TELTANEX.VALRIBEX.Controls.ResType.FILE);
					stateIndicatorFlashOnItem.BackingImageHandle = i.Handle;
				}
				w.WriteAttributeString("Image", stateIndicatorFlashOnItem.BackingImageHandle.ToString());
			}
			w.WriteEndElement();

			w.WriteStartElement("IndicationFlashOffItem");			
			w.WriteAttributeString("StateName", stateIndicatorFlashOffItem.StateName);					
			w.WriteAttributeString("LabelText", stateIndicatorFlashOffItem.LabelText);	
			w.WriteAttributeString("LabelColor", Safe.FromColor(stateIndicatorFlashOffItem.LabelColor));	
			w.WriteAttributeString("BackingColor", Safe.FromColor(stateIndicatorFlashOffItem.BackingColor));			
			if (stateIndicatorFlashOffItem.BackingImage != null)
			{
				if (stateIndicatorFlashOffItem.BackingImageHandle == -1)
				{
					ImageInfoItem i = ImageLibrarian.Instance.LookupResource(stateIndicatorFlashOffItem.BackingImage, TELTANEX.VALRIBEX.Controls.ResType.FILE);
					stateIndicatorFlashOffItem.BackingImageHandle = i.Handle;
				}
				w.WriteAttributeString("Image", stateIndicatorFlashOffItem.BackingImageHandle.ToString());
			}
			w.WriteEndElement();

			// Closes IndicationItemList and then ComplexProperties. The base class writes its own
			// block after this one.
			w.WriteEndElement();// State Indication List			
			
			w.WriteEndElement();// end Tag

			// The base writes after this block, so on reading, its tag comes after this one.
			base.WriteComplexProperties(w);
		}

		/// <summary> See Base Class for Documentation </summary>
		/// <param name="r"></param>
		/// <param name="tag"></param>
		public override void ReadComplexProperties(XmlTextReader r, string tag)
		{
			// Handles only its own tag and passes other tags to the base. It reads forward until
			// the end of IndicationItemList and then returns, before the closing ComplexProperties
			// tag.
			if (tag == "TeltaNexOnOffButton_1.1")
			{
				// read until we reach an end tag with our name on it

				while (r.Read())
				{
					// Only start elements and end elements are acted on; all other node types are
					// skipped.
					switch(r.NodeType)
					{
						case XmlNodeType.Element:
						{
							switch(r.Name)
							{
								case "IndicationOnItem":
								{
									// Each item element replaces the matching field with a new
									// item. An element missing from the XML leaves that item's
									// current value, such as the default from
									// InitializeStateIndications.
									StateIndicationItem indicationItem;
									// A missing attribute makes GetAttribute return null, so a
									// label read here can be null.
									stateIndicatorOnItem = indicationItem = new StateIndicationItem();
									indicationItem.StateName = r.GetAttribute("StateName");
									indicationItem.LabelText = r.GetAttribute("LabelText");
									indicationItem.LabelColor = Safe.ToColor(r.GetAttribute("LabelColor"));
									indicationItem.BackingColor = Safe.ToColor(r.GetAttribute("BackingColor"));

									// Handle forwarding handles BUGCOP 397
									if(r.GetAttribute("Image") != null)
									{
										// A malformed handle falls back to -1. The handle is then
										// mapped through the librarian's forwarding table before
										// the image is fetched, so the stored handle and the
										// loaded image agree.
										int imageHandle = Safe.ToInt(r.GetAttribute("Image"), -1);
										imageHandle = ImageLibrarian.Instance.GetForwardingHandle(imageHandle);
										indicationItem.BackingImageHandle = imageHandle;
										indicationItem.BackingImage = ImageLibrarian.Instance.GetImage(imageHandle, false);
									}

									break;
								}
								case "IndicationOffItem":
								{
									StateIndicationItem indicationItem;
									stateIndicatorOffItem = indicationItem = new StateIndicationItem();
									indicationItem.StateName = r.GetAttribute("StateName");
									indicationItem.LabelText = r.GetAttribute("LabelText");
									indicationItem.LabelColor = Safe.ToColor(r.GetAttribute("LabelColor"));
									indicationItem.BackingColor = Safe.ToColor(r.GetAttribute("BackingColor"));

									// Handle forwarding handles BUGCOP 397
									if(r.GetAttribute("Image") != null)
									{
										int imageHandle = Safe.ToInt(r.GetAttribute("Image"), -1);
										imageHandle = ImageLibrarian.Instance.GetForwardingHandle(imageHandle);
										indicationItem.BackingImageHandle = imageHandle;
										indicationItem.BackingImage = ImageLibrarian.Instance.GetImage(imageHandle, false);
									}
									break;
								}
								case "IndicationFlashOnItem":
								{
									StateIndicationItem indicationItem;
									stateIndicatorFlashOnItem = indicationItem = new StateIndicationItem();
									indicationItem.StateName = r.GetAttribute("StateName");
									indicationItem.LabelText = r.GetAttribute("LabelText");
									indicationItem.LabelColor = Safe.ToColor(r.GetAttribute("LabelColor"));
									indicationItem.BackingColor = Safe.ToColor(r.GetAttribute("BackingColor"));

									// Handle forwarding handles BUGCOP 397
									if(r.GetAttribute("Image") != null)
									{
										int imageHandle = Safe.ToInt(r.GetAttribute("Image"), -1);
										imageHandle = ImageLibrarian.Instance.GetForwardingHandle(imageHandle);
										indicationItem.BackingImageHandle = imageHandle;
										indicationItem.BackingImage = ImageLibrarian.Instance.GetImage(imageHandle, false);
									}

									break;
								}
								case "IndicationFlashOffItem":
								{
									StateIndicationItem indicationItem;
									stateIndicatorFlashOffItem = indicationItem = new StateIndicationItem();
									indicationItem.StateName = r.GetAttribute("StateName");
									indicationItem.LabelText = r.GetAttribute("LabelText");
									indicationItem.LabelColor = Safe.ToColor(r.GetAttribute("LabelColor"));
									indicationItem.BackingColor = Safe.ToColor(r.GetAttribute("BackingColor"));

									// Handle forwarding handles BUGCOP 397
									if(r.GetAttribute("Image") != null)
									{
										int imageHandle = Safe.ToInt(r.GetAttribute("Image"), -1);
										imageHandle = ImageLibrarian.Instance.GetForwardingHandle(imageHandle);
										indicationItem.BackingImageHandle = imageHandle;
										indicationItem.BackingImage = ImageLibrarian.Instance.GetImage(imageHandle, false);
									}
									break;
								}
							}
							break;
						}
						case XmlNodeType.EndElement:
						{
							// Stops on the list's end element. End tags of the item elements are
							// passed over.
							if (r.Name == "IndicationItemList")
							{
								return;
							}
							break;
						}
					}
				}
			}
			else
			{
				// Other tags go to the base reader.
				base.ReadComplexProperties(r, tag);
			}
		}
		#endregion

		#region "Properties"

		/// <summary> See Base Class for Documentation </summary>
		/// <param name="h"></param>
		public override void WriteProperties(Hashtable h)
		{
			// The base writes its keys first. Hashtable.Add throws if a key already exists, so
			// these names must not clash with the base keys.
			base.WriteProperties(h);

			h.Add("LabelFont", Safe.FromFont(LabelFont));
			h.Add("OnValue", m_OnValue);
			h.Add("OffValue", m_OffValue);
			h.Add("ClickAction", m_ClickAction.ToString());

			// The version is saved so that ReadProperties can choose between the current keys and
			// the legacy ones.
			h.Add("Version", Version.ToString());
			h.Add("EnableFlashing", enableFlashing.ToString());
			h.Add("FlashInPhase", flashInPhase.ToString());
			h.Add("BlinkInterval", intervalString.ToString());
			h.Add("TimerInterval", timerInterval.ToString());
			h.Add("TextOffset", Safe.FromPoint(textOffset));
			h.Add("CenterText", _enableTextCentering.ToString());

		}
		
		/// <summary> See Base Class for Documentation </summary>
		/// <param name="h"></param>
		public override void ReadProperties(Hashtable h)
		{
			// Chooses the reading path by the saved version: versions from 1.0 up to below 1.2 use
			// the older flat keys, while 0 (key missing) and 1.2 or later use the current keys.
			base.ReadProperties(h);

			double Rev = 0.0;
			// A missing or unparseable version stays 0.0 and is read as the current format.
			Rev = Safe.ToDouble(h["Version"], Rev);

			// The legacy branch copies the older keys into the items. Example: version 1.1 with
			// OnColor red and OffColor gray makes On and Flash On red, and Off and Flash Off gray.
			if ( Rev < 1.2 && Rev != 0 )
			{
				// Each Safe call gets the item's current value as its fallback, so an absent key
				// leaves that value unchanged.
				stateIndicatorOnItem.BackingColor = Safe.ToColor(h["OnColor"] , stateIndicatorOnItem.BackingColor);
				stateIndicatorOffItem.BackingColor = Safe.ToColor(h["OffColor"] , stateIndicatorOffItem.BackingColor);
				stateIndicatorFlashOnItem.BackingColor = Safe.ToColor(h["OnColor"] , stateIndicatorFlashOnItem.BackingColor);
				stateIndicatorFlashOffItem.BackingColor = Safe.ToColor(h["OffColor"] , stateIndicatorFlashOffItem.BackingColor);

				stateIndicatorOnItem.LabelText = Safe.ToString(h["OnText"], stateIndicatorOnItem.LabelText);			
				stateIndicatorOffItem.LabelText = Safe.ToString(h["OffText"], stateIndicatorOffItem.LabelText);	
				stateIndicatorFlashOnItem.LabelText = Safe.ToString(h["OnText"], stateIndicatorFlashOnItem.LabelText);			
				stateIndicatorFlashOffItem.LabelText = Safe.ToString(h["OffText"], stateIndicatorFlashOffItem.LabelText);	

				stateIndicatorOnItem.LabelColor = Safe.ToColor(h["TextColor"], stateIndicatorOnItem.LabelColor);
				stateIndicatorOffItem.LabelColor = Safe.ToColor(h["TextColor"], stateIndicatorOffItem.LabelColor);
				stateIndicatorFlashOnItem.LabelColor = Safe.ToColor(h["TextColor"], stateIndicatorFlashOnItem.LabelColor);
				stateIndicatorFlashOffItem.LabelColor = Safe.ToColor(h["TextColor"], stateIndicatorFlashOffItem.LabelColor);

				// A single legacy image handle is forwarded and then applied to all four items.
				if (h["ImageHandle"] != null)
				{
					int imageHandle = Safe.ToInt(h["ImageHandle"], -1);

					// Handle forwarding handles BUGCOP 397
					imageHandle = ImageLibrarian.Instance.GetForwardingHandle(imageHandle);

					stateIndicatorOnItem.BackingImageInfo = ImageLibrarian.Instance.LookupResource(imageHandle); 
					stateIndicatorOffItem.BackingImageInfo = ImageLibrarian.Instance.LookupResource(imageHandle); 
					stateIndicatorFlashOnItem.BackingImageInfo = ImageLibrarian.Instance.LookupResource(imageHandle); 
					stateIndicatorFlashOffItem.BackingImageInfo = ImageLibrarian.Instance.LookupResource(imageHandle); 
				}

				// After the saved offset is read, X is recentred from the current label sizes and
				// Y is kept. Example: width 60 with default text 30 wide gives X = 15.
				textOffset = Safe.ToPoint(h["TextOffset"], textOffset);
				SizeF textSize = ComputeDefaultTextSize(null);
				// The text width is cast to int before the subtraction, so the fractional width is
				// dropped before halving.
				textOffset = new Point((Width - (int)textSize.Width) / 2, textOffset.Y);
				_enableTextCentering = Safe.ToBool(h["CenterText"], _enableTextCentering);
			}
			else
			{
				// The current branch reads each setting through a Safe call with the current value
				// as fallback, so a missing key keeps the value already set.
				Font = Safe.ToFont(h["LabelFont"], Font);
				m_OnValue = Safe.ToString(h["OnValue"], m_OnValue);
				m_OffValue = Safe.ToString(h["OffValue"], m_OffValue);
				m_ClickAction = (TELTANEX.VALRIBEX.Controls.OnOffAction) Safe.ToEnum(typeof(OnOffAction), h["ClickAction"], m_ClickAction);
		
				enableFlashing = Safe.ToBool(h["EnableFlashing"], enableFlashing);
				flashInPhase = Safe.ToBool(h["FlashInPhase"], flashInPhase);
				timerInterval = Safe.ToInt(h["TimerInterval"], timerInterval);

				intervalString = (TimerIntervalEnum) Safe.ToEnum(typeof(TimerIntervalEnum), h["BlinkInterval"], intervalString);
				textOffset = Safe.ToPoint(h["TextOffset"], textOffset);
				_enableTextCentering = Safe.ToBool(h["CenterText"], _enableTextCentering);
			}
		}

		#endregion

		#region "Image Handling"

		/// <summary> See Base Class for Documentation </summary>
		public override void MarkImages()
		{
			// Gives each item with a backing image a librarian handle, registering the image when
			// it has none, and marks every valid handle. The base class then marks its own images.
			ImageLibrarian images = ImageLibrarian.Instance;
			// The same register-when-missing step as in WriteComplexProperties, so a save that
			// follows finds handles in place.
			if (stateIndicatorOnItem.BackingImage != null)
			{
				if (stateIndicatorOnItem.BackingImageHandle == -1)
				{
					ImageInfoItem i = images.LookupResource(stateIndicatorOnItem.BackingImage, TELTANEX.VALRIBEX.Controls.ResType.FILE);
					stateIndicatorOnItem.BackingImageHandle = i.Handle;
				}
			}
			// Items without an image keep -1 and are not marked.
			if (stateIndicatorOnItem.BackingImageHandle != -1)
			{
				images.MarkItem(stateIndicatorOnItem.BackingImageHandle);
			}
		
			if (stateIndicatorOffItem.BackingImage != null)
			{
				if (stateIndicatorOffItem.BackingImageHandle == -1)
				{
					ImageInfoItem i = images.LookupResource(stateIndicatorOffItem.BackingImage, TELTANEX.VALRIBEX.Controls.ResType.FILE);
					stateIndicatorOffItem.BackingImageHandle = i.Handle;
				}
			}
			if (stateIndicatorOffItem.BackingImageHandle != -1)
			{
				images.MarkItem(stateIndicatorOffItem.BackingImageHandle);
			}
			
			if (stateIndicatorFlashOnItem.BackingImage != null)
			{
				if (stateIndicatorFlashOnItem.BackingImageHandle == -1)
				{
					ImageInfoItem i = images.LookupResource(stateIndicatorFlashOnItem.BackingImage, TELTANEX.VALRIBEX.Controls.ResType.FILE);
					stateIndicatorFlashOnItem.BackingImageHandle = i.Handle;
				}
			}
			if (stateIndicatorFlashOnItem.BackingImageHandle != -1)
			{
				images.MarkItem(stateIndicatorFlashOnItem.BackingImageHandle);
			}
		
			if (stateIndicatorFlashOffItem.BackingImage != null)
			{
				if (stateIndicatorFlashOffItem.BackingImageHandle == -1)
				{
					ImageInfoItem i = images.LookupResource(stateIndicatorFlashOffItem.BackingImage, TELTANEX.VALRIBEX.Controls.ResType.FILE);
					stateIndicatorFlashOffItem.BackingImageHandle = i.Handle;
				}
			}
			if (stateIndicatorFlashOffItem.BackingImageHandle != -1)
			{
				images.MarkItem(stateIndicatorFlashOffItem.BackingImageHandle);
			}

		    // The base marks its own images after the items are done.
		    base.MarkImages ();                        
		}
		#endregion

		#region "Morphing"

		/// <summary> Morph's the control </summary>
		/// <param name="srcCtrl"> The TeltaNexControl </param>
		public override void MorphMe(TeltaNexControl srcCtrl)
		{
			// The base runs first to copy shared settings; the branches below then map the
			// source's values and labels onto this button.
			base.MorphMe(srcCtrl);
		
			// From a plain button, only the on value and the on labels come across. The off labels
			// are cleared and OffValue keeps its current value.
			if( srcCtrl is TeltaNexButton)
			{
				TeltaNexButton ctrl = (TeltaNexButton)srcCtrl;
				OnValue = ctrl.OnString;
				stateIndicatorOnItem.LabelText = ctrl.Text;
				stateIndicatorOffItem.LabelText = "";
				stateIndicatorFlashOnItem.LabelText = ctrl.Text;
				stateIndicatorFlashOffItem.LabelText = "";
		
			}
			else if (srcCtrl is TeltaNexCheckBox)
			{
				// From a check box, both values come across and all four items get the check box's
				// text.
				TeltaNexCheckBox ctrl = (TeltaNexCheckBox)srcCtrl;
			
				OnValue = ctrl.OnString;
				OffValue = ctrl.OffString;
				stateIndicatorOnItem.LabelText = ctrl.Text;
				stateIndicatorOffItem.LabelText = ctrl.Text;
				stateIndicatorFlashOnItem.LabelText = ctrl.Text;
				stateIndicatorFlashOffItem.LabelText = ctrl.Text;
		
			}
			else if (srcCtrl is TeltaNexBtnList)
			{
				// From a button list, the first non-empty state string becomes OnValue and the
				// second becomes OffValue, with labels and label colours taken from the indication
				// items at the same indexes. Example: states {"", "Run", "Stop", "Idle"} give On
				// "Run" and Off "Stop"; "Idle" is ignored.
				TeltaNexBtnList btnListControl = (TeltaNexBtnList)srcCtrl;
			
				int stateCount = 0;
				bool hasStates = false;
				string[] states = null;
				// The state strings are read from the primary item's Tag, cast to a string array.
				StateVariableItem stateVariableItem = btnListControl.GetPrimarySVItem();

				if(stateVariableItem != null)
				{
					if(stateVariableItem.Tag != null)
					{
						states = (string[])stateVariableItem.Tag;
						if(states.Length > 0)
						{
							stateCount = states.Length;
							hasStates = true;
						}
					}
				}

				bool hasStateIndications = false;
				StateIndicationItem[] stateIndications = btnListControl.StateIndicationItems;

				// The loop is limited to the number of indication items when there are fewer of
				// them than states, so stateIndications[i] stays in range.
				if(stateIndications != null && stateIndications.Length > 0)
				{
					if(states == null || stateIndications.Length < stateCount)
						stateCount = stateIndications.Length;
					hasStateIndications = true;
				}

				// Both values are cleared first, so entries with no matching state leave them
				// empty. If states is null, the loop assigns nothing.
				OffValue = "";
				OnValue = "";
				int j = 0;

				// i walks the source list, while j counts only the non-empty states used so far.
				for(int i = 0; i < stateCount; i++)
				{
					if((states != null) && (states[i] != null) && (states[i] != ""))
					{
						// Only j values 0 and 1 are mapped; later states are counted but not used.
						switch(j)
						{
							case 0:
							{						
								if(hasStates == true)
								{
									OnValue= states[i];
								}

								if(hasStateIndications == true)
								{
									OnStateIndicationItem.LabelText = stateIndications[i].LabelText;
									OnStateIndicationItem.LabelColor = stateIndications[i].LabelColor;
								}
								break;
							}
							// The second non-empty state fills the off side. Labels are written
							// into the live Off item, so the Flash Off item keeps its own label.
							case 1:
							{												
								if(hasStates == true)
								{
									OffValue = states[i];
								}
								if(hasStateIndications == true)
								{
									OffStateIndicationItem.LabelText = stateIndications[i].LabelText;
									OffStateIndicationItem.LabelColor = stateIndications[i].LabelColor;
								}
								break;
							}
						}
						j++;
					}
				}
			}
		}
		#endregion
		#endregion
	}
}
