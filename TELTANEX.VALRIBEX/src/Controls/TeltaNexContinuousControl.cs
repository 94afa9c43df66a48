using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Base of the controls that move continuously through a parameter's range (knob, faders). It
	/// adds to the sub-ranged control the scale ticks and their labels, the nudge button images and
	/// their repeat timers, the value popped up while dragging, and the drag state.
	/// </summary>
	public abstract class TeltaNexContinuousControl : TeltaNexSubrangedControl
	{
		/// <summary>Delay before a held nudge button starts repeating, in ms.</summary>
		protected const int BUMP_DELAY = 400;
		/// <summary>Interval of a repeating nudge button, in ms.</summary>
		protected const int BUMP_REPEAT = 60;

		protected Timer m_BumpDelay;
		protected Timer m_BumpRepeat;

		protected ImageInfoItem m_BumpUpInfo = DefaultBumpImage(true, false);
		protected ImageInfoItem m_BumpDnInfo = DefaultBumpImage(false, false);
		protected ImageInfoItem m_BumpUpPInfo = DefaultBumpImage(true, true);
		protected ImageInfoItem m_BumpDnPInfo = DefaultBumpImage(false, true);

		protected TickData[] m_tickData;
		protected int m_tickCount = 5;
		protected bool m_dispTicks = true;
		protected bool m_tickLabels;
		protected int m_majorTickLen = 5;
		protected int m_minorTickLen = 2;
		protected Color m_majorTickColor = Color.Black;
		protected Color m_minorTickColor = Color.Gray;
		protected int m_minorInterval;

		protected PopupValue m_popupValue;
		protected bool m_displayPopupValue;
		protected PointF m_autoValueLocation = new PointF(0, -1);

		/// <summary>True while the user drags the control.</summary>
		protected bool m_bControlling;
		/// <summary>RelativePos when the drag began.</summary>
		protected double m_downPosition;
		/// <summary>Mouse position when the drag began.</summary>
		protected Point m_downPt;
		/// <summary>Position shown in the designer, where no parameter is attached.</summary>
		protected double m_designTimePosition = 0.5;

		#region Ticks

		/// <summary>
		/// Number of labelled (major) ticks on the scale.
		/// </summary>
		[Category("Scale")]
		[DisplayName("Tick Count")]
		[DefaultValue(5)]
		[PropertyOrder(300)]
		public int TickCount
		{
			get { return m_tickCount; }
			set
			{
				m_tickCount = Math.Max(2, value);
				UpdateTickData();
				InvalidateEx();
			}
		}

		/// <summary>
		/// Number of minor ticks between two major ticks.
		/// </summary>
		[Category("Scale")]
		[DisplayName("Minor Ticks")]
		[DefaultValue(0)]
		[PropertyOrder(310)]
		public int MinorInterval
		{
			get { return m_minorInterval; }
			set { m_minorInterval = Math.Max(0, value); InvalidateEx(); }
		}

		[Category("Scale")]
		[DisplayName("Display Ticks")]
		[DefaultValue(true)]
		[PropertyOrder(320)]
		public bool DisplayTicks
		{
			get { return m_dispTicks; }
			set { m_dispTicks = value; InvalidateEx(); }
		}

		[Category("Scale")]
		[DisplayName("Display Tick Labels")]
		[PropertyOrder(330)]
		public bool DisplayTickLabels
		{
			get { return m_tickLabels; }
			set { m_tickLabels = value; InvalidateEx(); }
		}

		[Category("Scale")]
		[DisplayName("Major Tick Color")]
		[PropertyOrder(340)]
		public Color MajorTickColor
		{
			get { return m_majorTickColor; }
			set { m_majorTickColor = value; InvalidateEx(); }
		}

		[Category("Scale")]
		[DisplayName("Minor Tick Color")]
		[PropertyOrder(350)]
		public Color MinorTickColor
		{
			get { return m_minorTickColor; }
			set { m_minorTickColor = value; InvalidateEx(); }
		}

		/// <summary>
		/// Length of the major (labelled) ticks in pixels; negative lengths are taken as 0.
		/// </summary>
		[Category("Scale")]
		[DisplayName("Major Tick Length")]
		[PropertyOrder(360)]
		public int MajorTickLength
		{
			get { return m_majorTickLen; }
			set { m_majorTickLen = Math.Max(0, value); InvalidateEx(); }
		}

		/// <summary>
		/// Length of the minor ticks in pixels; negative lengths are taken as 0.
		/// </summary>
		[Category("Scale")]
		[DisplayName("Minor Tick Length")]
		[PropertyOrder(370)]
		public int MinorTickLength
		{
			get { return m_minorTickLen; }
			set { m_minorTickLen = Math.Max(0, value); InvalidateEx(); }
		}

		/// <summary>
		/// Works out the major ticks over the control's range from the primary parameter.
		/// </summary>
		protected void UpdateTickData()
		{
			StateVariable sv = GetPrimarySV();
			if (sv == null)
			{
				m_tickData = null;
				return;
			}
			m_tickData = sv.UnitTics(m_tickCount, 0, sv.UnitPosToVal(0), sv.UnitPosToVal(1));
			for (int i = 0; i < m_tickData.Length; i++)
			{
				m_tickData[i].position = sv.UnitValToPos(m_tickData[i].position);
			}
		}

		public override void Attached()
		{
			base.Attached();
			UpdateTickData();
		}

		public override void StateVariableMinMaxChanged(eSvChangeType type)
		{
			base.StateVariableMinMaxChanged(type);
			UpdateTickData();
		}

		#endregion

		#region Nudge buttons

		[Category("Nudge Buttons")]
		[DisplayName("Up Image")]
		public Image BumpUpImage
		{
			get { return m_BumpUpInfo.Image; }
			set { m_BumpUpInfo = value == null ? DefaultBumpImage(true, false) : ImageLibrarian.Instance.LookupResource(value, ResType.FILE); InvalidateEx(); }
		}

		[Category("Nudge Buttons")]
		[DisplayName("Down Image")]
		public Image BumpDnImage
		{
			get { return m_BumpDnInfo.Image; }
			set { m_BumpDnInfo = value == null ? DefaultBumpImage(false, false) : ImageLibrarian.Instance.LookupResource(value, ResType.FILE); InvalidateEx(); }
		}

		[Category("Nudge Buttons")]
		[DisplayName("Up Image Pressed")]
		public Image BumpUpPImage
		{
			get { return m_BumpUpPInfo.Image; }
			set { m_BumpUpPInfo = value == null ? DefaultBumpImage(true, true) : ImageLibrarian.Instance.LookupResource(value, ResType.FILE); InvalidateEx(); }
		}

		[Category("Nudge Buttons")]
		[DisplayName("Down Image Pressed")]
		public Image BumpDnPImage
		{
			get { return m_BumpDnPInfo.Image; }
			set { m_BumpDnPInfo = value == null ? DefaultBumpImage(false, true) : ImageLibrarian.Instance.LookupResource(value, ResType.FILE); InvalidateEx(); }
		}

		/// <summary>
		/// Makes the nudge timers: a held nudge button waits BUMP_DELAY, then repeats every
		/// BUMP_REPEAT ms through BumpRepeat.
		/// </summary>
		protected void InitializeBumpTimers()
		{
			if (m_BumpDelay == null)
			{
				m_BumpDelay = new Timer();
				m_BumpDelay.Interval = BUMP_DELAY;
				m_BumpDelay.Tick += new EventHandler(BumpDelayElapsed);
			}
			if (m_BumpRepeat == null)
			{
				m_BumpRepeat = new Timer();
				m_BumpRepeat.Interval = BUMP_REPEAT;
				m_BumpRepeat.Tick += new EventHandler(BumpRepeat);
			}
		}

		/// <summary>
		/// The nudge button shown until an image is chosen: a grey arrow, darker while pressed.
		/// It has no librarian handle, so it is not saved.
		/// </summary>
		private static ImageInfoItem DefaultBumpImage(bool up, bool pressed)
		{
			Bitmap bm = new Bitmap(9, 9);
			using (Graphics g = Graphics.FromImage(bm))
			using (Brush b = new SolidBrush(pressed ? Color.DimGray : Color.DarkGray))
			{
				Point[] arrow = up
					? new Point[] { new Point(0, 7), new Point(8, 7), new Point(4, 1) }
					: new Point[] { new Point(0, 1), new Point(8, 1), new Point(4, 7) };
				g.FillPolygon(b, arrow);
			}
			return new ImageInfoItem(ImageInfoItem.BogusHandle, null, bm, false, ResType.UNKNOWN);
		}

		private void BumpDelayElapsed(object sender, EventArgs e)
		{
			m_BumpDelay.Stop();
			m_BumpRepeat.Start();
		}

		#endregion

		#region Popup value

		/// <summary>
		/// Whether the value pops up beside the control while it is dragged.
		/// </summary>
		[Category("Behavior")]
		[DisplayName("Display Popup Value")]
		[DefaultValue(false)]
		public bool DisplayPopupValue
		{
			get { return m_displayPopupValue; }
			set { m_displayPopupValue = value; }
		}

		/// <summary>
		/// Where the popped-up value shows, relative to the control's size.
		/// </summary>
		[Category("Behavior")]
		[DisplayName("Popup Value Location")]
		public PointF AutoValueLocation
		{
			get { return m_autoValueLocation; }
			set { m_autoValueLocation = value; }
		}

		/// <summary>
		/// Shows the value for a moment, as after a nudge.
		/// </summary>
		protected void TempDisplayPopupValue()
		{
			if (!m_displayPopupValue)
			{
				return;
			}
			if (m_popupValue == null)
			{
				m_popupValue = new PopupValue(this, m_autoValueLocation);
			}
			m_popupValue.PopupLocation = m_autoValueLocation;
			m_popupValue.UpdateValue();
			m_popupValue.Show();
			m_popupValue.FadeOut();
		}

		#endregion

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			h.Add("TickCount", m_tickCount.ToString());
			h.Add("MinorInterval", m_minorInterval.ToString());
			h.Add("DisplayTicks", m_dispTicks.ToString());
			h.Add("TickLabels", m_tickLabels.ToString());
			h.Add("MajorTickColor", Safe.FromColor(m_majorTickColor));
			h.Add("MinorTickColor", Safe.FromColor(m_minorTickColor));
			h.Add("MajorTickLength", m_majorTickLen.ToString());
			h.Add("MinorTickLength", m_minorTickLen.ToString());
			h.Add("DisplayPopupValue", m_displayPopupValue.ToString());
			h.Add("BumpUpHandle", m_BumpUpInfo.Handle.ToString());
			h.Add("BumpDnHandle", m_BumpDnInfo.Handle.ToString());
			h.Add("BumpUpPHandle", m_BumpUpPInfo.Handle.ToString());
			h.Add("BumpDnPHandle", m_BumpDnPInfo.Handle.ToString());
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			m_tickCount = Safe.ToInt(h["TickCount"], m_tickCount);
			m_minorInterval = Safe.ToInt(h["MinorInterval"], m_minorInterval);
			m_dispTicks = Safe.ToBool(h["DisplayTicks"], m_dispTicks);
			m_tickLabels = Safe.ToBool(h["TickLabels"], m_tickLabels);
			m_majorTickColor = Safe.ToColor(h["MajorTickColor"], m_majorTickColor);
			m_minorTickColor = Safe.ToColor(h["MinorTickColor"], m_minorTickColor);
			// Panels saved before the lengths were kept keep each control's own default lengths.
			m_majorTickLen = Math.Max(0, Safe.ToInt(h["MajorTickLength"], m_majorTickLen));
			m_minorTickLen = Math.Max(0, Safe.ToInt(h["MinorTickLength"], m_minorTickLen));
			m_displayPopupValue = Safe.ToBool(h["DisplayPopupValue"], m_displayPopupValue);
			m_BumpUpInfo = ReadImage(h["BumpUpHandle"], m_BumpUpInfo);
			m_BumpDnInfo = ReadImage(h["BumpDnHandle"], m_BumpDnInfo);
			m_BumpUpPInfo = ReadImage(h["BumpUpPHandle"], m_BumpUpPInfo);
			m_BumpDnPInfo = ReadImage(h["BumpDnPHandle"], m_BumpDnPInfo);
		}

		private static ImageInfoItem ReadImage(object handle, ImageInfoItem current)
		{
			int h = Safe.ToInt(handle, ImageInfoItem.BogusHandle);
			if (h == ImageInfoItem.BogusHandle)
			{
				return current;
			}
			ImageInfoItem item = ImageLibrarian.Instance.LookupResource(ImageLibrarian.Instance.GetForwardingHandle(h));
			return item ?? current;
		}

		public override void MarkImages()
		{
			base.MarkImages();
			foreach (ImageInfoItem item in new ImageInfoItem[] { m_BumpUpInfo, m_BumpDnInfo, m_BumpUpPInfo, m_BumpDnPInfo })
			{
				if (item.Handle != ImageInfoItem.BogusHandle)
				{
					ImageLibrarian.Instance.MarkItem(item.Handle);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_BumpDelay != null)
				{
					m_BumpDelay.Dispose();
				}
				if (m_BumpRepeat != null)
				{
					m_BumpRepeat.Dispose();
				}
				if (m_popupValue != null)
				{
					m_popupValue.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
