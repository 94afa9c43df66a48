/*
 * Implements a multi-state button whose display is one entry of an array of state indications
 * (name, label, colours, backing image), selected by m_ValInx. Each attached StateVariableItem
 * keeps a string[] in its Tag, with one value per state. A left click steps to the next state by
 * writing that state's values to the variables. When a variable changes, FindIndex looks for the
 * state whose column matches every attached value and shows it. Attached must run after the Tags
 * are loaded: it pads or rebuilds them to the state count, validates them, checks unit types for
 * mirroring and resets the per-item state caches. XML serialization writes the indications and the
 * Tag arrays; loading also accepts an older ValList layout, which is routed through the ValueArray
 * setter.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Xml;
using System.Reflection;
using System.Drawing;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// The toolbox name matches the text HappyClassName returns. The control is also its own
	/// IHProParamsValuesControl, so the Values Matrix editor works on it directly through
	/// ThisParamsValueControl.
	/// </summary>
	[ToolboxOrder(34), TeltaNexControl, Designer(typeof(TeltaNexBaseDesigner))]
	[global::System.Drawing.ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.BtnList.bmp"), ToolboxName("Button - MultiState")]
	public class TeltaNexBtnList : TELTANEX.VALRIBEX.Controls.TeltaNexSVControl, IHProParamsValuesControl, IDrawFastControl

	{
		/// <summary>
		/// Set back to true by Detach and cleared by Attached when two attached variables have
		/// different unit types. It is persisted, and SetupContextMenu offers the Mixed State
		/// Editor only while it is true.
		/// </summary>
		bool m_stateValuesMirrored = true;//bool to determine if all the attached stateVariables are mirrored
		/// <summary>
		/// Attached sets this to true first, then to false as soon as it finds an attached variable
		/// whose UnitType differs from that of the first variable.
		/// </summary>
		bool m_stateValuesCanMirror = true; //bool if the state variables selected at the time of attachment are the same type and scale
		
		/// <summary>
		/// Sentinel for StateVariableItem.stateCache meaning no state has been matched yet.
		/// FindIndex casts the cache to int and compares it with this value, so -1 is the only
		/// reserved value and real states start at 0.
		/// </summary>
		protected const float m_stateCacheUnused = -1f;
		/// <summary>
		/// Ordered list of states. Its length is the length of the click cycle, and each Tag array
		/// is expected to have the same length. DrawFast reads the entry at m_ValInx, so that index
		/// must stay below the length.
		/// </summary>
		private StateIndicationItem[] m_StateIndicationList;
		/// <summary>
		/// Holds the ValList entries only when they arrive through ValueArray. CreateSVIAdjuncts
		/// builds missing Tag arrays from their String fields. Every other way of replacing the
		/// list sets this back to null, so stale legacy values are never reused.
		/// </summary>
		private ValList[] m_obsoleteValList;
		/// <summary>
		/// Set to true whenever the list is replaced from outside (setters, legacy load, morph) and
		/// persisted as hasUserList. Nothing else in this class reads it back.
		/// </summary>
		private bool m_hasUserList = false;

		/// <summary>
		/// Index of the displayed state. NextValue wraps it modulo the list length, and the
		/// copy-paste and editor setters reset it to 0 when it falls outside the list.
		/// </summary>
		private int m_ValInx = 0;
		/// <summary>
		/// Top-left origin from which label placement is computed. While centering is on, OnResize
		/// and the EnableTextCentering setter overwrite it, so a hand-set value only survives with
		/// centering off.
		/// </summary>
		private Point m_textOffset;
		/// <summary>
		/// The constructor's call to SetupStateIndicationList overrides this initial value: OnUp
		/// for the two-state panel layout, OnBoth for the four-state layout.
		/// </summary>
		private ClickAction m_ClickAction = ClickAction.OnBoth;
		
		//For write clicking
		private string m_Value = "";

        /// <summary>
        /// Defaults to true, so a new control recentres its label on every resize until the user
        /// turns this off.
        /// </summary>
        private bool _enableTextCentering = true;

		#region Setup
		/// <summary>
		/// SetupStateIndicationList must run before the sizing below, because the non-panel branch
		/// reads the backing image of state 0. For example, a 120x86 image gives a 60x43 control,
		/// the ControlSize default.
		/// </summary>
		public TeltaNexBtnList()
		{
			this.SetStyle(ControlStyles.ResizeRedraw | 
                ControlStyles.SupportsTransparentBackColor, true);

			// Declares that both numeric and text parameters may be attached.
			// StateVariableIsCompatible further down accepts any variable regardless.
			_controlType = eControlCompatibility.Numeric | eControlCompatibility.Text;
			// Controls this one may be morphed from. MorphMe rebuilds the state list only for
			// TeltaNexButton, TeltaNexOnOffButton and TeltaNexCheckBox. The other listed types
			// keep the current list.
			_SupportedMorphTypes = new Type[] { 
				typeof(TeltaNexButton), typeof(TeltaNexCheckBox), 
				typeof(TeltaNexOnOffButton), typeof(TeltaNexLatchingButton),
				typeof(TeltaNexMomentaryButton), typeof(TeltaNexTextBox)};
			SetupStateIndicationList();
			BackColor = Color.Transparent;
            // On the panel the size and font are fixed at 66x20 and bold 8pt, the same 66x20 that
            // the Reset Size verb restores.
            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                Size = new Size(66, 20);
                Font = new Font("Estrangelo Edessa", 8.0f, FontStyle.Bold);
            }
            else
                Size = new Size (m_StateIndicationList[0].BackingImage.Size.Width / 2, m_StateIndicationList[0].BackingImage.Size.Height / 2);
			HelpLink = "button_-_multi-state.htm";
		}
		
		/// <summary>
		/// Builds the default states. The panel layout has two states (On, Off) and acts on mouse
		/// up. Otherwise there are four: On, On Pressed, Off, Off Pressed, with action OnBoth.
		/// Pairing a pressed state after each state makes one click a full cycle step: from On,
		/// mouse down moves to On Pressed and mouse up to Off. The next click goes to Off Pressed
		/// and then back to On.
		/// </summary>
		private void SetupStateIndicationList()
		{
			// All default backing images come from this shared librarian, looked up by resource
			// name in this assembly.
			ImageLibrarian image = ImageLibrarian.Instance;
            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                m_ClickAction = ClickAction.OnUp;
                m_StateIndicationList = new StateIndicationItem[2];
                m_StateIndicationList[0] = new StateIndicationItem();               
                m_StateIndicationList[0].BackingImageInfo = image.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png", ResType.THIS_DLL);
                m_StateIndicationList[0].StateName = "On";
                m_StateIndicationList[0].LabelText = "ON";
                m_StateIndicationList[0].LabelColor = Color.WhiteSmoke;
                m_StateIndicationList[0].BackingColor = Color.FromArgb(0, 192, 0);
                // Each default state carries the same ObsoleteStateValue "1". The value written to
                // a variable comes from the Tag arrays built in Attached, not from this field.
                m_StateIndicationList[0].ObsoleteStateValue = "1";
				
                m_StateIndicationList[1] = new StateIndicationItem();
                m_StateIndicationList[1].BackingImageInfo = image.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png", ResType.THIS_DLL);
                m_StateIndicationList[1].StateName = "Off";
                m_StateIndicationList[1].LabelText = "OFF";
                m_StateIndicationList[1].LabelColor = Color.WhiteSmoke;
                m_StateIndicationList[1].BackingColor = Color.FromArgb(100, 100, 100);
                m_StateIndicationList[1].ObsoleteStateValue = "1";
            }
            else
            {
                m_ClickAction = ClickAction.OnBoth;
                m_StateIndicationList = new StateIndicationItem[4];

                m_StateIndicationList[0] = new StateIndicationItem();
                m_StateIndicationList[0].BackingImageInfo = image.LookupResource("TELTANEX.VALRIBEX.Controls.Images.BtnList_on_up.png", ResType.THIS_DLL);
                m_StateIndicationList[0].StateName = "On";
                m_StateIndicationList[0].LabelText = "On";
                m_StateIndicationList[0].LabelColor = Color.Black;
                m_StateIndicationList[0].BackingColor = Color.FromArgb(0, 192, 0);
                m_StateIndicationList[0].ObsoleteStateValue = "1";

                m_StateIndicationList[1] = new StateIndicationItem();
                m_StateIndicationList[1].BackingImageInfo = image.LookupResource("TELTANEX.VALRIBEX.Controls.Images.BtnList_on_down.png", ResType.THIS_DLL);
                m_StateIndicationList[1].StateName = "On Pressed";
                m_StateIndicationList[1].LabelText = "On Pressed";
                m_StateIndicationList[1].LabelColor = Color.Black;
                m_StateIndicationList[1].BackingColor = Color.FromArgb(0, 192, 0);
                m_StateIndicationList[1].ObsoleteStateValue = "1";			

                m_StateIndicationList[2] = new StateIndicationItem();
                m_StateIndicationList[2].BackingImageInfo = image.LookupResource("TELTANEX.VALRIBEX.Controls.Images.BtnList_off_up.png", ResType.THIS_DLL);
                m_StateIndicationList[2].StateName = "Off";
                m_StateIndicationList[2].LabelText = "Off";
                m_StateIndicationList[2].LabelColor = Color.Black;
                m_StateIndicationList[2].BackingColor = Color.FromArgb(100, 100, 100);
                m_StateIndicationList[2].ObsoleteStateValue = "1";			

                m_StateIndicationList[3] = new StateIndicationItem();
                m_StateIndicationList[3].BackingImageInfo = image.LookupResource("TELTANEX.VALRIBEX.Controls.Images.BtnList_off_down.png", ResType.THIS_DLL);
                m_StateIndicationList[3].StateName = "Off Pressed";
                m_StateIndicationList[3].LabelText = "Off Pressed";
                m_StateIndicationList[3].LabelColor = Color.Black;
                m_StateIndicationList[3].BackingColor = Color.FromArgb(100, 100, 100);
                m_StateIndicationList[3].ObsoleteStateValue = "1";	
            }
		}

		/// <summary>
		/// Disposes every state item and drops the array. After disposal DrawFast and
		/// StateVariableValueChanged see a null list and skip their state work.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (m_StateIndicationList != null)
				{
					foreach (StateIndicationItem si in m_StateIndicationList)
						si.Dispose();
					m_StateIndicationList = null;
				}
			}
			// The base class is disposed last, after this control's own items are released.
			base.Dispose( disposing );
		}
		#endregion Setup

		//Increment this control version
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override double Version{ get {return 2.0;}}

		/// <summary>
		/// Display name shown for this control type. It matches the ToolboxName attribute on the
		/// class.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName{get{return "Button - MultiState";}}

		#region State Indications

        #region Button State List
		/// <summary>
		/// Overridden only to attach the property-grid attributes and the custom font converter.
		/// Both accessors pass straight through to the base Font.
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(200)]
		[Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(typeof(Font), "Microsoft Sans Serif")]
		[Category("\t\t\t\t\tAppearance"), Description("The font of the text.")]
        [TypeConverter(typeof(TeltaNexFontContverter))]
		public override Font Font
		{
			get{return base.Font;}
			set{base.Font = value;}
		}
		/// <summary>
		/// Each change triggers a repaint. While EnableTextCentering is true,
		/// DynamicHiddenProperties hides this property, and resizing overwrites the value anyway.
		/// </summary>
		[Category("\t\t\t\t\tAppearance"), Description("The offset for the text.")]
		[DisplayName("Text Offset"), TELTANEX.VALRIBEX.Utils.PropertyOrder(210)]
		public Point TextOffset
		{
			get{return m_textOffset;}
			set 
			{
				m_textOffset = value;
				InvalidateEx();
			}
		}
        /// <summary>
        /// Turning centering on places the "XpX" sample box in the middle of the control. For
        /// example, a 66x20 control with a 20x13 sample gives offset X = (66-20)/2 = 23 and Y =
        /// (int)3.5 = 3. Turning it off keeps the last computed offset as the new manual starting
        /// point.
        /// </summary>
        [DefaultValue(typeof(bool), "true"), Category("\t\t\t\t\tAppearance"), Description("Centers the text onto the control.")]
        [DisplayName("Center Text"), TELTANEX.VALRIBEX.Utils.PropertyOrder(218)]
        public bool EnableTextCentering
        {
            get { return _enableTextCentering; }
            set
            {
                _enableTextCentering = value;
                // Passing null makes ComputeDefaultTextSize create and dispose its own temporary
                // graphics surface the size of the control.
                SizeF textSize = ComputeDefaultTextSize(null);
                if (value)
                {
                    m_textOffset.X = (int)(((float) Width - textSize.Width) / 2);
                    m_textOffset.Y = (int)(((float) Height - textSize.Height) / 2);
                }
                // The grid is refreshed because TextOffset's visibility depends on this flag
                // through DynamicHiddenProperties.
                RefreshPropertyGrid();
                InvalidateEx();
            }
        }
		/// <summary>
		/// Overridden to give the designer a 60x43 default and to exclude size from copy-paste, so
		/// pasted settings do not resize the target.
		/// </summary>
		[DefaultValue(typeof(Size), "60,43")]
        [TeltaNexCopyPasteProperty(false)]
		public override Size ControlSize 
		{ 
			get{return base.ControlSize;} 
			set{base.ControlSize = value;} 
		}
		/// <summary>
		/// When the control is sited in a designer host, adds a "Reset Size" verb bound to
		/// ResizeControl. Because parent changes can repeat, the existing verbs are first scanned
		/// by text, so the verb is added at most once per designer.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			IDesignerHost host = Container as IDesignerHost;
			if (host != null)
			{
				IDesigner designer = host.GetDesigner(this);
				if (designer != null)
				{
					bool add = true;
					foreach(DesignerVerb verb in designer.Verbs)
					{
						if (verb.Text == "Reset Size")
						{
							add = false;
							break;
						}
					}
					if (add)
					{
						DesignerVerb dv = new DesignerVerb("Reset Size", new System.EventHandler(ResizeControl));
						designer.Verbs.Add(dv);
					}
				}
			}
			// The base handler runs after the verb setup, whatever the outcome of the designer
			// lookup.
			base.OnParentChanged (e);
		}
        #endregion Button State List

        #region State Indication Item Proxy Interface
        //NOTE: the original design of the state list designer was to manage the content through property values.
        //this design was later converted to a more user friendly dialog. That said the actual member data is private
        //and the modal popup used proxy interface accessor and mutator to interact with the control's member data
        //NOTE: These coded properties are the backbone of the state list editor. This property contains
        //all information about the list of state indications, it's a proxy interface to that property.
        //when the indications are changed through the modal popup, the controls member value is changed.
        [Browsable(false)]
        public StateIndicationItem[] StateIndicationItems
        {
            // Returns the live array, not a copy. Edits made by the state list dialog act directly
            // on this control's states.
            get { return m_StateIndicationList; }
            // Stores the caller's array by reference, marks the list as user-supplied and discards
            // the legacy ValList. CreateSVIAdjuncts therefore no longer rebuilds Tags from old
            // values.
            set
            {
                m_StateIndicationList = value;
                m_hasUserList = true;
                m_obsoleteValList = null;
            }
        }
		/// <summary>
		/// Copy-paste accessor for the states. The getter shares the live array. The setter
		/// deep-copies each item with the copy constructor, so the source control keeps its own
		/// items.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TeltaNexCopyPasteProperty(true, true), DisplayName("State Indications (part of Value Matrix)")]
		public StateIndicationItem[] CopyPasteStateIndicationItems
		{
			get 
			{
				return m_StateIndicationList;
			}
			set
			{
				// The incoming array must not be null, since its Length is read directly.
				m_StateIndicationList = new StateIndicationItem[value.Length];
				for (int index = 0; index < value.Length; index++)
				{
					m_StateIndicationList[index] = new StateIndicationItem(value[index]);
				}
				// Keeps the displayed index valid after the paste. For example, index 3 with a
				// pasted two-state list becomes 0.
				if (m_ValInx >= m_StateIndicationList.Length)
					m_ValInx = 0;
				m_hasUserList = true;
				m_obsoleteValList = null;
				InvalidateEx();
			}
		}
        
        //NOTE: These coded properties are the backbone of the state list editor. This property contains
        //all alternate state values, it's a proxy interface to that property.
        //when the indications are changed through the modal popup, the controls member value is changed.
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TeltaNexCopyPasteProperty(true, true), DisplayName("State Variable Values (part of Value Matrix)")]
		public string[][] CopyPasteStateVariableValues
		{
			// Collects each attached item's Adjunct as a string[], one slot per item. Items
			// without an Adjunct leave a null slot. The arrays are returned by reference, not
			// cloned. With no items, or no item list, the result is null.
			get 
			{
				if (_StateVariableItems== null || _StateVariableItems.Count == 0)
				{
					return null;
				}
				else
				{
					string[][] retValue = new string[_StateVariableItems.Count][];
					for (int index = 0; index < _StateVariableItems.Count; index++)
					{
						if (_StateVariableItems[index].Adjunct != null)
						{
							retValue[index] = (string[]) _StateVariableItems[index].Adjunct;
						}
					}
					return retValue;
				}
			}
			// A null value clears every Adjunct. A non-null value is applied only when it has
			// exactly one entry per attached item, and anything else is ignored without error.
			// Each entry is cloned so the clipboard source and this control do not share arrays.
			set
			{
				if (value == null)
				{
					for (int index = 0; index < _StateVariableItems.Count; index++)
					{
						_StateVariableItems[index].Adjunct = null;
					}
				}
				else
				{
					if (_StateVariableItems.Count == value.Length)
					{
						for (int index = 0; index < value.Length; index++)
						{
							if (value[index] != null)
							{
								_StateVariableItems[index].Adjunct = (string[]) value[index].Clone();
							}
							else
							{
								_StateVariableItems[index].Adjunct = null;
							}
						}
					}
				}
			}
                                    }
        /// <summary>
        /// This function is here to accomodate newly created HMI, where the state variable in this control were saved before for 
        /// compatibility the presence of the StateIndicationItem array then I added to support translations
        /// this should never be persisted this way going forward, it serves as a proxy interface to the two items its
        /// intended to replace
        /// </summary>
		[DefaultValue(null), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         Obsolete("Use StateInidcationItems & StateVariableItems with adjuncts")]
		public ValList[] ValueArray
		{
			// Legacy view of the states, produced by ValListEx.ToValueArray from this control and
			// the stored ValList.
			get{return ValListEx.ToValueArray(this, m_obsoleteValList);}
			// Null or empty input leaves everything unchanged. Otherwise the ValList array is kept
			// and each entry is converted field by field into a new StateIndicationItem: String
			// becomes the state name, txt the label, txtClr and clr the colours, img the image.
			set
			{
				if (value == null || value.Length == 0)
					return;
				m_obsoleteValList = value;
				m_StateIndicationList = new StateIndicationItem[value.Length];
				m_hasUserList = true;
				// The loop's first variable only holds the length, and iSIinx walks every entry.
				for (int i = value.Length, iSIinx = 0; iSIinx<i; iSIinx++)
				{
					StateIndicationItem sii = new StateIndicationItem();
					m_StateIndicationList[iSIinx] = sii;
					sii.StateName = value[iSIinx].String;
					sii.LabelText = value[iSIinx].txt;
					sii.LabelColor = value[iSIinx].txtClr;
					sii.BackingColor = value[iSIinx].clr;
					sii.BackingImage = value[iSIinx].img;
					sii.ObsoleteStateValue = value[iSIinx].str;
				}
				//now update the state variables to reflect the new offsets
                if (_StateVariableItems != null)
                {
                    // The Tags must exist before the change notifications, because FindIndex reads
                    // them to choose the state that matches each variable's current value.
                    CreateSVIAdjuncts();
                    foreach (StateVariableItem svi in _StateVariableItems)
                        StateVariableValueChanged(svi.OBJ, svi.svID);
                }
			}
		}
        /// <summary>
        /// Creates an array of local string values derived from m_obsoleteValList.  It then
        /// creates adjuncts, if the adjunct object is null, and assigns it to the string array
        /// created.
        /// </summary>
		private void CreateSVIAdjuncts()
		{
            if (_StateVariableItems == null || _StateVariableItems.Count == 0)
                return;

            if ( m_StateIndicationList == null || m_StateIndicationList.Length == 0 )
                return;

            // Read once before the loop, so every generated array is either fully localized or not
            // localized at all.
            bool localizedFlag = NeedsLocalization;
            int stateItemsLength = m_StateIndicationList.Length;
            foreach ( StateVariableItem svi in _StateVariableItems )
			{
				if ( m_obsoleteValList != null && svi.Tag == null )
				{
					// Construct array of strings.
					string [] s = new String[stateItemsLength];
					for ( int i = 0 ; i < stateItemsLength ; i++ )
					{
                        if (localizedFlag)
                            s[i] = LocalizeUnitString(m_obsoleteValList[i].String);
                        else
						    s[i] = m_obsoleteValList[i].String;
					}
					svi.Tag = s;
				}
			}
		}
		/// <summary>
		/// Lets the Values Matrix editor work on this control through the interface. The getter
		/// returns the control itself. The setter ignores the value it receives: it only clamps the
		/// displayed index to the possibly shorter list and repaints after an edit.
		/// </summary>
		[Category("\t\t\t\t\t\tParameters"), Description("The controls states, the indication for them, and their parameter values.")]
		[DisplayName("Values Matrix"), TELTANEX.VALRIBEX.Utils.PropertyOrder(200)]
		[Editor("TELTANEX.VALRIBEX.Controls.ParamsValuesEditor", typeof(System.Drawing.Design.UITypeEditor)), TypeConverter(typeof(IHProParamsValuesControlConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IHProParamsValuesControl ThisParamsValueControl
		{
			get
			{
				return this;
			}
			set
			{
				if (m_ValInx >= m_StateIndicationList.Length)
					m_ValInx = 0;
				InvalidateEx();
			}
		}
		/// <summary>
		/// Persisted mirroring flag, also consulted by SetupContextMenu.
		/// </summary>
		[Browsable(false)]
		public bool StateValuesMirrored
		{
			get{return m_stateValuesMirrored;}
			set{m_stateValuesMirrored = value;}
		}
		/// <summary>
		/// Derived in Attached from whether all attached variables share one unit type, and reset
		/// to true by Detach.
		/// </summary>
		[Browsable(false)]
		public bool StateValuesCanMirror
		{
			get{return m_stateValuesCanMirror;}
			set{m_stateValuesCanMirror = value;}
		}

		#endregion Parameter Values
		#endregion State Indications

		#region Button Properties
		/// <summary>
		/// Chooses whether NextValue runs on mouse down, mouse up or both. With OnBoth one click
		/// advances twice, which is why the four-state default places a pressed state between On
		/// and Off.
		/// </summary>
		[Category("\t\t\t\tButton"), Description("Determines when the the value is sent to the parameter."), DisplayName("Button Action"), TELTANEX.VALRIBEX.Utils.PropertyOrder(400)]
		[DefaultValue(typeof(ClickAction), "OnBoth")]
		public ClickAction Action
		{
			get { return m_ClickAction; }
			set { m_ClickAction = value; }
		}
		/// <summary>
		/// Double.Parse throws a FormatException while m_Value is the initial empty string or holds
		/// a non-numeric state value. The setter stores the text form and repaints, but does not
		/// change the displayed state.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
         Obsolete("The Value property is being depreciated please remove from all code.")]
		public double Value
		{
			get {return Double.Parse(m_Value);}
			set 
			{
				m_Value = value.ToString();
				InvalidateEx();
			}
		}
		/// <summary>
		/// Sets the displayed state without a range check. DrawFast indexes the state list with
		/// this value, so callers must keep it below the list length.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get {return m_ValInx;}
			set 
			{
				m_ValInx = value;
				InvalidateEx();
			}
		}
		#endregion Button Properties

		/// <summary>
		/// Gives the base class this control's "no cached state" sentinel of -1.
		/// </summary>
		[Browsable(false)]
		protected override float StateCacheUnused
		{
			get{return m_stateCacheUnused;}
		}

		#region State Control Extenstion

		#region Drawing
		/// <summary>
		/// Paints into an off-screen 32-bit premultiplied ARGB bitmap the size of the control, in
		/// this order: background, state content, highlight. The result is copied unscaled in one
		/// call. The temporary graphics and bitmap are disposed after every paint.
		/// </summary>
		public override void Draw(Graphics gr)
		{
			UndoExTransparentStyle();
			Bitmap temp = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			Graphics tempDC = Graphics.FromImage(temp);
			DrawBackground(temp, tempDC);
			DrawFast(tempDC);
			DrawHighlightImage(tempDC, temp, this.ClientRectangle);
			gr.DrawImageUnscaled(temp, this.ClientRectangle);
			tempDC.Dispose();
			temp.Dispose();
		}

		/// <summary>
		/// Draws the current state's fill, image, label and mixed-state icon, then the attach
		/// indicator and the focus rectangle. The background is drawn here only at run time,
		/// because in design mode the caller has already drawn it.
		/// </summary>
		public void DrawFast(Graphics dc)
		{
            if (!this.DesignMode)
            {
                DrawFastBackground(dc);
            }

			// With no readable variable or no states, only the attach indicator and focus
			// rectangle are drawn.
			if ((IsReadable) && (m_StateIndicationList != null) && (m_StateIndicationList.Length > 0))
			{
				// This indexing relies on m_ValInx being inside the list.
				StateIndicationItem curState = m_StateIndicationList[m_ValInx];
				// A transparent backing colour skips the fill, so whatever was painted beneath
				// shows through.
				if (curState.BackingColor != Color.Transparent)
				{
					SolidBrush brush = new SolidBrush(curState.BackingColor);
					dc.FillRectangle(brush, 0, 0, this.Width, this.Height);
					brush.Dispose();
				}
				// Greyed or disabled controls get their image drawn in the grey state and their
				// label colour passed through greyMatrix.
				bool drawGrey = Greyed || !this.Enabled;
				if (curState.BackingImage != null)
				{
					DrawImageUsingDrawState(dc, curState.BackingImage, this.ClientRectangle, drawGrey, 0.05f);
				}
				if ((curState.LabelText != null) && (curState.LabelText != ""))
				{
					// Center text.
                    Rectangle offsetRect = SetTextOffset(curState.LabelText, dc);
					
					Color textColor = drawGrey ? AdjustColor(curState.LabelColor, greyMatrix) : curState.LabelColor;
					SolidBrush brush = new SolidBrush(textColor);
                    StringFormat sf = new StringFormat();
                    // With centering on, the rectangle from SetTextOffset is already placed around
                    // the sample centre, and these alignments centre the string inside it. Without
                    // centering the text starts at the rectangle's top-left.
                    if (_enableTextCentering)
                    {
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;
                    }
					dc.DrawString(curState.LabelText, Font, brush, offsetRect, sf);
                    brush.Dispose();
                    sf.Dispose();
				}
				// The mixed-state icon sits 4 pixels in from the top-left corner, over the state
				// content.
				if (MixedState)
				{
					dc.DrawImage(AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
				}
			}

			// OverrideAlert suppresses the attach indicator altogether. Attached and Detached each
			// get an icon in the top-right corner, and other attach modes show none.
			if (!OverrideAlert)
			{
				if (_controlAttachMode == ControlAttachMode.Attached)
				{
					dc.DrawImage(AlertIcon, this.Width - AlertIcon.Width - 1, 1);
				}
				else if (_controlAttachMode == ControlAttachMode.Detached)
				{
					// The red icon is positioned using AlertIcon's width, so both icons share one
					// horizontal position.
					dc.DrawImage(AlertIconRed, this.Width - AlertIcon.Width - 1, 1);
				}
			}
			
			// The focus rectangle is inset 4 pixels on every side. It shows only when SeeFocus is
			// set and the control has focus.
			if (SeeFocus && Focused)
			{
				Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
				rect.Inflate(-4, -4);
				ControlPaint.DrawFocusRectangle(dc, rect, Color.Black, Color.White);
			}
		}

        /// <summary>
        /// Returns the rectangle the label is drawn into. An empty label gives an empty rectangle.
        /// When centering, the centre point is the offset plus half the "XpX" sample size. The
        /// label's measured box is placed around that point and clamped to non-negative
        /// coordinates. For example: offset (23,3), sample 20x13, label 30x13. The centre is (33,
        /// 9.5) and the top-left is (18, 3). The width gets 3 pixels of padding, giving the
        /// rectangle (18,3,33,13).
        /// </summary>
        public Rectangle SetTextOffset(string labelText, Graphics dc)
        {
            string curValue = labelText;
            if ((curValue != null) && (curValue != ""))
			{
                Rectangle destRect;
                if (_enableTextCentering)
                {
                    // Center text.
                    SizeF sfSize = dc.MeasureString(curValue, Font);

                    // Calculate text center.
                    SizeF curFontSize = ComputeDefaultTextSize(dc);
                    float curFontHeight = curFontSize.Height;

                    float tempX = (float)m_textOffset.X + (curFontSize.Width / 2);
                    float tempY = (float)m_textOffset.Y + (curFontHeight / 2);

                    // Calculate font bounding box.
                    int ulx = (int)(tempX - (sfSize.Width / 2));
                    int uly = (int)(tempY - (sfSize.Height / 2));

                    if (ulx < 0)
                        ulx = 0;
                    if (uly < 0)
                        uly = 0;

                    // Calculate lines.
                    int lines = 0;
                    // A label wider than the control is treated as wrapping. For example, a
                    // 150-pixel label in a 66-pixel control gives round(2.27) = 2 extra lines, a
                    // width of 63, and a rectangle raised by 13 pixels and enlarged by 26 pixels
                    // for a 13-pixel font.
                    if (sfSize.Width > this.Width)
                    {
                        lines = (int)(Math.Round(sfSize.Width / this.Width, MidpointRounding.AwayFromZero));
                        sfSize.Width = this.Width - 3;
                    }
                    else
                    {
                        sfSize.Width = sfSize.Width + 3;
                    }
                    // Height is capped at the control height before the extra wrapped lines are
                    // added back.
                    if (sfSize.Height > this.Height)
                    {
                        sfSize.Height = this.Height;
                    }

                    destRect
                        = new Rectangle(ulx,
                                        (uly - (int)(curFontHeight / 2 * lines)),
                                        (int)(sfSize.Width),
                                        (int)(sfSize.Height) + (int)curFontHeight * lines);
                }
                else
                {
                    // This clamp writes into m_textOffset itself, so a negative manual X is
                    // permanently corrected the first time a label is laid out.
                    if (m_textOffset.X < 0)
                        m_textOffset.X = 0;
                    // In manual mode the rectangle spans the control height and leaves 20 pixels
                    // short of the right edge.
                    destRect = new Rectangle(m_textOffset.X, m_textOffset.Y, this.Width - 20, this.Height);
                }
                return destRect;
            }
            return new Rectangle(0, 0, 0, 0);
        }
		#endregion Drawing

		/// <summary>
		/// Repaints on focus changes so DrawFast can add or remove the focus rectangle.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			InvalidateEx();
			base.OnGotFocus (e);
		}
		protected override void OnLostFocus(EventArgs e)
		{
			InvalidateEx();
			base.OnLostFocus (e);
		}
		
		/// <summary>
		/// Measures the fixed sample "XpX" (capital X and a descending letter) in the current font.
		/// The result serves as the reference size for centering, independent of any label. Without
		/// a supplied graphics surface, a temporary one the size of the control is made and
		/// disposed. A zero width or height makes the Bitmap constructor throw an
		/// ArgumentException.
		/// </summary>
		protected SizeF ComputeDefaultTextSize(Graphics dc)
		{
			Bitmap temp = null;
			if (dc == null)
			{
				temp = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
				dc = Graphics.FromImage(temp);
			}
			SizeF size = dc.MeasureString("XpX", Font);

			if (temp != null)
			{
				dc.Dispose();
				temp.Dispose();
			}
			return size;
		}
		/// <summary>
		/// Base resize handling runs first, so Width and Height are current when the offset is
		/// recentred with the same formula as the EnableTextCentering setter.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
            if (_enableTextCentering)
            {
                SizeF textSize = ComputeDefaultTextSize(null);
                m_textOffset.X = (int)(((float)Width - textSize.Width) / 2);
                m_textOffset.Y = (int)(((float)Height - textSize.Height) / 2);
            }
		}

		/// <summary>
		/// Handler for the Reset Size verb. It restores the 66x20 size and records the old and new
		/// ControlSize with the host's undo service, so the change can be undone. It expects to run
		/// inside a designer host that provides IUndoControl.
		/// </summary>
		private void ResizeControl(object sender, EventArgs args)
		{
			Size oldSize = Size;
			Size newSize = new Size(66, 20);
			Size = newSize;

			IDesignerHost host = Container as IDesignerHost;
			IUndoControl undo = host.GetService(typeof(TELTANEX.VALRIBEX.Controls.IUndoControl)) as IUndoControl;
			undo.CreatePropertiesChangedAction(this, new PropertyChangedItem[] { new PropertyChangedItem("ControlSize", oldSize, newSize) });
		}
		#endregion State Control Extention

		#region Mouse Events
		/// <summary>
		/// A press advances the state only if all of these hold: the control is writeable, not in
		/// design mode, the button is left, IsControlLeftClicked reports false, a primary variable
		/// or OverrideAlert exists, and the action includes mouse down. The base handler always
		/// runs afterwards.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Storage.StateVariable sv = GetPrimarySV();

			bool hasAlertSrc = (sv != null) || OverrideAlert;

			if (IsWriteable)
			{
				if ((hasAlertSrc) && (!DesignMode) && (e.Button == MouseButtons.Left) && (!IsControlLeftClicked()))
				{
					if (m_ClickAction == ClickAction.OnDown ||  m_ClickAction == ClickAction.OnBoth)
					{
						NextValue();
					}
				}
			}
			base.OnMouseDown (e);
		}

		/// <summary>
		/// Same checks as on mouse down, but for actions that include mouse up. With OnBoth, a full
		/// click therefore calls NextValue twice.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			Storage.StateVariable sv = GetPrimarySV();

			bool hasAlertSrc = (sv != null) || OverrideAlert;

			if (IsWriteable)
			{
				if ((hasAlertSrc) && (!DesignMode) && (e.Button == MouseButtons.Left) && (!IsControlLeftClicked()))
				{

					if (m_ClickAction == ClickAction.OnUp ||  m_ClickAction == ClickAction.OnBoth)
					{
						NextValue();
					}
				}
			}
			base.OnMouseUp (e);
		}

		/// <summary>
		/// Computes the next index with wrap-around, for example from 3 of 4 states to 0. An empty
		/// state list makes the modulo throw a DivideByZeroException. With no items the index is
		/// set directly. Otherwise each item with a variable and a long enough Tag gets that
		/// state's string written and a change notification fired, and the index is left for
		/// FindIndex to set. An empty or null string sets the index directly instead, which is how
		/// the blank pressed slots from Attached show without sending anything.
		/// </summary>
		private void NextValue()
		{
            if (m_StateIndicationList == null)
                return;
			
            int newValInx = (m_ValInx +1) % m_StateIndicationList.Length;
			// Requires an item list to exist, because Count is read without a null check.
			int svCount = _StateVariableItems.Count;
			if (svCount == 0)
				m_ValInx = newValInx;
			for (int index = 0; index < svCount; index++)
			{
				StateVariableItem curItem  = _StateVariableItems[index];
				if (curItem.SV != null && curItem.Tag != null)
				{
					string[] curStrings = (string[]) curItem.Tag;
					if (curStrings.Length > newValInx)
					{
						string num = curStrings[newValInx];
						if (num != null && num != "")
						{
							curItem.SV.SetUnitString(curItem.SV.UnitType, num);
							curItem.SV.FireChangeNotification(this, Storage.eSvChangeType.PersistentRead);
						}
						else
						m_ValInx = newValInx;
					}
				}
			}
			// Repaints whether the index moved here or is left for the notification path to
			// update.
			InvalidateEx();
		}
		#endregion Mouse Events

        #region Context Menu
        /// <summary>
        /// Adds the Mixed State Editor entry ahead of the base menu items. It appears only for a
        /// writeable control with several parameters whose values are mirrored.
        /// </summary>
        public override void SetupContextMenu()
        {
            if (IsWriteable && HasMultipleParameters && StateValuesMirrored)
            {
                ToolStripMenuItem mixedStateMenu = new ToolStripMenuItem();
                mixedStateMenu.Text = "Mixed State Editor";
                mixedStateMenu.Click += new EventHandler(MixedStateEditor);
                _contexMenuStrip.Items.Add(mixedStateMenu);
            }
            base.SetupContextMenu();
        }

        /// <summary>
        /// Opens a modal popup over the attached items, in multi-button mode with this control as
        /// caller, and disposes it when it closes.
        /// </summary>
        private void MixedStateEditor(object sender, EventArgs e)
        {
            PopupMVSliders dr = new PopupMVSliders();
            dr.StateVariableItems = StateVariableItems;
            dr.CallingControl = this;
            dr.ControlPreferrence = TELTANEX.VALRIBEX.Controls.PreferredControl.MULTI_BUTTON;
            dr.Generate();
            dr.ShowDialog();
            dr.Dispose();
        }
        #endregion


        #region State Control Required By Base Implementation

		// Call back from system manager when we are accepted
		public override void Detach()
		{
			// After the base detach, both mirroring flags go back to true, so the next Attached
			// computes them from scratch.
			base.Detach();
            m_stateValuesMirrored = true;
            m_stateValuesCanMirror = true;
		}
		
		// Call back from system manager when we are accepted.
		public override void Attached()
		{			
			// Pads StateIndicationList for two and four states with defaults
            
            //it looks as though attached is being called after the state variable has been set. the intended
            //purpose of this code is to accomodate the user if they attach an old control configured with two
            //state indications, whereas the new controls are configured for four state indications.  This code
            //splits out the assumed values for state 2 and state 4 so that they match the default control configuration
			if (m_StateIndicationList.Length == 2)
			{
				foreach (StateVariableItem svItem in _StateVariableItems)
				{
					if (svItem.SV != null && svItem.Tag == null)
					{
						string valueOne = svItem.SV.UnitPosToString(1, svItem.SV.UnitType, svItem.SV.UnitStringFormat, true);
						string valueTwo = svItem.SV.UnitPosToString(0, svItem.SV.UnitType, svItem.SV.UnitStringFormat, true);
						
						string[] newStates = new string[2];
						svItem.Tag = newStates;
						newStates[0] = valueOne;
						newStates[1] = valueTwo;
					}
					else if (svItem.SV != null && svItem.Tag != null && svItem.Tag is string[])
					{
						string[] curStates = (string[]) svItem.Tag;
						if (curStates.Length == 2)
						{
							string[] newStates = new string[2];
							svItem.Tag = newStates;
							newStates[0] = curStates[0];
							newStates[1] = curStates[1];
						}
					}
				}
			}
			else if (m_StateIndicationList.Length == 4)
			{
				// For four states, the pressed slots get empty strings. A missing Tag becomes
				// [pos1, "", pos0, ""], and an old two-entry Tag [a, b] becomes [a, "", b, ""], so
				// NextValue steps onto the pressed states without writing anything.
				foreach (StateVariableItem svItem in _StateVariableItems)
				{
					if (svItem.SV != null && svItem.Tag == null)
					{
						string val1 = svItem.SV.UnitPosToString(1, svItem.SV.UnitType, svItem.SV.UnitStringFormat, true);
						string val2 = svItem.SV.UnitPosToString(0, svItem.SV.UnitType, svItem.SV.UnitStringFormat, true);
						
						string[] curStates = new string[4];
						svItem.Tag = curStates;
						curStates[0] = val1;
						curStates[1] = "";
						curStates[2] = val2;
						curStates[3] = "";
					}
					else if (svItem.SV != null && svItem.Tag != null && svItem.Tag is string[])
					{
						string[] curStates = (string[]) svItem.Tag;
						if (curStates.Length == 2)
						{
							string[] newStates = new string[4];
							svItem.Tag = newStates;
							newStates[0] = curStates[0];
							newStates[1] = "";
							newStates[2] = curStates[1];
							newStates[3] = "";
						}
					}
				}
			}
            //if the the user loaded an unconfigured btnlist object, its possible that the adjunct offsets
            //don't match the state indication list, this will add blank string offsets to the list so that
            //they will match, since the offsets were assumed when they were built, it is logical we can also
            //assume a user wants to have nothing, but to display the *whatever token is configured*
            else if (m_StateIndicationList.Length != 0)
			{
				// For any other non-zero count, missing Tags take the state names as their values,
				// one per state.
				foreach (StateVariableItem svItem in _StateVariableItems)
				{
					if (svItem.SV != null && svItem.Tag == null)
					{
						string[] curStates = new string[m_StateIndicationList.Length];
						for (int stateInx = 0; stateInx < m_StateIndicationList.Length; stateInx++)
                            curStates[stateInx] = m_StateIndicationList[stateInx].StateName;
						svItem.Tag = curStates;
					}
				}
			}
            //now we validate the tag values of the attached StateVariableItems, if they don't match the
            //behavior will be unpredictable, in this event five things happen,
            // 1. the tag arrays are resized to match the number of indications in the list
            // 2. the values copied will be copied to match the existing indications in their
            //    respective position (the tag character arrays being based on numbers 1 through infinity)
            // 3. if there are more indications than source values it will default to the first source value, or
            //    in the event the custom tag values for the indications are the same as the stateVariable tag values,
            //    it will cause the StateVariableItem to remain unchanged
            // 4. after this evaluates, all state variablues, whether changed or unchanged, will reset mirroring
            // 5. if the user has no state indications loaded, it will not attempt to change the tags, so as not
            //    to assume a value count
			if (! ValidateStateIndicationList())
			{
				// On failed validation every item with a variable gets a freshly built Tag,
				// including items whose own values were valid.
				foreach (StateVariableItem svItem in _StateVariableItems)
				{
					if (svItem.SV != null )
					{
						string val1 = svItem.SV.UnitPosToString(1, svItem.SV.UnitType, svItem.SV.UnitStringFormat, true);
                        string val2 = svItem.SV.UnitPosToString(0, svItem.SV.UnitType, svItem.SV.UnitStringFormat, true);
						
						// Fallback after a failed validation. The first slot gets the position-1
						// value. For an even count above two the value of position 0 goes to the
						// second-to-last slot, otherwise to the last slot. For example, 4 states
						// give [v1, null, v0, null] and 3 states give [v1, null, v0]. The slots in
						// between stay null, because the ForEach only assigns a lambda parameter
						// and changes nothing in the array.
						string[] curStates = new string[m_StateIndicationList.Length];
						svItem.Tag = curStates;
                        if (curStates.Length > 0)
                        {

                            curStates.ToList().ForEach(delegate(string item) { item = String.Empty; });
                            curStates[0] = val1;
                            int iStatesCount = curStates.Length;
                            if (iStatesCount % 2 == 0 && iStatesCount > 2)
                                curStates[iStatesCount - 2] = val2;
                            else
                                curStates[iStatesCount - 1] = val2;
                        }
					}
				}
			}
			
			// The first variable found sets the reference unit type. The first mismatch clears
			// both flags and stops the scan. For example, units X, X, Y fail at the third item.
			// Items without a variable are skipped. If all types match, the mirrored flag keeps
			// its current value.
			m_stateValuesCanMirror = true;
				bool setMirrorType = true;
				Storage.eSvUnits svType = 0;
				foreach(StateVariableItem svItem in _StateVariableItems)
				{
					if (svItem.SV != null)
					{
						if (setMirrorType)
						{
							setMirrorType = false;
							svType = svItem.SV.UnitType;
						}
						else
						{
							if (svItem.SV.UnitType != svType)
							{
								m_stateValuesCanMirror = false;
								m_stateValuesMirrored = false;
								break;
							}
						}
					}
				}
			// Runs after the normalization above, so it can only fill Tags that are still null,
			// such as those of items without a variable.
			CreateSVIAdjuncts();
			// Clearing every cache makes FindIndex treat the other items' states as unknown until
			// a full match sets them again.
			foreach (StateVariableItem svi in _StateVariableItems)
				svi.stateCache = m_stateCacheUnused;
			// The base attach runs last, after the Tags, flags and caches are ready.
			base.Attached();
        }
		//------------------------------------------------------------
		// ValidateStateIndicationList()
		//------------------------------------------------------------
		private bool ValidateStateIndicationList()
		{
			// Parses every non-empty Tag value of each item with a variable, finding the unit
			// first. Every failure adds a line to one message. Empty or null values are skipped,
			// so the blank pressed slots always pass. A single message box lists all failures and
			// the result is false. Otherwise the result is true.
			StringBuilder	sb = new StringBuilder(128);
			int				pi = 1;
			sb.Remove(0, sb.Length);
			
			foreach (StateVariableItem svItem in _StateVariableItems)
			{
				if (svItem.SV != null && svItem.Tag != null)
				{
					string[]	vals = (string[]) svItem.Tag;

					for (int vi = 0; vi < vals.Length; vi++)
					{
						try
						{
							if (!String.IsNullOrEmpty(vals[vi]))
							{
								Storage.eSvUnits	unit = svItem.SV.FindUnit(vals[vi], 0);
								svItem.SV.UnitStringToValueAttributed(vals[vi], unit);
							}
						}
						catch (System.Exception e)
						{
							if (sb.Length > 0)
								sb.Append("\n");
							sb.Append("Invalid value <");
							sb.Append(vals[vi]);
							sb.Append("> for parameter ");
							sb.Append(pi.ToString());
							sb.Append(" for state ");
							// A Tag longer than the state list names the extra positions
							// "(Indeterminate)" instead of indexing past the list.
							if (vi < m_StateIndicationList.Length)
								sb.Append(m_StateIndicationList[vi].ToString());
							else
								sb.Append("(Indeterminate)");
							sb.Append(" [");
							sb.Append((vi + 1).ToString());
							sb.Append("] ");
							sb.Append(e.Message);
						}
					}
				}
				// pi counts every item, including skipped ones, so the reported parameter number
				// is the item's 1-based position in the list.
				pi++;
			}
			
			if (sb.Length > 0)
			{
				sb.Append("\n");
				sb.Append("\n");
				sb.Append("Fallback values will be used. Use the value list editor to modify this behavior.");

				MessageBox.Show(sb.ToString(), "Value Validation");
				return false;
			}

			return true;
		}

		
		//  On a change of one svItem. check all of the attached svItems 
		private void FindIndex(StateVariableItem sviIn)
		{
			// Locates the changed item. If it is not in the list, sviInx ends at Count and no slot
			// is replaced with the new value.
			int sviInx = -1;		// Index of svItem that needs to be measured
			for (sviInx = 0; sviInx < _StateVariableItems.Count; sviInx++)
			{
				if (_StateVariableItems[sviInx] == sviIn)
					break;
			}
			
			// The current value is formatted with this control's Format and DisplayUnits. Matching
			// is an exact string comparison, so Tag strings must be written in the same form to be
			// recognised.
			string curValue = sviIn.SV.GetUnitString(sviIn.SV.UnitType, Format, DisplayUnits);

			// Check to see if all svItems match the same ValList Entry where the sviInx item is the changed value
			int totalStates	= m_StateIndicationList.Length;
			int totalParams	= _StateVariableItems.Count;

			// Create array of byte Hex string values
			string[]	byHex = new string[totalParams];
			// Builds the comparison row. The changed item contributes its fresh value. Every other
			// item contributes its Tag entry at its cached state, or null when its cache is
			// unused.
			for (int i = 0; i < totalParams; i++)
			{
				if ( i == sviInx )
				{
					byHex[i] = curValue;		// Use changed sviInx value for comparison
				}
				else
				{
					StateVariableItem item = _StateVariableItems[i];
					// stateCache is a float, so it is cast to int before indexing. It is compared
					// with -1 to skip items with no matched state.
					int sInx = (int) item.stateCache;
					if ( sInx != m_stateCacheUnused )
					{
						string [] states = (string [])item.Tag;
						byHex[i] = states[sInx];
					}
				}
			}

            // See if we have a matched set of values for some state.
			for (int state = 0; state < totalStates; state++)
			{
				// A state is selected only when every item matches. An item with a null Tag never
				// counts, so one such item blocks every full match. On a match all caches take
				// that state, and the display index and m_Value follow it.
				int matchedHex = 0;
				for (int item = 0; item < totalParams; item++)
				{
					StateVariableItem item2 = _StateVariableItems[item];
					string[] states = (string[])item2.Tag;
					if ( states != null )
					{
						if (states[state] == byHex[item])
						{
							matchedHex++;
						}
					}
				}
				if ( matchedHex == totalParams )
				{
					foreach (StateVariableItem item in _StateVariableItems)
					{
						item.stateCache = state;
					}
					
                    string[] curStates = (string[])sviIn.Tag;
					m_ValInx = state;
					m_Value = curStates[state];
					InvalidateEx();
					return;
				}
			}
			
			// Offset dependance - Don't really know the point of this section, it is an offset dependance
			// 			even though it may look like it only refers to the one state variable.
			string[] stateValues = (string[])sviIn.Tag;
			// Without a full match, only the changed item's cache moves, to the first state
			// holding its value, and the displayed state stays the same. For example, with Tags A
			// = ["1","","0",""] and B = ["5","","7",""], B cached at 0 and A changing to "0", no
			// column matches both, so A's cache becomes 2.
			for (int i = 0; i < stateValues.Length; i++)
			{
				if (curValue == stateValues[i])
				{
					sviIn.stateCache = i;
					InvalidateEx();
					return;
				}
			}
		}

		/// <summary>
		/// Calls FindIndex only for the item whose object and id match the notification and that
		/// has both a variable and a Tag, and only while the control is readable and has states.
		/// The base handler is always called.
		/// </summary>
		public override void StateVariableValueChanged(Storage.Object obj, ushort svid)
		{
			if ((IsReadable) && (m_StateIndicationList != null) && (m_StateIndicationList.Length > 0))
			{
				foreach (StateVariableItem svItem in _StateVariableItems)
				{
					if ( svItem != null )
					{
						if (svItem.OBJ == obj && svItem.svID == svid)
						{
							if ( svItem.SV != null )
							{
								if ( svItem.SV != null )
								{
									if (svItem.Tag != null)
									{
										FindIndex (svItem);
									}
								}
							}
						}
					}
				}
			}
			base.StateVariableValueChanged (obj, svid);
		}
		#endregion State Control Required By Base Implementation

		#region Limitation Extentions
		/// <summary>
		/// Accepts every variable. Whether its values fit is checked in Attached by
		/// ValidateStateIndicationList instead.
		/// </summary>
		protected override bool StateVariableIsCompatible(Storage.StateVariable newSV)
		{
			return true;
		}

		/// <summary>
		/// Adds standard and legacy property names to the base list, so the grid does not show
		/// them. ValueArray is hidden because it is only a legacy proxy for the states and Tags.
		/// </summary>
		public override System.Collections.ArrayList HiddenProperties
		{
			get
			{
				ArrayList toReturn = base.HiddenProperties;
				toReturn.Add("AccessibleDescription");
				toReturn.Add("AccessibleName");
				toReturn.Add("AccessibleRole");
				toReturn.Add("RightToLeft");
				toReturn.Add("ForeColor");
				toReturn.Add("AllowDrop");
				toReturn.Add("ContextMenu");
				toReturn.Add("Enabled");
				toReturn.Add("ImeMode");
				toReturn.Add("Locked");
				toReturn.Add("CausesValidation");
				toReturn.Add("Modifiers");
				toReturn.Add("AutoScroll");
				toReturn.Add("AutoScrollMargin");
				toReturn.Add("AutoScrollMinSize");
				toReturn.Add("Cursor");
				toReturn.Add("Visible");
				toReturn.Add("DynamicProperties");
				toReturn.Add("Tag"); //actually used in this control, but its designer destorying
				toReturn.Add("DataBindings");
				toReturn.Add("Anchor");
				toReturn.Add("Dock");
				toReturn.Add("DockPadding");
				toReturn.Add("ForeColor");
                toReturn.Add("BackgroundImage");
                toReturn.Add("ValueArray");
                toReturn.Add("ValueUnit");
				return toReturn;
			}
		}

        /// <summary>
        /// Extends the base factory-hidden list with three more names, ThisParamsValueControl among
        /// them.
        /// </summary>
        public override System.Collections.ArrayList FactoryHiddenProperties
        {
            get
            {
                ArrayList toReturn = base.FactoryHiddenProperties;
                toReturn.Add("BackgroundImageInfo");
                toReturn.Add("ThisBtnListObject");
                toReturn.Add("ThisParamsValueControl");
                return toReturn;
            }
        }

        public override ArrayList DynamicHiddenProperties
        {
            get
            {
                ArrayList list =  base.DynamicHiddenProperties;
                //this property isn't used if the user sets EnableTextCentering to true
                //their new behavior will replace this user configuration, I've hid the 
                //property so that the behavior will be a one time only occurance, othewise the user
                //could keep flip/flopping between it by accident
                if (_enableTextCentering)
                    list.Add("TextOffset");
                return list;
            }
        }
		#endregion Limitation Extentions

		#region Serialization
		/// <summary>
		/// Writes a ComplexProperties element tagged "TeltaNexBtnList2", containing an IndList with
		/// its Length and one IndItem per state. A state's image is stored as a librarian handle,
		/// resolved on first save and cached on the item. This element is closed before the base
		/// writes its own.
		/// </summary>
		public override void WriteComplexProperties(XmlTextWriter w)
		{
			w.WriteStartElement("ComplexProperties");
            w.WriteAttributeString("Tag", "TeltaNexBtnList2");

			w.WriteStartElement("IndList");
			w.WriteAttributeString("Length", m_StateIndicationList.Length.ToString());
			foreach (StateIndicationItem item in m_StateIndicationList)
			{
				w.WriteStartElement("IndItem");
				w.WriteAttributeString("StateName", item.StateName);
				w.WriteAttributeString("LabelText", item.LabelText);
				w.WriteAttributeString("LabelColor", Safe.FromColor(item.LabelColor));
				w.WriteAttributeString("BackingColor", Safe.FromColor(item.BackingColor));
				if (item.BackingImage != null)
				{
					if (item.BackingImageHandle == -1)
					{
						ImageInfoItem imageItm = ImageLibrarian.Instance.LookupResource(item.BackingImage, ResType.FILE);
						item.BackingImageHandle = imageItm.Handle;
					}
					w.WriteAttributeString("Image", item.BackingImageHandle.ToString());
				}
				w.WriteEndElement();
			}
	
			w.WriteEndElement();
				
			w.WriteEndElement();
			base.WriteComplexProperties (w);
		}
        /// <summary>
        /// The "TeltaNexBtnList2" form allocates the list from Length and fills consecutive slots
        /// from each IndItem, stopping at the closing IndList. More IndItems than Length would
        /// overrun the array. Stored image handles are passed through the librarian's forwarding
        /// before the image is fetched. Any other tag goes to the base.
        /// </summary>
        public override void ReadComplexProperties(XmlTextReader r, string tag)
		{
            if (tag == "TeltaNexBtnList2")
			{
				int totalIndLength = 0;
				int indInx = -1;
				while (r.Read())
				{
					if (r.NodeType == XmlNodeType.Element)
					{
						switch (r.Name)
						{
							case "IndList":
								totalIndLength = int.Parse(r.GetAttribute("Length"));
								m_StateIndicationList = new StateIndicationItem[totalIndLength];
								break;
							case "IndItem":
								StateIndicationItem item = new StateIndicationItem();
								m_StateIndicationList[++indInx] = item;
								item.StateName = r.GetAttribute("StateName");
								item.LabelText= r.GetAttribute("LabelText");
								item.LabelColor = Safe.ToColor(r.GetAttribute("LabelColor"));
								item.BackingColor = Safe.ToColor(r.GetAttribute("BackingColor"));
								if (r.GetAttribute("Image") != null)
								{
									int image = Safe.ToInt(r.GetAttribute("Image"), -1);
									image = ImageLibrarian.Instance.GetForwardingHandle(image);
									item.BackingImageHandle = image;
									item.BackingImage = ImageLibrarian.Instance.GetImage(image, false);
								}
								break;
						}					
					}
					else if (r.NodeType == XmlNodeType.EndElement)
					{
						if (r.Name == "IndList")
							break;
					}
				}
			}
			else if( tag == "TeltaNexBtnList" || tag == "")
			{
				// Legacy layout: a ValList element with Length and ValItem children. Missing
				// colours default to transparent backing and black text.
				ValList[] vals = null;
				int totalValLength = 0;
				int valInx = -1;
				while (r.Read())
				{
					if (r.NodeType == XmlNodeType.Element)
					{
						switch (r.Name)
						{
							case "ValList":
								totalValLength = int.Parse(r.GetAttribute("Length"));
								vals = new ValList[totalValLength];
								break;
							case "ValItem":
								vals[++valInx] = new ValList();
								vals[valInx].String = r.GetAttribute("String");
								vals[valInx].Color = Safe.ToColor(r.GetAttribute("Color"), Color.Transparent);
								vals[valInx].Text = r.GetAttribute("Text");
								vals[valInx].TextColor = Safe.ToColor(r.GetAttribute("TextColor"), Color.Black);
								if (r.GetAttribute("Image") != null)
								{
									int image = Safe.ToInt(r.GetAttribute("Image"), -1);
									image = ImageLibrarian.Instance.GetForwardingHandle(image);
									vals[valInx].imgHandle = image;
									vals[valInx].img = ImageLibrarian.Instance.GetImage(image, false);
								}
								break;
						}					
					}
					else if (r.NodeType == XmlNodeType.EndElement)
					{
						if (r.Name == "ValList")
						{
							// Applying the array through ValueArray rebuilds the states, fills
							// missing Tags and refreshes the display, the same as a legacy
							// assignment in code.
							ValueArray = vals;
							break;
						}
					}
				}
			}
			else
				base.ReadComplexProperties (r, tag);
		}

        /// <summary>
        /// Writes the item's Tag as a StateValues element with Length and attributes Item0 to
        /// ItemN-1. For example, ["1","","0",""] becomes Length="4" with Item0="1", Item1="",
        /// Item2="0", Item3="". The Tag must be a string[], or the cast throws.
        /// </summary>
        public override void SerializeSVITag(StateVariableItem item, XmlTextWriter w)
        {
            string[] curTags = (string[])item.Tag;
            w.WriteStartElement("StateValues");
            int length = curTags.Length;
            w.WriteAttributeString("Length", length.ToString());
            for (int stringInx = 0; stringInx < length; stringInx++)
                w.WriteAttributeString("Item"+stringInx.ToString(), curTags[stringInx]);
            w.WriteEndElement();
        }

        /// <summary>
        /// Rebuilds the Tag from Length and the numbered Item attributes. An Item attribute that is
        /// absent leaves a null entry, because GetAttribute returns null. Other tags go to the
        /// base.
        /// </summary>
        public override void DeserializeSVITag(StateVariableItem item, XmlTextReader r, string tag)
        {
			if (tag == "StateValues")
			{
                    int length = Safe.ToInt(r.GetAttribute("Length"));
                    string[] curTag = new string[length];
                    for (int curItem = 0; curItem < length; curItem++)
                        curTag[curItem] = r.GetAttribute("Item"+curItem.ToString());
                    item.Tag = curTag;
                    return;
			}
			base.DeserializeSVITag(item, r, tag);
        }

        /// <summary>
        /// Stores the simple settings as strings under fixed keys, which ReadProperties reads back.
        /// Version goes first so the reader can tell files saved before 2.0.
        /// </summary>
        public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			h.Add("Version", Version.ToString());
			h.Add("hasUserList", m_hasUserList.ToString());
			h.Add("Action", m_ClickAction.ToString());
			h.Add("Font", Safe.FromFont(Font));
			h.Add("TextOffset", Safe.FromPoint(m_textOffset));
			h.Add("StateValuesMirrored", m_stateValuesMirrored.ToString());
            h.Add("CenterText", _enableTextCentering.ToString());
        }

		/// <summary>
		/// Each value falls back to the current field when its key is missing or unreadable. A file
		/// without Version reads as 0.0 and is treated as old.
		/// </summary>
		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			m_hasUserList = Safe.ToBool(h["hasUserList"], m_hasUserList);
			m_ClickAction = (ClickAction)(Safe.ToEnum(typeof(ClickAction),  h["Action"], m_ClickAction));
			Font = Safe.ToFont(h["Font"], Font);
			double	version = 0.0;
			version = Safe.ToDouble(h["Version"], version);
			if (version < 2.0)
			{
				// Older files keep their saved Y but have X recentred on the "XpX" sample. For
				// example, width 66 with a 20-pixel sample gives X = 23.
				m_textOffset = Safe.ToPoint(h["TextOffset"], m_textOffset);
				SizeF fontSize = ComputeDefaultTextSize(null);
				m_textOffset = new Point((this.Width - (int)fontSize.Width) / 2, m_textOffset.Y);
			}
			else
			{
				m_textOffset = Safe.ToPoint(h["TextOffset"], m_textOffset); 
			}
			m_stateValuesMirrored = Safe.ToBool(h["StateValuesMirrored"], m_stateValuesMirrored);
            // Read last and assigned to the field directly, so loading this flag does not
            // recompute the offset that was just restored.
            _enableTextCentering = Safe.ToBool(h["CenterText"], _enableTextCentering);
		}
		#endregion Serialization

        /// <summary>
        /// Marks every state image's librarian handle after the base images. An image with no
        /// handle yet is registered first, and the new handle is stored on the item so later saves
        /// reuse it.
        /// </summary>
        public override void MarkImages()
        {
            base.MarkImages();
            if (m_StateIndicationList != null)
            {
                foreach (StateIndicationItem si in m_StateIndicationList)
                {
                    if (si.BackingImage != null && si.BackingImageHandle == -1)
                    {
                        ImageInfoItem imageItm = ImageLibrarian.Instance.LookupResource(si.BackingImage, ResType.FILE);
                        si.BackingImageHandle = imageItm.Handle;
                    }
                    if (si.BackingImageHandle != -1)
                        ImageLibrarian.Instance.MarkItem(si.BackingImageHandle);
                }
            }
        }
		/// <summary>
		/// Rebuilds the states from the source control: one state for a plain button, off and on
		/// states for an on/off button or check box. Other source types keep the current list.
		/// Afterwards every item's Tag is set to the default values, and all items share that one
		/// array instance.
		/// </summary>
		public override void MorphMe(TeltaNexControl srcCtrl)
		{
			base.MorphMe(srcCtrl);
			Assembly asm = Assembly.GetExecutingAssembly();
			StateIndicationItem item;
			string [] defaultStates = null;	// by default assume we find nothing
			if (srcCtrl is TeltaNexButton)
			{
				TeltaNexButton btn = (TeltaNexButton) srcCtrl;
				m_StateIndicationList = new StateIndicationItem[1];
				defaultStates = new string[1];
				defaultStates[0] = btn.OnString;

				item = new StateIndicationItem();
				m_StateIndicationList[0] = item;
				item.StateName = btn.OnString;
				item.LabelText = btn.Text;
				item.LabelColor = btn.ForeColor;
				item.BackingColor = Color.FromArgb(0, 192, 0);
				// These images are loaded directly from this assembly's manifest resources rather
				// than through ImageLibrarian. MarkImages or WriteComplexProperties resolves their
				// handles later when none is set.
				item.BackingImage =  new Bitmap(asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png"));
			}
			else if (srcCtrl is TeltaNexOnOffButton)
			{
				TeltaNexOnOffButton btn =  (TeltaNexOnOffButton) srcCtrl;
				m_StateIndicationList = new StateIndicationItem[2];
				defaultStates = new string[2];
				defaultStates[0] = btn.OffValue;
				defaultStates[1] = btn.OnValue;

				item = new StateIndicationItem();
				m_StateIndicationList[0] = item;
				item.StateName = btn.OffStateIndicationItem.StateName;
				item.LabelText = btn.OffStateIndicationItem.LabelText;
                item.LabelColor = btn.OffStateIndicationItem.LabelColor;
				item.BackingColor = Color.FromArgb(100, 100, 100);
				item.BackingImage =  new Bitmap(asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png"));
				item = new StateIndicationItem();
				m_StateIndicationList[1] = item;
				item.StateName = btn.OnStateIndicationItem.StateName;
				item.LabelText = btn.OnStateIndicationItem.LabelText;
                item.LabelColor = btn.OnStateIndicationItem.LabelColor;
				item.BackingColor = Color.FromArgb(0, 192, 0);
				item.BackingImage =  new Bitmap(asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png"));
			}
			else if (srcCtrl is TeltaNexCheckBox)
			{
				TeltaNexCheckBox btn = (TeltaNexCheckBox) srcCtrl;
				m_StateIndicationList = new StateIndicationItem[2];
				defaultStates = new string[2];
				defaultStates[0] = btn.OffString;
				defaultStates[1] = btn.OnString;

				item = new StateIndicationItem();
				m_StateIndicationList[0] = item;
				item.StateName = btn.OffString;
				item.LabelText = btn.Text;
				item.LabelColor = btn.ForeColor;
				item.BackingColor = Color.FromArgb(100, 100, 100);
				item.BackingImage =  new Bitmap(asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOffUp_AH.png"));

				item = new StateIndicationItem();
				m_StateIndicationList[1] = item;
				item.StateName = btn.OnString;
				item.LabelText = btn.Text;
				item.LabelColor = btn.ForeColor;
				item.BackingColor = Color.FromArgb(0, 192, 0);
				item.BackingImage =  new Bitmap(asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.ButtonOnDown_AH.png"));
                // This index must already be 0 or 1 to fit the new two-state list. When readable,
                // the control takes the size of that state's image.
                StateIndicationItem sii = m_StateIndicationList[m_ValInx];
                        if (IsReadable)
                            if (sii.BackingImage != null)
                            {
                                Height = sii.BackingImage.Height;
                                Width = sii.BackingImage.Width;
                            }
			}
			// The morphed list counts as user-supplied, and mirroring is switched back on for the
			// new values.
			m_hasUserList = true;
			m_stateValuesMirrored = true;
			if (defaultStates != null)
			{
				if (_StateVariableItems != null)
				{
					foreach (StateVariableItem svItm in _StateVariableItems)
						svItm.Tag = defaultStates;
				}
			}
		}
	}
}
