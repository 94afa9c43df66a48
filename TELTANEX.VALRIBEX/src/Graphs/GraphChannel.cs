using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// What the channels of both graphs share: a number, label and colour, selection and
	/// visibility, curves that are readdressed, bumped and saved with the channel, and an
	/// attach mode gathered from the curves. A channel is drawn by its graph, never as a control
	/// of its own.
	/// </summary>
	[ToolboxItem(false)]
	public abstract class GraphChannel : TeltaNexSVControl
	{
		private int _channelNumber;
		private string _channelLabel;
		private Color _channelColor;
		private bool _isSelected;
		private bool _isVisible = true;

		protected GraphChannel()
		{
			SetStyle(ControlStyles.Selectable, false);
			this.Visible = false;
		}

		/// <summary>
		/// Takes the number, label, colour, visibility and name of another channel.
		/// </summary>
		protected void CopyChannel(GraphChannel rhs)
		{
			_channelNumber = rhs._channelNumber;
			_channelLabel = rhs._channelLabel;
			_channelColor = rhs._channelColor;
			_isVisible = rhs._isVisible;
			this.CtrlName = rhs.CtrlName;
		}

		/// <summary>
		/// A copy of a curve, made with its type's constructor that copies a curve of that type.
		/// </summary>
		protected static T CopyCurve<T>(T source) where T : TeltaNexSVControl
		{
			ConstructorInfo copy = source.GetType().GetConstructor(new Type[] { source.GetType() });
			return (T)copy.Invoke(new object[] { source });
		}

		/// <summary>The channel's curves.</summary>
		protected abstract IEnumerable<TeltaNexSVControl> ChannelCurves { get; }

		/// <summary>
		/// Takes in a control read from the channel's saved curves: a curve of the right kind
		/// is given the channel (a dynamics curve also the graph) and kept.
		/// </summary>
		protected abstract void AddLoadedCurve(Control c);

		/// <summary>Called once every saved curve was read.</summary>
		protected abstract void CurvesLoaded();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (TeltaNexSVControl curve in ChannelCurves)
				{
					curve.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Properties
		[Browsable(false)]
		public int ChannelNumber
		{
			get { return _channelNumber; }
			set { _channelNumber = value; }
		}

		[Browsable(false)]
		public string ChannelLabel
		{
			get { return _channelLabel; }
			set { _channelLabel = value; }
		}

		[Browsable(false)]
		public Color ChannelColor
		{
			get { return _channelColor; }
			set { _channelColor = value; }
		}

		[Browsable(false)]
		public virtual bool IsSelected
		{
			get { return _isSelected; }
			set { _isSelected = value; }
		}

		[Browsable(false)]
		public bool IsVisible
		{
			get { return _isVisible; }
			set { _isVisible = value; }
		}
		#endregion

		#region Parameters
		/// <summary>
		/// The channel is unattached without curves; otherwise it takes the worst mode of its
		/// curves and its own items. Curves add their missing parameters to the shared alert
		/// text, and so do the channel's items.
		/// </summary>
		public override void AssessControlAttachMode()
		{
			bool detached = false;
			bool unattached = true;
			foreach (TeltaNexSVControl curve in ChannelCurves)
			{
				unattached = false;
				curve.AssessControlAttachMode();
				detached |= curve.ControlAttachMode == ControlAttachMode.Detached;
				unattached |= curve.ControlAttachMode == ControlAttachMode.Unattached;
			}
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi != null && svi.SV == null)
				{
					detached = true;
					s_alertBuilder.Append("The parameter of ").Append(_channelLabel).Append(" is no longer valid.").Append(Environment.NewLine);
				}
			}
			if (detached)
				_controlAttachMode = ControlAttachMode.Detached;
			else if (unattached)
				_controlAttachMode = ControlAttachMode.Unattached;
			else
				_controlAttachMode = ControlAttachMode.Attached;
		}

		public override List<ushort> GetReaddressableDeviceAddrs()
		{
			List<ushort> list = base.GetReaddressableDeviceAddrs();
			foreach (TeltaNexSVControl curve in ChannelCurves)
			{
				foreach (ushort addr in curve.GetReaddressableDeviceAddrs())
				{
					if (!list.Contains(addr))
					{
						list.Add(addr);
					}
				}
			}
			return list;
		}

		public override ushort GetClassIDFromAddress(ushort addr)
		{
			ushort result = base.GetClassIDFromAddress(addr);
			foreach (TeltaNexSVControl curve in ChannelCurves)
			{
				if (result != 0)
				{
					break;
				}
				result = curve.GetClassIDFromAddress(addr);
			}
			return result;
		}

		public override void Readdress(Dictionary<ushort, ushort> addressMap)
		{
			base.Readdress(addressMap);
			foreach (TeltaNexSVControl curve in ChannelCurves)
			{
				curve.Readdress(addressMap);
			}
		}

		public override void BumpAddress(int bumpAmount, BumpType type)
		{
			foreach (TeltaNexSVControl curve in ChannelCurves)
			{
				curve.BumpAddress(bumpAmount, type);
			}
			base.BumpAddress(bumpAmount, type);
		}
		#endregion

		#region XML
		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			h.Add("ChannelNumber", _channelNumber.ToString());
			h.Add("ChannelLabel", _channelLabel ?? "");
			h.Add("ChannelColor", Safe.FromColor(_channelColor));
			h.Add("IsVisible", _isVisible.ToString());
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			_channelNumber = Safe.ToInt(h["ChannelNumber"], _channelNumber);
			_channelLabel = Safe.ToString(h["ChannelLabel"], _channelLabel);
			_channelColor = Safe.ToColor(h["ChannelColor"], _channelColor);
			_isVisible = Safe.ToBool(h["IsVisible"], _isVisible);
		}

		/// <summary>
		/// Writes the channel's items, then its curves, each as a Control element.
		/// </summary>
		public override void WriteComplexProperties(XmlTextWriter w)
		{
			base.WriteComplexProperties(w);
			w.WriteStartElement("ComplexProperties");
			w.WriteAttributeString("Tag", "Curves");
			w.WriteStartElement("Curves");
			foreach (TeltaNexSVControl curve in ChannelCurves)
			{
				w.WriteStartElement("Control");
				curve.ToXml(w);
				w.WriteEndElement();
			}
			w.WriteEndElement();
			w.WriteEndElement();
		}

		/// <summary>
		/// Reads the curves written by WriteComplexProperties.
		/// </summary>
		public override void ReadComplexProperties(XmlTextReader r, string tag)
		{
			if (tag != "Curves")
			{
				base.ReadComplexProperties(r, tag);
				return;
			}
			while (r.Read())
			{
				if (r.NodeType == XmlNodeType.Element && r.Name == "Control" && !r.IsEmptyElement)
				{
					Control c = SerializationControlFactory.CreateControl(r.GetAttribute("Type"), r.GetAttribute("Assembly"));
					TeltaNexSVControl curve = c as TeltaNexSVControl;
					if (curve != null)
					{
						curve.CtrlName = r.GetAttribute("Name");
						curve.LiveControl = this.LiveControl;
						AddLoadedCurve(curve);
						curve.FromXml(r);
					}
				}
				else if (r.NodeType == XmlNodeType.EndElement && r.Name == "Curves")
				{
					break;
				}
			}
			CurvesLoaded();
		}
		#endregion

		/// <summary>The channel is drawn by its graph, never by itself.</summary>
		protected override void OnPaint(PaintEventArgs e)
		{
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
	}
}
