/*
 * A Windows Forms tab control that draws its own tabs and hosts TeltaNexTabPage2 pages, both in a
 * designer and at run time. When the selection changes, OnSelectedIndexChanged unsubscribes every
 * TeltaNexSVControl on the previously shown page and subscribes those on the new page, so only the
 * visible page's controls are switched on; _lastTabSelected carries the previous page between
 * calls. TabGap shifts each painted tab along the strip, and GetIndexOfTabAtPoint undoes the same
 * shift so mouse clicks land on the painted tabs. Inside a designer host it adds a first page and
 * a Help verb, and it adds or removes pages through the host and the undo service. ToXml writes
 * attributes and then a TabPages element; FromXml reads the attributes back and then reads pages
 * until the control's closing element.
 */
namespace TELTANEX.VALRIBEX.Controls
{
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using System.ComponentModel.Design;
using TELTANEX.VALRIBEX;
using TELTANEX.VALRIBEX.Utils;
using LNS = System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexApp;
using D_T = System.Drawing;
using TELTANEX.VALRIBEX.TeltaNexEventLog;


	/// <summary>
	/// Summary description for TabControl2.
	/// </summary>	
	[ToolboxBitmapAttribute(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.TabControl.bmp")]
    [ToolboxOrder(20)]
    [ToolboxName("Tab Panel")]
	[TypeConverter(typeof(TELTANEX.VALRIBEX.Utils.PropertiesTypeConverter))]
    [TeltaNexContainer]
    [Designer(typeof(TeltaNexTabControlDesigner))]
    public class TeltaNexTabControl2 : System.Windows.Forms.TabControl, IHProContainer, ILiveControl, IHiddenProperties, IXMLSerializableControl, IControlInfo, IImageInfoItem, IAlignable<Point>, IHProAddressBumpable
	{
        /// <summary>
        /// Carries the subscribe flag as the args object of a form walk. Its type also acts as a
        /// marker: any TeltaNexTabControl2 whose WalkForm receives one walks only its selected page
        /// instead of every child.
        /// </summary>
        private class SubscriptionToggleWrapper
        {
            bool _subscribe = false;

            public SubscriptionToggleWrapper(bool subscribe)
            {
                _subscribe = subscribe;
            }

            public bool Subscribe
            {
                get{return _subscribe;}
                set{_subscribe = value;}
            }
        }


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Color.Empty means the colour is inherited; the BackColor getter then falls back to the
        /// parent's colour.
        /// </summary>
        private Color _backColor = Color.Empty;
        private Color _hotTrackColor;
        private LNS.Border3DStyle _borderStyle;
        private int _tabGapSpace;
        /// <summary>
        /// True only while CopyFromXml runs. It keeps the constructor's ParentID and makes pages
        /// load through CopyFromXml.
        /// </summary>
        private bool _copying;
        /// <summary>
        /// The page whose controls were last subscribed, so the next selection change knows which
        /// page to unsubscribe.
        /// </summary>
        private LNS.TabPage _lastTabSelected = null;

        /// <summary>
        /// Pixels from a tab's leading edge to its image; OnPaint reads it.
        /// </summary>
        private int _imageMargin = 4;


        /// <summary>
        /// Defaults depend on TeltaNexControl.CreatingControlOnCCPanel at construction time. Both
        /// default sizes pass the ControlSize range check.
        /// </summary>
        public TeltaNexTabControl2()
        {

            // Every instance starts with a fresh id. DeserializeProperties replaces it with the
            // saved id unless a copy is being made.
            ParentID = Guid.NewGuid();
            InSelectedTabChanged = false;
            this.LiveControl = true;

            TabSizeMode = LNS.TabSizeMode.Normal;
            ItemSize = new Size(80, 20);

            // UserPaint hands all drawing to OnPaint. ResizeRedraw repaints on resize, because tab
            // positions depend on size. AllPaintingInWmPaint and DoubleBuffer reduce flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                _backColor = Color.FromArgb(40,40,40);
                _hotTrackColor = Color.Orange;
                _borderStyle = Border3DStyle.Flat;
                this.ControlSize = new Size(150, 150);
            }
            else
            {
                _backColor = Color.Empty;
                _hotTrackColor = Color.White;
                _borderStyle = Border3DStyle.Raised;
                this.ControlSize = new Size(200, 100);
            }

            InitializeComponent();
        }


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

        /// <summary>
        /// IsDisposing is set first so that selection and parent-change handlers, which fire while
        /// pages are removed, skip their work.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            IsDisposing = true;
            if (disposing)
            {
                // Ensure controls are deallocated correctly.
                List<Control> toRemove = new List<Control>();

                foreach (Control control in Controls)
                {
                    toRemove.Add(control);
                }

                toRemove.ForEach(control =>
                {
                    control.Dispose();
                    this.Controls.Remove(control);
                });
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer-facing location. In design mode, a value is ignored when it would put the
        /// control's centre outside its parent.
        /// </summary>
        [PropertyOrder(100), DisplayName("Location"),
        Description("The location of the control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Layout")]
        [DefaultValue(null)]
        public Point ControlLocation
        {
            get
            {
                return base.Location;
            }
            set
            {
                bool okay = true;
                if (DesignMode)
                {
                    // Worked example: with Width 200, X = -150 gives a centre of -50 and is
                    // rejected, while X = -90 gives 10 and is accepted. Outside design mode every
                    // value is applied.
                    float xCoord = value.X + (this.Width / 2);
                    float yCoord = value.Y + (this.Height / 2);

                    if (xCoord < 0 || yCoord < 0)
                    {
                        okay = false;
                    }
                    else if (this.Parent != null)
                    {
                        if (xCoord > this.Parent.Width || yCoord > this.Parent.Height)
                            okay = false;
                    }
                }
                if (okay)
                    base.Location = value;
            }
        }

        /// <summary>
        /// Sizes are not clamped. A width or height outside 1 to 1999 drops the whole assignment,
        /// so a 2000 by 100 request leaves the old size in place.
        /// </summary>
        [DefaultValue(typeof(Size), "200, 100")]
        [Description("The size of the control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [PropertyOrder(110)]
        [Category("Layout")]
        [DisplayName("Size")]
        public Size ControlSize
        {
            get
            {
                return base.Size;
            }
            set
            {
                if (value.Height > 0 && value.Width > 0 && value.Height < 2000 && value.Width < 2000)
                {
                    base.Size = value;
                }
            }
        }

        /// <summary>
        /// Wraps base.SizeMode and repaints, because OnPaint uses the tab rectangles that the size
        /// mode changes.
        /// </summary>
        [Category("Layout")]
        [DisplayName("Size Mode")]
        [Description("The size mode of the tab control.")]
        [DefaultValue(typeof(LNS.TabSizeMode), "Normal")]
        [PropertyOrder(120)]
        public new TabSizeMode TabSizeMode
        {
            get
            {
                return base.SizeMode;
            }
            set
            {
                base.SizeMode = value;
                this.Invalidate();
            }
        }

        #region Browsable False Overrides
        
        /// <summary>
        /// These redeclarations hide the base members from the property grid. Size keeps the same
        /// range rule as ControlSize, so sizes restored from XML are bounded too.
        /// </summary>
        [Browsable(false)]
        public new Point Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }

        [Browsable(false)]
        public new Size Size
        {
            get { return base.Size; }
            set 
            {
                if (value.Height > 0 && value.Width > 0 && value.Height < 2000 && value.Width < 2000)
                {
                    base.Size = value;
                }
            }
        }

        [Browsable(false)]
        public new TabSizeMode SizeMode
        {
            get { return base.SizeMode; }
            set { base.SizeMode = value; }
        }

        /// <summary>
        /// Hidden and not designer-serialized; the selected page is not persisted through this
        /// property.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set { base.SelectedIndex = value; }
        }

        #endregion

        /// <summary>
        /// Getter: a stored Empty resolves to the parent's BackColor, or to
        /// Control.DefaultBackColor when there is no parent. Setting Color.Empty therefore switches
        /// back to inheriting.
        /// </summary>
        [Description("The background color used to display text and graphics in a control.")]
        [Browsable(true)]
        public override Color BackColor
        {
            get
            {
                return _backColor.Equals(Color.Empty) ? Parent == null ? Control.DefaultBackColor : Parent.BackColor : _backColor;
            }
            set
            {
                // An unchanged value returns before any repaint or change event. Transparent is
                // refused with a message box and the old colour is kept.
                if (_backColor.Equals(value))
                    return;
                else if (value.Equals(Color.Transparent))
                {
                    MessageBox.Show("Cannot set the background of this control to transparent.", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                _backColor = value;
                this.Invalidate();
                base.OnBackColorChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// OnPaint uses this text colour only when HotTrack is on, the control is not in design
        /// mode, and the cursor is over the tab.
        /// </summary>
        [DisplayName("Highlight Color")]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "White")]
        [Description("The color of text in highlighted tabs when using HotTrack.")]
        public Color HotTrackColor
        {
            get { return _hotTrackColor; }
            set 
            {
                _hotTrackColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Not validated; any value is stored and repainted.
        /// </summary>
        [DefaultValue(typeof(int), "4")]
        [Description("The margin space between the tab pages and their images.")]
        [Category("Appearance")]
        [DisplayName("Image Margin")]
        public int ImageMargin
        {
            get { return _imageMargin; }
            set
            {
                _imageMargin = value;
                this.Invalidate();
            }
        }

        [Description("The border style of this tab control.")]
        [DefaultValue(typeof(Border3DStyle), "Raised")]
        [DisplayName("Border Style")]
        [Category("Appearance")]
        public LNS.Border3DStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                this.Invalidate();
            }
        }

        [Category("Appearance")]
        [DisplayName("Tab Gap Space")]
        [Description("The space between individual tabs.")]
        [DefaultValue(typeof(int), "0")]
        public int TabGap
        {
            get { return _tabGapSpace; }
            set
            {
                // The limit is Height for Left or Right alignment and Width otherwise. For
                // example, with Width 200 and top tabs, 250 is refused and 20 is accepted. A
                // refused value keeps the old gap.
                int val = Alignment == LNS.TabAlignment.Left || Alignment == LNS.TabAlignment.Right ? this.Height : this.Width;
                
                if (value > val)
                {
                    MessageBox.Show("The spacing between tabs cannot be greater than the length of the tab control.", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                else if (value < 0)
                {
                    MessageBox.Show("The spacing between tabs cannot be negative.", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                _tabGapSpace = value;
                this.Invalidate();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDisposing { get; private set; }

        /// <summary>
        /// When true, OnParentChanged does not add the first default page.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FixedVerbs { get; set; }

        /// <summary>
        /// Selects the conversion path in FromXml.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UpConverting { get; set; }

        /// <summary>
        /// Walks up the parent chain and returns the nearest Form, or null when there is none.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Form ParentForm
        {
            get
            {
                for (Control parent = this.Parent; parent != null; parent = parent.Parent)
                {
                    if (parent is Form)
                        return (Form)parent;
                }
                return null;
            }
        }

        /// <summary>
        /// Draws the whole control. It draws the border around the selected page, then each tab
        /// with its fill, its three outer borders, its image and its text, and finally repaints the
        /// selected page area.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(this.BackColor);
            // With no selected tab, only the background is drawn.
            if (this.SelectedTab == null || this.TabCount == 0)
            {
                return;
            }

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            bool vertical = Alignment == TabAlignment.Left || Alignment == TabAlignment.Right;
            Rectangle bigRect = SelectedTab.Bounds;
            // The page's bounds grown by 2 pixels on every side, so the 3D border surrounds the
            // page.
            bigRect.Inflate(2, 2);
            // Every page is assumed to be a TeltaNexTabPage2. Any other page type yields null here
            // or in the loop, and the property reads that follow would throw.
            TeltaNexTabPage2 selTabPage = this.TabPages[SelectedIndex] as TeltaNexTabPage2;
            SolidBrush selectedTabBrush = new SolidBrush(selTabPage.BackColor);
            ControlPaint.DrawBorder3D(e.Graphics, bigRect, BorderStyle, Border3DSide.All);
            for (int i = 0; i < this.TabCount; i++)
            {
                TeltaNexTabPage2 tabPage = this.TabPages[i] as TeltaNexTabPage2;
                Rectangle rect = this.GetTabRect(i);
                
                // Tab 0 never moves. With TabGap 5, tab 3 moves 15 pixels right, or down for
                // vertical tabs.
                if (i > 0)
                {
                    rect.Location = !vertical ? new Point(rect.Location.X + TabGap * i, rect.Location.Y) : new Point(rect.Location.X, rect.Location.Y + TabGap * i);
                }

                SolidBrush backBrush = new SolidBrush(tabPage.TabBackColor);

                if (i == SelectedIndex)
                {
                    // The selected tab grows 2 pixels on each side across the strip, so it stands
                    // out from the others.
                    rect.Inflate(vertical ? new Size(2, 0) : new Size(0, 2));
                }
                e.Graphics.FillRectangle(backBrush, rect);

                // Each tab gets three sides of border; the side facing the page is left open.
                // Bottom tabs skip Top, Left tabs skip Right, Right tabs skip Left, and Top tabs
                // skip Bottom.
                switch (Alignment)
                {
                    case TabAlignment.Bottom:
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Left);
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Bottom);
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Right);
                        break;
                    case TabAlignment.Left:
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Left);
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Top);
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Bottom);
                        break;
                    case TabAlignment.Right:
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Right);
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Top);
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Bottom);
                        break;
                    case TabAlignment.Top:
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Left);
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Top);
                        ControlPaint.DrawBorder3D(e.Graphics, rect, BorderStyle, Border3DSide.Right);
                        break;
                }
                // Vertical tabs are drawn in a coordinate system rotated about the tab's centre:
                // 270 degrees for Left and 90 degrees for Right.
                if (vertical)
                {
                    float angle = 90.0f;
                    if (Alignment == TabAlignment.Left)
                        angle = 270.0f;
                    PointF middle = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
                    e.Graphics.TranslateTransform(middle.X, middle.Y);
                    e.Graphics.RotateTransform(angle);
                    // The rectangle is rebuilt around the new origin with width and height
                    // swapped. For example, a 20 by 80 tab becomes (-40, -10, 80, 20).
                    rect = new Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);

                }
                // TabImageIndex -1 means no image. An image is drawn only when an ImageList exists
                // and the index is below its image count.
                if (this.ImageList != null && this.ImageList.Images != null && tabPage.TabImageIndex != -1 && this.ImageList.Images.Count > tabPage.TabImageIndex )
                {
                    Image img = this.ImageList.Images[tabPage.TabImageIndex];
                    Size imgSz = this.ImageList.ImageSize;

                    // For horizontal tabs, the image sits ImageMargin from the left and is centred
                    // on ItemSize.Height. For vertical tabs it uses ItemSize.Width for the
                    // centring and ImageMargin for the offset, both in rotated coordinates.
                    Point imgLoc = vertical ? new Point(rect.Location.X + this.ItemSize.Width / 2 - imgSz.Width / 2,
                        rect.Location.Y + this.ImageMargin) : new Point(rect.Location.X + ImageMargin,
                        rect.Location.Y + this.ItemSize.Height / 2 - imgSz.Height / 2);

                    Rectangle imgRect = new Rectangle(imgLoc, imgSz);
                    e.Graphics.DrawImage(img, imgRect);
                }
 
