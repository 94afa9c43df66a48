/*
 * Value list box control that hands item layout, drawing, mouse and key handling to the
 * ListBoxComp in _guts, keeping its colors, font and size in step with it. Items come from
 * m_useList through RefreshCtrlList, which shows them only while the control is readable. Setting
 * SelectedIndex updates the component, calls SelectChanged and raises SelectedIndexChanged. When
 * the list is a child of a combo box or keypad, a selection, Escape or lost focus tears it down,
 * notifying the parent and closing the hosting form. Settings round-trip through the
 * WriteProperties and ReadProperties hashtables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Controls.Keypad;



namespace TELTANEX.VALRIBEX.Controls
{
	#region Class TeltaNexListBox
	[TeltaNexControl]
    [Designer(typeof(TeltaNexBaseDesigner))]
    [ToolboxBitmap(typeof(resfinder),"TELTANEX.VALRIBEX.Controls.Images.ListBox.bmp")]
    [ToolboxOrder(113)]
    [ToolboxName("Value - List Box")]
    public class TeltaNexListBox : TeltaNexDiscreteControl, IDrawFastControl, IHProHasListBoxComp
	{
		/// <summary>
		/// Border width and scroll bar width in pixels, passed to ListBoxComp; BORDER also offsets
		/// the alert icons and pads IdealHeight.
		/// </summary>
		protected static readonly int BORDER= 2;
		protected static readonly int SCROLL= 15;
		

		/// <summary>
		/// Largest height IdealHeight returns, and the default height when not created on the CC
		/// panel.
		/// </summary>
		protected static readonly int BASE_HEIGHT= 150;
		protected static readonly int BASE_WIDTH= 120;
		
		protected ListBoxComp _guts;

		#region private members
		private Border3DStyle _borderStyle = Border3DStyle.Adjust;
		/// <summary>
		/// True only while hosted by a combo box or keypad; TearDownControl clears it so teardown
		/// runs once.
		/// </summary>
		private bool _isChild= false;
		private TeltaNexComboBox _comboParent;
		private TELTANEX.VALRIBEX.Controls.Keypad.TeltaNexKeyPad _keyPadParent;
		#endregion

		private Color _selectedItemColor;
		
		public event System.EventHandler SelectedIndexChanged; 
				
		public TeltaNexListBox() 
		{
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor,true);
			// _guts must exist before the color, font and size assignments below, because those
			// property setters and OnSizeChanged forward to it.
			_guts= new ListBoxComp(this, BORDER, SCROLL);

			// When CreatingControlOnCCPanel is set, the control gets a black 144 by 152 look with
			// an orange selection; otherwise it shows black text on white at 120 by 150 with the
			// system highlight color.
			if( CreatingControlOnCCPanel  )
			{
				_selectedItemColor= Color.FromArgb(225,112,0);
				this.Size= new Size(144,152);
				this.BackColor= Color.Black;
				this.ForeColor= Color.WhiteSmoke;			
			}
			else
			{
				_selectedItemColor= SystemColors.Highlight;
				this.Size= new Size(BASE_WIDTH,BASE_HEIGHT);
				this.BackColor=		Color.White;
				this.ForeColor=		Color.Black;						
			}
			this.Font= new Font("Microsoft Sans Serif", 8);
			
			// Starts empty rather than null, so item counts read as zero until a list is assigned.
			m_useList= new DiscreteItem[0];

			this._controlType = eControlCompatibility.Numeric | eControlCompatibility.Text;
			this._SupportedMorphTypes = new Type[] { typeof(TeltaNexComboBox), typeof(TeltaNexRadBtns) };
            this.HelpLink = "List_Box.htm";
        }

		/// <summary>
		/// Built as a combo box drop-down: hover highlighting is on, and drawing uses the combo's
		/// selected item color.
		/// </summary>
		public TeltaNexListBox(TeltaNexComboBox combo) : this() 
		{
			_isChild= true;
			_guts.MouseHoverHighlight= true;
			_comboParent= combo;
		}

		/// <summary>
		/// Built for a keypad; hover highlighting is not turned on here.
		/// </summary>
		public TeltaNexListBox(TELTANEX.VALRIBEX.Controls.Keypad.TeltaNexKeyPad keyPad)
			: this()
		{
			_isChild = true;
			_keyPadParent = keyPad;
		}

#region design-time properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override double Version
        {
            get { return 1.2; }
        }

		[Browsable(false)]  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName { get { return "List Box"; } }

		[Browsable(false)]  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("\t\t\t\tList Box")] [DisplayName("Selected Index")] [PropertyOrder(100)]
		[Description("Selected Index")]
		[DefaultValue(-1)]
		public override int SelectedIndex
		{
			get { return _guts.SelectedIndex; }

			// The notifications run even when the value is unchanged, so picking the current item
			// again still closes a child list.
			set
			{ 
				if (_guts.SelectedIndex != value) 
				{
					_guts.SelectedIndex = value;
				}
												
				// listin to ourselves
				this.SelectChanged(null, null);

				// let our other event listeners know as well
				if (this.SelectedIndexChanged != null)
					this.SelectedIndexChanged(this, new System.EventArgs());

				// A parented child list closes after any selection; a standalone list only
				// repaints.
				if( _isChild && this.Parent!=null )
				{
					TearDownControl();
				}
				else
				{
					this.InvalidateEx();
				}
			}
		}

		[Browsable(false)]  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int CtrlItemCount
		{
			get { return _guts.Items.Count;}
		}

		[Category("\t\t\t\tList Box")] [DisplayName("Background Color")] [PropertyOrder(120)]
		[Description("The background color of the text area.")]
		[DefaultValue(typeof(Color),"White")]
		public override System.Drawing.Color BackColor
		{
			get { return base.BackColor; }
			
			set 
			{ 
				base.BackColor = value;
				// The color goes to both the control and the component, then the control repaints.
				_guts.BackColor= value;
				this.InvalidateEx();
			}
		}

		[Category("\t\t\t\tList Box")] [DisplayName("Text Color")] [PropertyOrder(130)]
		[Description("The color of the text.")]
		[DefaultValue(typeof(Color),"Black")]
		public override System.Drawing.Color ForeColor
		{
			get { return base.ForeColor; }
			
			set 
			{ 
				// Transparent is ignored and the previous color stays. The component gets the
				// color after AdjustColor with greyMatrix, not the raw value.
				if( value != Color.Transparent )
				{
					base.ForeColor = value;

					_guts.ForeColor = AdjustColor(value,greyMatrix);
					this.InvalidateEx();
				}
			}
		}

		[Category("\t\t\t\tList Box")] [DisplayName("Font")] [PropertyOrder(140)]
		[Description("The font of the text.")]
		[DefaultValue(typeof(Font), "Microsoft Sans Serif")]
		[TypeConverter(typeof(TeltaNexFontContverter)),Editor(typeof(FontEditor), typeof(UITypeEditor))]
		public override System.Drawing.Font Font
		{
			get { return base.Font;	}

			set 
			{
				base.Font = value;
				_guts.Font= value;
				this.InvalidateEx();
			}
		}

		[Browsable(false)]  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int IdealHeight
		{
			get
			{
				// Example: 5 items with a 13-pixel font give 5*13+2*2 = 69; 20 items give 264,
				// which is capped to 150.
				int itemCount= (m_useList !=null ? m_useList.Length : 0);
				int height= itemCount*Font.Height + 2*BORDER;
				return height > BASE_HEIGHT ? BASE_HEIGHT : height; 
			}
		}

		[TeltaNexCopyPasteProperty(false)]
        [DefaultValue(typeof(Size), "150,120")]
        public override Size ControlSize
		{
			get { return base.ControlSize;	}
			// Keeps the component's size equal to the control size.
			set	{ base.ControlSize = value; _guts.Size= value;}
		}

		[Browsable(true)]
		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(200)]
		[DisplayName("Tool Tip Text")]
		[Description("Tool tip text which will appear when a mouse hovers over the control.")]
		public override string ToolTipText
		{
			get {return base.ToolTipText;}
			set 
			{
				base.ToolTipText= value;
			}
		}

		[Browsable(true)]
		[Category("\t\t\t\t\tList Box")]
		[PropertyOrder(150)]
		[DisplayName("Border Style")]
		[Description("The border style.")]
		[DefaultValue(typeof(Border3DStyle),"Adjust")]
		public Border3DStyle Border3DStyle
		{
			get { return _borderStyle;	}

			set	
			{
				_borderStyle = value;
				this.InvalidateEx();
			}
		}

		[Category("\t\t\t\t\tList Box")]
		[PropertyOrder(150)]
		[DisplayName("Selected Item Color")]
		[Description("Selected item color.")]
		public Color SelectedItemColor
		{
			get { return _selectedItemColor; }
			
			set
			{
				_selectedItemColor= value;
				this.InvalidateEx();
			}
		}
#endregion

		#region CC panel drag overrides
		/// <summary>
		/// Renders background, items and highlight into an off-screen bitmap the size of the
		/// control, then copies it onto the target graphics unscaled.
		/// </summary>
		public override void Draw(Graphics gr)
		{
			this.UndoExTransparentStyle();
			// write to bitmap
			Bitmap bitmap = new Bitmap(this.Width, this.Height);
			Graphics dc = Graphics.FromImage(bitmap);
			DrawBackground(bitmap, dc);
			DrawFast(dc);
			DrawHighlightImage(dc, bitmap, this.ClientRectangle);
			gr.DrawImageUnscaled(bitmap,this.ClientRectangle);
			// destroy dc resources
			dc.Dispose();
			bitmap.Dispose();
		}
		#endregion CC panel drag overrides

		#region IDrawFastControl Members

		public void DrawFast(Graphics dc)
		{
			// Outside design mode the background is painted first, using the highlighted variant
			// with 0.05 while the mouse hovers.
			if( !this.DesignMode )
			{
				if (this.MouseHovering)
				{
					this.DrawFastBackgroundHighlighted(dc,0.05f);
				}
				else
				{
					this.DrawFastBackground(dc);
				}
			}
			
			if( _comboParent != null )
				_guts.DrawFast(dc, _comboParent.SelectedItemColor);
			else
				_guts.DrawFast(dc, SelectedItemColor);

			// Width-1 and Height-1 keep the outline's right and bottom edges inside the control.
			Rectangle rect= new Rectangle(0, 0, Width-1, Height-1);
			if( this.MouseHovering )
				dc.DrawRectangle(SystemPens.GradientActiveCaption, rect);
			else
				dc.DrawRectangle(SystemPens.GradientInactiveCaption, rect);

			ControlPaint.DrawBorder3D(dc, this.ClientRectangle, _borderStyle);

			// Attach-state and mixed-state icons are skipped when the list is hosted by a combo
			// box.
			if( !OverrideAlert && _comboParent == null )
			{
				if ( _controlAttachMode == ControlAttachMode.Attached )
					dc.DrawImage(AlertIcon,BORDER,BORDER);
				else if ( _controlAttachMode == ControlAttachMode.Detached ) 
					dc.DrawImage(AlertIconRed,BORDER,BORDER); 
			}
			if (MixedState && _comboParent == null)
			{
				dc.DrawImage(AlertIconMixed, BORDER + 2, BORDER + 2, AlertIconMixed.Width, AlertIconMixed.Height);
			}
		}

		#endregion

		public override void StateVariableAccessChanged()
		{
			base.StateVariableAccessChanged();
			// Reapplies the grey adjustment to the text color after the access state changes.
			_guts.ForeColor = AdjustColor(this.ForeColor, greyMatrix);
		}
		
		#region Event Handlers
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			_guts.Size= this.Size;
		}
		#endregion Event Handlers
		
		#region internal

		protected override void RefreshCtrlList()
		{
			List<DiscreteItem> list = new List<DiscreteItem>();

			// An unreadable control or an empty use list gives an empty item list, so no items
			// show.
			if( this.IsReadable && m_useList !=null && m_useList.Length > 0 )
				for( int i = 0; i < m_useList.Length; i++ )
				{
					list.Add(m_useList[i]);
				}

			_guts.Items= list;
			this.InvalidateEx();
		}
		#endregion

		#region TeltaNexUserControlFlags Members
		private void TearDownControl()
		{
			// Closing the host form takes the focus from this list; once torn down it is no longer
			// a child, so OnLostFocus does not close the form again while it is closing.
			_isChild= false;
			if( _comboParent != null )
				_comboParent.ListBoxTeardown();
			else if( _keyPadParent != null)
				_keyPadParent.ListBoxTeardown();
			DetachBandwidthHandler();
			_StateVariableItems.Clear();
			if( this.ParentForm!=null )
				this.ParentForm.Close();
		}
		#endregion

		#region event handling overrides

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
		
			// Left clicks reach the component only when the control is writeable and
			// IsControlLeftClicked() is false; mouse up, move and wheel events are always
			// forwarded.
			if ( this.IsWriteable )
			{
				if ( e.Button == MouseButtons.Left &&  !IsControlLeftClicked())
				{
					_guts.OnMouseDown(e);
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_guts.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			_guts.OnMouseMove(e);
		}
	
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			_guts.OnMouseWheel(e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Escape tears down a child list but still goes on to the component's key handling and
			// then the base.
			if( keyData == Keys.Escape && _isChild )
			{
				TearDownControl();
			}

			if( _guts.ProcessDialogKey(keyData) )
				return true;
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			
			if( _isChild )
			{
				TearDownControl();
			}
		}
		#endregion

		#region serialization methods
		public override ArrayList HiddenProperties
		{
			get 
			{
				// Names are appended to the list returned by the base; nothing stops a name
				// appearing twice.
				ArrayList list= base.HiddenProperties;
				list.Add("AccessibleDescription");
				list.Add("AccessibleName");
				list.Add("AccessibleRole");
				list.Add("RightToLeft");
				list.Add("AllowDrop");
				list.Add("ContextMenu");
				list.Add("Enabled");
				list.Add("ImeMode");
				list.Add("Locked");
				list.Add("CausesValidation");
				list.Add("Modifiers");
				list.Add("AutoScroll");
				list.Add("AutoScrollMargin");
				list.Add("AutoScrollMinSize");
				list.Add("Cursor");
				list.Add("Visible");
				list.Add("DynamicProperties");
				list.Add("Tag");
				list.Add("DataBindings");
				list.Add("Anchor");
				list.Add("Dock");
				list.Add("DockPadding");
				list.Add("BackgroundImage");
				list.Add("BackgroundImageInfo");
				list.Add("ListCount");
				list.Add("ItemHeight");
				
				return list;
			}
		}

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			// Hashtable.Add throws if the base has already written one of these keys.
			h.Add("Version", Version.ToString());
			h.Add("BorderStyle", _borderStyle.ToString());
			h.Add("SelectedItemColor",Safe.FromColor(this.SelectedItemColor));
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			// The current border style and selection color are passed to Safe.ToEnum and
			// Safe.ToColor as fallbacks.
			_borderStyle= (Border3DStyle) Safe.ToEnum(typeof(Border3DStyle),h["BorderStyle"],_borderStyle);
			_selectedItemColor= Safe.ToColor(h["SelectedItemColor"], _selectedItemColor);

			// Rebuilds the items after reading, so the component reflects the loaded state.
			RefreshCtrlList();
		}

		public override void MorphMe(TeltaNexControl srcCtrl)
		{
			base.MorphMe(srcCtrl);

			if (srcCtrl is TeltaNexComboBox)
			{
				TeltaNexComboBox comboBox = (TeltaNexComboBox)srcCtrl;
			}
			else if (srcCtrl is TeltaNexRadBtns)
			{
				TeltaNexRadBtns radButtons = (TeltaNexRadBtns)srcCtrl;

			}
		}

		#endregion serialization methods
	}
	#endregion
}
