/*
 * Abstract base for line-drawing graphic controls, holding a stroke thickness and an antialias
 * flag. By default the background is transparent and the foreground WhiteSmoke. Property changes,
 * moves and resizes all go through InvalidateEx, which in the designer repaints the parent area
 * beneath the control. ToXml writes the shared settings as attributes plus a ControlProperties
 * element filled from WriteProperties. FromXml reads them back in the same order and hands the
 * element texts to ReadProperties.
 */
using System;
using System.Collections;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using TELTANEX.VALRIBEX.Utils;

using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.GraphicsControls
{
    [TypeConverter(typeof(PropertiesTypeConverter))]
    [Designer(typeof(TeltaNexBaseDesigner))]
    public abstract class LineBase : TeltaNexControl
    {

        #region Member Variables
        int thickness;
        bool antiAlias;
        #endregion
	

        #region Design Counter Operations

        public LineBase()
        {
            InitializeComponent();
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			thickness = 2;
            antiAlias = true;
			BackColor = Color.Transparent;
			ForeColor = Color.WhiteSmoke;
			TabStop = false;
			this.Size = new Size(64, 64);
        }
		
		public override void InvalidateEx() {
			// In the designer, the parent repaints the control's bounds including children, so
			// whatever shows through the transparent background is redrawn. Without a parent
			// nothing happens, and at run time the base implementation is used.
			if( DesignMode ) {
				if( Parent == null ) return;
				Rectangle rc = new Rectangle( Location, Size );
				Parent.Invalidate( rc ,true );
			} else
				base.InvalidateEx();
		}

		protected override void  OnMove(EventArgs e) {
			base.OnMove (e);
			InvalidateEx();
		}

		protected override void  OnResize(EventArgs e) {
			base.OnResize(e);
			InvalidateEx();
		}	
		#endregion
		#region Control Properties
		[Category("Line Properties")]
		[DisplayName("Antialias")]
		[DefaultValue(true)]
		[Description("Turns on antialiasing if set to 'True'.")]
		[PropertyOrder(100)]
		public bool AntiAlias {
			get { return antiAlias; }
			set { antiAlias = value; InvalidateEx(); }
		}

		[Category("Line Properties")]
		[DisplayName("Thickness")]
		[DefaultValue(1)]
		[Description("The thickness of the line in pixels, from 1 to 20.")]
		[PropertyOrder(110)]
		public int Thickness {
			get { return thickness; }
			set {
				// Only 0 to 20 inclusive is stored; other values are dropped, but the control is
				// still invalidated.
				if (value >= 0 && value <= 20)
					thickness = value;
				InvalidateEx();
			}
		}


		[DisplayName("Fore Color")]
		[DefaultValue(typeof(Color), "Black")]
		[Description("Foreground color.")]
		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(120)]
		public override Color ForeColor {
			get { return base.ForeColor; }
			set {
				base.ForeColor = value;
				InvalidateEx();
			}
		}

		[TeltaNexCopyPasteProperty(false)]
		[DefaultValue(typeof(Size), "75,75")]
		public override Size ControlSize {
			get { return base.ControlSize; }
			set { base.ControlSize = value; }
		}

        /// <summary>
        /// This property will return the hidden properties.
        /// </summary>
        /// <returns>ArrayList of string values containing the property names</returns>
        public override ArrayList HiddenProperties{
			get {
				// A new list is built on every call, so a derived class can append to the result
				// without changing later calls.
				ArrayList arry = new ArrayList();
				arry.Add("AccessibleDescription");
				arry.Add("AccessibleName");
				arry.Add("AccessibleRole");
				arry.Add("RightToLeft");
				arry.Add("Font");
				arry.Add("BackColor");
				arry.Add("BackgroundImage");
				arry.Add("BackgroundImageInfo");
				arry.Add("Text");
				arry.Add("AllowDrop");
				arry.Add("ContextMenu");
				arry.Add("Enabled");
				arry.Add("ImeMode");
				arry.Add("Locked");
				arry.Add("CausesValidation");
				arry.Add("TabIndex");
				arry.Add("TabStop");
				arry.Add("TabIndexUser");
				arry.Add("TabStopUser");
				arry.Add("Modifiers");
				arry.Add("AutoScroll");
				arry.Add("AutoScrollMargin");
				arry.Add("AutoScrollMinSize");
				arry.Add("Anchor");
				arry.Add("Dock");
				arry.Add("DockPadding");
				arry.Add("Visible");
				arry.Add("Cursor");
				arry.Add("Tag");
				arry.Add("DataBindings");
				arry.Add("DynamicProperties");
				arry.Add("HiddenProperties");
				arry.Add("FactoryHiddenProperties");
				arry.Add("DynamicHiddenProperties");
				arry.Add("ToolTipText");
				arry.Add("SeeFocus");
				arry.Add("BackgroundImageLayout");
				arry.Add("AutoValidate");
				arry.Add("Margin");
				arry.Add("MaximumSize");
				arry.Add("MinimumSize");
				arry.Add("Padding");
				arry.Add("ImageLocation");
				arry.Add("ContextMenuStrip");
				arry.Add("UseWaitCursor");
				arry.Add("AutoSize");
				arry.Add("AutoSizeMode");
				arry.Add("BorderStyle");
				arry.Add("OverrideAlert");

				return arry;
			}
		}

        /// <summary>
        /// This returns all the factory hidden properties of this control class.
        /// </summary>
        public override ArrayList FactoryHiddenProperties {
			get {
				// Lists only the three hidden-property list names themselves.
				ArrayList arry = new ArrayList();
				arry.Add("HiddenProperties");
				arry.Add("FactoryHiddenProperties");
				arry.Add("DynamicHiddenProperties");
				return arry;
			}
		}

		#endregion
		#region XML Operations
        public override void ToXml(XmlTextWriter w) {
			w.WriteAttributeString("Name", CtrlName);
			w.WriteAttributeString("Type", this.GetType().ToString());
			w.WriteAttributeString("Assembly", PublicKeyModifier.NullifyPublicToken( this.GetType().Assembly.FullName ) );
			w.WriteAttributeString("BackColor", Safe.FromColor(BackColor));
			w.WriteAttributeString("ForeColor", Safe.FromColor(ForeColor));
			w.WriteAttributeString("TabIndex", TabIndex.ToString());
			w.WriteAttributeString("TabStop", TabStop.ToString());
			w.WriteAttributeString("Location", Safe.FromPoint(Location));
			w.WriteAttributeString("Size", Safe.FromSize(Size));
			w.WriteAttributeString("Thickness", Thickness.ToString());
			w.WriteAttributeString("AntiAlias", AntiAlias.ToString());

			// Values from WriteProperties are cast to string, so every entry added there must be a
			// string. Each key becomes a child element of ControlProperties, in the Hashtable's
			// unspecified order.
			Hashtable ht = new Hashtable();
			WriteProperties(ht);
			w.WriteStartElement("ControlProperties");
			foreach (string key in ht.Keys)
				w.WriteElementString(key, (string)ht[key]);
			w.WriteEndElement();
		}
        public override void FromXml(XmlTextReader r) {

			// Attributes are read first, so the reader must still sit on the control's element.
			// Each value goes through its property setter, so Thickness keeps its 0 to 20 check
			// and the current value is passed as the second argument.
			BackColor = Safe.ToColor(r.GetAttribute("BackColor"), BackColor);
			ForeColor = Safe.ToColor(r.GetAttribute("ForeColor"), ForeColor);
			TabIndex = Safe.ToInt(r.GetAttribute("TabIndex"), TabIndex);
			TabStop = Safe.ToBool(r.GetAttribute("TabStop"), TabStop);
			Location = Safe.ToPoint(r.GetAttribute("Location"), Location);
			Size = Safe.ToSize(r.GetAttribute("Size"), Size);
			Thickness = Safe.ToInt(r.GetAttribute("Thickness"), Thickness);
			AntiAlias = Safe.ToBool(r.GetAttribute("AntiAlias"), AntiAlias);

			Hashtable ht = new Hashtable();
			string fromElem="";
			// Each element name is remembered and paired with the next text node; for example, an
			// element named Version holding 1.1 yields Version mapped to 1.1. Self-closing and
			// text-less elements add nothing, and a repeated name makes Hashtable.Add throw.
			// Reading stops at the end tag named Control.
			while( r.Read() ) {
				if( !r.IsEmptyElement) {
					if (r.NodeType == XmlNodeType.Element) {
						fromElem = r.Name;
					} else if( r.NodeType == XmlNodeType.Text ) {
						ht.Add(fromElem, r.Value);
						fromElem = "";
					} else if( r.NodeType == XmlNodeType.EndElement && r.Name == "Control" ) {
						break;
					}
				}
			}
			ReadProperties(ht);
		}
		#endregion
		#region Drawing Operations

		private void InitializeComponent()
		{
			// LineBase
			this.Name = "LineBase";
		}
		#endregion
	}
}
