/*
 * Draws an LED as a filled circle in the color of the range that contains the current value, under
 * a fixed overlay image. The ranges live in a MinMaxColor array. The base class's CalculateDisplay
 * searches that array on each runtime draw, and SetCurrentItem stores the chosen color for
 * DrawFast. The complex-property methods save the array to XML and restore it. MorphMe rebuilds
 * the array from an image-list control by averaging each image's pixels into one color.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;

using System.Runtime.InteropServices;
using System.Xml;

using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls;

#region TeltaNexLEDColor

[TeltaNexControlAttribute]
[Designer(typeof(TeltaNexBaseDesigner))]
[Description("LED Color Control"), ToolboxName("LED - Color"), ToolboxOrder(51), ToolboxBitmapAttribute(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Control - LED.bmp")]
public class TeltaNexLEDColor : TeltaNexLEDBase, IDrawFastControl
{
    /// <summary>
    /// Color painted by DrawFast. It is set by SetCurrentItem, by the MinMaxArray setter and on
    /// construction, and is Color.Empty when no range item applies.
    /// </summary>
    protected Color m_curColor = Color.Empty;
    
    /// <summary>
    /// m_defList and m_MinMax start as the same array, so edits to entries through m_MinMax also
    /// show in m_defList until the array is replaced.
    /// </summary>
    protected MinMaxColor[] m_defList;//created by constructor
    protected MinMaxColor[] m_MinMax;//write / read for saving / export

    /// <summary>
    /// Overlay drawn over the ellipse. Its image size also sets the initial control size.
    /// </summary>
    private ImageInfoItem _ledAlphaImage = new ImageInfoItem();

    /// <summary>
    /// Sets up two default ranges, -127..0 and 0..127. CreatingControlOnCCPanel picks the color
    /// pair and the overlay image. m_value starts at -127, the low end of the first range, which
    /// matches the first color shown. CalculateDisplay therefore changes the color only once a
    /// different value arrives.
    /// </summary>
    public TeltaNexLEDColor()
    {
        SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        _SupportedMorphTypes = new System.Type[] {
            typeof(TeltaNexImgList),
            typeof(TeltaNexLEDRegion) };

        _controlType = eControlCompatibility.Numeric | eControlCompatibility.Text | eControlCompatibility.ReadOnly;
        
        m_defList = new MinMaxColor[2];
        m_MinMax = m_defList;

        m_defList[0] = new MinMaxColor();
        m_defList[1] = new MinMaxColor();

        m_defList[0].MinString = "-127";
        m_defList[0].MaxString = "0";

        m_defList[1].MinString = "0";
        m_defList[1].MaxString = "127";

        if (CreatingControlOnCCPanel)
        {
            m_defList[0].Color = Color.Black;
            m_defList[1].Color = Color.FromArgb(0, 192, 0);
            _ledAlphaImage = ImageLibrarian.Instance.LookupResource("TELTANEX.VALRIBEX.Controls.Images.EmptyLED.png", ResType.THIS_DLL);
        }
        else
        {
            m_defList[0].Color = Color.Gray;
            m_defList[1].Color = Color.Lime;
            _ledAlphaImage = ImageLibrarian.Instance.LookupResource("TELTANEX.VALRIBEX.Controls.Images.LedAlpha.png", ResType.THIS_DLL);
        }

        m_curColor = m_MinMax[0].Color;

        m_value = -127.00;

        // Do this instead of DrawImageRedraw() method
        this.Size = _ledAlphaImage.Image.Size;

        this.BackColor = System.Drawing.Color.Transparent;

        this.TabStop = false;
        this.HelpLink = "LED_Color.htm";
    }

    #region Properties

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override double Version
    {
        get { return 1.0; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override string HappyClassName
    {
        get { return "Color LED"; }
    }

    [DefaultValue(typeof(Size), "15,15"), TeltaNexCopyPasteProperty(false)]
    public override Size ControlSize
    {
        get { return base.ControlSize; }
        set
        {
            base.ControlSize = value;
        }
    }

    #endregion

    #region Allocation

    /// <summary>
    /// Returns null past the end of the array or when there is no array. SetCurrentItem turns that
    /// null into Color.Empty.
    /// </summary>
    public override MinMaxItem GetMinMaxItem(int index)
    {
        if (m_MinMax == null || index >= m_MinMax.Length)
            return null;

        return m_MinMax[index];
    }

    public override int GetMinMaxCount()
    {
        if (m_MinMax == null)
            return 0;

        return m_MinMax.Length;
    }

    /// <summary>
    /// Matches the ControlSize default of 15,15 and is the size the Reset Size verb applies.
    /// </summary>
    public override Size GetDefaultSize()
    {
        return new Size(15, 15);
    }

    #endregion

    /// <summary>
    /// Any item that is not a MinMaxColor, including null when there are no ranges, sets the color
    /// to Color.Empty.
    /// </summary>
    public override void SetCurrentItem(MinMaxItem item)
    {
        if (item is MinMaxColor)
            m_curColor = ((MinMaxColor)item).Color;
        else
            m_curColor = Color.Empty;
    }

    [Category("\t\t\t\t\t\tParameters"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PropertyOrder(200), DisplayName("MinMaxArray"), Description("This is the Min/Max/Color array.")]
    public MinMaxColor[] MinMaxArray
    {
        get { return m_MinMax; }
        // When localization is needed, the entries' range strings are rewritten in place through
        // LocalizeUnitString. The color is then reset to the first entry's color, or to
        // Color.Empty for a null or empty array, until the next CalculateDisplay.
        set
        {
            m_MinMax = value;

            if (NeedsLocalization)
            {
                foreach (MinMaxColor mmc in m_MinMax)
                {
                    mmc.MinString = LocalizeUnitString(mmc.MinString);
                    mmc.MaxString = LocalizeUnitString(mmc.MaxString);
                }
            }

            if ((m_MinMax != null) && (m_MinMax.Length > 0))
            {
                m_curColor = m_MinMax[0].Color;
            }
            else
            {
                m_curColor = Color.Empty;
            }

            InvalidateEx();
        }
    }


    [Category("\t\t\t\t\tAppearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), PropertyOrder(120), DisplayName("Background Color"), Description("The background color for the note."), DefaultValue(typeof(Color), "Transparent")]
    public override Color BackColor
    {
        get { return base.BackColor; }
        set
        {
            base.BackColor = value;
        }
    }

    /// <summary>
    /// Exposes the control itself so the MinMaxEditor can edit its ranges. The setter ignores the
    /// assigned value and only repaints.
    /// </summary>
    [Category("\t\t\t\t\t\tParameters"), Editor("TELTANEX.VALRIBEX.Controls.MinMaxEditor", typeof(UITypeEditor)), TypeConverter(typeof(ThisLEDObjectConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Editor for assigning colors to different states of the LED."), DisplayName("Color Values"), PropertyOrder(200)]
    public TeltaNexLEDColor ThisColorLEDObject
    {
        get { return this; }
        set
        {
            InvalidateEx();
        }
    }

    /// <summary>
    /// Composes the frame in a 32-bit premultiplied-alpha buffer: background first, then the LED,
    /// then the highlight. It then copies the buffer to the target in one call.
    /// </summary>
    public override void Draw(Graphics gr)
    {
        UndoExTransparentStyle();

        using Bitmap imgBuf = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb);
        using var dcBuf = Graphics.FromImage(imgBuf);
        DrawBackground(imgBuf, dcBuf);

        DrawFast(dcBuf);

        DrawHighlightImage(dcBuf, imgBuf, ClientRectangle);

        gr.DrawImageUnscaled(imgBuf, ClientRectangle);
    }

    /// <summary>
    /// At runtime the background is drawn and the value re-evaluated first. In design mode both
    /// steps are skipped and the last color is shown. The ellipse is inset by a seventh of each
    /// side and sized at the size minus a third, using integer division. A 15x15 control therefore
    /// gets a 10x10 ellipse at (2,2), with the overlay stretched over the whole client area.
    /// </summary>
    public void DrawFast(Graphics dc)
    {
        {
            if (!this.DesignMode)
            {
                DrawFastBackground(dc);
            }

            if (!this.DesignMode)
            {
                CalculateDisplay();
            }

            Rectangle re = new Rectangle((Width / 7), (Height / 7), Width - (Width / 3), Height - (Height / 3));
            SolidBrush br = new SolidBrush(m_curColor);

            dc.FillEllipse(br, re);

            dc.DrawImage(_ledAlphaImage.Image, ClientRectangle);

            br.Dispose();

            // The status icon goes in the top-right corner: AlertIcon when attached and
            // AlertIconRed when detached. The mixed-state icon is drawn at (4,4) only when no
            // equation combines the parameters.
            if (!OverrideAlert)
            {
                if (_controlAttachMode == ControlAttachMode.Attached)
                {
                    dc.DrawImage(AlertIcon, Width - AlertIcon.Width, 0);
                }
                else if (_controlAttachMode == ControlAttachMode.Detached)
                {
                    dc.DrawImage(AlertIconRed, Width - AlertIcon.Width, 0);
                }
            }

            if (m_ValueAssem == null && MixedState != false)
            {
                dc.DrawImage(AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
            }
        }
    }

    #region Serialization

    #region Write

    /// <summary>
    /// Writes a ComplexProperties element tagged TeltaNexLEDColor. It holds a MinMaxList with its
    /// Length and one MinMaxColor per range. Range strings are formatted in the current locale and
    /// colors go through Safe.FromColor. The base class writes its own element after this one.
    /// </summary>
    public override void WriteComplexProperties(XmlTextWriter w)
    {
        w.WriteStartElement("ComplexProperties");
        w.WriteAttributeString("Tag", "TeltaNexLEDColor");

        w.WriteStartElement("MinMaxList");
        w.WriteAttributeString("Length", m_MinMax.Length.ToString());

        foreach (MinMaxColor mminfo in m_MinMax)
        {
            w.WriteStartElement("MinMaxColor");
            w.WriteAttributeString("MinString", FormatInCurrentLocale(mminfo.MinString));
            w.WriteAttributeString("MaxString", FormatInCurrentLocale(mminfo.MaxString));
            w.WriteAttributeString("Color", Safe.FromColor(mminfo.Color));
            w.WriteEndElement();
        }

        w.WriteEndElement();

        w.WriteEndElement();

        // Now write properties of base class
        base.WriteComplexProperties(w);
    }

    #endregion

    #region Read

    /// <summary>
    /// Handles this class's tag, or an empty tag, by reading until the MinMaxList end element; any
    /// other tag is passed to the base. Length sizes a new array, and each MinMaxColor element
    /// fills the next slot in order, so the element count must not exceed Length. The field is
    /// assigned directly, so the MinMaxArray setter's localization and color reset do not happen
    /// here.
    /// </summary>
    public override void ReadComplexProperties(XmlTextReader r, string tag)
    {
        if (tag == "TeltaNexLEDColor" || tag == "")
        {
            int iLength = 0;
            int iAt = -1;

            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.Name)
                    {
                        case "MinMaxList":
                            iLength = int.Parse(r.GetAttribute("Length"));
                            m_MinMax = new MinMaxColor[iLength];
                            break;

                        case "MinMaxColor":
                            m_MinMax[++iAt] = new MinMaxColor();
                            m_MinMax[iAt].MinString = r.GetAttribute("MinString");
                            m_MinMax[iAt].MaxString = r.GetAttribute("MaxString");
                            m_MinMax[iAt].Color = Safe.ToColor(r.GetAttribute("Color"));
                            break;
                    }
                }
                else if (r.NodeType == XmlNodeType.EndElement)
                {
                    if (r.Name == "MinMaxList")
                        break;
                }
            }

            // Picks the color for the loaded ranges. It changes only if the computed value differs
            // from m_value.
            CalculateDisplay();
        }
        else
        {
            base.ReadComplexProperties(r, tag);
        }
    }

    #endregion

    #endregion

    #region Morphing

    /// <summary>
    /// From an image-list source, each image becomes one MinMaxColor with the same range strings
    /// and the image's average color. Other source types get only the base morph.
    /// </summary>
    public override void MorphMe(TeltaNexControl srcCtrl)
    {
        base.MorphMe(srcCtrl);

        if (srcCtrl is TeltaNexImgList objImgList)
        {
            int i = 0;
            int count = objImgList.MinMaxArray.GetLength(0);
            MinMaxColor[] temp = new MinMaxColor[count];

            //Iterate through the images and get the color values
            MinMaxImg[] arrMinMaxImg = objImgList.MinMaxArray;
            foreach (MinMaxImg objMinMaxImg in arrMinMaxImg)
            {
                Bitmap bm = new Bitmap(objMinMaxImg.Image);

                Rectangle rect = new Rectangle(0, 0, bm.Width, bm.Height);
                BitmapData bmData = bm.LockBits(rect, ImageLockMode.ReadWrite, bm.PixelFormat);

                // Get the address of the first line.
                IntPtr ptr = bmData.Scan0;

                // Declare an array to hold the bytes of the bitmap.
                int bytes = bm.Width * bm.Height * 4;
                byte[] rgbValues = new byte[bytes];

                // Copy the RGB values into the array.
                Marshal.Copy(ptr, rgbValues, 0, bytes);

                bm.UnlockBits(bmData);

                int R, G, B, A;
                R = G = B = A = 0;

                // Each 4-byte pixel is summed by position: byte 0 into A, byte 1 into G and byte 2
                // into R, while byte 3 is not read. In GDI+ 32-bit formats byte 0 is blue, and the
                // A total becomes B below.
                for (int j = 0; j < rgbValues.Length; j += 4)
                {
                    A += rgbValues[j];
                    G += rgbValues[j + 1];
                    R += rgbValues[j + 2];
                }

                // Can't have negative colors, so cap any ones less than 0 at 0 and clamp at 255.
                R = R / (rgbValues.Length / 4);
                G = G / (rgbValues.Length / 4);
                B = A / (rgbValues.Length / 4);

                if (R > 255)
                    R = 255;
                if (R < 0)
                    R = 0;
                if (G > 255)
                    G = 255;
                if (G < 0)
                    G = 0;
                if (B > 255)
                    B = 255;
                if (B < 0)
                    B = 0;


                // For an image whose pixels are all blue 0, green 0 and red 200, the averages give
                // R 200, G 0 and B 0. That color's brightness is about 0.39, so it is passed to
                // ColorHelper.ModifyColor with 0.25.
                Color temp2 = Color.FromArgb(R, G, B);

                if (temp2.GetBrightness() < 0.4)
                    temp2 = ColorHelper.ModifyColor(temp2, 0.25f);

                //Initialize the new MinMax array
                MinMaxColor objMinMaxColor = new MinMaxColor();
                objMinMaxColor.MinString = objMinMaxImg.MinString;
                objMinMaxColor.MaxString = objMinMaxImg.MaxString;
                objMinMaxColor.Color = temp2;
                temp.SetValue(objMinMaxColor, i);
                i++;
            }

            //Set the new MinMax array for the control
            MinMaxArray = temp;
            // The source's size and background color replace this control's. This happens after
            // the new array has gone through the MinMaxArray setter, which localizes its strings
            // and resets the color.
            Size = objImgList.Size;
            BackColor = objImgList.BackColor;

            // With no images there is no first entry, and the setter has already set Color.Empty.
            if (count == 0) return;

            m_curColor = m_MinMax[0].Color;
        }
    }

    #endregion
}
#endregion
