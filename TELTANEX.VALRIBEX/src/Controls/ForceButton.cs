using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;


using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// The force button copies the value of its primary state variable to all other
	/// state variables attached to it when it is pressed with the left mouse button.
	/// Its context menu labels the reset items as resetting all parameters.
	/// </summary>
    internal class ForceButton : TELTANEX.VALRIBEX.Controls.TeltaNexSVControl, IDrawFastControl {
        #region Member Variables

        /// <summary>
        /// True between a left press and release; selects the down image.
        /// </summary>
        bool _isDepressed;
		/// <summary>
		/// Index into _StateVariableItems of the source value; any value outside range makes a
		/// press copy nothing.
		/// </summary>
		int _primary;
		ImageInfoItem _upImage;
		ImageInfoItem _downImage;
        #endregion
        #region Control Properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override double Version {
			get { return 1.0; }
		}

		/// <summary>
		/// The string that will be used to Identify the controls that belong to the
		/// TELTANEX.VALRIBEX.Controls library in the toolbox.
		/// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string HappyClassName {
			get { return "ForceButton"; }
		}

        /// <summary>
        /// Gets or sets the index of the state variable whose value is copied to the others.
        /// </summary>
		public int Primary { 
			get { return _primary; }
			set { _primary = value; }
		}

        #endregion

        #region Design Counter Operations
        /// <summary>
        /// This is the default constructor for the case where the button is the sole state variable location.
        /// </summary>
        public ForceButton() {
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            this.Size = new Size(75, 23);
			this.BackColor = Color.Gray;
			this.ForeColor = Color.WhiteSmoke;
			this.Font = new Font("Estrangelo Edessa", 08f, FontStyle.Bold);
			this.Text = "FORCE";
			// Both images are looked up once here and reused on every draw.
			_upImage = ImageLibrarian.Instance.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ForceUp.png", ResType.THIS_DLL);
			_downImage = ImageLibrarian.Instance.LookupResource("TELTANEX.VALRIBEX.Controls.Images.ForceDown.png", ResType.THIS_DLL);
			_controlType = eControlCompatibility.Numeric | eControlCompatibility.Text;
        }


		/// <summary>
		/// Removes all attached state variables, so afterwards a press has nothing to copy.
		/// </summary>
		public override void Detach() {
			_StateVariableItems.Clear();
		}

		#endregion
		#region Drawing operations

        public override void Draw(Graphics gr) {
            UndoExTransparentStyle();
			// Drawn off-screen with the background first, so the button image and text composite
			// over it before one copy to the screen.
			Bitmap _buffer = new Bitmap(this.Width, this.Height);
			Graphics g2 = Graphics.FromImage(_buffer);

			DrawBackground(_buffer, g2);

			DrawFast(g2);

			DrawHighlightImage(g2, _buffer, ClientRectangle);

			gr.DrawImageUnscaled(_buffer, this.ClientRectangle);
			g2.Dispose();
			_buffer.Dispose();
		}

        public void DrawFast(Graphics gr) {
            if (_isDepressed)
            	gr.DrawImage(_downImage.Image, ClientRectangle);
            else
            	gr.DrawImage(_upImage.Image, ClientRectangle);

			SolidBrush brush = new SolidBrush(ForeColor);
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;

			gr.DrawString(Text, Font, brush, ClientRectangle, sf);
			brush.Dispose();
        }

        #endregion
        #region Mouse event handling
        /// <summary>
        /// Overridden to record that the button is depressed and to send out the current
        /// state variable selections to the control.
        /// </summary>
        /// <param name="e">Mouse event args.</param>
        protected override void OnMouseDown(MouseEventArgs e) {
            // Only a left press outside the designer copies values; the base handler still runs
            // for every press.
            if ((e.Button == MouseButtons.Left) && (!DesignMode)) {
				_isDepressed = true;
				InvalidateEx();
				// write the value based on the type of it's target
				if (_primary >= 0 && _primary < _StateVariableItems.Count && _StateVariableItems[_primary].SV != null)
                    {
                    // cache it
                    StateVariableItem svPrimary = _StateVariableItems[_primary];
			
					// Every item except the primary receives the value, and items without a state
					// variable are skipped. PARAM types copy the raw Value and all others copy
					// UnitValue, so the choice follows the primary's type even where a target's
					// type differs.
					for (int i=0; i < _StateVariableItems.Count; i++)
                        {
					StateVariableItem svData = _StateVariableItems[i];
						if (i != _primary && svData.SV != null) {
							if (svPrimary.SV.DataType == eSvValueTypes.PARAM)
								svData.SV.Value = svPrimary.SV.Value;
							else
								svData.SV.UnitValue = svPrimary.SV.UnitValue;
							// Each target gets its own NEW notification so listeners see the
							// forced value.
							svData.SV.FireChangeNotification(this, eSvChangeType.NEW);
						}
					}
				}
			}
			base.OnMouseDown(e);
        }

        /// <summary>
        /// Overridden to mark the button released and to redraw it.
        /// </summary>
        /// <param name="e">Mouse event args.</param>
        protected override void OnMouseUp(MouseEventArgs e) {
            if ((e.Button == MouseButtons.Left) && (!DesignMode)) {
				_isDepressed = false;
				InvalidateEx();
			}
			base.OnMouseUp(e);
        }
        #endregion
		public override void SetupContextMenu() {
			base.SetupContextMenu();

			// Rewrites labels of base menu items beginning with this tag, keeping the rest of the
			// text. For example "Reset Param: Gain" becomes "Reset ALL Params: Gain".
			string tag = "Reset Param:";
			int msgLen = tag.Length;
			string baseLabel;
			// note! I didn't add these menu items with a set menu item method
			// due to the fact that I want TWO items on the menu. If you base it
			// on parameters only one item is added and there's no way to easily
			// do this version without hacking.
			foreach (ToolStripMenuItem item in _contexMenuStrip.Items) {
				if (item.Text.StartsWith(tag)) {
					baseLabel = item.Text.Substring(msgLen, item.Text.Length - msgLen);
					item.Text = "Reset ALL Params:" + baseLabel;
				}
			}
		}

        public override void WriteProperties(Hashtable h) {
            base.WriteProperties(h);
            h.Add("Primary", _primary.ToString());
            h.Add("Text", this.Text);
            h.Add("Version", Version.ToString());
        }

        public override void ReadProperties(Hashtable h) {
            base.ReadProperties(h);
            // A missing or unparsable key keeps the current primary index and text.
            _primary = Safe.ToInt(h["Primary"], _primary);
            this.Text = Safe.ToString(h["Text"], this.Text);
        }
    }
}
