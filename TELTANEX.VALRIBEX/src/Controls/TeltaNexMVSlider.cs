using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;

using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// The multi-parameter fader: one fader track with an arrow for each of its parameters, each
	/// arrow in its own colour at its parameter's position. Dragging an arrow sets that parameter
	/// alone. Each parameter may have its own range on the track (the Min and Max texts of its
	/// SVEle entry); without them the track spans the parameter's whole range. The entries
	/// (address, arrow colour, range, primary flag) are edited as EleStateVariableItems with the
	/// SVEleEditor; the primary entry is the parameter the control's value (SVString, SVValue)
	/// stands for.
	/// </summary>
	[Designer(typeof(TeltaNexBaseDesigner))]
	public class TeltaNexMVSlider : TeltaNexSVControl, IDrawFastControl
	{
		/// <summary>Thickness of the track in pixels.</summary>
		private const int CHANNEL_THICKNESS = 5;
		/// <summary>Where the track lies across the control, as a fraction of its width (or height).</summary>
		private const float CHANNEL_CENTER = 0.3f;
		/// <summary>Length of an arrow from tip to base, in pixels.</summary>
		private const int ARROW_LENGTH = 12;
		/// <summary>Half the width of an arrow's base, in pixels.</summary>
		private const int ARROW_HALF_WIDTH = 6;
		/// <summary>Name of the element that stores an entry's arrow settings after its item.</summary>
		private const string ELE_TAG = "MVSliderEle";

		/// <summary>Arrow colours given to entries that have none yet, in turn.</summary>
		private static readonly Color[] s_defaultColors = new Color[] {
			Color.White, Color.Red, Color.Lime, Color.DodgerBlue, Color.Yellow, Color.Magenta, Color.Cyan, Color.Orange };

		private SliderOrientation _orientation;
		private float _labelMargin = 0.070f;
		private Color _channelColor = Color.FromArgb(50, 50, 50);
		private int _dragIndex = -1;
		private int _grabOffset;

		/// <summary>
		/// Creates the fader with its track running along the given orientation.
		/// </summary>
		public TeltaNexMVSlider(SliderOrientation orientation)
		{
			_orientation = orientation;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			_controlType = eControlCompatibility.Numeric;
			_SupportedMorphTypes = new Type[] { typeof(TeltaNexSliderV), typeof(TeltaNexSliderH) };

			BackColor = Color.DimGray;
			ForeColor = Color.Black;
			Size = orientation == SliderOrientation.Vertical ? new Size(60, 200) : new Size(200, 60);
			HelpLink = "Fader_-_MultiParameter.htm";
		}

		#region Properties

		/// <summary>
		/// Direction of the track, fixed by the class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SliderOrientation Orientation
		{
			get { return _orientation; }
		}

		/// <summary>
		/// Hosts the address editor in the property sheet; the editor works on the fader itself.
		/// </summary>
		[Editor("TELTANEX.VALRIBEX.Controls.SVEleEditor", typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(ThisMVSliderConverter))]
		[Category("\t\t\t\t\t\tParameters")]
		[DisplayName("Addresses")]
		[Description("The parameters of the fader, with the colour and range of each arrow.")]
		[PropertyOrder(100)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TeltaNexMVSlider ThisMVSlider
		{
			get { return this; }
			set { InvalidateEx(); }
		}

		/// <summary>
		/// The fader's entries, one per parameter. Reading gives copies, so editing them changes
		/// nothing until they are set back; setting them replaces the parameters (and binds them
		/// again when the fader was bound).
		/// </summary>
		[Browsable(false)]
		[TypeConverter(typeof(EleItemsConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public SVEle[] EleStateVariableItems
		{
			get
			{
				SVEle[] eles = new SVEle[_StateVariableItems.Count];
				for (int i = 0; i < eles.Length; i++)
				{
					StateVariableItem svi = _StateVariableItems[i];
					SVEle ele = new SVEle(EleOf(i));
					if (svi != null)
					{
						ele.iAddr = svi.iAddr != null ? new IQNetAddress(svi.iAddr) : new IQNetAddress();
						ele.SVID = svi.svID;
						ele.NubIdx = svi.nubIdx;
					}
					eles[i] = ele;
				}
				return eles;
			}
			set
			{
				List<StateVariableItem> items = new List<StateVariableItem>();
				if (value != null)
				{
					foreach (SVEle ele in value)
					{
						if (ele == null)
						{
							continue;
						}
						StateVariableItem svi = new StateVariableItem(ele.iAddr, ele.SVID, ele.NubIdx);
						svi.Tag = new SVEle(ele);
						items.Add(svi);
					}
				}

				bool wasBound = false;
				foreach (StateVariableItem svi in _StateVariableItems)
				{
					if (svi != null && svi.isAttached)
					{
						wasBound = true;
						break;
					}
				}
				if (wasBound)
				{
					Attach(items);
				}
				else
				{
					StateVariableItems = items.ToArray();
				}
				InvalidateEx();
			}
		}

		/// <summary>
		/// Space between the track and the arrow tips, as a fraction of the control's width (of
		/// its height for a horizontal fader).
		/// </summary>
		[DefaultValue(0.070f)]
		[Category("\t\tScale")]
		[DisplayName("Label Margin")]
		[Description("The amount of space, as a decimal fraction of the width of the control, between the track and the arrows.")]
		[PropertyOrder(430)]
		public float LabelMargin
		{
			get { return _labelMargin; }
			set
			{
				_labelMargin = Math.Max(0f, Math.Min(0.6f, value));
				InvalidateEx();
			}
		}

		/// <summary>
		/// Colour of the track.
		/// </summary>
		[DefaultValue(typeof(Color), "50, 50, 50")]
		[Category("\t\t\t\t\tAppearance")]
		[DisplayName("Channel Color")]
		[Description("The color of the fader track.")]
		[PropertyOrder(210)]
		public Color ChannelColor
		{
			get { return _channelColor; }
			set
			{
				_channelColor = value;
				InvalidateEx();
			}
		}

		[DefaultValue(typeof(Color), "DimGray")]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		#endregion

		#region Entries

		/// <summary>
		/// The arrow settings of item i; an item without any (a new or morphed one) gets default
		/// ones, the first item being primary.
		/// </summary>
		private SVEle EleOf(int i)
		{
			StateVariableItem svi = _StateVariableItems[i];
			SVEle ele = svi == null ? null : svi.Tag as SVEle;
			if (ele == null)
			{
				ele = new SVEle();
				ele.Color = s_defaultColors[i % s_defaultColors.Length];
				ele.Primary = (i == 0);
				if (svi != null)
				{
					svi.Tag = ele;
				}
			}
			return ele;
		}

		/// <summary>
		/// The primary entry's item stands for the whole fader; other control points are looked
		/// up as usual.
		/// </summary>
		public override StateVariableItem GetPrimarySVItem(ushort nubIdx)
		{
			if (nubIdx == 0)
			{
				for (int i = 0; i < _StateVariableItems.Count; i++)
				{
					if (_StateVariableItems[i] != null && EleOf(i).Primary)
					{
						return _StateVariableItems[i];
					}
				}
			}
			return base.GetPrimarySVItem(nubIdx);
		}

		/// <summary>
		/// The parameter positions (0 to 1 within the parameter's range) at the two ends of the
		/// track: those of the entry's Min and Max texts, or 0 and 1 without them.
		/// </summary>
		private void GetTrackRange(int i, StateVariable sv, out double low, out double high)
		{
			SVEle ele = EleOf(i);
			low = 0.0;
			high = 1.0;
			eSvUnits units = GetSVUnits(sv);
			try
			{
				if (!string.IsNullOrEmpty(ele.Min))
				{
					low = sv.UnitValToPos(sv.UnitStringToValueAttributed(ele.Min, units));
				}
				if (!string.IsNullOrEmpty(ele.Max))
				{
					high = sv.UnitValToPos(sv.UnitStringToValueAttributed(ele.Max, units));
				}
			}
			catch (svException ex)
			{
				// A range text that is no value of the parameter leaves the whole range.
				TeltaNexLog.Log(ex);
				low = 0.0;
				high = 1.0;
			}
		}

		/// <summary>
		/// Where item i's arrow sits along the track, from 0 (bottom or left) to 1. Items without
		/// a parameter are spread evenly, so the designer shows one arrow per entry.
		/// </summary>
		private double RelativePosition(int i)
		{
			StateVariableItem svi = _StateVariableItems[i];
			if (svi == null || svi.SV == null)
			{
				int count = _StateVariableItems.Count;
				return count <= 1 ? 0.5 : (double)i / (count - 1);
			}
			double low, high;
			GetTrackRange(i, svi.SV, out low, out high);
			if (high == low)
			{
				return 0.0;
			}
			double rel = (svi.SV.UnitPosition - low) / (high - low);
			return Math.Max(0.0, Math.Min(1.0, rel));
		}

		/// <summary>
		/// Moves item i's parameter to a place on the track and announces the change.
		/// </summary>
		private void SetRelativePosition(int i, double rel)
		{
			StateVariableItem svi = _StateVariableItems[i];
			if (svi == null || svi.SV == null || !IsWriteable || !svi.SV.IsWriteable)
			{
				return;
			}
			double low, high;
			GetTrackRange(i, svi.SV, out low, out high);
			rel = Math.Max(0.0, Math.Min(1.0, rel));
			double pos = low + rel * (high - low);
			if (Math.Abs(svi.SV.UnitPosition - pos) < 1e-9)
			{
				return;
			}
			try
			{
				svi.SV.UnitPosition = pos;
				svi.SV.FireChangeNotification(this, eSvChangeType.SvValueChange);
				if (ValueChanged != null)
				{
					ValueChanged(this, EventArgs.Empty);
				}
			}
			catch (svException ex)
			{
				TeltaNexLog.Log(ex);
			}
		}

		#endregion

		#region Geometry

		private int AlongLength
		{
			get { return _orientation == SliderOrientation.Vertical ? Height : Width; }
		}

		private int AcrossLength
		{
			get { return _orientation == SliderOrientation.Vertical ? Width : Height; }
		}

		/// <summary>
		/// Track ends, along the track, in pixels; an arrow at either end stays inside.
		/// </summary>
		private int TrackStart
		{
			get { return ARROW_HALF_WIDTH + 2; }
		}

		private int TrackEnd
		{
			get { return Math.Max(TrackStart + 1, AlongLength - ARROW_HALF_WIDTH - 2); }
		}

		/// <summary>
		/// Pixel along the track for a relative position; 1 is the top of a vertical fader.
		/// </summary>
		private int AlongFromRelative(double rel)
		{
			double span = TrackEnd - TrackStart;
			if (_orientation == SliderOrientation.Vertical)
			{
				return (int)Math.Round(TrackEnd - rel * span);
			}
			return (int)Math.Round(TrackStart + rel * span);
		}

		private double RelativeFromAlong(int along)
		{
			double span = TrackEnd - TrackStart;
			double rel = (along - TrackStart) / span;
			if (_orientation == SliderOrientation.Vertical)
			{
				rel = 1.0 - rel;
			}
			return Math.Max(0.0, Math.Min(1.0, rel));
		}

		private int AlongOf(Point p)
		{
			return _orientation == SliderOrientation.Vertical ? p.Y : p.X;
		}

		private Point ToPoint(int along, int across)
		{
			return _orientation == SliderOrientation.Vertical ? new Point(across, along) : new Point(along, across);
		}

		private int ChannelAcross
		{
			get { return (int)(AcrossLength * CHANNEL_CENTER); }
		}

		/// <summary>
		/// The arrow of item i: its tip points at the track from the side.
		/// </summary>
		private Point[] ArrowPolygon(int i)
		{
			int along = AlongFromRelative(RelativePosition(i));
			int tip = ChannelAcross + CHANNEL_THICKNESS / 2 + 1 + (int)(AcrossLength * _labelMargin);
			int back = tip + ARROW_LENGTH;
			return new Point[] {
				ToPoint(along, tip),
				ToPoint(along - ARROW_HALF_WIDTH, back),
				ToPoint(along + ARROW_HALF_WIDTH, back) };
		}

		/// <summary>
		/// The item whose arrow is under the point, the one drawn on top first; -1 for none.
		/// </summary>
		private int HitArrow(Point p)
		{
			// The arrow being dragged is drawn last, so it is tested first; the others from the
			// last drawn back.
			if (ArrowContains(_dragIndex, p))
			{
				return _dragIndex;
			}
			for (int i = _StateVariableItems.Count - 1; i >= 0; i--)
			{
				if (i != _dragIndex && ArrowContains(i, p))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Whether the point is on item i's arrow, with a 2-pixel allowance.
		/// </summary>
		private bool ArrowContains(int i, Point p)
		{
			if (i < 0 || i >= _StateVariableItems.Count || _StateVariableItems[i] == null)
			{
				return false;
			}
			Point[] poly = ArrowPolygon(i);
			Rectangle bounds = Rectangle.FromLTRB(
				Math.Min(poly[0].X, Math.Min(poly[1].X, poly[2].X)),
				Math.Min(poly[0].Y, Math.Min(poly[1].Y, poly[2].Y)),
				Math.Max(poly[0].X, Math.Max(poly[1].X, poly[2].X)),
				Math.Max(poly[0].Y, Math.Max(poly[1].Y, poly[2].Y)));
			bounds.Inflate(2, 2);
			return bounds.Contains(p);
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Draws into an off-screen bitmap and copies it to the given graphics in one step.
		/// </summary>
		public override void Draw(Graphics gr)
		{
			UndoExTransparentStyle();
			Bitmap image = new Bitmap(Width, Height);
			Graphics dc = Graphics.FromImage(image);
			DrawBackground(image, dc);
			DrawFast(dc);
			DrawHighlightImage(dc, image, ClientRectangle);
			gr.DrawImageUnscaled(image, 0, 0, Width, Height);
			dc.Dispose();
			image.Dispose();
		}

		/// <summary>
		/// Draws the track and one arrow per parameter; the primary arrow has a heavier outline.
		/// </summary>
		public void DrawFast(Graphics dc)
		{
			if (!IsReadable && !DesignMode)
			{
				return;
			}
			if (!DesignMode)
			{
				if (MouseHovering)
				{
					DrawFastBackgroundHighlighted(dc, 0.05f);
				}
				else
				{
					DrawFastBackground(dc);
				}
			}

			Point start = ToPoint(TrackStart, ChannelAcross - CHANNEL_THICKNESS / 2);
			Point end = ToPoint(TrackEnd, ChannelAcross + CHANNEL_THICKNESS / 2 + 1);
			Rectangle channel = Rectangle.FromLTRB(start.X, start.Y, end.X, end.Y);
			using (SolidBrush channelBrush = new SolidBrush(AdjustColor(_channelColor, greyMatrix)))
			{
				dc.FillRectangle(channelBrush, channel);
			}
			ControlPaint.DrawBorder3D(dc, channel, Border3DStyle.SunkenOuter);

			SmoothingMode oldMode = dc.SmoothingMode;
			dc.SmoothingMode = SmoothingMode.AntiAlias;
			for (int i = 0; i < _StateVariableItems.Count; i++)
			{
				if (i != _dragIndex)
				{
					DrawArrow(dc, i);
				}
			}
			if (_dragIndex >= 0 && _dragIndex < _StateVariableItems.Count)
			{
				DrawArrow(dc, _dragIndex);
			}
			dc.SmoothingMode = oldMode;

			if (!OverrideAlert)
			{
				if (_controlAttachMode == ControlAttachMode.Attached)
				{
					dc.DrawImage(AlertIcon, 2, 2);
				}
				else if (_controlAttachMode == ControlAttachMode.Detached)
				{
					dc.DrawImage(AlertIconRed, 2, 2);
				}
			}
		}

		private void DrawArrow(Graphics dc, int i)
		{
			if (_StateVariableItems[i] == null)
			{
				return;
			}
			SVEle ele = EleOf(i);
			Point[] poly = ArrowPolygon(i);
			using (SolidBrush fill = new SolidBrush(AdjustColor(ele.Color, greyMatrix)))
			using (Pen outline = new Pen(Color.Black, ele.Primary ? 2f : 1f))
			{
				dc.FillPolygon(fill, poly);
				dc.DrawPolygon(outline, poly);
			}
		}

		#endregion

		#region Mouse

		/// <summary>
		/// Picks up the arrow under the mouse.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (IsWriteable && e.Button == MouseButtons.Left && !IsControlLeftClicked())
			{
				int i = HitArrow(e.Location);
				if (i >= 0)
				{
					_dragIndex = i;
					_grabOffset = AlongOf(e.Location) - AlongFromRelative(RelativePosition(i));
					Capture = true;
					Cursor = _orientation == SliderOrientation.Vertical ? Cursors.SizeNS : Cursors.SizeWE;
					InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Moves the parameter of the arrow being dragged.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_dragIndex >= 0 && _dragIndex < _StateVariableItems.Count)
			{
				SetRelativePosition(_dragIndex, RelativeFromAlong(AlongOf(e.Location) - _grabOffset));
				InvalidateEx();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			EndDrag();
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			if (!Capture)
			{
				EndDrag();
			}
		}

		private void EndDrag()
		{
			if (_dragIndex >= 0)
			{
				_dragIndex = -1;
				Capture = false;
				Cursor = Cursors.Default;
				InvalidateEx();
			}
		}

		#endregion

		#region Parameter notifications

		public override void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
		{
			base.StateVariableValueChanged(obj, svid);
			InvalidateEx();
		}

		#endregion

		#region Serialization

		public override ArrayList HiddenProperties
		{
			get
			{
				ArrayList list = base.HiddenProperties;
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
				list.Add("Font");
				list.Add("ForeColor");
				list.Add("Text");
				list.Add("EleStateVariableItems");
				return list;
			}
		}

		public override ArrayList FactoryHiddenProperties
		{
			get
			{
				ArrayList list = base.FactoryHiddenProperties;
				list.Add("ThisMVSlider");
				return list;
			}
		}

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			h.Add("LabelMargin", _labelMargin.ToString(System.Globalization.CultureInfo.InvariantCulture));
			h.Add("ChannelColor", Safe.FromColor(_channelColor));
			h.Add("Version", Version.ToString());
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			_labelMargin = Safe.ToFloat(h["LabelMargin"], _labelMargin);
			_channelColor = Safe.ToColor(h["ChannelColor"], _channelColor);
		}

		/// <summary>
		/// Writes an item's arrow colour, range and primary flag after the item.
		/// </summary>
		public override void SerializeSVITag(StateVariableItem item, XmlTextWriter w)
		{
			base.SerializeSVITag(item, w);
			int i = _StateVariableItems.IndexOf(item);
			if (i < 0)
			{
				return;
			}
			SVEle ele = EleOf(i);
			w.WriteStartElement(ELE_TAG);
			w.WriteAttributeString("Color", Safe.FromColor(ele.Color));
			w.WriteAttributeString("Min", ele.Min == null ? "" : ele.Min);
			w.WriteAttributeString("Max", ele.Max == null ? "" : ele.Max);
			w.WriteAttributeString("Primary", ele.Primary.ToString());
			w.WriteEndElement();
		}

		/// <summary>
		/// Reads what SerializeSVITag wrote back into the item.
		/// </summary>
		public override void DeserializeSVITag(StateVariableItem item, XmlTextReader r, string tag)
		{
			if (tag == ELE_TAG)
			{
				SVEle ele = new SVEle();
				ele.Color = Safe.ToColor(r.GetAttribute("Color"), Color.White);
				ele.Min = Safe.ToString(r.GetAttribute("Min"), "");
				ele.Max = Safe.ToString(r.GetAttribute("Max"), "");
				ele.Primary = Safe.ToBool(r.GetAttribute("Primary"), false);
				item.Tag = ele;
			}
			else
			{
				base.DeserializeSVITag(item, r, tag);
			}
		}

		/// <summary>
		/// From a fader, its label margin is kept.
		/// </summary>
		public override void MorphMe(TeltaNexControl srcCtrl)
		{
			base.MorphMe(srcCtrl);
			TeltaNexSlider slider = srcCtrl as TeltaNexSlider;
			if (slider != null)
			{
				LabelMargin = slider.InsideMargin;
			}
		}

		#endregion
	}
}