                // Moves the text rectangle by the page's TextPadding, plus 1 pixel in X for
                // vertical tabs or in Y for horizontal tabs. The text is then centred within it by
                // sf.
                rect.Location = vertical ? new Point(rect.Location.X + tabPage.TextPadding.X + 1, rect.Location.Y + tabPage.TextPadding.Y) :
                    new Point(rect.Location.X + tabPage.TextPadding.X, rect.Location.Y + tabPage.TextPadding.Y + 1);

                SolidBrush fonBrush = new SolidBrush(tabPage.TabForeColor);
                // The screen cursor position is converted to client coordinates before it is
                // compared with the tab rectangle.
                Point cursorPosition = this.PointToClient(Cursor.Position);
                if (!this.DesignMode && HotTrack && rect.Contains(cursorPosition))
                {
                    fonBrush.Color = HotTrackColor;
                }

                e.Graphics.DrawString(tabPage.Text, tabPage.TabFont, fonBrush, rect, sf);
                // Without this reset, each vertical tab's translate and rotate would stack onto
                // the next tab's drawing.
                e.Graphics.ResetTransform();
            }
            // Drawn after the tabs: the selected page's bounds plus 1 pixel are filled with that
            // page's BackColor.
            bigRect = SelectedTab.Bounds;
            bigRect.Inflate(new Size(1, 1));
            e.Graphics.FillRectangle(selectedTabBrush, bigRect);
            sf.Dispose();
            selectedTabBrush.Dispose();
        }

        /// <summary>
        /// Acts only when the control is sited in an IDesignerHost. The Help verb is added only
        /// when no verb named "Help" exists, so later parent changes add no duplicate.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            IDesignerHost host = this.Container as IDesignerHost;
            if (host != null)
            {
                // Add a default TabPage the first time we are dropped on the designer.
                if (!FixedVerbs && !IsDisposing && DesignMode && this.TabCount == 0)
                {
                    // The page is added between ChangeUndoProcessingFlag(true) and
                    // ChangeUndoProcessingFlag(false) when the undo service exists.
                    IUndoControl iUndo = (IUndoControl)host.GetService(typeof(IUndoControl));
                    if (iUndo != null)
                        iUndo.ChangeUndoProcessingFlag(true);
                    // Add a tabPage right away
                    OnAddTabPage(this, EventArgs.Empty);
                    if (iUndo != null)
                        iUndo.ChangeUndoProcessingFlag(false);
                }

                // Put in the Help Verb the first time we are dropped on the designer.
                if (host.GetDesigner(this) is IDesigner designer)
                {
                    bool found = false;
                    foreach (DesignerVerb verb in designer.Verbs)
                    {
                        if (verb.Text == "Help")
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        designer.Verbs.Add(new DesignerVerb("Help", new EventHandler(this.ControlHelp)));
                }
            }
        }

        /// <summary>
        /// Opens the Tab Panel topic of the help file under TeltaNexApplication.HelpNameSpace.
        /// </summary>
        void ControlHelp(object sender, EventArgs e)
        {
            Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Tab_Panel.htm");
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            // Turn off the DragEnter behavior of the TabControl. TabPages are controls and can't be dragged into each other.
            e.Effect = DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            // Turn off the DragDrop behavior of the TabControl. TabPages are controls and can't be dragged into each other.
        }

        /// <summary>
        /// Hit-testing uses the gap-shifted rectangles, because the base control's rectangles
        /// ignore TabGap. A hit selects that tab and skips the base handler; anything else goes to
        /// the base handler.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            int indx = GetIndexOfTabAtPoint(e.Location);
            if (indx != -1)
                this.SelectedIndex = indx;
            else
                base.OnMouseDown(e);
        }

        /// <summary>
        /// Cursor.Hide and Cursor.Show calls are counted, so this increment must be matched by the
        /// decrement in OnMouseLeave. Both run only while the parent CustomControlPanel has
        /// HideCursor set.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            CustomControlPanel ccp = this.ParentForm as CustomControlPanel;
            if (ccp != null)
            {
                if (ccp.HideCursor)
                {
                    ccp.HideCursorCount++;
                    Cursor.Hide();
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            CustomControlPanel ccp = this.ParentForm as CustomControlPanel;
            if (ccp != null)
            {
                if (ccp.HideCursor)
                {
                    ccp.HideCursorCount--;
                    Cursor.Show();
                }
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // A focused TeltaNexSlider ends the loop early. Either way the base handler has already
            // run first.
            foreach (Control control in this.Controls)
            {
                if (control.Focused)
                {
                    if (control is TeltaNexSlider)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// If a direct child, that is, a tab page, holds focus itself, focus moves to this control
        /// instead.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            foreach (Control control in this.Controls)
            {
                if (control.Focused)
                    this.Focus();
            }

        }

        /// <summary>
        /// Re-entry guard: a selection change raised while this handler is already running returns
        /// at once, so subscriptions are not toggled twice.
        /// </summary>
        private bool InSelectedTabChanged { get; set; }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (InSelectedTabChanged)
                return;

            InSelectedTabChanged = true;
            base.OnSelectedIndexChanged(e);

            if (!IsDisposing && SelectedTab != null)
            {
                // Unsubscribe runs before subscribe. Pages that are not TeltaNexTabPage2 cast to
                // null, which ToggleControlSubscriptions ignores.
                ToggleControlSubscriptions(_lastTabSelected as TeltaNexTabPage2, false);
                ToggleControlSubscriptions(SelectedTab as TeltaNexTabPage2, true);
                _lastTabSelected = SelectedTab;
                Invalidate();
            }
            InSelectedTabChanged = false;
        }

        /// <summary>
        /// Walks every control on the given tab and calls Subscribe or Unsubscribe on each
        /// TeltaNexSVControl. A null tab, which includes a page that is not a TeltaNexTabPage2, does
        /// nothing.
        /// </summary>
        private void ToggleControlSubscriptions(TeltaNexTabPage2 tab, bool subscribe)
        {
            if (tab == null)
                return;

            // The flag travels in the args object because the walk callback receives only the
            // control and args.
            SubscriptionToggleWrapper wrapper = new SubscriptionToggleWrapper(subscribe);
            tab.WalkForm((control, args) => 
            {
                TeltaNexSVControl svControl = control as TeltaNexSVControl;
                if (svControl != null)
                {
                    if (((SubscriptionToggleWrapper)args).Subscribe)
                    {
                        svControl.Subscribe();
                    }
                    else
                    {
                        svControl.Unsubscribe();
                    }
                }
            }, wrapper);

        }

        /// <summary>
        /// The first page added becomes selected, which subscribes it through
        /// OnSelectedIndexChanged. Pages added behind an existing selection are unsubscribed at
        /// once.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            TeltaNexTabPage2 tabPage = e.Control as TeltaNexTabPage2;

            if (tabPage != null && tabPage != SelectedTab)
            {
                if (SelectedTab == null)
                {
                    SelectedTab = tabPage;
                }
                else
                {
                    ToggleControlSubscriptions(tabPage, false);
                }
            }
        }

        /// <summary>
        /// Does nothing outside a designer host. The page is created by the host so it is sited.
        /// Any exception is logged, and the transaction is still committed.
        /// </summary>
        public void OnAddTabPage(object sender, EventArgs args)
        {
            IDesignerHost host = this.Container as IDesignerHost;
            if (host != null)
            {
                using (DesignerTransaction dt = host.CreateTransaction("Add Tab Page"))
                {
                    try
                    {
                        TeltaNexTabPage2 tp = (TeltaNexTabPage2)host.CreateComponent(typeof(TeltaNexTabPage2));
                        tp.SetNewDefaultProperties();
                        CreateNewTab(tp);
                    }
                    catch (Exception ex)
                    {
                        TeltaNexLog.Log(ex);
                    }
                    dt.Commit();
                }
            }
        }

        /// <summary>
        /// Depth-first. Children are removed from the last index to the first so removals do not
        /// shift indexes still to be visited. Each control is then removed from its parent,
        /// detached if it is an IHProSVControl, destroyed in the host, and disposed.
        /// </summary>
        void RemoveChildControls(IDesignerHost hh, Control parent, Control ctrl)
        {
            for (int i = ctrl.Controls.Count - 1; i >= 0; i--)
                RemoveChildControls(hh, ctrl, ctrl.Controls[i]);

            parent.Controls.Remove(ctrl);

            if (ctrl is IHProSVControl)
            {
                IHProSVControl csv = (IHProSVControl)ctrl;
                csv.Detach();
            }
            hh.DestroyComponent(ctrl);
            ctrl.Dispose();
        }

        private void DoOneTabDialog()
        {
            MessageBox.Show("Must always have at least one tab-page in tab-panel control.", "Tab Panel Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Removes the selected page with everything on it. The last remaining page is never
        /// removed; a message is shown instead.
        /// </summary>
        public void OnRemoveTabPage(object sender, EventArgs args)
        {
            if (TabPages.Count == 1)
            {
                DoOneTabDialog();
                return;
            }
            IDesignerHost host = this.Container as IDesignerHost;
            TeltaNexTabPage2 tabPage = (TeltaNexTabPage2)this.SelectedTab;
            IUndoControl undoService = (IUndoControl)host.GetService(typeof(IUndoControl));
            if (undoService != null)
            {
                // The undo action is recorded before removal, while the page and its children
                // still exist.
                List<Control> selection = new List<Control>() { tabPage };
                undoService.CreateRemoveControlsAction(selection);
            }
            RemoveChildControls(host, this, tabPage);

            // Afterwards the designer selection moves to this control, since the removed page can
            // no longer be selected.
            ISelectionService selection_service = (ISelectionService)host.GetService(typeof(ISelectionService));
            selection_service.SetSelectedComponents(new object[] { this as Control }, SelectionTypes.Click);
        }

        /// <summary>
        /// Adding to TabPages raises OnControlAdded, which selects the page if it is the first one.
        /// </summary>
        public void CreateNewTab(TeltaNexTabPage2 tabPage)
        {
            TabPages.Add(tabPage);
        }

        /// <summary>
        /// gets the index of the the Tab, if any, at the given location
        /// </summary>
        /// <param name="point">the location of a tab</param>
        /// <returns>the index of the tab at a given location</returns>
        public int GetIndexOfTabAtPoint(Point point)
        {
            // Reverses the TabGap shift used in painting. With gap 10, tab 2 is painted 20 pixels
            // right of its base rectangle, so a click at x 250 is tested as 230 against the base
            // rectangle. Lower indexes are tested first, and -1 means no tab was hit.
            for (int i = 0; i < this.TabPages.Count; i++)
            {
                if (this.Alignment == TabAlignment.Bottom || this.Alignment == TabAlignment.Top)
                {
                    Rectangle tabRect = this.GetTabRect(i);
                    if (tabRect.Contains(point.X - (i * this.TabGap), point.Y))
                    {
                        return i;
                    }
                }
                else
                {
                    if (this.GetTabRect(i).Contains(point.X, point.Y - (i * this.TabGap)))
                    {
                        return i;
                    }

                }

            }
            return -1;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LiveControl { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid ParentID { get; private set; }

        // IHProContainer interface --------------------------------------

        public void CreateBackgroundImage_Reset()
        {
            // Forwards the reset to each direct child that is itself a container; this control has
            // no background image of its own to reset.
            foreach (Control control in this.Controls)
            {
                if (control is IHProContainer)
                {
                    IHProContainer container_child = (IHProContainer)control;
                    container_child.CreateBackgroundImage_Reset();
                }
            }
        }

        /// <summary>
        /// Intentionally empty: the control draws an opaque background in OnPaint.
        /// </summary>
        public void PaintTransparentBackground(Control ctrl, Bitmap bm)
        { }

        /// <summary>
        /// Each TeltaNexTabPage2 attaches its own controls; other children are skipped.
        /// </summary>
        public void AttachControls(TELTANEX.VALRIBEX.Storage.Object obj)
        {
            foreach (Control control in this.Controls)
            {
                TeltaNexTabPage2 tpage = control as TeltaNexTabPage2;
                if (tpage != null)
                {
                    tpage.AttachControls(obj);
                    continue;
                }
            }
        }

        /// <summary>
        /// For each page in order, its own name is checked before searching inside it. The first
        /// match wins, and null means no match.
        /// </summary>
        public Control FindChildControl(string name)
        {
            foreach (Control control in this.Controls)
            {
                TeltaNexTabPage2 tpage = control as TeltaNexTabPage2;
                if (tpage != null)
                {

                    if (tpage.Name == name)
                    {
                        return tpage;
                    }
                    else
                    {
                        Control child = tpage.FindChildControl(name);
                        if (child != null)
                            return child;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search. A direct child is matched on its ParentID string before its
        /// descendants are searched. Returns null when nothing matches.
        /// </summary>
        public IHProContainer FindChildContainer(string parentID)
        {
            foreach (Control control in this.Controls)
            {
                if (control is IHProContainer)
                {
                    IHProContainer container_child = (IHProContainer)control;
                    if (parentID.Equals(container_child.ParentID.ToString()))
                        return container_child;

                    container_child = container_child.FindChildContainer(parentID);
                    if (container_child != null)
                        return container_child;
                }
            }
            return null;
        }

        /// <summary>
        /// A subscription walk only visits the selected tab and its descendants, so hidden tabs are
        /// never resubscribed. Every other walk covers all child controls through the shared
        /// helper. If a subscription walk runs with no TeltaNexTabPage2 selected, nothing is
        /// visited.
        /// </summary>
        public void WalkForm(FormWalkerCallback cb, object args)
        {
            if (args is SubscriptionToggleWrapper)
            {
                TeltaNexTabPage2 tabPage =  SelectedTab as TeltaNexTabPage2;
                if (tabPage != null)
                {
                    cb(tabPage, args);
                    tabPage.WalkForm(cb, args);
                    return;
                }
            }
            else
            {
                IHProContainerHelper.WalkForm(Controls, cb, args);
            }
        }

        // IHiddenProperties methods -----------------------------------------

        public ArrayList HiddenProperties
        {
            // A new list is built on each read. IsHiddenProperty checks only this list, not the
            // factory or dynamic lists.
            get
            {
                return new ArrayList(
                    new object[] {
                                     "HiddenProperties", 
                                     "FactoryHiddenProperties", 
                                     "DynamicHiddenProperties",
                                     "AccessibleDescription", 
                                     "AccessibleName", 
                                     "AccessibleRole", 
                                     "Appearance", 
                                     "Cursor", 
                                     "Font", 
                                     "ImageList", 
                                     "ImageTransparentColor", 
                                     "ImeMode",
                                     "AllowDrop", 
                                     "Enabled", 
                                     "ShowToolTips", 
                                     "CausesValidation",
                                     "Anchor", 
                                     "Dock", 
                                     "DataBindings", 
                                     "Tag", 
                                     "ContextMenuStrip", 
                                     "Margin",
                                     "MaximumSize", 
                                     "MinimumSize", 
                                     "UseWaitCursor", 
                                     "Visible", 
                                     "RightToLeft",
                                     "RightToLeftLayout",
                                     "SelectedTab",
                                     "TabPages",
                                     "Padding",
                                     "DrawMode", 
                                     "About"

                                 }
                    );
            }
        }

        /// <summary>
        /// A fixed second list, built anew on each read.
        /// </summary>
        public ArrayList FactoryHiddenProperties
        {
            get
            {
                return new ArrayList(
                    new object[] {
                                     "DrawGrid", 
                                     "SnapToGrid", 
                                     "GridSize", 
                                     "HiddenProperties", 
                                     "FactoryHiddenProperties", 
                                     "DynamicHiddenProperties",
                                     "BackgroundImageInfo"
                                 }
                             );
            }
        }

        /// <summary>
        /// Always an empty new list for this control.
        /// </summary>
        public ArrayList DynamicHiddenProperties
        {
            get
            {
                ArrayList hiddenProperties = new ArrayList();
                return hiddenProperties;
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison against HiddenProperties.
        /// </summary>
        public bool IsHiddenProperty(String propertyName)
        {
            foreach (String prop in HiddenProperties)
            {
                if (prop == propertyName)
                    return true;
            }
            return false;
        }


        // IXXMLSerializableControl methods -----------------------------------------
        public void ToXml(XmlTextWriter w)
        {
            SerializeProperties(w);
            // Serialize Tabs
            w.WriteStartElement("TabPages");

            foreach (Control control in Controls) 
            {
                TeltaNexTabPage2 tp = control as TeltaNexTabPage2;
                if (tp != null)
                    tp.ToXml(w);
            }
            w.WriteEndElement();   // TabPages
        }

        /// <summary>
        /// The reader must sit on this control's element so the attributes can be read. The page
        /// reading then moves forward until the matching "Control" end element.
        /// </summary>
        public void FromXml(XmlTextReader r)
        {
            if (UpConverting)
                ConvertFromOriginalTabControl(r);
            else
            {
                DeserializeProperties(r);
                // Deserialize Tabs
                DeserializeTabPages(r);
            }
        }

        /// <summary>
        /// After loading, CtrlName is assigned from Name so the designer site, when present, takes
        /// the loaded name.
        /// </summary>
        public void CopyFromXml(XmlTextReader r)
        {
            // Create a new instance and re-id itself and its children
            _copying = true;
            FromXml(r);
            _copying = false;
            this.CtrlName = this.Name;
        }

        // IControlInfo interface -------------------------------------------
        public void WriteProperties(Hashtable h)
        {
            // Hashtable.Add throws if the table already holds a "Version" key.
            h.Add("Version", Version.ToString());
        }

        public void ReadProperties(Hashtable h)
        {
        }

        public void WriteComplexProperties(XmlTextWriter w)
        {
        }

        public void ReadComplexProperties(XmlTextReader r, string tag)
        {
        }

        // 
        // The following code is common among most every control.
        // ========================================================
        //
        private void SerializeProperties(XmlTextWriter w)
        {
            // Each attribute written here is read back under the same name in
            // DeserializeProperties. "SizeMode" and "TabSize" hold TabSizeMode and ItemSize.
            w.WriteAttributeString("Name", CtrlName);
            w.WriteAttributeString("Type", GetType().ToString());
            w.WriteAttributeString("Assembly", PublicKeyModifier.NullifyPublicToken(GetType().Assembly.FullName));
            w.WriteAttributeString("ParentID", this.ParentID.ToString());
            w.WriteAttributeString("Size", Safe.FromSize(Size));
            w.WriteAttributeString("Location", Safe.FromPoint(Location));
            w.WriteAttributeString("Alignment", Alignment.ToString());
            w.WriteAttributeString("BackColor", Safe.FromColor(this.BackColor));
            w.WriteAttributeString("BorderStyle", this.BorderStyle.ToString());
            w.WriteAttributeString("TabGap", this.TabGap.ToString());
            w.WriteAttributeString("HotTrack", this.HotTrack.ToString());
            w.WriteAttributeString("HotTrackColor", Safe.FromColor(this.HotTrackColor));
            w.WriteAttributeString("ImageMargin", this.ImageMargin.ToString());
            w.WriteAttributeString("Multiline", this.Multiline.ToString());
            w.WriteAttributeString("SizeMode", TabSizeMode.ToString());
            w.WriteAttributeString("TabSize", Safe.FromSize(ItemSize));
            w.WriteAttributeString("TabIndex", this.TabIndex.ToString());
            w.WriteAttributeString("TabStop", TabStop.ToString());
        }

        /// <summary>
        /// The reads go through the property setters, so their checks apply: an out-of-range Size
        /// is ignored, and a Transparent BackColor brings up a message box.
        /// </summary>
        private void DeserializeProperties(XmlTextReader r)
        {
            // A copy keeps its own new id, so it does not duplicate the source control's ParentID.
            if (!_copying)
                ParentID = Safe.ToGuid(r.GetAttribute("ParentID"), ParentID);
            Size = Safe.ToSize(r.GetAttribute("Size"), Size);
            Location = Safe.ToPoint(r.GetAttribute("Location"), Location);
            Alignment = (TabAlignment)Safe.ToEnum(typeof(TabAlignment), r.GetAttribute("Alignment"), Alignment);
            BackColor = Safe.ToColor(r.GetAttribute("BackColor"), BackColor);
            BorderStyle = (Border3DStyle)Safe.ToEnum(typeof(Border3DStyle), r.GetAttribute("BorderStyle"), BorderStyle);
            // Must follow Size and Alignment, because the TabGap setter checks the gap against the
            // restored width or height.
            TabGap = Safe.ToInt(r.GetAttribute("TabGap"), TabGap);
            HotTrack = Safe.ToBool(r.GetAttribute("HotTrack"), HotTrack);
            HotTrackColor = Safe.ToColor(r.GetAttribute("HotTrackColor"), HotTrackColor);
            ImageMargin = Safe.ToInt(r.GetAttribute("ImageMargin"), ImageMargin);
            Multiline = Safe.ToBool(r.GetAttribute("Multiline"), Multiline);
            TabSizeMode = (TabSizeMode)Safe.ToEnum(typeof(TabSizeMode), r.GetAttribute("SizeMode"), TabSizeMode);
            ItemSize = Safe.ToSize(r.GetAttribute("TabSize"), ItemSize);
            TabIndex = Safe.ToInt(r.GetAttribute("TabIndex"), TabIndex);
            TabStop = Safe.ToBool(r.GetAttribute("TabStop"), TabStop);
        }

        private void DeserializeTabPages(XmlTextReader r)
        {
            // Reads node by node. Each "TabPage" element becomes a new page that loads itself from
            // the reader, and the loop stops at the end element named "Control".
            while (r.Read())
            {
                // Deserialize tab page(s)
                if (r.NodeType == XmlNodeType.Element && r.Name == "TabPage")
                {
                    TeltaNexTabPage2 tabPage = null;
                    IDesignerHost host = Container as IDesignerHost;
                    IUndoControl undoService = null;
                    // In a designer the page is created through the host so it is sited, and the
                    // undo flag is raised until the page has been added. Otherwise a plain page is
                    // constructed.
                    if (host != null)
                    {
                        undoService = (IUndoControl)host.GetService(typeof(IUndoControl));
                        undoService.ChangeUndoProcessingFlag(true);
                        tabPage = (TeltaNexTabPage2)host.CreateComponent(typeof(TeltaNexTabPage2));
                    }
                    else
                        tabPage = new TeltaNexTabPage2();

                    tabPage.LiveControl = this.LiveControl;

                    // The page's saved name is read before the page moves the reader on.
                    string pageName = r.GetAttribute("Name");
                    if (_copying)
                        tabPage.CopyFromXml(r);
                    else
                    {
                        tabPage.FromXml(r);
                        // Only the normal load restores the saved name; a copy leaves naming to
                        // the page's CopyFromXml.
                        tabPage.CtrlName = pageName;
                    }

                    // Triggers OnControlAdded: the first page becomes selected, and later pages
                    // start unsubscribed.
                    Controls.Add(tabPage);
                    
                    if (undoService != null)
                    {
                        undoService.ChangeUndoProcessingFlag(false);
                    }
                }
                // Detect the end of the element.
                if (r.NodeType == XmlNodeType.EndElement && r.Name == "Control")
                    break;
            }
        }

        /// <summary>
        /// Reads the attribute set of the earlier tab control. It also restores Text but not
        /// BorderStyle, HotTrackColor or ImageMargin, and it always takes the saved ParentID.
        /// </summary>
        private void ConvertFromOriginalTabControl(System.Xml.XmlTextReader r)
        {
            // Deserialize the properties
            this.Text = r.GetAttribute("Text");
            Size = Safe.ToSize(r.GetAttribute("Size"), Size);
            Location = Safe.ToPoint(r.GetAttribute("Location"), Location);
            Alignment = (TabAlignment)Safe.ToEnum(typeof(TabAlignment), r.GetAttribute("Alignment"), Alignment);
            BackColor = Safe.ToColor(r.GetAttribute("BackColor"), BackColor);
            TabGap = Safe.ToInt(r.GetAttribute("TabGap"), TabGap);
            HotTrack = Safe.ToBool(r.GetAttribute("HotTrack"), HotTrack);
            Multiline = Safe.ToBool(r.GetAttribute("Multiline"), Multiline);
            String sMode = r.GetAttribute("SizeMode");
            // TabSizeMode has no ShrinkToFit member, so that saved value maps to Normal.
            if ("ShrinkToFit".Equals(sMode))
                TabSizeMode = TabSizeMode.Normal;
            else
                TabSizeMode = (TabSizeMode)Safe.ToEnum(typeof(TabSizeMode), r.GetAttribute("SizeMode"), TabSizeMode); 
            ItemSize = Safe.ToSize(r.GetAttribute("TabSize"), ItemSize);
            TabIndex = Safe.ToInt(r.GetAttribute("TabIndex"), TabIndex);
            TabStop = Safe.ToBool(r.GetAttribute("TabStop"), TabStop);
            ParentID = Safe.ToGuid(r.GetAttribute("ParentID"), ParentID);

            DeserializeTabPages(r);
        }

        [Category("General")]
        [DisplayName("Control Info")]
        [Description("Control Information")]
        [Editor("TELTANEX.VALRIBEX.Controls.ControlInfoEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ControlInfoConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IControlInfo ControlInfo
        {
            get { return this; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String HappyClassName { get { return "Tab Panel"; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CtrlType
        {
            get
            {
                String type = GetType().ToString();
                // Keeps only the text after the last dot of the full type name, which here gives
                // "TeltaNexTabControl2".
                string[] parts = type.Split(new char[] { '.' });
                if (parts.Length > 0)
                    return parts[parts.Length - 1];
                return string.Empty;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CtrlName
        {
            get
            {
                if (this.Site != null)
                    return this.Site.Name;
                return this.Name;
            }
            set
            {
                if (this.Site != null)
                    this.Site.Name = value;

                this.Name = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Double Version
        {
            get { return 1.0; }
        }

        /// <summary>
        /// Forwards to each direct child that implements IImageInfoItem.
        /// </summary>
        public void MarkImages()
        {
            foreach (Control control in this.Controls)
            {
                IImageInfoItem imageItem = control as IImageInfoItem;
                if (imageItem != null)
                    imageItem.MarkImages();
            }
        }

        #region IAlignable Implementation

        Control.ControlCollection IHProContainer.Controls{get{return this.Controls;}}
        int IAlignable<Point>.Width { get { return this.Width; } }
        int IAlignable<Point>.Height { get { return this.Height; } }

        /// <summary>
        /// Zero offset: alignment measures from the control's own top-left corner.
        /// </summary>
        Point IAlignable<Point>.AlignmentOriginOffset
        {
            get { return Point.Empty; }
        }

        Point IAlignable<Point>.AlignmentSize
        {
            get { return new Point(Width, Height); }
        }

        /// <summary>
        /// With anchor points, ordering is decided relative to the designer's primary selection.
        /// Otherwise the two controls' Locations are compared along the given axis and order.
        /// </summary>
        public int Compare(IAlignable<Point> other, LayoutAxis axis, LayoutOrder order, bool useAnchorPoints)
        {
            if (useAnchorPoints)
            {
                ISelectionService selService = this.GetService(typeof(ISelectionService)) as ISelectionService;
                return TeltaNexControl.SelectionCompare(selService.PrimarySelection, this, other, axis, order);
            }
            else
                return TeltaNexControl.PointCompare(this.Location, other.Location, axis, order);
        }

        /// <summary>
        /// Passes the bump to each direct child that implements IHProAddressBumpable; other
        /// children are skipped.
        /// </summary>
        public void BumpAddress(int bumpAmount, BumpType type)
        {
            foreach (Control control in this.Controls)
            {
                IHProAddressBumpable addressBumpable = control as IHProAddressBumpable;
                if (addressBumpable != null)
                    addressBumpable.BumpAddress(bumpAmount, type);
            }
        }

        #endregion
    }
}
