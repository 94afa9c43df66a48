/*
 * Draws a preset bar entirely by hand: a "Preset" label, a box showing PresetString, and Recall,
 * Store and Delete buttons side by side. The button rectangles are recomputed on each paint, and
 * the mouse handlers hit-test against them. Hover and pressed flags set by those handlers decide
 * each button's fill on the next paint. Clicks are forwarded to the preset methods of the parent
 * TeltaNexFormBase; without such a parent they do nothing. Colors and the button image are saved
 * to and restored from a Hashtable, and IDrawFastControl lets callers turn a highlight of the
 * Store button on and off.
 */
using TELTANEX.VALRIBEX.Storage;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Storage.Presets;

namespace TELTANEX.VALRIBEX.Controls
{
  [ToolboxOrder(72)]
  [ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.PresetBar.bmp")]
  [ToolboxName("Panel - Preset Bar")]
  [Designer(typeof(TeltaNexBaseDesigner))]
  [Description("Control for storing, deleting and recalling presets")]
  [TELTANEX.VALRIBEX.Controls.TeltaNexControlAttribute]
  public class TeltaNexPresetSetupControl : TeltaNexControl, IDrawFastControl
  {
    /// <summary>
    /// One image is drawn over all three buttons; an empty item means none is drawn.
    /// </summary>
    private ImageInfoItem _imageInfo = new ImageInfoItem();
    private string _presetString;
    private Rectangle _textBoxRect;
    private Rectangle _recallBtnRect;
    private Rectangle _storeBtnRect;
    /// <summary>
    /// Zero-sized until the first paint, so hit tests before any drawing never match.
    /// </summary>
    private Rectangle _deleteBtnRect;
    private Color _labelForeColor;
    /// <summary>
    /// Recall and delete back colors are never changed here. _recallBackColor doubles as the "no
    /// highlight" value that ResetHighlight restores to the Store button.
    /// </summary>
    private Color _recallBackColor = Color.Transparent;
    private Color _storeBackColor = Color.Transparent;
    private Color _deleteBackColor = Color.Transparent;
    private bool _recallBtnHover, _storeBtnHover, _deleteBtnHover;
    private bool _recallBtnPressed, _storeBtnPressed, _deleteBtnPressed;
    private Color _boxBrushColor;
    private Font _textBoxFont;
    /// <summary>
    /// Applied to the Store button by InformSVChanged.
    /// </summary>
    private Color _presetHighlightColor = Color.LimeGreen;
    

    public TeltaNexPresetSetupControl()
    {
      // This runs first, so the size limits of 375 to 500 by 36 are in place before either Size
      // below is assigned.
      InitializeComponent();

      // ResizeRedraw forces a full repaint on resize, because the box width and every button
      // position depend on Width.
      SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);

      ImageLibrarian imageLibrarian = ImageLibrarian.Instance;

      //currently no use for the backgroundImage property for this control - make it transparent
      this.BackColor = Color.Transparent;

      // Controls created on a CC panel get a dark styling, a different button image and a width of
      // 385; otherwise system colors and a width of 400 are used.
      if (CreatingControlOnCCPanel) {
        ForeColor = System.Drawing.Color.WhiteSmoke;
        Font = new Font("Estrangelo Edessa", 11f);
        _textBoxFont = new Font("Microsoft Sans Serif", 8);
        _labelForeColor = Color.WhiteSmoke;
        Size = new Size(385, 36);
        _imageInfo = imageLibrarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.EmptyButton.png", ResType.THIS_DLL);
        _boxBrushColor = Color.Black;
      }
      else {
        _labelForeColor = SystemColors.ControlText;
        _textBoxFont = this.Font;
        Size = new Size(400, 36);
        _imageInfo = imageLibrarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.OnOffButton.png", ResType.THIS_DLL);
        _boxBrushColor = Color.White;

      }
      _presetString = "";

      this.HelpLink = "Panel_Preset_Bar.htm";
    }

    private void InitializeComponent()
    {
((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
this.SuspendLayout();
// 
// TeltaNexPresetSetupControl
// 
this.MaximumSize = new System.Drawing.Size(500, 36);
this.MinimumSize = new System.Drawing.Size(375, 36);
this.Name = "TeltaNexPresetSetupControl";
((System.ComponentModel.ISupportInitialize)(this)).EndInit();
this.ResumeLayout(false);

    }

    //--------------Properties--------------
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override double Version
    {
      get { return 1.0; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public override string HappyClassName
    {
      get { return "Panel Preset Bar"; }
    }

    [DefaultValue(typeof(Size), "400,36")]
    [TeltaNexCopyPasteProperty(false)]
    public override Size ControlSize
    {
      get
      {
        return Size;
      }
      set
      {
        this.Size = value;
      }
    }

    #region Appearance Properties

    [Category("\t\t\t\t\tAppearance")]
    [PropertyOrder(120)]
    [Description("The background color for the control.")]
    [DisplayName("Background Color")]
    [DefaultValue(typeof(Color), "Transparent")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override Color BackColor
    {
      get
      {
        return base.BackColor;
      }
      set
      {
        base.BackColor = value;
        InvalidateEx();
      }
    }

    [DisplayName("Background Image")]
    [PropertyOrder(135)]
    [DefaultValue(null)]
    [Category("\t\t\t\t\tAppearance")]
    [Browsable(false)]
    [Description("The background image for the control.")]
    [Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(UITypeEditor))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [TypeConverter(typeof(ImageInfoConverter))]
    public override ImageInfoItem BackgroundImageInfo
    {
      get
      {
        return m_backgroundInfo;
      }
      set
      {
        // A null value is replaced by an empty item, so reading .Image on the next line cannot
        // fail; the base setter still receives the value as given.
        if (value == null)
          this.m_backgroundInfo = new ImageInfoItem();
        else
          this.m_backgroundInfo = value;

        this.BackgroundImage = this.m_backgroundInfo.Image;
        base.BackgroundImageInfo = value;

        InvalidateEx();
      }
    }

    [Category("\t\t\t\t\tAppearance")]
    [PropertyOrder(140)]
    [Description("The color of the text.")]
    [DisplayName("Text Color")]
    [DefaultValue(typeof(Color), "ControlText")]
    public override Color ForeColor
    {
        get
        {
            return base.ForeColor;
        }
        set
        {
            base.ForeColor = value;
            InvalidateEx();
        }
    }

    [Category("\t\t\t\t\tAppearance")]
    [PropertyOrder(160)]
    [Description("The color of the label text.")]
    [DisplayName("Label Text Color")]
    [DefaultValue(typeof(Color), "ControlText")]
    public Color LabelForeColor
    {
        get { return _labelForeColor; }
        set
        {
            _labelForeColor = value;
            InvalidateEx();
        }
    }

    [Category("\t\t\t\t\tAppearance")]
    [Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [PropertyOrder(150)]
    [Description("The font for all text.")]
    [DisplayName("Font")]
    [DefaultValue(typeof(Font), "Microsoft Sans Serif")]
    [TypeConverter(typeof(TeltaNexFontContverter))]
    public override Font Font
    {
        get { return base.Font; }
        set { base.Font = value; InvalidateEx(); }
    }

    #endregion

    [Browsable(false)]
    public string PresetString
    {
      get { return _presetString; }
      set {
        // Repaints only on a real change, avoiding redundant invalidation when the same string is
        // set again.
        if (_presetString != value) {
          _presetString = value;
          this.InvalidateEx();
        }
      }
    }

    public override ArrayList HiddenProperties
    {
        get
        {
            // Names are appended to the list the base returns, extending its hidden set rather
            // than replacing it.
            ArrayList hiddenProperties = base.HiddenProperties;
            hiddenProperties.Add("AccessibleDescription");
            hiddenProperties.Add("AccessibleName");
            hiddenProperties.Add("AccessibleRole");
            hiddenProperties.Add("RightToLeft");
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
            hiddenProperties.Add("OffValue");
            hiddenProperties.Add("Cursor");
            hiddenProperties.Add("Visible");
            hiddenProperties.Add("DynamicProperties");
            hiddenProperties.Add("Tag");
            hiddenProperties.Add("DataBindings");
            hiddenProperties.Add("Anchor");
            hiddenProperties.Add("Dock");
            hiddenProperties.Add("DockPadding");
            hiddenProperties.Add("BackgroundImage");
            hiddenProperties.Add("ToolTip");
            hiddenProperties.Add("ToolTipText");
            hiddenProperties.Add("OverrideAlert");
            return (hiddenProperties);
        }
    }

    //--------------Event Handling--------------

    protected override void OnMouseClick(MouseEventArgs e)
    {
      base.OnMouseClick(e);

      // The flag is true only when the parent is a TeltaNexFormBase with a nonzero PanelPresets
      // count. Recall and delete act only then, while Store always acts.
      TeltaNexFormBase form = this.ParentForm as TeltaNexFormBase;
      bool noPresetsExist = false;
      if (form != null && form.PanelPresets.Count != 0)
        noPresetsExist = true;
      
      // The buttons do not overlap, so at most one branch can match. A click on Recall with no
      // presets falls through the later tests harmlessly.
      if (_recallBtnRect.Contains(e.Location)) {
        if(noPresetsExist) {
          recallBtnClicked();
          this.InvalidateEx();
          return;
        }
      }
      
      if (_storeBtnRect.Contains(e.Location)){
        storeBtnClicked();
        this.InvalidateEx();
        return;
      }
      
      if (_deleteBtnRect.Contains(e.Location)){
        if(noPresetsExist) {
          deleteBtnClicked();
          this.InvalidateEx();
          return;
        }
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // Hover is recomputed from scratch on each move, and leaving a button clears its pressed
      // flag, so dragging off a button cancels its pressed look.
      _recallBtnHover = false;
      _storeBtnHover = false;
      _deleteBtnHover = false;

      TeltaNexFormBase form = this.ParentForm as TeltaNexFormBase;
      bool noPresetsExist = false;
      if (form != null && form.PanelPresets.Count != 0)
        noPresetsExist = true;
      

      if (_recallBtnRect.Contains(e.Location) && noPresetsExist != false)
        _recallBtnHover = true;
      else
        _recallBtnPressed = false;
      
      if (_storeBtnRect.Contains(e.Location))
        _storeBtnHover = true;
      else
        _storeBtnPressed = false;
        
      if (_deleteBtnRect.Contains(e.Location) && noPresetsExist != false)
        _deleteBtnHover = true;
      else
        _deleteBtnPressed = false;

      // Repaints on every mouse move, even when no flag changed.
      this.InvalidateEx();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      // Clearing all pressed flags first ensures at most one button looks pressed.
      _recallBtnPressed = false;
      _storeBtnPressed = false;
      _deleteBtnPressed = false;

      TeltaNexFormBase form = this.ParentForm as TeltaNexFormBase;
      bool noPresetsExist = false;
      if (form != null && form.PanelPresets.Count != 0)
        noPresetsExist = true;
      

      if (_recallBtnRect.Contains(e.Location)) {
        if (noPresetsExist) {
          _recallBtnPressed = true;
          this.InvalidateEx();
          return;
        }
      }
      
      if (_storeBtnRect.Contains(e.Location)) {
        _storeBtnPressed = true;
        this.InvalidateEx();
        return;
      }
      
      if (_deleteBtnRect.Contains(e.Location)) {
        if (noPresetsExist) {
          _deleteBtnPressed = true;
          this.InvalidateEx();
          return;
        }
      }

    }


    private void recallBtnClicked()
    {
      TeltaNexFormBase form = this.ParentForm as TeltaNexFormBase;
      if (form != null) {
        SystemControlFunctions.SelectPanelPreset f;
        // PresetString is parsed against the form name. When it parses, the dialog opens with that
        // panel and preset preselected; otherwise only the panel list is given.
        PanelPreset currentPreset = PanelPreset.FromString(form.Name, this.PresetString);
        if (currentPreset != null) {
          f = new SystemControlFunctions.SelectPanelPreset(new string[] { form.PanelName }, currentPreset.PanelName, currentPreset.ToString());
        }
        else {
          f = new SystemControlFunctions.SelectPanelPreset(new string[] { form.PanelName });
        }
        if (f.ShowDialog() == DialogResult.OK) {
          // The chosen preset is looked up again in the form's collection and is recalled only if
          // it still exists.
          currentPreset = form.PanelPresets.GetPreset(f.PanelName, f.PresetNumber);
          if (currentPreset != null) {
            form.RecallPanelPreset(currentPreset);
          }
        }
      }
      // Flags are cleared after the modal dialog because the mouse may have left the button while
      // it was open, leaving no move event to reset them.
      this._recallBtnHover = false;
      this._recallBtnPressed = false;
    }
    private void storeBtnClicked()
    {
      TeltaNexFormBase form = this.ParentForm as TeltaNexFormBase;
      if (form != null) {
        form.StorePanelPreset();
      }
      this._storeBtnHover = false;
      this._storeBtnPressed = false;
    }
    private void deleteBtnClicked()
    {
      TeltaNexFormBase form = this.ParentForm as TeltaNexFormBase;
      if (form != null) {
        form.DeletePanelPreset();
      }
      this._deleteBtnHover = false;
      this._deleteBtnPressed = false;
    }
  

    //-----------Data Handling----------------
    public override void ReadProperties(Hashtable h)
    {
      base.ReadProperties(h);

      // Missing or unreadable entries fall back to the current values, which the constructor set.
      LabelForeColor = Safe.ToColor(h["LabelForeColor"], LabelForeColor);
      _boxBrushColor = Safe.ToColor(h["TextBoxBrushColor"], _boxBrushColor);

      if (h["ButtonImage"] != null) {
        // A missing or unparseable entry becomes -1 before forwarding. If the lookup yields null,
        // the user is warned and the button falls back to an empty image, so later code never sees
        // a null _imageInfo.
        int temp = ImageLibrarian.Instance.GetForwardingHandle(Safe.ToInt(h["ButtonImage"], -1));
        _imageInfo = ImageLibrarian.Instance.LookupResource(temp);
        if (_imageInfo == null) {
          MessageBox.Show("The button image associated with this control has been lost and will have to be reset.");
          _imageInfo = new ImageInfoItem();
        }
      }

      // Reassigning pushes the background that base.ReadProperties loaded into BackgroundImage and
      // repaints.
      BackgroundImageInfo = m_backgroundInfo;

    }

    public override void MarkImages()
    {
      base.MarkImages();
      // An image that has no library handle (-1) is registered as a FILE resource first, so it
      // gets a handle that can be marked.
      if(_imageInfo.Image != null && _imageInfo.Handle == -1)
        _imageInfo = ImageLibrarian.Instance.LookupResource(_imageInfo.Image, ResType.FILE);
      
      if (_imageInfo.Handle != -1) {
        ImageLibrarian.Instance.MarkItem(_imageInfo.Handle);
      }
    }

    public override void WriteProperties(Hashtable h)
    {
      base.WriteProperties(h);

      h.Add("LabelForeColor", Safe.FromColor(LabelForeColor));
      h.Add("TextBoxBrushColor", Safe.FromColor(_boxBrushColor));

      // ButtonImage is written only when a handle or image exists. On a later read, its absence
      // leaves the constructor's default image in place.
      if (_imageInfo.Handle != -1) {
        h.Add("ButtonImage", _imageInfo.Handle.ToString());
      }
      else if (_imageInfo.Image != null) {
        _imageInfo = ImageLibrarian.Instance.LookupResource(_imageInfo.Image, ResType.FILE);
        h.Add("ButtonImage", _imageInfo.Handle.ToString());
      }
    }

    //--------------Drawing-------------
    public override void Draw(Graphics gr)
    {
      this.UndoExTransparentStyle();
      
      // Composing into a premultiplied ARGB bitmap and drawing it once avoids flicker; the
      // background must be drawn before DrawFast paints over it.
      Bitmap bmp = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb);
      Graphics dc = Graphics.FromImage(bmp);
      
      this.DrawBackground(bmp, dc);

      
      DrawFast(dc);

      gr.DrawImageUnscaled(bmp, this.ClientRectangle);
      dc.Dispose();
      bmp.Dispose();
    }
    public void DrawFast(Graphics dc)
    {
      // The fast background is skipped in design mode, so only the background from Draw shows
      // there.
      if (!DesignMode) {
        DrawFastBackground(dc);
      }

      if (SeeFocus && this.Focused)
        ControlPaint.DrawFocusRectangle(dc, this.ClientRectangle);

      // Order matters: DrawTextBox sets _textBoxRect, and each button's rectangle starts from the
      // previous one's Right. With Width 400 the box spans 50 to 183, Recall 198 to 248, Store 254
      // to 304 and Delete 310 to 360.
      DrawLabel(dc);
      DrawTextBox(dc);
      DrawRecallButton(dc);
      DrawStoreButton(dc);
      DrawDeleteButton(dc);
    }

    private void DrawLabel(Graphics dc)
    {
      // The label color goes through AdjustColor with greyMatrix before use.
      SolidBrush labelBrush = new SolidBrush(AdjustColor(LabelForeColor, greyMatrix));
      SizeF labelSize;
      Rectangle labelRect;
      StringFormat labelsf = new StringFormat();
      labelSize = dc.MeasureString("Preset", Font) + new SizeF(2, 0);
      // Vertically centered, then shifted down 1 pixel. With Height 36 and a measured height of
      // 18, the top is 36/2 - 9 + 1 = 10.
      labelRect = new Rectangle(3, (int)(this.Height / 2 - labelSize.Height / 2) + 1, (int)labelSize.Width, (int)labelSize.Height);
      dc.DrawString("Preset", Font, labelBrush, labelRect, labelsf);
      labelBrush.Dispose();
    }
    
    private void DrawTextBox(Graphics dc)
    {
      SolidBrush rectBrush = new SolidBrush(_boxBrushColor);
      SolidBrush textBrush = new SolidBrush(this.ForeColor);
      SizeF textSize;
      Rectangle textRect;
      StringFormat sf = new StringFormat();

      textSize = dc.MeasureString(PresetString, _textBoxFont) + new SizeF(2, 0);
      // The box is a third of the control's width, so it and all three buttons move when the
      // control is resized.
      _textBoxRect = new Rectangle(50, 8, (this.Width / 3), 20);

      // Clamping the text rectangle to the box width makes DrawString clip long preset names at
      // the box edge.
      if (textSize.Width > _textBoxRect.Width)
        textSize.Width = _textBoxRect.Width;

      // Starting at x 51 puts the text 1 pixel inside the box border drawn at x 50.
      textRect = new Rectangle(51, (int)(this.Height / 2 - textSize.Height / 2) + 1, (int)textSize.Width, (int)textSize.Height);
      dc.FillRectangle(rectBrush, _textBoxRect);

      Pen textBoxPen = new Pen(Color.WhiteSmoke);
      dc.DrawRectangle(textBoxPen, _textBoxRect);

      dc.DrawString(PresetString, _textBoxFont, textBrush, textRect, sf);

      rectBrush.Dispose();
      textBrush.Dispose();
    }
  
    private void DrawRecallButton(Graphics dc)
    {
      _recallBtnRect = new Rectangle(_textBoxRect.Right + 15, 8, 50, 20);
      SolidBrush b;
      
      // Pressed takes priority over hover, and hover over the plain grey fill.
      if (_recallBtnPressed) {
        b = new SolidBrush(Color.FromArgb(0, 0, 225));
        dc.FillRectangle(b, _recallBtnRect);
      }
      else if (_recallBtnHover) {
        b = new SolidBrush(Color.LightGray);
        dc.FillRectangle(b, _recallBtnRect);
      }
      else {
        b = new SolidBrush(Color.FromArgb(100, 100, 100));
        dc.FillRectangle(b, _recallBtnRect);
      }

      // The image is drawn over the fill, so a transparent image shows the state color beneath it.
      if (_imageInfo.Image != null)
        dc.DrawImage(_imageInfo.Image, _recallBtnRect);
      DrawButtonText(dc, "Recall", _recallBtnRect);
    }
    private void DrawStoreButton(Graphics dc)
    {
      _storeBtnRect = new Rectangle(_recallBtnRect.Right + 6, 8, 50, 20);
      SolidBrush b;
      
      if (_storeBtnPressed) {
        b = new SolidBrush(Color.FromArgb(0, 0, 225));
        dc.FillRectangle(b, _storeBtnRect);
      }
      else if (this._storeBackColor != Color.Transparent && _storeBtnHover) {
        b = new SolidBrush(Color.LightGreen);
        dc.FillRectangle(b, _storeBtnRect);
      }
      else if (this._storeBackColor != Color.Transparent) {
        b = new SolidBrush(this._storeBackColor);
        dc.FillRectangle(b, _storeBtnRect);
      }
      else if (_storeBtnHover) {
        b = new SolidBrush(Color.LightGray);
        dc.FillRectangle(b, _storeBtnRect);
      }
      else {
        b = new SolidBrush(Color.FromArgb(100, 100, 100));
        dc.FillRectangle(b, _storeBtnRect);
      }

      if (_imageInfo.Image != null)
        dc.DrawImage(_imageInfo.Image, _storeBtnRect);
      DrawButtonText(dc, "Store", _storeBtnRect);
    }
    private void DrawDeleteButton(Graphics dc)
    {
      _deleteBtnRect = new Rectangle(_storeBtnRect.Right + 6, 8, 50, 20);

      SolidBrush b;
      if (_deleteBtnPressed) {
        b = new SolidBrush(Color.FromArgb(0, 0, 255));
        dc.FillRectangle(b, _deleteBtnRect);
      }
      else if (_deleteBtnHover) {
        b = new SolidBrush(Color.LightGray);
        dc.FillRectangle(b, _deleteBtnRect);
      }
      else {
        b = new SolidBrush(Color.FromArgb(100, 100, 100));
        dc.FillRectangle(b, _deleteBtnRect);
      }
      if (_imageInfo.Image != null)
        dc.DrawImage(_imageInfo.Image, _deleteBtnRect);
      DrawButtonText(dc, "Delete", _deleteBtnRect);
    }
    private void DrawButtonText(Graphics dc, string text, Rectangle btnRect)
    {
      SolidBrush tBrush = new SolidBrush(Color.White);
      SizeF textSize;
      Rectangle textRect;
      textSize = dc.MeasureString(text, Font);
      // Text that does not fit is drawn into the whole button rectangle and wraps or clips there.
      // Fitting text is centered: for a button at X 198, width 50 and text width 30, x = 198 + 25
      // - 15 + 1 = 209.
      if ((int)textSize.Width > btnRect.Width || (int)textSize.Height > btnRect.Height) {
        textRect = btnRect;
      }
      else {
        textRect = new Rectangle(
          (int)((int)btnRect.X + btnRect.Width/2 - textSize.Width/2 + 1),
          (int)((int)btnRect.Y + btnRect.Height/2 - textSize.Height/2 + 1),
          (int)btnRect.Width - 2,
          (int)btnRect.Height - 2);
      }
      dc.DrawString(text, Font, tBrush, textRect);
      tBrush.Dispose();
    }

    #region IDrawFastControl Members
    public void InformSVChanged()
    {
      // A highlight is set only when a preset string is shown, and the comparison below avoids
      // repainting when it is already on.
      if (String.IsNullOrEmpty(this.PresetString)) return; //do nothing if there is no stored value
      
      //if the storedvalue does not equal the highlightcolor - highlight the store btn
      if (_storeBackColor != _presetHighlightColor) {
        _storeBackColor = _presetHighlightColor;
        this.InvalidateEx();
      }
    }

    public void ResetHighlight()
    {
      // Restoring _recallBackColor, which stays Transparent, returns the Store button to its grey
      // fills on the next paint.
      if (_storeBackColor != _recallBackColor) {
        _storeBackColor = _recallBackColor;
        InvalidateEx();
      }
    }
    #endregion
  }
}
