/*
 * Displays an image graphic control: it paints an image held in an ImageInfoItem in one of several
 * layouts, over an optional background, and finishes with a coloured or 3D border. The Image
 * setter hands any assigned Image to ImageLibrarian.LookupResource, while ImageInfo takes an item
 * directly and swaps null for an empty item. ToXml writes the layout attributes, an ImageHandle
 * when one exists, and a ControlProperties element built from WriteProperties; FromXml reads all
 * of these back, remapping the handle through GetForwardingHandle. MarkImages registers the image
 * with the librarian. The hidden-property lists feed the designer's property-grid filtering.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Xml;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.GraphicsControls
{
    [
    ToolboxName("Image"),
    ToolboxOrder(1),
    TeltaNexGraphic,
    Designer(typeof(TeltaNexBitmapDesigner)),
    ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Bitmap.bmp"),
    TypeConverter(typeof(PropertiesTypeConverter))
    ]
    public class TeltaNexBitmap : TeltaNexControl, IDrawFastControl
    {
        public TeltaNexBitmap()
        {
            // ResizeRedraw repaints on every resize, which the Center, Stretch and Zoom layouts
            // need. SupportsTransparentBackColor must be set before the Color.Transparent
            // BackColor below, because Control rejects a transparent BackColor without it.
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            this.TabStop = false;

            // Created on a panel: transparent border and background, layout None, and a 150x150
            // size. Otherwise: a black border and the Stretch layout, which match the BorderColor
            // and ImageLayout DefaultValue attributes.
            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                _borderColor = Color.Transparent;
                _imageLayout = ImageLayout.None;
                this.BackColor = Color.Transparent;
                this.Size = new Size(150, 150);
            }
            else
            {
                _borderColor = Color.Black;
                _imageLayout = ImageLayout.Stretch;
            }
            HelpLink = "Image.htm";
        }
        private Color _borderColor;

        /// <summary>
        /// Starts as an empty item so DrawFast, ToXml and MarkImages can read Image and Handle
        /// before any image is assigned; throughout this class a Handle of -1 means no library
        /// entry.
        /// </summary>
        private ImageInfoItem _ImageInfo = new ImageInfoItem();

        private Border3DStyle _borderStyle = Border3DStyle.Flat;
        private ImageLayout _imageLayout;
        //***********
        //* PROPERTIES
        //***********
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string HappyClassName
        {
            get
            {
                return "Image";
            }
        }


        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),]
        public override double Version
        {
            get
            {
                return 1.1;
            }
        }

        [
        Browsable(true),
        Description("USE ONLY in DevStudio Not in SystemArchitect."),
        DisplayName("Bitmap"),
        Category("\t\t\t\t\tAppearance"),
        PropertyOrder(200),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(UITypeEditor))
       ]
        public Image Image
        {
            get
            {
                return _ImageInfo.Image;
            }
            set
            {
                // The Image itself is not stored: the librarian's resource item for it replaces
                // _ImageInfo, and the getter returns that item's Image.
                _ImageInfo = ImageLibrarian.Instance.LookupResource(value, ResType.FILE);
                InvalidateEx();
            }
        }
        [
        Browsable(true),
        DisplayName("Image"),
        DefaultValue(null),
        Category("\t\t\t\t\tAppearance"),
        PropertyOrder(200),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("The bitmap to be displayed"),
        Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(UITypeEditor)),
        TypeConverter(typeof(ImageInfoConverter))
        ]
        public ImageInfoItem ImageInfo
        {
            get
            {
                return _ImageInfo;
            }
            set
            {
                // A null value resets the field to an empty item, so the drawing and XML code can
                // read _ImageInfo.Image and Handle without checking for null.
                if (value == null)
                {
                    _ImageInfo = new ImageInfoItem();
                }
                else
                {
                    _ImageInfo = value;
                }

                InvalidateEx();
            }
        }

        [
        Browsable(true),
        Description("The image layout used by the control."),
        DisplayName("Image Layout"),
        DefaultValue(ImageLayout.Stretch),
        Category("\t\t\t\t\tAppearance"),
        PropertyOrder(205)
        ]
        public ImageLayout ImageLayout
        {
            get
            {
                return _imageLayout;
            }
            set
            {
                _imageLayout = value;

                if (_ImageInfo != null)
                {
                    this.InvalidateEx();
                }
            }
        }

        [
        Browsable(true),
        DisplayName("Background Color"),
        DefaultValue(typeof(Color), "InactiveCaptionText"),
        Category("\t\t\t\t\tAppearance"),
        PropertyOrder(210),
        Description("Optional background color for the bitmap.")
        ]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                this.InvalidateEx();
            }
        }

        /// <summary>
        /// Named TeltaNexBorderStyle because "BorderStyle" is in HiddenProperties; ToXml and
        /// FromXml still use the attribute name "BorderStyle" for it.
        /// </summary>
        [
        Browsable(true),
        DisplayName("Border Style"),
        DefaultValue(typeof(Border3DStyle), "Flat"),
        Category("\t\t\t\t\tAppearance"),
        PropertyOrder(220),
        Description("The type of border the bitmap control will have.")]
        public Border3DStyle TeltaNexBorderStyle
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                this.InvalidateEx();
            }
        }

        [
        Browsable(true),
        Category("\t\t\t\t\tAppearance"),
        DisplayName("Border Color"),
        DefaultValue(typeof(Color), "Black"),
        PropertyOrder(230),
        Description("Controls what color of border the picture box will have.")]
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
                this.InvalidateEx();
            }
        }

        //********
        //* METHODS
        //********
        public override ArrayList HiddenProperties
        {
            get
            {
                // Names added here are removed from the property grid by TeltaNexBaseDesigner when
                // not in code generation; adding a name twice is harmless to that removal loop.
                ArrayList al = base.HiddenProperties;
                //Hide base class properties
                al.Add("AccessibleDescription");
                al.Add("AccessibleName");
                al.Add("AccessibleRole");
                al.Add("RightToLeft");
                al.Add("Font");
                al.Add("Text");
                al.Add("AllowDrop");
                al.Add("ContextMenu");
                al.Add("Enabled");
                al.Add("ImeMode");
                al.Add("Locked");
                al.Add("CausesValidation");
                al.Add("TabIndex");
                al.Add("TabStop");
                al.Add("Modifiers");
                al.Add("AutoScroll");
                al.Add("AutoScrollMargin");
                al.Add("AutoScrollMinSize");
                al.Add("Anchor");
                al.Add("Dock");
                al.Add("DockPadding");
                al.Add("Visible");
                al.Add("Cursor");
                al.Add("Tag");
                al.Add("DataBindings");
                al.Add("DynamicProperties");
                al.Add("HiddenProperties");
                al.Add("FactoryHiddenProperties");
                al.Add("DynamicHiddenProperties");
                al.Add("ToolTipText");
                al.Add("SeeFocus");
                al.Add("BackgroundImageLayout");

                //? NEW BASE
                al.Add("AutoValidate");
                al.Add("Margin");
                al.Add("MaximumSize");
                al.Add("MinimumSize");
                al.Add("Padding");

                //? NEW CONTROL
                al.Add("ImageLocation");
                al.Add("ContextMenuStrip");
                al.Add("UseWaitCursor");
                al.Add("AutoSize");
                al.Add("AutoSizeMode");
                al.Add("BorderStyle");
                al.Add("TabIndex");
                al.Add("TabStop");
                al.Add("TabIndexUser");
                al.Add("TabStopUser");

                al.Add("BackgroundImage");
                al.Add("BackgroundImageInfo");
                // Outside code generation Image is hidden, leaving ImageInfo (displayed as
                // "Image") to edit; FactoryHiddenProperties does the reverse and hides ImageInfo
                // during code generation.
                al.Add("Image");
                //Hide control properties
                al.Add("ForeColor");
                al.Add("OverrideAlert");



                return al;
            }
        }

        public override ArrayList FactoryHiddenProperties
        {
            get
            {
                // Applied in place of HiddenProperties when TeltaNexApplication.InCodeDom is true;
                // hiding ImageInfo there leaves the serialised Image property as the only image
                // entry.
                ArrayList al = base.FactoryHiddenProperties;
                al.Add("BackgroundImage");
                al.Add("BackgroundImageInfo");
                al.Add("HiddenProperties");
                al.Add("FactoryHiddenProperties");
                al.Add("DynamicHiddenProperties");
                al.Add("ImageInfo");

                return al;
            }
        }

        public override void Draw(Graphics gr)
        {
            this.UndoExTransparentStyle();

            // Same off-screen buffering as the other graphics controls; a zero Width or Height
            // makes the Bitmap constructor throw ArgumentException.
            Bitmap buffer = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Graphics bufferGr = Graphics.FromImage(buffer);

            this.DrawBackground(buffer, bufferGr);
            this.DrawFast(bufferGr);

            gr.DrawImageUnscaled(buffer, this.ClientRectangle);

            bufferGr.Dispose();
            buffer.Dispose();
        }
        public void DrawFast(Graphics dc)
        {
            //Draw the Background
            if (!DesignMode)
            {
                DrawFastBackground(dc);
            }

            Image im = _ImageInfo.Image;
            if (im != null)
            {
                System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();

                // The source rectangle is the client size taken from (0,0), and the Tile wrap mode
                // repeats the image to cover it; for example, a 50x50 image in a 120x80 control
                // repeats 2.4 times across and 1.6 times down.
                if (_imageLayout == ImageLayout.Tile)
                {
                    ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);
                    dc.DrawImage(im, this.ClientRectangle,
                        0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height,
                        GraphicsUnit.Pixel, ia);
                }
                else if (_imageLayout == ImageLayout.Center)
                {
                    ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Clamp);

                    //image should be centered in the bitmap window
                    int imX = (im.Width - this.ClientRectangle.Width) / 2;
                    int imY = (im.Height - this.ClientRectangle.Height) / 2;

                    //if we need more image then image width is zero which will
                    //result in the image being cut-off in the end.
                    dc.DrawImage(im, this.ClientRectangle,
                        imX, imY, this.ClientRectangle.Width, this.ClientRectangle.Height,
                        GraphicsUnit.Pixel, ia);

                }
                else if (_imageLayout == ImageLayout.Stretch)
                {
                    // The whole image is scaled to the client rectangle, so its aspect ratio is
                    // not kept.
                    ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Clamp);
                    dc.DrawImage(im, this.ClientRectangle,
                        0, 0, im.Width, im.Height,
                        GraphicsUnit.Pixel, ia);
                }
                else if (_imageLayout == ImageLayout.Zoom)
                {
                    ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Clamp);

                    float imGoalAspectRatio = ((float)im.Width) / ((float)im.Height);
                    float winGoalAspectRatio = ((float)this.ClientRectangle.Width) / ((float)this.ClientRectangle.Height);

                    float newWidth = 0.0f;
                    float newHeight = 0.0f;
                    float offX = 0.0f;
                    float offY = 0.0f;

                    // A worked example: a 400x200 image (ratio 2) in a 100x100 control is wider,
                    // giving the target (0, 25, 100, 50). A 100x400 image (ratio 0.25) in a
                    // 200x200 control is taller, giving newWidth 50 and offX 75. The float results
                    // are truncated to int.
                    if (imGoalAspectRatio > winGoalAspectRatio)
                    {
                        //Centered Vertically
                        offY = 0.0f;
                        newWidth = this.ClientRectangle.Width;
                        newHeight = newWidth / imGoalAspectRatio;
                        offX = 0;
                        offY = (this.ClientRectangle.Height - newHeight) / 2;
                    }
                    else
                    {
                        //centered horizontally
                        offY = 0.0f;
                        newHeight = this.ClientRectangle.Height;
                        newWidth = newHeight * imGoalAspectRatio;
                        offX = (this.ClientRectangle.Width - newWidth) / 2;
                        offY = 0;
                    }
                    Rectangle targetRectangle =
                        new Rectangle((int)offX, (int)offY, (int)newWidth, (int)newHeight);

                    dc.DrawImage(im, targetRectangle,
                        0, 0, im.Width, im.Height,
                        GraphicsUnit.Pixel, ia);
                }
                else
                {
                    // ImageLayout.None and any other unhandled value draw the image's top-left
                    // region at 1:1, cropped to the client size.
                    dc.DrawImage(im, this.ClientRectangle,
                        0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height,
                        GraphicsUnit.Pixel, ia);
                }

            }
            //Draw the Border
            ColorBorder.DrawColorBorder(dc, _borderColor, _borderStyle, this.ClientRectangle);
        }
        public override void ToXml(XmlTextWriter w)
        {
            // All attributes have to be written before WriteStartElement below, because
            // XmlTextWriter cannot add attributes to an element once child content has started.
            w.WriteAttributeString("Name", this.CtrlName);
            w.WriteAttributeString("Type", this.GetType().ToString());
            w.WriteAttributeString("Assembly", PublicKeyModifier.NullifyPublicToken(this.GetType().Assembly.FullName));
            w.WriteAttributeString("Version", this.Version.ToString());

            w.WriteAttributeString("BackColor", Safe.FromColor(this.BackColor));
            w.WriteAttributeString("BorderColor", Safe.FromColor(this.BorderColor));
            w.WriteAttributeString("Location", Safe.FromPoint(this.Location));
            w.WriteAttributeString("Size", Safe.FromSize(this.Size));
            w.WriteAttributeString("BorderStyle", this.TeltaNexBorderStyle.ToString());
            w.WriteAttributeString("ImageLayout", _imageLayout.ToString());

            // The attribute is left out when there is no library handle, so FromXml then keeps
            // whatever _ImageInfo the control already has.
            if (_ImageInfo.Handle != -1)
            {
                w.WriteAttributeString("ImageHandle", _ImageInfo.Handle.ToString());
            }

            Hashtable h = new Hashtable();
            this.WriteProperties(h);

            w.WriteStartElement("ControlProperties");
            // Hashtable enumeration order is unspecified, so element order can vary; FromXml looks
            // entries up by name, so order does not matter. The (string) cast requires
            // WriteProperties to store only strings.
            foreach (string key in h.Keys)
            {
                w.WriteElementString(key, (string)h[key]);
            }
            w.WriteEndElement();

        }
        public override void FromXml(XmlTextReader r)
        {
            // Attributes are read while the reader is still on the control's element; the Read
            // loop below moves it off, after which GetAttribute no longer sees these values.
            this.BackColor = Safe.ToColor(r.GetAttribute("BackColor"), this.BackColor);
            this.BorderColor = Safe.ToColor(r.GetAttribute("BorderColor"), this.BorderColor);

            if (r.GetAttribute("BorderStyle") != null)
            {
                BorderStyleConverter conv = new BorderStyleConverter();
                this.TeltaNexBorderStyle = conv.ConvertFromString(r.GetAttribute("BorderStyle"));
            }

            this.ImageLayout = (ImageLayout)Safe.ToEnum(typeof(ImageLayout), r.GetAttribute("ImageLayout"), _imageLayout);

            if (r.GetAttribute("ImageHandle") != null)
            {
                // The stored handle is remapped through GetForwardingHandle before the lookup; if
                // no item is found, the user is warned and an empty item is used, so _ImageInfo is
                // never left null.
                int newHandle = ImageLibrarian.Instance.GetForwardingHandle(Safe.ToInt(r.GetAttribute("ImageHandle"), -1));
                _ImageInfo = ImageLibrarian.Instance.LookupResource(newHandle);
                if (_ImageInfo == null)
                {
                    MessageBox.Show("An image associated with this control could not be copied and will have to be reset.");
                    _ImageInfo = new ImageInfoItem();
                }
            }
            this.Size = Safe.ToSize(r.GetAttribute("Size"), this.Size);
            this.Location = Safe.ToPoint(r.GetAttribute("Location"), this.Location);

            Hashtable h = new Hashtable();

            string tagName = "";
            // Each element name is remembered and stored with the text that follows it, so
            // <Key>Value</Key> becomes h["Key"] = "Value". Empty elements add nothing. A repeated
            // key makes Hashtable.Add throw. The loop stops on the closing "Control" tag, which
            // leaves the reader positioned there.
            while (r.Read())
            {
                if (r.IsEmptyElement)
                    continue;

                if (r.NodeType == XmlNodeType.Element)
                    tagName = r.Name;
                else if (r.NodeType == XmlNodeType.Text)
                {
                    h.Add(tagName, r.Value);
                    tagName = "";
                }
                else if (r.NodeType == XmlNodeType.EndElement)
                {
                    if (r.Name == "Control")
                        break;
                }
            }
            this.ReadProperties(h);
        }
        public override void MarkImages()
        {
            base.MarkImages();

            // An image that exists only in memory is first registered with the librarian to get a
            // handle; this must happen before the check below so the new handle also gets marked.
            if ((_ImageInfo.Image != null) && (_ImageInfo.Handle == -1))
            {
                _ImageInfo = ImageLibrarian.Instance.LookupResource(_ImageInfo.Image, ResType.FILE);
            }
            if (_ImageInfo.Handle != -1)
            {
                ImageLibrarian.Instance.MarkItem(_ImageInfo.Handle);
            }
        }
    }
}
