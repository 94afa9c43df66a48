using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Presets;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The window of every panel and device form: custom panels, master panels, product forms and
    /// the forms device plug-ins show.
    /// - Identity: the FormId the form was opened for and the device (Node) it shows.
    /// - Recycling: a floating form that is a recycle point is replaced by the next form that it
    ///   can recycle for (CanRecycle): the new form opens in its place and it closes. A small
    ///   button in the top right corner (DrawRecycleButton) lets the user switch that off for one
    ///   window.
    /// - Drawing: the form draws its background once into a cached bitmap, draws its fast-drawn
    ///   controls itself on top of it, and hands see-through controls the part of the background
    ///   that lies behind them.
    /// - Panel presets: stores the values of the parameters its controls are bound to as a
    ///   numbered preset, recalls and deletes them, and keeps its preset bars up to date.
    /// - Saving: the form with its controls, groups and settings as a Panel XML element.
    /// </summary>
    public class TeltaNexFormBase : Form
    {
        #region Constants

        /// <summary>
        /// The Windows message for the release of the middle mouse button.
        /// </summary>
        protected const int WM_MBUTTONUP = 0x0208;

        /// <summary>
        /// Size of the recycle button and its distance from the form's top right corner.
        /// </summary>
        private const int RECYCLE_BUTTON_SIZE = 16;
        private const int RECYCLE_BUTTON_MARGIN = 2;

        #endregion

        #region Types and events

        /// <summary>
        /// Handler for FormHosted; gets the form that was hosted.
        /// </summary>
        public delegate void HostFormDelegate(TeltaNexFormBase form);

        /// <summary>
        /// Raised by FormHostedCallback, after the host (the panel designer) has put the form and
        /// all its controls in place. Controls that link to other controls by name wait for it.
        /// </summary>
        public event HostFormDelegate FormHosted;

        #endregion

        #region Fields

        /// <summary>
        /// The background image as set, before the back colour and the layout are applied.
        /// </summary>
        protected Image m_backgroundImageOrig;

        /// <summary>
        /// The image library entry of the background image (handle -1 when it has none yet).
        /// </summary>
        protected ImageInfoItem m_backgroundInfo = new ImageInfoItem();

        /// <summary>
        /// How much a product form grew to make room for its menu; 0 when it did not.
        /// </summary>
        protected int heightOffset;

        /// <summary>
        /// True once a control with system functions (panel links, preset recalls, ...) was put on
        /// the form, so UpdatePanelSystemFunctions has something to update.
        /// </summary>
        protected bool _hasSystemFunctions;

        private FormId _formId;
        private Node _node;
        private bool _isFloating = true;
        private bool _isRecyclePoint;
        private bool _drawRecycleButton = true;
        private FormTypes _formType = FormTypes.TypeNormal;
        private FormsAvailable _formsAvailable;
        private PresetCollection _panelPresets;

        private ToolTip _toolTip;

        private Bitmap _backgroundCache;
        private bool _backgroundDirty = true;
        private bool _settingBackground;

        private string _helpNamespace;
        private string _helpTopic;

        // The preset last recalled or stored (0 for none), and the parameters watched so the
        // preset bars can show when the panel no longer matches it.
        private int _currentPresetNumber;
        private List<StateVariable> _watchedParameters = new List<StateVariable>();
        private SvChangeHandler _presetParameterHandler;
        private bool _recalling;

        #endregion

        #region Constructor and disposal

        public TeltaNexFormBase()
        {
            _presetParameterHandler = new SvChangeHandler(PresetParameterChanged);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnwatchPresetParameters();
                if (_toolTip != null)
                {
                    _toolTip.Dispose();
                    _toolTip = null;
                }
                if (_backgroundCache != null)
                {
                    _backgroundCache.Dispose();
                    _backgroundCache = null;
                }
                if (_helpTopic != null)
                {
                    HelpRequested -= new HelpEventHandler(TeltaNexFormBase_HelpRequested);
                    _helpTopic = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Identity

        /// <summary>
        /// The id the form was opened for: the device address, virtual device and object for a
        /// device form, the panel's id for a custom or master panel. Null until set.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FormId FormId
        {
            get { return _formId; }
            set
            {
                _formId = value;
                // Presets belong to a panel id: an empty preset list made before the form had an
                // id takes the new one. A list that belongs to a panel (shared with a copy of this
                // form) is kept.
                if (_panelPresets != null && _panelPresets.Count == 0 && _panelPresets.PanelId == null)
                {
                    _panelPresets = new PresetCollection(value);
                }
            }
        }

        /// <summary>
        /// The device the form shows. Until it is set it is looked up from FormId's device
        /// address; null for panels of no device.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Node Node
        {
            get
            {
                if (_node == null && _formId != null && _formId.node != 0 && NodeCollectionManager.Instance != null)
                {
                    _node = NodeCollectionManager.Instance.GetNodeByAddress(_formId.node);
                }
                return _node;
            }
            set { _node = value; }
        }

        /// <summary>
        /// Which kind of form this is (normal, simple, tablet, ...).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FormTypes FormType
        {
            get { return _formType; }
            set { _formType = value; }
        }

        /// <summary>
        /// The kinds of form the device offers, so the form can offer to switch between them.
        /// Null when not known.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FormsAvailable FormsAvailable
        {
            get { return _formsAvailable; }
            set { _formsAvailable = value; }
        }

        /// <summary>
        /// The panel's name, which panel lists and presets know it by (the form's Name). In the
        /// designer it is not the name of the form's site, which takes a name the designer makes.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PanelName
        {
            get { return Name; }
            set { Name = value; }
        }

        /// <summary>
        /// The name the form is known by in messages, and the name a custom panel converted from
        /// it starts with: its title, or its name when it has no title.
        /// </summary>
        [Browsable(false)]
        public virtual string FormName
        {
            get { return string.IsNullOrEmpty(Text) ? Name : Text; }
        }

        /// <summary>
        /// True when the forms are shown for a tablet (touch screen).
        /// </summary>
        [Browsable(false)]
        public bool InTabletMode
        {
            get { return _formType == FormTypes.TypeTablet || TeltaNexApplication.DeviceFormDisplayMode == FormTypes.TypeTablet; }
        }

        /// <summary>
        /// The border style of a custom panel converted from a form.
        /// </summary>
        protected static FormBorderStyle DefaultBorderStyle
        {
            get { return FormBorderStyle.Sizable; }
        }

        /// <summary>
        /// The size of a new or converted custom panel.
        /// </summary>
        protected static Size DefaultFormSize
        {
            get { return new Size(600, 450); }
        }

        #endregion

        #region Window recycling

        /// <summary>
        /// True while the form is a window of its own; false while it is hosted inside another
        /// window (the navigation host docks forms). Only floating forms are recycled and show the
        /// recycle button.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsFloating
        {
            get { return _isFloating; }
            set
            {
                if (_isFloating != value)
                {
                    _isFloating = value;
                    InvalidateRecycleButton();
                }
            }
        }

        /// <summary>
        /// True when the next form this form can recycle for replaces it. SetRecyclePoint sets it
        /// from the user's preferences when the form loads; the recycle button toggles it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRecyclePoint
        {
            get { return _isRecyclePoint; }
            set
            {
                if (_isRecyclePoint != value)
                {
                    _isRecyclePoint = value;
                    InvalidateRecycleButton();
                }
            }
        }

        /// <summary>
        /// True to show the recycle button while the form floats.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DrawRecycleButton
        {
            get { return _drawRecycleButton; }
            set
            {
                if (_drawRecycleButton != value)
                {
                    _drawRecycleButton = value;
                    Invalidate(RecycleButtonRectangle);
                }
            }
        }

        /// <summary>
        /// True when newForm may take this form's place, this form closing as newForm opens. The
        /// base form is never recycled; each kind of form says which forms may replace it.
        /// </summary>
        public virtual bool CanRecycle(TeltaNexFormBase newForm)
        {
            return false;
        }

        /// <summary>
        /// Sets IsRecyclePoint from the user's preferences for this kind of form. Called when the
        /// form loads; the base form keeps the value it has.
        /// </summary>
        protected virtual void SetRecyclePoint()
        {
        }

        /// <summary>
        /// The recycle button's place, in the top right corner of the client area.
        /// </summary>
        private Rectangle RecycleButtonRectangle
        {
            get
            {
                return new Rectangle(ClientSize.Width - RECYCLE_BUTTON_SIZE - RECYCLE_BUTTON_MARGIN, RECYCLE_BUTTON_MARGIN,
                    RECYCLE_BUTTON_SIZE, RECYCLE_BUTTON_SIZE);
            }
        }

        private bool RecycleButtonShown
        {
            get { return _drawRecycleButton && _isFloating && TopLevel; }
        }

        private void InvalidateRecycleButton()
        {
            if (_drawRecycleButton)
            {
                Invalidate(RecycleButtonRectangle);
            }
        }

        /// <summary>
        /// Draws the recycle button: two arrows chasing each other round a circle, green while the
        /// form is a recycle point, grey while it is kept.
        /// </summary>
        private void DrawRecycleButtonGlyph(Graphics g)
        {
            Rectangle r = RecycleButtonRectangle;
            Color color = _isRecyclePoint ? Color.FromArgb(0, 150, 60) : Color.Gray;
            SmoothingMode oldMode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            using (SolidBrush back = new SolidBrush(Color.FromArgb(200, Color.White)))
            {
                g.FillEllipse(back, r);
            }
            Rectangle arc = Rectangle.Inflate(r, -4, -4);
            using (Pen pen = new Pen(color, 2f))
            {
                g.DrawArc(pen, arc, 200, 130);
                g.DrawArc(pen, arc, 20, 130);
            }
            // Arrow heads at the end of each arc.
            using (SolidBrush head = new SolidBrush(color))
            {
                float cx = arc.Left + arc.Width / 2f;
                float cy = arc.Top + arc.Height / 2f;
                float radius = arc.Width / 2f;
                g.FillPolygon(head, ArrowHead(cx, cy, radius, 330));
                g.FillPolygon(head, ArrowHead(cx, cy, radius, 150));
            }
            g.SmoothingMode = oldMode;
        }

        private static PointF[] ArrowHead(float cx, float cy, float radius, float angle)
        {
            double a = angle * Math.PI / 180.0;
            float x = cx + (float)(radius * Math.Cos(a));
            float y = cy + (float)(radius * Math.Sin(a));
            // The head points along the circle, clockwise.
            float tx = (float)-Math.Sin(a);
            float ty = (float)Math.Cos(a);
            float nx = (float)Math.Cos(a);
            float ny = (float)Math.Sin(a);
            return new PointF[]
            {
                new PointF(x + tx * 3f, y + ty * 3f),
                new PointF(x - tx * 1.5f + nx * 3f, y - ty * 1.5f + ny * 3f),
                new PointF(x - tx * 1.5f - nx * 3f, y - ty * 1.5f - ny * 3f)
            };
        }

        /// <summary>
        /// Takes the user's recycle preference, then looks among the open forms for a floating
        /// recycle point that this form may replace: this form opens where that one was, and that
        /// one closes.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            if (!DesignMode && TopLevel)
            {
                SetRecyclePoint();
                if (_isFloating)
                {
                    RecycleOpenForm();
                }
            }
            base.OnShown(e);
        }

        private void RecycleOpenForm()
        {
            // Closing a form changes the open forms, so they are listed first.
            List<Form> openForms = new List<Form>();
            foreach (Form f in Application.OpenForms)
            {
                openForms.Add(f);
            }
            foreach (Form f in openForms)
            {
                TeltaNexFormBase old = f as TeltaNexFormBase;
                if (old == null || old == this || old.IsDisposed || !old.Visible || !old.TopLevel)
                {
                    continue;
                }
                bool recycle = false;
                try
                {
                    recycle = old.CanRecycle(this);
                }
                catch (Exception ex)
                {
                    // A form opened without a FormId cannot be matched by forms that compare ids;
                    // it simply opens as a window of its own. Other failures are logged.
                    if (!(ex is NullReferenceException && _formId == null))
                    {
                        TeltaNexLog.Log(ex);
                    }
                }
                if (!recycle)
                {
                    continue;
                }
                if (old.WindowState == FormWindowState.Normal)
                {
                    Location = old.Location;
                }
                old.Close();
                break;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!DesignMode && e.Button == MouseButtons.Left && RecycleButtonShown && RecycleButtonRectangle.Contains(e.Location))
            {
                IsRecyclePoint = !IsRecyclePoint;
            }
        }

        #endregion

        #region Hosting, tooltips, help

        /// <summary>
        /// Called by the host once it has put the form and all its controls in place; raises
        /// FormHosted and repaints the form, whose controls may have been placed while it was not
        /// shown.
        /// </summary>
        public void FormHostedCallback()
        {
            HostFormDelegate handler = FormHosted;
            if (handler != null)
            {
                handler(this);
            }
            Invalidate(true);
        }

        /// <summary>
        /// Shows text as the tooltip of ctrl, a control on this form; empty text removes it.
        /// </summary>
        public void SetToolTipText(Control ctrl, string text)
        {
            if (ctrl == null)
            {
                return;
            }
            if (_toolTip == null)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                _toolTip = new ToolTip();
                _toolTip.ShowAlways = true;
            }
            _toolTip.SetToolTip(ctrl, text);
        }

        /// <summary>
        /// Makes F1 on the form show a help topic: topic within helpFile (a help file merged into
        /// the help of helpNamespace), or topic of helpNamespace itself when there is no helpFile.
        /// </summary>
        public void SetHelp(string helpNamespace, string helpFile, string topic)
        {
            if (string.IsNullOrEmpty(topic))
            {
                return;
            }
            if (_helpTopic == null)
            {
                HelpRequested += new HelpEventHandler(TeltaNexFormBase_HelpRequested);
            }
            _helpNamespace = helpNamespace;
            _helpTopic = string.IsNullOrEmpty(helpFile) ? topic : helpFile + "::/" + topic;
        }

        private void TeltaNexFormBase_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            if (string.IsNullOrEmpty(_helpTopic))
            {
                return;
            }
            try
            {
                Help.ShowHelp(this, _helpNamespace, HelpNavigator.Topic, _helpTopic);
                hlpevent.Handled = true;
            }
            catch (Exception e)
            {
                TeltaNexLog.Log(e);
            }
        }

        #endregion

        #region Background and drawing

        /// <summary>
        /// Makes info's image the background image and rebuilds the background.
        /// </summary>
        protected void SetBackgroundImage(ImageInfoItem info)
        {
            m_backgroundInfo = (info != null) ? info : new ImageInfoItem();
            CreateBackgroundImage(m_backgroundInfo.Image);
        }

        /// <summary>
        /// Makes img the background image (null for none) and rebuilds the drawn background: the
        /// back colour with the image laid out on it as BackgroundImageLayout says.
        /// </summary>
        protected void CreateBackgroundImage(Image img)
        {
            m_backgroundImageOrig = img;
            if (base.BackgroundImage != img)
            {
                _settingBackground = true;
                try
                {
                    base.BackgroundImage = img;
                }
                finally
                {
                    _settingBackground = false;
                }
            }
            _backgroundDirty = true;
            RebuildBackground();
            Invalidate();
        }

        /// <summary>
        /// Draws the cached background bitmap again when something it shows has changed. The
        /// containers on the form sample it for their own see-through parts, so they rebuild too.
        /// </summary>
        private void RebuildBackground()
        {
            if (!_backgroundDirty)
            {
                return;
            }
            _backgroundDirty = false;

            Size size = ClientSize;
            if (size.Width <= 0 || size.Height <= 0)
            {
                if (_backgroundCache != null)
                {
                    _backgroundCache.Dispose();
                    _backgroundCache = null;
                }
                return;
            }
            if (_backgroundCache == null || _backgroundCache.Size != size)
            {
                if (_backgroundCache != null)
                {
                    _backgroundCache.Dispose();
                }
                _backgroundCache = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppPArgb);
            }
            using (Graphics g = Graphics.FromImage(_backgroundCache))
            {
                g.Clear(BackColor.A == 255 ? BackColor : Color.FromArgb(255, BackColor));
                if (m_backgroundImageOrig != null)
                {
                    IHProContainerHelper.DrawBackgroundImageIntoGraphic(g, m_backgroundImageOrig, BackgroundImageLayout, new Rectangle(Point.Empty, size));
                }
            }

            foreach (Control child in Controls)
            {
                IHProContainer container = child as IHProContainer;
                if (container != null)
                {
                    container.CreateBackgroundImage_Reset();
                }
            }
        }

        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            if (!_settingBackground)
            {
                // Set from outside (a copy of another form's image): that image is now the one the
                // background is built from, and its library entry is found when the form is saved.
                m_backgroundImageOrig = base.BackgroundImage;
                if (m_backgroundInfo == null || m_backgroundInfo.Image != m_backgroundImageOrig)
                {
                    m_backgroundInfo = new ImageInfoItem();
                }
            }
            _backgroundDirty = true;
            base.OnBackgroundImageChanged(e);
        }

        protected override void OnBackgroundImageLayoutChanged(EventArgs e)
        {
            _backgroundDirty = true;
            base.OnBackgroundImageLayoutChanged(e);
            Invalidate();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            _backgroundDirty = true;
            base.OnBackColorChanged(e);
        }

        protected override void OnResize(EventArgs e)
        {
            if (_backgroundCache == null || _backgroundCache.Size != ClientSize)
            {
                _backgroundDirty = true;
            }
            base.OnResize(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            RebuildBackground();
            if (_backgroundCache != null)
            {
                e.Graphics.DrawImage(_backgroundCache, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }

        /// <summary>
        /// Draws the fast-drawn controls (which leave their drawing to the form) over the
        /// background, and the recycle button on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!DesignMode)
            {
                IHProContainerHelper.DrawChildControls(e.Graphics, e.ClipRectangle, Controls);
            }
            if (RecycleButtonShown && e.ClipRectangle.IntersectsWith(RecycleButtonRectangle))
            {
                DrawRecycleButtonGlyph(e.Graphics);
            }
        }

        /// <summary>
        /// Fills bm, the size of ctrl (a control directly on the form), with the form's background
        /// behind ctrl, so a see-through control looks see-through. With control transparency
        /// switched on in the preferences, the controls behind ctrl are drawn in too.
        /// </summary>
        public void PaintTransparentBackground(Control ctrl, Bitmap bm)
        {
            if (ctrl == null || bm == null)
            {
                return;
            }
            int index = Controls.IndexOf(ctrl);
            if (index == -1)
            {
                return;
            }
            RebuildBackground();
            using (Graphics g = Graphics.FromImage(bm))
            {
                if (_backgroundCache != null)
                {
                    Rectangle dest = new Rectangle(0, 0, bm.Width, bm.Height);
                    Rectangle src = new Rectangle(ctrl.Left, ctrl.Top, bm.Width, bm.Height);
                    g.DrawImage(_backgroundCache, dest, src, GraphicsUnit.Pixel);
                }
                else
                {
                    g.Clear(BackColor);
                }
                if (TeltaNexApplication.Preferences != null && TeltaNexApplication.Preferences.EnableControlTransparency)
                {
                    IHProContainerHelper.DrawChildControlsDesignTime(g, ctrl, index, Controls);
                }
            }
        }

        /// <summary>
        /// Repaints the controls in front of changed (a control directly on the form) where they
        /// overlap it.
        /// </summary>
        public void UpdateOverlayingControls(Control changed)
        {
            IHProContainerHelper.UpdateOverlayingControls(Controls, changed);
        }

        /// <summary>
        /// Marks the images the form uses as in use in the image library, so saving keeps them:
        /// the background image (entered into the library first when it is not there yet) and the
        /// images of every control.
        /// </summary>
        public void MarkImages()
        {
            if (m_backgroundImageOrig != null && (m_backgroundInfo == null || m_backgroundInfo.Handle == ImageInfoItem.BogusHandle))
            {
                m_backgroundInfo = ImageLibrarian.Instance.LookupResource(m_backgroundImageOrig, ResType.FILE);
            }
            if (m_backgroundInfo != null && m_backgroundInfo.Handle != ImageInfoItem.BogusHandle)
            {
                ImageLibrarian.Instance.MarkItem(m_backgroundInfo.Handle);
            }
            foreach (Control ctrl in Controls)
            {
                IImageInfoItem images = ctrl as IImageInfoItem;
                if (images != null)
                {
                    images.MarkImages();
                }
            }
        }

        #endregion

        #region Controls on the form

        /// <summary>
        /// The control of this name (its designer name or its Name) anywhere on the form, looked
        /// for depth first, or null.
        /// </summary>
        public Control FindChildControl(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            foreach (Control c in Controls)
            {
                if ((c.Site != null && c.Site.Name == name) || c.Name == name)
                {
                    return c;
                }
                IHProContainer container = c as IHProContainer;
                if (container != null)
                {
                    Control found = container.FindChildControl(name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Calls cb with args for every control on the form, containers before their contents.
        /// </summary>
        public void WalkForm(FormWalkerCallback cb, object args)
        {
            IHProContainerHelper.WalkForm(Controls, cb, args);
        }

        /// <summary>
        /// Binds every parameter control on the form, in containers too, to the parameters of obj.
        /// </summary>
        public void AttachControls(TELTANEX.VALRIBEX.Storage.Object obj)
        {
            foreach (Control c in Controls)
            {
                if (c is IHProContainer)
                {
                    ((IHProContainer)c).AttachControls(obj);
                }
                else if (c is IHProSVControl)
                {
                    ((IHProSVControl)c).Attach(obj);
                }
            }
        }

        /// <summary>
        /// Makes every control on the form show its parameters' current values again, and
        /// repaints the form.
        /// </summary>
        public void UpdateControls()
        {
            WalkForm(new FormWalkerCallback(UpdateControlCallback), null);
            Invalidate(true);
        }

        private void UpdateControlCallback(Control ctrl, object args)
        {
            TeltaNexSVControl svc = ctrl as TeltaNexSVControl;
            if (svc != null && !svc.IsDisposed)
            {
                svc.StateVariableValueChanged();
            }
        }

        /// <summary>
        /// Has every control with system functions look its panels up again by name (after panels
        /// were loaded or renamed).
        /// </summary>
        public void UpdatePanelSystemFunctions()
        {
            if (!_hasSystemFunctions)
            {
                return;
            }
            WalkForm(new FormWalkerCallback(UpdateSystemFunctionsCallback), null);
        }

        private void UpdateSystemFunctionsCallback(Control ctrl, object args)
        {
            ISystemFunctionSupport support = ctrl as ISystemFunctionSupport;
            if (support != null)
            {
                try
                {
                    support.UpdatePanelSystemFunctions();
                }
                catch (Exception e)
                {
                    TeltaNexLog.Log(e);
                }
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (!_hasSystemFunctions && e.Control != null && HasSystemFunctions(e.Control))
            {
                _hasSystemFunctions = true;
            }
        }

        private static bool HasSystemFunctions(Control ctrl)
        {
            if (ctrl is ISystemFunctionSupport)
            {
                return true;
            }
            foreach (Control child in ctrl.Controls)
            {
                if (HasSystemFunctions(child))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces ctrl, a control on this form, by a new control of newType that takes over its
        /// settings, place, stacking position and parameters. Nothing changes when the new kind of
        /// control cannot show ctrl's parameter; the user is told so.
        /// </summary>
        public void MorphControl(TeltaNexControl ctrl, Type newType)
        {
            if (ctrl == null || newType == null || ctrl.Parent == null || !typeof(TeltaNexControl).IsAssignableFrom(newType))
            {
                return;
            }
            IDesignerHost host = ctrl.Container as IDesignerHost;
            TeltaNexControl newCtrl;
            try
            {
                if (host != null)
                {
                    TeltaNexControl.CreatingControlOnCCPanel = true;
                    try
                    {
                        newCtrl = (TeltaNexControl)host.CreateComponent(newType);
                    }
                    finally
                    {
                        TeltaNexControl.CreatingControlOnCCPanel = false;
                    }
                }
                else
                {
                    newCtrl = (TeltaNexControl)Activator.CreateInstance(newType);
                }
            }
            catch (Exception e)
            {
                TeltaNexLog.Log(e);
                return;
            }

            TeltaNexSVControl oldSVCtrl = ctrl as TeltaNexSVControl;
            TeltaNexSVControl newSVCtrl = newCtrl as TeltaNexSVControl;
            if (oldSVCtrl != null)
            {
                StateVariableItem primary = oldSVCtrl.GetPrimarySVItem();
                // Every kind of control the parameter needs must be one the new control is; a
                // control of no kind (no flag set) shows no parameter.
                if (primary != null && primary.SV != null &&
                    (newCtrl.ControlType == eControlCompatibility.NotApplicable ||
                     (primary.ControlCompatibility & newCtrl.ControlType) != primary.ControlCompatibility))
                {
                    MessageBox.Show(this, "The target control is incompatible with source state variable", "Morphing Problem", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (host != null)
                    {
                        host.DestroyComponent(newCtrl);
                    }
                    else
                    {
                        newCtrl.Dispose();
                    }
                    return;
                }
            }

            newCtrl.MorphMe(ctrl);
            if (oldSVCtrl != null && newSVCtrl != null)
            {
                if (newSVCtrl.StateVariableItems.Length == 0)
                {
                    newSVCtrl.StateVariableItems = oldSVCtrl.StateVariableItems;
                }
                newSVCtrl.Attach();
            }

            Control parent = ctrl.Parent;
            int index = parent.Controls.GetChildIndex(ctrl);
            parent.Controls.Add(newCtrl);
            parent.Controls.SetChildIndex(newCtrl, index);
            parent.Controls.Remove(ctrl);
            if (host != null)
            {
                host.DestroyComponent(ctrl);
            }
            else
            {
                ctrl.Dispose();
            }
            newCtrl.Show();
        }

        #endregion

        #region Convert to custom

        /// <summary>
        /// True when the form can be turned into a custom panel (ConvertToCustom).
        /// </summary>
        [Browsable(false)]
        public virtual bool CanConvertToCustom
        {
            get { return true; }
        }

        /// <summary>
        /// A new custom panel with this form's look and copies of its controls, named after
        /// FormName. It has no FormId yet; the panel list gives it one.
        /// </summary>
        public virtual CustomControlPanel ConvertToCustom()
        {
            CustomControlPanel panel = new CustomControlPanel(this);
            panel.PanelName = FormName;
            panel.Text = Text;
            return panel;
        }

        #endregion

        #region Panel presets

        /// <summary>
        /// The presets of this panel. Never null: an empty list for the panel's FormId is made
        /// when none was set.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PresetCollection PanelPresets
        {
            get
            {
                if (_panelPresets == null)
                {
                    _panelPresets = new PresetCollection(_formId);
                }
                return _panelPresets;
            }
            set { _panelPresets = value; }
        }

        /// <summary>
        /// Writes the values preset holds back to the parameters, and shows it as the panel's
        /// current preset.
        /// </summary>
        public void RecallPanelPreset(PanelPreset preset)
        {
            if (preset == null)
            {
                return;
            }
            _recalling = true;
            try
            {
                preset.Recall();
            }
            catch (Exception e)
            {
                TeltaNexLog.Log(e);
            }
            finally
            {
                _recalling = false;
            }
            ShowCurrentPreset(preset);
        }

        /// <summary>
        /// Stores the current values of the parameters of the panel's controls as a preset. When a
        /// preset is current the user picks overwriting it or storing a new one; a new preset
        /// gets the lowest free number and the name "Preset n".
        /// </summary>
        public void StorePanelPreset()
        {
            List<StateVariable> parameters = GetPanelParameters();
            if (parameters.Count == 0)
            {
                MessageBox.Show(this, "No control on this panel is bound to a parameter, so there is nothing to store.",
                    PanelName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            PresetCollection presets = PanelPresets;
            PanelPreset current = FindCurrentPreset();
            if (current != null)
            {
                DialogResult answer = MessageBox.Show(this,
                    "Overwrite preset '" + current.ToString() + "'?\r\n\r\nChoose No to store the values as a new preset.",
                    PanelName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel)
                {
                    return;
                }
                if (answer == DialogResult.No)
                {
                    current = null;
                }
            }

            int number = (current != null) ? current.Number : NextFreePresetNumber(presets);
            string name = (current != null && !string.IsNullOrEmpty(current.Name)) ? current.Name : "Preset " + number;
            PanelPreset preset = new PanelPreset(_formId, PanelName, number, name);
            foreach (StateVariable sv in parameters)
            {
                if (sv.IsReadable)
                {
                    preset.AddValue(sv);
                }
            }
            presets.Add(preset);
            ShowCurrentPreset(preset);
        }

        /// <summary>
        /// Deletes the panel's current preset (the one its preset bar shows, or the one last
        /// recalled or stored) after the user confirms it.
        /// </summary>
        public void DeletePanelPreset()
        {
            PanelPreset current = FindCurrentPreset();
            if (current == null)
            {
                MessageBox.Show(this, "Recall the preset to delete first.", PanelName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (MessageBox.Show(this, "Delete preset '" + current.ToString() + "'?", PanelName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            PanelPresets.Remove(current.Number);
            ShowCurrentPreset(null);
        }

        /// <summary>
        /// Called after the panel's controls were moved from the device at oldAddress to the one
        /// at newAddress. The presets keep the values they hold for the old device: a stored
        /// preset cannot be moved to another device, so each preset that holds values for it is
        /// logged, and storing it again takes the new device's values.
        /// </summary>
        public void UpdatePresets(ushort oldAddress, ushort newAddress)
        {
            if (oldAddress == newAddress || _panelPresets == null)
            {
                return;
            }
            foreach (PanelPreset preset in _panelPresets)
            {
                if (preset.NodeList.Contains(oldAddress))
                {
                    TeltaNexLog.Log(newAddress, logType.Warning, logCategory.Application, logPriority.Low, DateTime.Now, "Panel Preset",
                        "Preset '" + preset.ToString() + "' of panel '" + PanelName + "' still holds the values of device " + oldAddress +
                        "; store it again to take the values of device " + newAddress + ".");
                }
            }
        }

        private static int NextFreePresetNumber(PresetCollection presets)
        {
            int number = 1;
            while (presets.GetPreset(number) != null)
            {
                number++;
            }
            return number;
        }

        /// <summary>
        /// The preset a preset bar on the panel shows, else the one last recalled or stored, as
        /// long as the panel still has it; otherwise null.
        /// </summary>
        private PanelPreset FindCurrentPreset()
        {
            PresetCollection presets = PanelPresets;
            foreach (TeltaNexPresetSetupControl bar in GetPresetBars())
            {
                PanelPreset shown = PanelPreset.FromString(PanelName, bar.PresetString);
                if (shown != null)
                {
                    PanelPreset preset = presets.GetPreset(shown.Number);
                    if (preset != null)
                    {
                        return preset;
                    }
                }
            }
            return (_currentPresetNumber > 0) ? presets.GetPreset(_currentPresetNumber) : null;
        }

        /// <summary>
        /// Makes preset (null for none) the current preset: the preset bars show it with no
        /// change marked, and the parameters are watched for changes from it.
        /// </summary>
        private void ShowCurrentPreset(PanelPreset preset)
        {
            _currentPresetNumber = (preset != null) ? preset.Number : 0;
            string text = (preset != null) ? preset.ToString() : "";
            foreach (TeltaNexPresetSetupControl bar in GetPresetBars())
            {
                bar.PresetString = text;
                bar.ResetHighlight();
            }
            if (preset != null)
            {
                WatchPresetParameters();
            }
            else
            {
                UnwatchPresetParameters();
            }
        }

        private List<TeltaNexPresetSetupControl> GetPresetBars()
        {
            List<TeltaNexPresetSetupControl> bars = new List<TeltaNexPresetSetupControl>();
            WalkForm(delegate(Control ctrl, object args)
            {
                TeltaNexPresetSetupControl bar = ctrl as TeltaNexPresetSetupControl;
                if (bar != null)
                {
                    bars.Add(bar);
                }
            }, null);
            return bars;
        }

        /// <summary>
        /// The parameters the panel's controls are bound to, each once, in control order.
        /// Parameters of no device object are left out.
        /// </summary>
        private List<StateVariable> GetPanelParameters()
        {
            List<StateVariable> parameters = new List<StateVariable>();
            WalkForm(delegate(Control ctrl, object args)
            {
                TeltaNexSVControl svc = ctrl as TeltaNexSVControl;
                if (svc == null)
                {
                    return;
                }
                foreach (StateVariableItem svi in svc.StateVariableItems)
                {
                    StateVariable sv = (svi != null) ? svi.SV : null;
                    if (sv != null && sv.Parent is TELTANEX.VALRIBEX.Storage.Object && !parameters.Contains(sv))
                    {
                        parameters.Add(sv);
                    }
                }
            }, null);
            return parameters;
        }

        private void WatchPresetParameters()
        {
            UnwatchPresetParameters();
            foreach (StateVariable sv in GetPanelParameters())
            {
                sv.SvChanged += _presetParameterHandler;
                _watchedParameters.Add(sv);
            }
        }

        private void UnwatchPresetParameters()
        {
            foreach (StateVariable sv in _watchedParameters)
            {
                sv.SvChanged -= _presetParameterHandler;
            }
            _watchedParameters.Clear();
        }

        /// <summary>
        /// A watched parameter changed: unless it is the recall itself, the preset bars mark that
        /// the panel no longer matches the current preset.
        /// </summary>
        private void PresetParameterChanged(object sender, StateVariable sv, eSvChangeType type)
        {
            if (_recalling || IsDisposed || !IsValueChange(type))
            {
                return;
            }
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new SvChangeHandler(PresetParameterChanged), new object[] { sender, sv, type });
                }
                return;
            }
            foreach (TeltaNexPresetSetupControl bar in GetPresetBars())
            {
                bar.InformSVChanged();
            }
        }

        private static bool IsValueChange(eSvChangeType type)
        {
            switch (type)
            {
                case eSvChangeType.Value:
                case eSvChangeType.SvValueChange:
                case eSvChangeType.ValueChanged:
                case eSvChangeType.SetValue:
                case eSvChangeType.PersistentRead:
                case eSvChangeType.DataChange:
                case eSvChangeType.Changed:
                case eSvChangeType.UserInput:
                case eSvChangeType.Local:
                case eSvChangeType.Set:
                case eSvChangeType.APP_VALUE_SET:
                case eSvChangeType.Relative:
                case eSvChangeType.Absolute:
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region XML

        /// <summary>
        /// Writes the form as a Panel element: its look as attributes, then its complex
        /// properties, its simple properties (WriteProperties), its control groups and every
        /// control that can save itself, front to back.
        /// </summary>
        public virtual void ToXml(XmlTextWriter w)
        {
            w.WriteStartElement("Panel");
            w.WriteAttributeString("Name", PanelName);
            w.WriteAttributeString("Type", GetType().ToString());
            w.WriteAttributeString("Assembly", PublicKeyModifier.NullifyPublicToken(GetType().Assembly.FullName));
            w.WriteAttributeString("Text", Text);
            w.WriteAttributeString("Size", Safe.FromSize(Size));
            w.WriteAttributeString("BackColor", Safe.FromColor(BackColor));
            w.WriteAttributeString("ForeColor", Safe.FromColor(ForeColor));
            if (Font != null)
            {
                w.WriteAttributeString("Font", Safe.FromFont(Font));
            }
            // An image not yet in the library is entered now, so the file refers to it by handle.
            if (m_backgroundImageOrig != null && (m_backgroundInfo == null || m_backgroundInfo.Handle == ImageInfoItem.BogusHandle))
            {
                m_backgroundInfo = ImageLibrarian.Instance.LookupResource(m_backgroundImageOrig, ResType.FILE);
            }
            if (m_backgroundImageOrig != null && m_backgroundInfo != null && m_backgroundInfo.Handle != ImageInfoItem.BogusHandle)
            {
                w.WriteAttributeString("BackgroundHandle", m_backgroundInfo.Handle.ToString());
            }
            w.WriteAttributeString("BackgroundImageLayout", BackgroundImageLayout.ToString());

            w.WriteStartElement("ComplexProperties");
            WriteComplexProperties(w);
            w.WriteEndElement();

            Hashtable h = new Hashtable();
            WriteProperties(h);
            w.WriteStartElement("PanelProperties");
            foreach (string key in h.Keys)
            {
                w.WriteElementString(key, (string)h[key]);
            }
            w.WriteEndElement();

            WriteControlGroups(w);

            foreach (Control c in Controls)
            {
                IXMLSerializableControl xmlc = c as IXMLSerializableControl;
                if (xmlc == null)
                {
                    continue;
                }
                ISupportConvertCustom convert = c as ISupportConvertCustom;
                if (convert != null && convert.ConvertToCustomAction == ControlConvertCustom.Skip)
                {
                    continue;
                }
                w.WriteStartElement("Control");
                xmlc.ToXml(w);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Reads a Panel element written by ToXml; the reader is on its start and is left on its
        /// end. Controls are made from their saved type, filled from their XML, bound to their
        /// parameters and put on the form, and their groups are rebuilt. A control that cannot be
        /// read is logged and left out.
        /// </summary>
        public virtual void FromXml(XmlTextReader r)
        {
            if (r.NodeType != XmlNodeType.Element)
            {
                r.MoveToContent();
            }
            int depth = r.Depth;

            string name = r.GetAttribute("Name");
            if (!string.IsNullOrEmpty(name))
            {
                PanelName = name;
            }
            if (r.GetAttribute("Text") != null)
            {
                Text = r.GetAttribute("Text");
            }
            Size = Safe.ToSize(r.GetAttribute("Size"), Size);
            BackColor = Safe.ToColor(r.GetAttribute("BackColor"), BackColor);
            ForeColor = Safe.ToColor(r.GetAttribute("ForeColor"), ForeColor);
            Font = Safe.ToFont(r.GetAttribute("Font"), Font);
            BackgroundImageLayout = (ImageLayout)Safe.ToEnum(typeof(ImageLayout), r.GetAttribute("BackgroundImageLayout"), BackgroundImageLayout);
            if (r.GetAttribute("BackgroundHandle") != null)
            {
                int handle = ImageLibrarian.Instance.GetForwardingHandle(Safe.ToInt(r.GetAttribute("BackgroundHandle"), ImageInfoItem.BogusHandle));
                ImageInfoItem info = ImageLibrarian.Instance.LookupResource(handle);
                if (info == null)
                {
                    TeltaNexLog.Log(0, logType.Warning, logCategory.Application, logPriority.Low, DateTime.Now, "Panel",
                        "The background image of panel '" + PanelName + "' was not found and has to be set again.");
                }
                SetBackgroundImage(info);
            }

            Hashtable properties = new Hashtable();
            IEnumerable<IGroupable> groups = null;

            if (!r.IsEmptyElement)
            {
                SuspendLayout();
                try
                {
                    r.Read();
                    while (!r.EOF && !(r.NodeType == XmlNodeType.EndElement && r.Depth == depth))
                    {
                        if (r.NodeType == XmlNodeType.Element && r.Depth == depth + 1)
                        {
                            switch (r.Name)
                            {
                                case "ComplexProperties":
                                    ReadComplexProperties(SubReader(r.ReadOuterXml()));
                                    continue;
                                case "PanelProperties":
                                    ReadPropertyTable(SubReader(r.ReadOuterXml()), properties);
                                    continue;
                                case "ControlGroups":
                                    groups = GroupOwner.BuildGroupStructureFromXml(SubReader(r.ReadOuterXml()));
                                    continue;
                                case "Control":
                                    ReadChildControl(r, depth + 1);
                                    break;
                                default:
                                    r.Skip();
                                    continue;
                            }
                        }
                        r.Read();
                    }
                }
                finally
                {
                    ResumeLayout(false);
                }
            }

            if (groups != null)
            {
                InsertControlsIntoGroups(groups);
            }
            ReadProperties(properties);
            PerformLayout();
        }

        /// <summary>
        /// Makes, reads and adds the control whose Control element the reader is on; the reader is
        /// left on that element's end.
        /// </summary>
        private void ReadChildControl(XmlTextReader r, int depth)
        {
            string typeName = r.GetAttribute("Type");
            string assemblyName = r.GetAttribute("Assembly");
            string controlName = r.GetAttribute("Name");
            bool empty = r.IsEmptyElement;
            try
            {
                Control c = SerializationControlFactory.CreateControl(typeName, assemblyName);
                if (c == null)
                {
                    throw new InvalidOperationException("The control type " + typeName + " was not found.");
                }
                IDesignerHost host = Container as IDesignerHost;
                if (host != null)
                {
                    // On a design surface the control is made by the host, so it is sited.
                    Type type = c.GetType();
                    c.Dispose();
                    c = (Control)host.CreateComponent(type);
                }
                IXMLSerializableControl xmlc = c as IXMLSerializableControl;
                if (xmlc != null && !empty)
                {
                    xmlc.FromXml(r);
                }
                // The saved name is given back, so lookups and links by name hold after a reload.
                IControlInfo info = c as IControlInfo;
                if (info != null && !string.IsNullOrEmpty(controlName))
                {
                    info.CtrlName = controlName;
                }
                Controls.Add(c);
                IHProSVControl svc = c as IHProSVControl;
                if (svc != null)
                {
                    svc.Attach();
                }
                c.Show();
            }
            catch (Exception e)
            {
                TeltaNexLog.Log(e);
            }
            // A control that failed part way leaves the reader inside its element; move on to the
            // element's end so the rest of the panel is still read.
            while (!r.EOF && !(r.NodeType == XmlNodeType.EndElement && r.Depth == depth && r.Name == "Control") &&
                   !(empty && r.NodeType == XmlNodeType.Element && r.Depth == depth))
            {
                r.Read();
            }
        }

        private static XmlTextReader SubReader(string xml)
        {
            XmlTextReader sub = new XmlTextReader(new StringReader(xml));
            sub.WhitespaceHandling = WhitespaceHandling.None;
            sub.XmlResolver = null;
            sub.MoveToContent();
            return sub;
        }

        /// <summary>
        /// Reads the elements inside the reader's element into table, element name to text.
        /// </summary>
        private static void ReadPropertyTable(XmlTextReader r, Hashtable table)
        {
            if (r.IsEmptyElement)
            {
                return;
            }
            int depth = r.Depth;
            r.Read();
            while (!r.EOF && !(r.NodeType == XmlNodeType.EndElement && r.Depth == depth))
            {
                if (r.NodeType == XmlNodeType.Element && r.Depth == depth + 1)
                {
                    string key = r.Name;
                    string value;
                    if (r.IsEmptyElement)
                    {
                        value = "";
                        r.Read();
                    }
                    else
                    {
                        // Leaves the reader on the node after the element's end.
                        value = r.ReadElementContentAsString();
                    }
                    if (!table.Contains(key))
                    {
                        table.Add(key, value);
                    }
                    continue;
                }
                r.Read();
            }
        }

        /// <summary>
        /// Writes the groups the form's controls are in as a ControlGroups element (none when no
        /// control is grouped).
        /// </summary>
        private void WriteControlGroups(XmlTextWriter w)
        {
            List<IGroupable> items = new List<IGroupable>();
            WalkForm(delegate(Control ctrl, object args)
            {
                IGroupable item = ctrl as IGroupable;
                if (item != null && item.GroupParent != null)
                {
                    items.Add(item);
                }
            }, null);
            if (items.Count == 0)
            {
                return;
            }
            w.WriteStartElement("ControlGroups");
            foreach (IGroupable top in GroupOwner.GetGroupOwnersForSet(items))
            {
                GroupOwner group = top as GroupOwner;
                if (group != null)
                {
                    group.WriteGroupStructureToXml(w);
                }
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Puts every control on the form that names a parent group into that group of the trees
        /// read from the file.
        /// </summary>
        private void InsertControlsIntoGroups(IEnumerable<IGroupable> groups)
        {
            List<IDiscreetGroupable> items = new List<IDiscreetGroupable>();
            WalkForm(delegate(Control ctrl, object args)
            {
                IDiscreetGroupable item = ctrl as IDiscreetGroupable;
                if (item != null && item.ParentGuid != Guid.Empty)
                {
                    items.Add(item);
                }
            }, null);
            foreach (IGroupable top in groups)
            {
                foreach (IDiscreetGroupable item in items)
                {
                    GroupOwner.InsertDiscreetItemsIntoGroupStructure(top, item);
                }
            }
        }

        /// <summary>
        /// Adds the form's simple settings to h, key to text. Derived forms add their own keys
        /// (keys must not repeat).
        /// </summary>
        public virtual void WriteProperties(Hashtable h)
        {
            h.Add("FormBorderStyle", FormBorderStyle.ToString());
            h.Add("ControlBox", ControlBox.ToString());
            h.Add("MaximizeBox", MaximizeBox.ToString());
            h.Add("MinimizeBox", MinimizeBox.ToString());
            h.Add("ShowInTaskbar", ShowInTaskbar.ToString());
            h.Add("SizeGripStyle", SizeGripStyle.ToString());
            h.Add("AutoScroll", AutoScroll.ToString());
            h.Add("DrawRecycleButton", DrawRecycleButton.ToString());
            h.Add("IsRecyclePoint", IsRecyclePoint.ToString());
        }

        /// <summary>
        /// Sets the form's simple settings from h as written by WriteProperties; a missing or
        /// unreadable value keeps the current setting.
        /// </summary>
        public virtual void ReadProperties(Hashtable h)
        {
            FormBorderStyle = (FormBorderStyle)Safe.ToEnum(typeof(FormBorderStyle), h["FormBorderStyle"], FormBorderStyle);
            ControlBox = Safe.ToBool(h["ControlBox"], ControlBox);
            MaximizeBox = Safe.ToBool(h["MaximizeBox"], MaximizeBox);
            MinimizeBox = Safe.ToBool(h["MinimizeBox"], MinimizeBox);
            ShowInTaskbar = Safe.ToBool(h["ShowInTaskbar"], ShowInTaskbar);
            SizeGripStyle = (SizeGripStyle)Safe.ToEnum(typeof(SizeGripStyle), h["SizeGripStyle"], SizeGripStyle);
            AutoScroll = Safe.ToBool(h["AutoScroll"], AutoScroll);
            DrawRecycleButton = Safe.ToBool(h["DrawRecycleButton"], DrawRecycleButton);
            IsRecyclePoint = Safe.ToBool(h["IsRecyclePoint"], IsRecyclePoint);
        }

        /// <summary>
        /// Writes settings that need XML of their own, inside the ComplexProperties element.
        /// The base form has none.
        /// </summary>
        public virtual void WriteComplexProperties(XmlTextWriter w)
        {
        }

        /// <summary>
        /// Reads what WriteComplexProperties wrote; the reader is on the ComplexProperties element
        /// and holds nothing else. The base form reads nothing.
        /// </summary>
        public virtual void ReadComplexProperties(XmlTextReader r)
        {
        }

        #endregion
    }
}
