/*
 * Shows an LED-style trigger that re-evaluates a logic statement once per second and displays one
 * of two indication items, active or inactive, each with a backing colour, image and label. A
 * WinForms timer is started from OnParentChanged or DrawBang. Each tick runs TriggerEvent, which
 * creates the RuleEngine on first use, evaluates _statement, points _currentIndicationItem at the
 * matching item and repaints. Painting goes Draw, DrawFast, DrawIndicator, DrawIndicationItem, and
 * SetTextOffset places the label from _textOffset, which is recomputed from measured text on
 * resize and whenever an indication item changes. Simple settings go through a Hashtable; the two
 * items and the statement go to XML under the tag TeltaNexPresetTrigger_1.1, and
 * ReadComplexProperties must see that same tag.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
	#region Atributes
	[
	ToolboxName("LED - Preset Trigger"),
	ToolboxOrder(53),
	ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Logic Trigger.bmp"),
	Designer(typeof(TeltaNexBaseDesigner)),
	Description("Preset Trigger Control")
	]
	[TeltaNexControlAttribute]
	#endregion
	public class TeltaNexPresetTrigger : TeltaNexSVControl, IDrawFastControl, IPresetTriggerLogicSupport
	{
		/// <summary>
		/// Sentinel returned by StateCacheUnused; Attached writes it into every state variable's
		/// stateCache.
		/// </summary>
		protected const float m_stateCacheUnused = -1.0f;
		/// <summary>
		/// Saved under the "TriggerName" key; set to null when Statement is assigned null.
		/// </summary>
		private string _triggerName = "";
		/// <summary>
		/// Created only when needed, by OnParentChanged or DrawBang; each tick calls TriggerEvent;
		/// torn down in Dispose.
		/// </summary>
		private System.Windows.Forms.Timer _timer;
		/// <summary>
		/// Top-left corner used to place the label; while centering is on it is recomputed from the
		/// measured default text size.
		/// </summary>
		private System.Drawing.Point _textOffset;
		/// <summary>
		/// Evaluated on every tick; its IsEnabled backs TriggerEnabled and is saved as "Enabled".
		/// The Statement setter replaces null with a new instance, so the getters can use it
		/// without a null check.
		/// </summary>
		private LogicStatement _statement = new LogicStatement();
		private ControlAttachMode _systemFunctionAttachMode;
		/// <summary>
		/// Created on the first timer tick and disposed in Dispose.
		/// </summary>
		private RuleEngine _ruleEngine;
		/// <summary>
		/// These operators are static, so all instances share them, and every constructor call
		/// rebinds them to the newest instance's _comparisons.
		/// </summary>
		private static Operator _greaterThan;
		private static Operator _lessThan;
		private static Operator _greaterThanOrEqualTo;
		private static Operator _lessThanOrEqualTo;
		private static Operator _equalTo;
		private static Operator _notEqualTo;
		public DelegateTriggerEvent _delegateTriggerEvent;
		public DelegateThreadFinished _delegateThreadFinished;
		private bool _enableTextCentering = true;
		/// <summary>
		/// Timer period in milliseconds, so the statement is evaluated once per second.
		/// </summary>
		private readonly int TIMER_INTERVAL = 1000;

		#region Color Indications
		/// <summary>
		/// Supplies the comparison methods that the static Operator delegates wrap.
		/// </summary>
		private Comparisions _comparisons = new Comparisions();
		protected StateIndicationItem _activeIndicationItem;
		protected StateIndicationItem _deactivationIndicationItem;
		/// <summary>
		/// Always refers to either _activeIndicationItem or _deactivationIndicationItem; it is the
		/// only item that gets drawn.
		/// </summary>
		protected StateIndicationItem _currentIndicationItem;
		protected static ImageInfoItem _onImageInfo;
		protected static ImageInfoItem _offImageInfo;
		#endregion

		#region ctor(s) and dtor

		/// <summary>
		/// Builds both indication items, chooses images and starting size by the panel type, and
		/// binds the comparison operators.
		/// </summary>
		public TeltaNexPresetTrigger()
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			_controlType = eControlCompatibility.Numeric | eControlCompatibility.Text | eControlCompatibility.ReadOnly;
			
			ImageLibrarian il = ImageLibrarian.Instance;
			_activeIndicationItem = new StateIndicationItem();
			_activeIndicationItem.StateName = "Active";
			_activeIndicationItem.LabelText = "";
			_activeIndicationItem.LabelColor = Color.White;
			_activeIndicationItem.BackingColor = Color.Transparent;
			_activeIndicationItem.ObsoleteStateValue = "1";
			
            _deactivationIndicationItem = new StateIndicationItem();
			_deactivationIndicationItem = new StateIndicationItem();
			_deactivationIndicationItem.StateName ="Deactivate";
			_deactivationIndicationItem.LabelText = "";
			_deactivationIndicationItem.LabelColor = Color.White;
			_deactivationIndicationItem.BackingColor = Color.Transparent;
			_deactivationIndicationItem.ObsoleteStateValue = "1";

			// The control shows the inactive state until the first tick evaluates the statement.
			_currentIndicationItem = _deactivationIndicationItem;

			// Controls created on the CC panel get 15x15 and the alternate LED images; otherwise
			// the size is 108x33, which matches ControlSize's DefaultValue.
			if (TeltaNexControl.CreatingControlOnCCPanel)
			{
				_activeIndicationItem.BackingImageInfo = il.LookupResource("TELTANEX.VALRIBEX.Controls.Images.LEDTriggerOn.png", ResType.THIS_DLL);
				_deactivationIndicationItem.BackingImageInfo = il.LookupResource("TELTANEX.VALRIBEX.Controls.Images.LEDTriggerOff.png", ResType.THIS_DLL);
				Size = new System.Drawing.Size(15, 15);
			}
			else
			{
				_activeIndicationItem.BackingImageInfo = il.LookupResource("TELTANEX.VALRIBEX.Controls.Images.TriggerLedOn.png", ResType.THIS_DLL);
				_deactivationIndicationItem.BackingImageInfo = il.LookupResource("TELTANEX.VALRIBEX.Controls.Images.TriggerLedOff.png", ResType.THIS_DLL);
				Size = new System.Drawing.Size(108, 33);
			}

			BackColor = Color.Transparent;

			_greaterThan = new Operator(this._comparisons.GreaterThan);
			_lessThan = new Operator(this._comparisons.LessThan);
			_greaterThanOrEqualTo = new Operator(this._comparisons.GreaterThanOrEqualTo);
			_lessThanOrEqualTo = new Operator(this._comparisons.LessThanOrEqualTo);
			_equalTo = new Operator(this._comparisons.EqualTo);
			_notEqualTo = new Operator(this._comparisons.NotEqualTo);
			this.HelpLink = "Preset_Trigger.htm";
		}

		/// <summary>
		/// Null checks are needed because the timer and rule engine exist only after the control
		/// went live or ticked. The sound of the statement is stopped before the timer is torn
		/// down.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_statement != null && 
					_statement.SoundItem != null && 
					_statement.SoundItem.Sound != null)
				{
					_statement.SoundItem.Stop();
				}

				if (_timer != null)
				{
					_timer.Stop();
					// The Tick handler is removed and the field nulled, so this timer can no
					// longer reach TriggerEvent.
					_timer.Tick -= new EventHandler(this.TriggerEvent);
					_timer.Dispose();
					_timer = null;
				}

				if (_ruleEngine != null)
				{
					_ruleEngine.Dispose();
					_ruleEngine = null;
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Properties
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override double Version
		{
			get
			{
				// Matches the "_1.1" suffix of the tag written by WriteComplexProperties and
				// checked by ReadComplexProperties.
				return 1.1;
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(typeof(string), "Preset Trigger")
		]
		public override string HappyClassName
		{
			get
			{
				return "Preset Trigger";
			}
		}

		[
		TeltaNexCopyPasteProperty(false),
		DefaultValue(typeof(Size), "108,33")
		]
		public override System.Drawing.Size ControlSize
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

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string TriggerName
		{
			get
			{
				return _triggerName;
			}
			set
			{
				_triggerName = value;
			}
		}

		[
		TypeConverter(typeof(PresetTriggerConverter)),               
		Editor(typeof(PresetTriggerEditor), typeof(System.Drawing.Design.UITypeEditor)),
		DisplayName("Event"),
		Description("Use the Rule Wizard to configure the event for this control."),
		Category("\t\t\t\t\t\tTrigger"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		PropertyOrder(200)
		]
		public TeltaNexSVControl ThisPresetTrigger
		{
			// Returns the control itself so that PresetTriggerEditor and PresetTriggerConverter
			// work on the whole trigger; the setter ignores any assignment.
			get
			{
				return this;
			}
			set{}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool TriggerActive
		{
			get
			{
				return _statement.Active;
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public LogicStatement Statement
		{
			get
			{
				return _statement;
			}
			set
			{
				// A null value becomes a fresh LogicStatement and the trigger name is cleared,
				// keeping _statement non-null for TriggerActive, TriggerEnabled and the tick.
				_statement = value;
				if (value == null)
				{
					_statement = new LogicStatement();
					_triggerName = null;
				}
			}
		}
		
		[
		Description("The offset for the text."),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Text Offset"),
		PropertyOrder(210)
		]
		public System.Drawing.Point TextOffset
		{
			get
			{
				return _textOffset;
			}
			set
			{
				_textOffset = value;
				this.InvalidateEx();
			}
		}

		[
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Center Text"),
		DefaultValue(typeof(bool), "true"),
		Description("Centers the text onto the control."),
		PropertyOrder(218)
		]
		public bool EnableTextCentering
		{
			get
			{
				return _enableTextCentering;
			}
			set
			{
				_enableTextCentering = value;
				
				// Centering offsets are derived from the measured default text. For example, in a
				// 108x33 control with a 24x13 measurement, the offset is ((108-24)/2, (33-13)/2) =
				// (42, 10). Turning centering off leaves the last offset in place.
				SizeF size = ComputeDefaultTextSize(null);
				if (value)
				{
					_textOffset.X = (int) ((this.Width - size.Width) / 2);
					_textOffset.Y = (int) ((this.Height - size.Height) / 2);
				}
				// Makes the grid show the recomputed offset; DynamicHiddenProperties also hides
				// TextOffset while centering is on.
				this.RefreshPropertyGrid();
				InvalidateEx();
			}
		}

		#region Color Indications
		[
		Category("\t\t\t\tIndication"),
		DisplayName("Active"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Editor(typeof(StateIndicationEditor), typeof(UITypeEditor)),
		TypeConverter(typeof(IHProStateIndicationConverter)),
		Description("Sets the Control Label, Label Color, Background Color, and Background Image for the Active State."),
		PropertyOrder(412)
		]
		public StateIndicationItem ActiveIndicationItem
		{
			get
			{
				return _activeIndicationItem;
			}
			set
			{
				// Stores a new item built from value rather than the editor's instance. The offset
				// is re-centered whether or not centering is enabled, because the active label is
				// the text that ComputeDefaultTextSize measures.
				_activeIndicationItem = new StateIndicationItem(value);
				
				SizeF size = ComputeDefaultTextSize(null);
				_textOffset.X = (int) ((this.Width - size.Width) / 2);
				_textOffset.Y = (int) ((this.Height - size.Height) / 2);
				InvalidateEx();
			}
		}

		[
		Category("\t\t\t\tIndication"),
		DisplayName("Inactive"),
		Description("Sets the Control Label, Label Color, Background Color, and Background Image for the Inactive State."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		TypeConverter(typeof(IHProStateIndicationConverter)),
		Editor(typeof(StateIndicationEditor), typeof(UITypeEditor)),
		PropertyOrder(413)
		]
		public StateIndicationItem DeacticationIdicationItem
		{
			get
			{
				return _deactivationIndicationItem;
			}
			set
			{
				_deactivationIndicationItem = new StateIndicationItem(value);
				// Also makes the new inactive item current, so the control shows it until the next
				// tick. The Active setter does not touch _currentIndicationItem.
				_currentIndicationItem = _deactivationIndicationItem;

				SizeF size = ComputeDefaultTextSize(null);
				_textOffset.X = (int) ((this.Width - size.Width) / 2);
				_textOffset.Y = (int) ((this.Height - size.Height) / 2);
				InvalidateEx();
			}
		}
		#endregion

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public ControlAttachMode SystemFunctionAttachMode
		{
			get
			{
				return _systemFunctionAttachMode;
			}
			set
			{
				_systemFunctionAttachMode = value;
			}
		}

		[
		Category("\t\t\t\tIndication"),
		DisplayName("Enabled"),
		Description("Determines if the trigger is enable or disabled"),
		DefaultValue(typeof(bool), "true"),
		PropertyOrder(413)
		]
		public bool TriggerEnabled
		{
			get
			{
				return _statement.IsEnabled;
			}
			set
			{
				_statement.IsEnabled = value;
			}
		}
		
		#endregion

		#region Overrides
		/// <summary>
		/// At run time a live control that has a parent starts the evaluation timer once. Under a
		/// designer host it adds a "Reset Size" verb, after checking the existing verbs by text,
		/// because the parent can change more than once.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			
			if (!this.DesignMode)
			{
				if (LiveControl && (this.Parent != null))
				{
					if(_timer == null)
					{	
						_timer = new System.Windows.Forms.Timer();
						_timer.Tick += new EventHandler(TriggerEvent);
						_timer.Interval = TIMER_INTERVAL;
						_timer.Start();
					}
				}
			}
			
			// Container is an IDesignerHost only while the control sits in a designer; otherwise
			// the verb step is skipped.
			IDesignerHost host = this.Container as IDesignerHost;
			if (host != null)
			{
				IDesigner dsgr = host.GetDesigner(this);
				if (dsgr != null)
				{
					bool verbExists = false;
					foreach (DesignerVerb verb in dsgr.Verbs)
					{
						if (verb.Text == "Reset Size")
						{
							verbExists = true;
							break;
						}
					}
					if (!verbExists)
					{
						dsgr.Verbs.Insert(0, new DesignerVerb("Reset Size", new EventHandler(this.ResizeControl)));
					}
				}
			}					
		}

		protected override void OnResize(EventArgs e)
		{
			// The offset is updated before base.OnResize, so the ResizeRedraw repaint already uses
			// the new position.
			if (_enableTextCentering)
			{
				SizeF defaultSize = ComputeDefaultTextSize(null);
				_textOffset.X = (int) ((this.Width - defaultSize.Width) / 2);
				_textOffset.Y = (int) ((this.Height - defaultSize.Height) / 2);
			}

			base.OnResize (e);
		}
		#endregion

		#region Misc
		/// <summary>
		/// Measures the active label, or a sample string when that label is empty. When no Graphics
		/// is passed, it measures on a temporary 32bpp bitmap of the control's size and disposes it
		/// afterwards.
		/// </summary>
		protected SizeF ComputeDefaultTextSize(Graphics dc)
		{
			Bitmap image = null;
			if (dc == null)
			{
				image = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb);
				dc = Graphics.FromImage(image);
			}
			string compareText;
			if ((_activeIndicationItem != null)  && (_activeIndicationItem.LabelText != ""))
			{
				compareText = _activeIndicationItem.LabelText;
			}
			else
			{
				// Sample text that gives a representative label width and height when the active
				// item has no label.
				compareText = "XpX";
			}

			SizeF defaultSize = dc.MeasureString(compareText, this.Font);			
			// Only the bitmap and Graphics created here are disposed; a Graphics supplied by the
			// caller is left open.
			if (image != null)
			{
				dc.Dispose();
				image.Dispose();
			}
			return defaultSize;
		}

		/// <summary>
		/// Handler for the "Reset Trigger" menu item. It resets the statement in the engine, if one
		/// exists yet, and shows the inactive item until the next tick evaluates the statement
		/// again.
		/// </summary>
		private void ResetTrigger(object sender, EventArgs e)
		{
			if (_ruleEngine != null)
			{
				_ruleEngine.ResetEvent(_statement);
			}
			_currentIndicationItem = _deactivationIndicationItem;
			InvalidateEx();
		}

		#endregion

		/// <summary>
		/// Composes background, indicator and highlight on an offscreen bitmap of the control's
		/// size, then copies it unscaled to the target Graphics.
		/// </summary>
		public override void Draw(Graphics gr)
		{
			this.UndoExTransparentStyle();

			Bitmap image = new Bitmap(this.Width, this.Height);
			Graphics grd = Graphics.FromImage(image);
			this.DrawBackground(image, grd);
			DrawFast(grd);
			this.DrawHighlightImage(grd, image, this.ClientRectangle); 
			gr.DrawImageUnscaled(image, this.ClientRectangle);
			grd.Dispose();
			image.Dispose();
		}

		/// <summary>
		/// The fast background is painted only at run time. The StringFormat centers the label only
		/// when centering is on. DrawBang runs last, so the alert icons sit on top.
		/// </summary>
		public void DrawFast(System.Drawing.Graphics dc)
		{
			if (!this.DesignMode)
			{
				this.DrawFastBackground(dc);
			}
			
			SolidBrush brush = new SolidBrush(this.AdjustColor(this.ForeColor, greyMatrix));

			StringFormat sf = new StringFormat();
            if (_enableTextCentering)
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
            }
            // DrawIndicator does not read its state argument; it always draws
            // _currentIndicationItem.
            DrawIndicator(0, dc, this.ClientRectangle, sf);
			brush.Dispose();
			sf.Dispose();
			DrawBang(dc);
		}
		
		public void DrawIndicator(int state, Graphics dc, Rectangle rect, StringFormat stringFormat)
		{
			SolidBrush currentBrush = new SolidBrush(_currentIndicationItem.LabelColor);
			DrawIndicationItem(_currentIndicationItem, dc, rect, stringFormat, currentBrush);
			currentBrush.Dispose();

			// When focus cues are on and the control has focus, a focus rectangle is drawn 4
			// pixels inside each edge.
			if (SeeFocus && this.Focused)
			{
				Rectangle myRectangle = new Rectangle(0,0,this.Width,this.Height);
				myRectangle.Inflate(-4,-4);
				ControlPaint.DrawFocusRectangle(dc,myRectangle);
			}	
		}

		/// <summary>
		/// Fills the rectangle with the backing colour and stretches the backing image over the
		/// client area. A disabled statement draws the image through greyAttr; otherwise
		/// DrawGreyedImage draws it. The label goes last, inside the rectangle from SetTextOffset.
		/// </summary>
		private void DrawIndicationItem(StateIndicationItem item, System.Drawing.Graphics dc, System.Drawing.Rectangle rect, System.Drawing.StringFormat stringFormat, System.Drawing.SolidBrush brush)
		{
			dc.FillRectangle(new SolidBrush(item.BackingColor), rect);

			if (item.BackingImage != null)
			{
				if (!_statement.IsEnabled)
				{
					dc.DrawImage(item.BackingImage, this.ClientRectangle, 0, 0, item.BackingImage.Width, item.BackingImage.Height, GraphicsUnit.Pixel, greyAttr);
				}
				else
				{
					this.DrawGreyedImage(dc, item.BackingImage, this.ClientRectangle);
				}
			}

			Rectangle drawingRect = this.SetTextOffset(item.LabelText, dc);
			dc.DrawString(item.LabelText, this.Font, brush, drawingRect, stringFormat);
		}

		/// <summary>
		/// Returns the rectangle for the label, or an empty rectangle when the label is null or
		/// empty. With centering on, the real text is centered on the point that the default text's
		/// box is centered on. With centering off, the box starts at TextOffset and has the
		/// control's full size.
		/// </summary>
		private Rectangle SetTextOffset(System.String labelText, Graphics dc)
		{
			string sdata = labelText;
			if (sdata != null && sdata != "")
			{
				Rectangle boundingRectangle;
				if (_enableTextCentering)
				{
					SizeF textSize = dc.MeasureString(sdata, this.Font);

					SizeF defaultSize = ComputeDefaultTextSize(dc);

					// note: textOffset.X is really just Root.Left
					float halfDefaultWidth = _textOffset.X + (defaultSize.Width / 2.0f);
					float halfDefaultHeight = _textOffset.Y + (defaultSize.Height / 2.0f);

					// compute a proper offset to the upper left corner of the text rectangle to position
					// the text at the center of the control (accounting for the actual text size being longer and/or taller than the default)
					int newOffsetX = (int)(halfDefaultWidth - (textSize.Width / 2.0f));
					// Example: offset (42,10) and default size 24x13 give a center of (54, 16.5).
					// A 40x13 label then starts at ((int)(54-20), (int)(16.5-6.5)) = (34, 10).
					// Negative results are clamped to 0 just below.
					int newYOffset = (int)(halfDefaultHeight - (textSize.Height / 2.0f));

					if (newOffsetX < 0)
					{
						newOffsetX = 0;
					}

					if (newYOffset < 0)
					{
						newYOffset = 0;
					}

					int lines = 0;

					#region Handle the case when the text is too wide to fix in the control
					if (textSize.Width > this.Width)
					{
						// a guess to see how many lines to account for is this:
						lines = (int) Math.Round((double)(textSize.Width / this.Width), MidpointRounding.AwayFromZero);
						textSize.Width = this.Width - 3;
					}
					else
					{
						// Three pixels of slack so that text that fits is not clipped or wrapped
						// by the measured width.
						textSize.Width += 3;
					}

					if (textSize.Height > this.Height)
					{
						textSize.Height = this.Height;
					}

					#endregion

					boundingRectangle = new Rectangle(newOffsetX, newYOffset - (int)(defaultSize.Height / 2 * lines), (int) textSize.Width, (int) textSize.Height + (int)defaultSize.Height * lines);
				}
				else
				{
					// A negative X offset is clamped in the field itself; Y is not clamped.
					if (_textOffset.X < 0)
					{
						_textOffset.X = 0;
					}
					Point offset = this.TextOffset;

					boundingRectangle = new Rectangle(offset.X, this.TextOffset.Y, this.Width, this.Height);
				}

				return boundingRectangle;
			}
			return new Rectangle(0,0,0,0);
		}

		/// <summary>
		/// Unless alerts are overridden, draws the attached or detached alert icon at the top
		/// right. It keeps the evaluation timer running, and draws the mixed-state icon at (4,4)
		/// when MixedState is set.
		/// </summary>
		public void DrawBang(Graphics dc)
		{
			if (!this.OverrideAlert)
			{
				if (_controlAttachMode == ControlAttachMode.Attached)
				{
					dc.DrawImage(this.AlertIcon, this.Width - AlertIcon.Width - 2, 2);
					if ((_timer != null) && !_timer.Enabled)
					{
						_timer.Stop();
					}
				}
				else if (_controlAttachMode == ControlAttachMode.Detached)
				{
					dc.DrawImage(this.AlertIconRed, this.Width - AlertIcon.Width - 2, 2);
					if ((_timer != null) && !_timer.Enabled)
					{
						_timer.Stop();
					}
				}
			}
			// Outside design mode and unless detached, a missing or stopped timer is replaced by a
			// new one that ticks TriggerEvent every TIMER_INTERVAL ms; a running timer is left as
			// it is.
			if (_controlAttachMode != ControlAttachMode.Detached)
			{
				if (!this.DesignMode)
				{
					if ((_timer == null) || !_timer.Enabled)
					{
						_timer = new System.Windows.Forms.Timer();
						_timer.Tick += new EventHandler(TriggerEvent);
						_timer.Interval = TIMER_INTERVAL;
						_timer.Start();
					}
				}
			}

			if (MixedState)
			{
				dc.DrawImage(AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
			}
		}

		/// <summary>
		/// Handler for the "Reset Size" designer verb. It sizes the control to the current item's
		/// backing image and records a ControlSize undo action holding the old and new sizes. It
		/// does nothing when there is no image, and it casts Container to the designer host.
		/// </summary>
		private void ResizeControl(object sender, EventArgs args)
		{
            if (_currentIndicationItem.BackingImage != null)
            {
                	Size prevSize = this.Size;
                
                    this.Size = this._currentIndicationItem.BackingImage.Size;

                    IDesignerHost host = (IDesignerHost) this.Container;
                    IUndoControl iUndoControl = (IUndoControl) host.GetService(typeof(IUndoControl));
                    iUndoControl.CreatePropertiesChangedAction(this, new PropertyChangedItem[] { new PropertyChangedItem("ControlSize", prevSize, this.Size) });
            }
		}

		/// <summary>
		/// The "Reset Trigger" item is added before base.SetupContextMenu adds the rest.
		/// </summary>
		public override void SetupContextMenu()
		{
			System.Windows.Forms.ToolStripMenuItem stripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			stripMenuItem.Text = "Reset Trigger";
			stripMenuItem.Click += new System.EventHandler(this.ResetTrigger);
			_contexMenuStrip.Items.Add(stripMenuItem);

			base.SetupContextMenu();
		}

		/// <summary>
		/// Opens a modal slider popup for this control's state variables in LED mode and disposes
		/// it once the dialog closes.
		/// </summary>
		private void MixedStateEditor(object sender, System.EventArgs e)
		{
			PopupMVSliders popupMVSliders = new PopupMVSliders();
			popupMVSliders.StateVariableItems = this.StateVariableItems;
			popupMVSliders.CallingControl = this;
			popupMVSliders.ControlPreferrence = PreferredControl.LED;
			popupMVSliders.Generate();
			popupMVSliders.ShowDialog();
			
			popupMVSliders.Dispose();
		}		

		#region Imaging
		/// <summary>
		/// For each indication item, a backing image without a handle (-1) is first registered with
		/// the librarian as a file resource. Then any valid handle is marked, after the base class
		/// has marked its own images.
		/// </summary>
		public override void MarkImages()
		{
			base.MarkImages();
			
			ImageLibrarian il = ImageLibrarian.Instance;
			//
			// Mark active indication backing image
			//
			if (_activeIndicationItem.BackingImage != null)
			{
				if (_activeIndicationItem.BackingImageHandle == -1)
				{
					ImageInfoItem info = il.LookupResource(_activeIndicationItem.BackingImage, ResType.FILE);
					_activeIndicationItem.BackingImageHandle = info.Handle;
				}
			}

			if (_activeIndicationItem.BackingImageHandle != -1)
			{
				il.MarkItem(_activeIndicationItem.BackingImageHandle);
			}

			//
			// Mark deactivation indication backing image
			//
			if (_deactivationIndicationItem.BackingImage != null)
			{
				if (_deactivationIndicationItem.BackingImageHandle == -1)
				{
					ImageInfoItem info = ImageLibrarian.Instance.LookupResource(_deactivationIndicationItem.BackingImage, ResType.FILE);
					_deactivationIndicationItem.BackingImageHandle = info.Handle;
				}
			}

			if (_deactivationIndicationItem.BackingImageHandle != -1)
			{
				il.MarkItem(_deactivationIndicationItem.BackingImageHandle);
			}
		}
		#endregion

		/// <summary>
		/// Timer tick handler. A true result from Evaluate shows the active item, and anything else
		/// shows the inactive item. The control is repainted on every tick, even when nothing
		/// changed.
		/// </summary>
		private void TriggerEvent(object sender, EventArgs e)
		{
			if (_ruleEngine == null)
			{
				_ruleEngine = new RuleEngine();
			}
			
			if (_ruleEngine.Evaluate(_statement))
			{
				_currentIndicationItem = _activeIndicationItem;
			}
			else
			{
				_currentIndicationItem = _deactivationIndicationItem;
			}

			InvalidateEx();
		}

		/// <summary>
		/// Writes the StateCacheUnused value (-1) into every state variable's cache before
		/// base.Attached runs.
		/// </summary>
		public override void Attached()
		{
            
            foreach (StateVariableItem item in this._StateVariableItems)
            {
                item.stateCache = this.StateCacheUnused;
            }
			base.Attached();
		}

		#region ICacheable Support
		[Browsable(false)]
		protected override float StateCacheUnused
		{
			get
			{
				return m_stateCacheUnused;
			}
		}
		#endregion

		#region Cutting & Pasting Support
		/// <summary>
		/// Adds this control's names to the list returned by the base class and returns that same
		/// list.
		/// </summary>
		public override ArrayList HiddenProperties
		{
			get
			{
				ArrayList hiddenProperties = base.HiddenProperties;
				hiddenProperties.Add("AccessibleDescription");
				hiddenProperties.Add("BackgroundImage");
				hiddenProperties.Add("BackColor");
				hiddenProperties.Add("BackgroundImageInfo");
				hiddenProperties.Add("AccessibleName");
				hiddenProperties.Add("AccessibleRole");
				hiddenProperties.Add("RightToLeft");
				hiddenProperties.Add("Font");
				hiddenProperties.Add("ForeColor");
				hiddenProperties.Add("AllowDrop");
				hiddenProperties.Add("ContextMenu");
				hiddenProperties.Add("Enabled");
				hiddenProperties.Add("ImeMode");
				hiddenProperties.Add("Locked");
				hiddenProperties.Add("CausesValidation");
				hiddenProperties.Add("Modifiers");
				hiddenProperties.Add("AutoScroll");
				hiddenProperties.Add("AutoScrollMargin");
				hiddenProperties.Add("AutoScrollMinSize");
				hiddenProperties.Add("Value");
				hiddenProperties.Add("TabIndex");
				hiddenProperties.Add("TabStop");
				hiddenProperties.Add("Cursor");
				hiddenProperties.Add("Visible");
				hiddenProperties.Add("DynamicProperties");
				hiddenProperties.Add("Tag");
				hiddenProperties.Add("DataBindings");
				hiddenProperties.Add("Anchor");
				hiddenProperties.Add("Dock");
				hiddenProperties.Add("DockPadding");
				hiddenProperties.Add("Format");
				hiddenProperties.Add("ResetParamString");

				return hiddenProperties;
			}
		}
		public override ArrayList FactoryHiddenProperties
		{
			get
			{
				ArrayList factoryHiddenProperties = base.FactoryHiddenProperties;
				return factoryHiddenProperties;
			}
		}
		/// <summary>
		/// TextOffset is hidden while centering is on, because the offset is then computed rather
		/// than set by the user.
		/// </summary>
		public override ArrayList DynamicHiddenProperties
		{
			get
			{
				ArrayList dynamicHiddenProperties = base.DynamicHiddenProperties;
				if (_enableTextCentering)
				{
					dynamicHiddenProperties.Add("TextOffset");
				}
				return dynamicHiddenProperties;
			}
		}
		#endregion Cutting & Pasting Support

		#region serialization routines
		/// <summary>
		/// Keys written here are the ones ReadProperties reads; Hashtable.Add throws if any key is
		/// already present.
		/// </summary>
		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			h.Add("TriggerName", this._triggerName);
			h.Add("TextOffset", TELTANEX.VALRIBEX.Utils.Safe.FromPoint(this._textOffset));
			h.Add("CenterText", this._enableTextCentering.ToString());
			h.Add("Enabled", this._statement.IsEnabled.ToString());
		}
		
		/// <summary>
		/// Every value falls back to its current field value when missing or unparseable. Centering
		/// is assigned to the field directly, so no re-centering happens during load.
		/// </summary>
		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			this._triggerName = TELTANEX.VALRIBEX.Utils.Safe.ToString(h["TriggerName"], this._triggerName);
			this._textOffset = TELTANEX.VALRIBEX.Utils.Safe.ToPoint(h["TextOffset"], this._textOffset);
			this._enableTextCentering = TELTANEX.VALRIBEX.Utils.Safe.ToBool(h["CenterText"], this._enableTextCentering);
			this._statement.IsEnabled = TELTANEX.VALRIBEX.Utils.Safe.ToBool(h["Enabled"], this._statement.IsEnabled);
		}
		
		/// <summary>
		/// Writes ComplexProperties, tagged with the version tag, containing IndicationItemList
		/// (the ActivationIndicationItem and DeactIndicationItem elements) followed by the
		/// statement's own XML. The Image attribute is written only when an item has a backing
		/// image, and it is registered first if it still has no handle.
		/// </summary>
		public override void WriteComplexProperties(XmlTextWriter w)
		{
			base.WriteComplexProperties(w);
			w.WriteStartElement("ComplexProperties");
			w.WriteAttributeString("Tag", "TeltaNexPresetTrigger_1.1");
			// Write Indication Items
			w.WriteStartElement("IndicationItemList");

			// Write activation indication item
			w.WriteStartElement("ActivationIndicationItem");
			w.WriteAttributeString("StateName", _activeIndicationItem.StateName);
			w.WriteAttributeString("LabelText", _activeIndicationItem.LabelText);
			w.WriteAttributeString("LabelColor", TELTANEX.VALRIBEX.Utils.Safe.FromColor(_activeIndicationItem.LabelColor));
			w.WriteAttributeString("BackingColor", TELTANEX.VALRIBEX.Utils.Safe.FromColor(_activeIndicationItem.BackingColor));
			if (_activeIndicationItem.BackingImage != null)
			{
				if (_activeIndicationItem.BackingImageHandle == -1)
				{
					ImageInfoItem tmpInfo =  ImageLibrarian.Instance.LookupResource(_activeIndicationItem.BackingImage, ResType.FILE);
					_activeIndicationItem.BackingImageHandle = tmpInfo.Handle;
				}
				w.WriteAttributeString("Image", _activeIndicationItem.BackingImageHandle.ToString());
			}
			w.WriteEndElement();

			// Write deactivation indication item
			w.WriteStartElement("DeactIndicationItem");
			w.WriteAttributeString("StateName", _deactivationIndicationItem.StateName);
			w.WriteAttributeString("LabelText", _deactivationIndicationItem.LabelText);
			w.WriteAttributeString("LabelColor", TELTANEX.VALRIBEX.Utils.Safe.FromColor(_deactivationIndicationItem.LabelColor));
			w.WriteAttributeString("BackingColor", TELTANEX.VALRIBEX.Utils.Safe.FromColor(_deactivationIndicationItem.BackingColor));
			if (_deactivationIndicationItem.BackingImage != null)
			{
				if (_deactivationIndicationItem.BackingImageHandle == -1)
				{
					ImageInfoItem tmpInfo = ImageLibrarian.Instance.LookupResource(_deactivationIndicationItem.BackingImage, ResType.FILE);
					_deactivationIndicationItem.BackingImageHandle = tmpInfo.Handle;
				}
				w.WriteAttributeString("Image", _deactivationIndicationItem.BackingImageHandle.ToString());
			}
			w.WriteEndElement();

			w.WriteEndElement(); // IndicationItemList

			// Write Statement object
			_statement.ToXML(w, false);

			w.WriteEndElement(); // ComplexProperties

			
		}
		
		/// <summary>
		/// With the matching tag, reads elements until the closing ComplexProperties. Each known
		/// element replaces the corresponding item or the statement; unknown elements are skipped.
		/// Any other tag is passed to the base class.
		/// </summary>
		public override void ReadComplexProperties(XmlTextReader r, string tag)
		{
            if (tag == "TeltaNexPresetTrigger_1.1")
            {
				while (r.Read())
				{
					if (r.NodeType == XmlNodeType.Element)
					{
						#region Loading code
						switch (r.Name)
						{
							case "ActivationIndicationItem":
                                StateIndicationItem sub = new StateIndicationItem();
								_activeIndicationItem = sub;
								sub.StateName = r.GetAttribute("StateName");
								sub.LabelText = r.GetAttribute("LabelText");
								sub.LabelColor = TELTANEX.VALRIBEX.Utils.Safe.ToColor(r.GetAttribute("LabelColor"));
								sub.BackingColor = TELTANEX.VALRIBEX.Utils.Safe.ToColor(r.GetAttribute("BackingColor"));
                                if (r.GetAttribute("Image") != null)
                                {
                                    // A missing or unparseable Image attribute becomes -1. The
                                    // librarian's forwarding handle is then stored, and the image
                                    // is fetched with it.
                                    int index = TELTANEX.VALRIBEX.Utils.Safe.ToInt(r.GetAttribute("Image"), -1);
                                    index = ImageLibrarian.Instance.GetForwardingHandle(index);
                                    sub.BackingImageHandle = index;
                                    sub.BackingImage = ImageLibrarian.Instance.GetImage(index, false);
                                }
								break;
							case "DeactIndicationItem":

								StateIndicationItem itemDeac = new StateIndicationItem();
								_deactivationIndicationItem = itemDeac;
								itemDeac.StateName = r.GetAttribute("StateName");
								itemDeac.LabelText = r.GetAttribute("LabelText");
								itemDeac.LabelColor = TELTANEX.VALRIBEX.Utils.Safe.ToColor(r.GetAttribute("LabelColor"));
								itemDeac.BackingColor = TELTANEX.VALRIBEX.Utils.Safe.ToColor(r.GetAttribute("BackingColor"));
                                if (r.GetAttribute("Image") != null)
                                {
                                    int index = TELTANEX.VALRIBEX.Utils.Safe.ToInt(r.GetAttribute("Image"), -1);
                                    index = ImageLibrarian.Instance.GetForwardingHandle(index);
                                    itemDeac.BackingImageHandle = index;
                                    itemDeac.BackingImage = ImageLibrarian.Instance.GetImage(index, false);
                                }
								break;
							case "LogicStatement":
								_statement = new LogicStatement();
								// The new statement gets its own list holding the same
								// StateVariableItem objects before FromXML reads into it. The
								// attach mode then follows whether the statement reports Ready.
								_statement.StateVariableItems =  new System.Collections.Generic.List<StateVariableItem>(this.StateVariableItems);

								_statement.FromXML(r, false);
								if (_statement.Ready)
								{
									_systemFunctionAttachMode = ControlAttachMode.Attached;
								}
								else
								{
									_systemFunctionAttachMode = ControlAttachMode.Detached;
								}

								break;
							default:
								break;
						}
						#endregion
					}
					else if ((r.NodeType == XmlNodeType.EndElement) && (r.Name == "ComplexProperties"))
					{
						break;
					}
				}	

				// After loading, the inactive item is shown until the timer evaluates the
				// statement.
				_currentIndicationItem = _deactivationIndicationItem;
			}
			else
			{
				base.ReadComplexProperties(r, tag);
			}
		}
		#endregion
	
		#region Database Addressing and Bumping Methods
		/// <summary>
		/// Shifts the node address in each non-null qualifier by bumpAmount. A qualifier is
		/// rewritten as "address : node name" only when a node exists at the new address; otherwise
		/// it stays unchanged. For example, address 100 bumped by 5 becomes "105 : " plus that
		/// node's name. A negative bumpAmount makes Convert.ToUInt16 throw OverflowException.
		/// </summary>
		public override void BumpAddress(int bumpAmount, BumpType type)
		{
			//
			// Bump the activation qualifier
			//
			string activateAddress = _statement.ActivationQualifier;
			if (activateAddress != null)
			{
				UInt16 Address = DeviceStateLogic.GetAddressFromNodeString(activateAddress);
				// The int sum is cast back to UInt16, so in unchecked code a result above 65535
				// wraps around.
				UInt16 newAddress = (UInt16)(Address + System.Convert.ToUInt16(bumpAmount));
				Node n = NodeCollectionManager.Instance.GetNodeByAddress(newAddress);
				if (n != null)
				{
					string newAddressStr = newAddress.ToString() + " : " + n.Name;
					_statement.ActivationQualifier = newAddressStr;
				}
			}
			//
			// Bump the deactivation qualifier
			//
			activateAddress = _statement.DeactivationQualifier;
			if (activateAddress != null)
			{
				UInt16 Address = DeviceStateLogic.GetAddressFromNodeString(activateAddress);
				UInt16 newAddress = (UInt16)(Address + System.Convert.ToUInt16(bumpAmount));
				Node n = NodeCollectionManager.Instance.GetNodeByAddress(newAddress);
				if (n != null)
				{
					string newAddressStr = newAddress.ToString() + " : " + n.Name;
					_statement.DeactivationQualifier = newAddressStr;
				}
			}
			base.BumpAddress(bumpAmount, type);
		}
		#endregion
	}
}
