#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Utils;

#endregion

namespace TELTANEX.VALRIBEX.Controls
{
	#region MinMaxImg
	public class MinMaxImg : MinMaxItem
	{
		/*
		 * Member variables
		 */
		Image _img;
		/// <summary>
		/// -1 means no library handle is known yet; the writer and MarkImages resolve it lazily
		/// from the image.
		/// </summary>
		int _imgHandle;

		/*
		 * Constructor
		 */
		public MinMaxImg()
		{
			_img = null;
			_imgHandle = -1;
		}

		/// <summary>
		/// Copies share the same Image instance rather than cloning the bitmap. The handle is
		/// copied with it, so the copy serializes to the same library entry.
		/// </summary>
		public MinMaxImg(MinMaxImg rhs) : base(rhs)
		{
			_img = rhs._img;
			_imgHandle = rhs._imgHandle;
		}

		/*
		 * Properties
		 */
		/// <summary>
		/// An Image.</summary>
		////// <devdoc>
		/// An Image.
		/// </devdoc>
		public Image Image
		{ 
			get { return _img; }
			set 
			{ 
				_img = value; 
				// Assigning a new image drops the stored handle. Serialization and MarkImages then
				// see -1 and look the handle up again from the image, so a stale handle never
				// travels with a changed picture.
				_imgHandle = -1;
			}
		}

		/// <summary>
		/// The Image's Handle.</summary>
		////// <devdoc>
		/// The Image's Handle.
		/// </devdoc>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ImageHandle
		{ 
			get { return _imgHandle; }
			set { _imgHandle = value; }
		}
	}
	#endregion

	#region TeltaNexImgList
	/// <summary>
	/// Implements an LED with an image in place of the LED.
	/// </summary>
	////// <devdoc>
	/// Implements an LED with an image in place of the LED.
	/// </devdoc>
	[ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Control - LED Image.png")]
	[TeltaNexControl()]
	[Description("LED Image Control"),
	 ToolboxName("LED - Image"),
	 ToolboxOrder(52),
	 Designer(typeof(TeltaNexBaseDesigner))
	]
	public class TeltaNexImgList : TeltaNexLEDBase, IDrawFastControl
	{
		/*
		 * Member variables
		 */
		MinMaxImg[] m_defList;
		MinMaxImg[] m_MinMax;
		Image m_curImage;

		/*
		 * Constructor
		 */
		public TeltaNexImgList()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			_SupportedMorphTypes = new Type[] { typeof(TeltaNexLEDColor), typeof(TeltaNexLEDRegion) };
			_controlType = eControlCompatibility.Numeric
				| eControlCompatibility.Text
				| eControlCompatibility.ReadOnly;

			ImageLibrarian iLib = ImageLibrarian.Instance;
			ImageInfoItem imgOn, imgOff;
			if (TeltaNexControl.CreatingControlOnCCPanel)
			{
				//This is a CCPanel so AH LEDs from Pro/CC
				imgOn = iLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.LED_ON_AH.png", ResType.THIS_DLL);
				imgOff = iLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.LED_OFF_AH.png", ResType.THIS_DLL);
			}
			else
			{
				imgOn = iLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.GrnSLedOn.png", ResType.THIS_DLL);
				imgOff = iLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.GrnSLedOff.png", ResType.THIS_DLL);
			}

			m_defList = new MinMaxImg[2];
			// The live list holds copies of the default entries. DrawFast falls back
			// to m_defList[0], so that entry must keep an image even after MinMaxArray is
			// replaced.
			m_MinMax = new MinMaxImg[2];

			m_defList[0] = new MinMaxImg();
			m_defList[1] = new MinMaxImg();

			// Two ranges share the boundary 0. Which entry wins at exactly 0 is decided by the
			// range matching in the base class, not here.
			m_defList[0].MinString = "-127";
			m_defList[0].MaxString = "0";
			m_defList[0].Image = imgOff.Image;
			m_defList[0].ImageHandle = imgOff.Handle;
			
			m_defList[1].MinString = "0";
			m_defList[1].MaxString = "127";
			m_defList[1].Image = imgOn.Image;
			m_defList[1].ImageHandle = imgOn.Handle;

			m_MinMax[0] = new MinMaxImg(m_defList[0]);
			m_MinMax[1] = new MinMaxImg(m_defList[1]);

			m_curImage = m_MinMax[0].Image;				// Set the current image to the first entry in the list.

			// This starts the value at the bottom of the first range, so the control first shows
			// the off image.
			m_value = -127;						// clear the m_value. It's stored as a float in the parent class, TeltaNexControl.

			BackColor = Color.Transparent;
			// The control is sized from the off image. This assumes both default images resolved;
			// a missing resource would make m_curImage null and throw here.
			Size = m_curImage.Size;
			TabStop = false;
			HelpLink = "LED_Image.htm";
		}

		/// <summary>
		/// Current version number of the control </summary>
		////// <devdoc>
		/// Current version number of the control 
		/// </devdoc>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override double Version
		{
			get { return (double)1.1; }
		}
		/// <summary>
		/// Name the control identifies itself as in a GetInfo command. </summary>
		////// <devdoc>
		/// Name the control identifies itself as in a GetInfo command. 
		/// </devdoc>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get { return "Image LED"; }
		}

		[DefaultValue(typeof(Size), "15,15"),
		TeltaNexCopyPasteProperty(false)]
		public override System.Drawing.Size ControlSize
		{
			get { return base.ControlSize; }
			set
			{
				base.ControlSize = value;	// resizes all the list widgets
			}
		}

		/// <summary>
		/// Returns the TeltaNexImgListMinMaxItem at the specified index.
		/// </summary>
		////// <devdoc>
		/// Returns the TeltaNexImgListMinMaxItem at the specified index.
		/// </devdoc>
		public override MinMaxItem GetMinMaxItem(int index)
		{
			if ((m_MinMax == null) || (index >= m_MinMax.Length))
			{
				return null;
			}
			return m_MinMax[index];
		}

		/// <summary>
		/// Returns the number of TeltaNexImgListMinMaxItems in the Array.
		/// </summary>
		////// <devdoc>
		/// Returns the number of TeltaNexImgListMinMaxItems in the Array.
		/// </devdoc>
		public override int GetMinMaxCount()
		{
			if (m_MinMax == null)
			{
				return 0;
			}
			return m_MinMax.Length;
		}

		/// <summary>
		/// Returns the dimensions of the image associated with the current LED state.
		/// </summary>
		////// <devdoc>
		/// Returns the dimensions of the image associated with the current LED state.
		/// </devdoc>
		public override System.Drawing.Size GetDefaultSize()
		{
			return m_curImage != null ? m_curImage.Size : new Size( 15, 15 );
		}

		/// <summary>
		/// Sets the currently displayed item.
		/// </summary>
		////// <devdoc>
		/// Sets the currently displayed item.
		/// </devdoc>
		public override void SetCurrentItem(MinMaxItem item)
		{
			MinMaxImg iTem = item as MinMaxImg;

			if (iTem != null)
			{
				m_curImage = iTem.Image;
			}
			else
				m_curImage = null;
		}

		/*
		 * Properties
		 */
		/// <summary>
		/// The list of min/max, color entries used to determine the
		/// visibility of the LED.
		/// </summary>
		[Category("\t\t\t\t\t\tParameters")]
		[PropertyOrderAttribute(200)]
		[DisplayName("MinMaxArray")]
		[Description("This is the Min/Max/Color array.")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Visible)]
		public MinMaxImg[] MinMaxArray
		{
			get { return m_MinMax; }
			set 
			{ 
				m_MinMax = value; 
				// Min and max strings are rewritten in place on the items passed in, so the
				// caller's array is modified too.
				if (m_MinMax != null && NeedsLocalization)
				{
					foreach (MinMaxItem itm in m_MinMax)
					{
						itm.MinString = LocalizeUnitString(itm.MinString);
						itm.MaxString = LocalizeUnitString(itm.MaxString);
					}
				}

				// The displayed image resets to the first entry on every assignment. An empty
				// array or a null first image leaves m_curImage null, and drawing then falls back
				// to the default off image.
				if ((m_MinMax != null) && (m_MinMax.Length > 0) && (m_MinMax[0].Image != null))
				{
					m_curImage = m_MinMax[0].Image;
				}
				else
					m_curImage = null;

				InvalidateEx(); 
			}
		}
		/// <summary>
		/// The background color of the image list.  Calls overridden base class property.
		/// </summary>
		////// <devdoc>
		/// The background color of the image list.  Calls overridden base class property.
		/// </devdoc>
        [Category("\t\t\t\t\tAppearance")]
		[DefaultValue(typeof(Color), "Transparent"),
		Description("The background color for the note."),
		DisplayName("Background Color"),
		PropertyOrderAttribute(120),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Visible)
		]
		public override System.Drawing.Color BackColor
		{
			get	{ return base.BackColor; }
			set	{ base.BackColor = value; }
		}
		/// <summary>
		/// This is included just for backwards compatability. It serves as
		/// an editor for other controls as well as this one.
		/// </summary>
		[Category("\t\t\t\t\t\tParameters"),
		Editor("TELTANEX.VALRIBEX.Controls.MinMaxEditor", typeof(System.Drawing.Design.UITypeEditor)),
		DisplayName("Image Values"),
		Description("Editor for assigning images to different states of the LED."),
		TypeConverter(typeof(ThisLEDObjectConverter)), 
		PropertyOrderAttribute(200),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)
		]
		public TeltaNexImgList ThisImageLEDObject
		{
			get { return this; }
			set { InvalidateEx(); }
		}
		/// <summary>
		/// The current value of the LED as a floating point value.
		/// This is being depreceated, please use the Value
		/// property in the base class.
		/// </summary>
		[Browsable(false),Obsolete("The Value property is being depreciated please remove from all code."),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)
		]
		public double Value
		{
			get { return m_value; }
			set 
			{ 
				m_value = value; 
				InvalidateEx();
			} 
		}

		/*
		 * Methods
		 */
		#region Draw()
		/// <summary>
		/// Draw this control using the passed Graphics object.
		/// </summary>
		////// <devdoc>
		/// Draw this control using the passed Graphics object.
		/// </devdoc>
		public override void Draw(Graphics gr)
		{
			UndoExTransparentStyle();
			// Rendering goes to an offscreen premultiplied ARGB bitmap, then is copied in one
			// step. The Graphics is disposed before the bitmap it draws on.
			Bitmap newImg = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			Graphics dc = Graphics.FromImage(newImg);
			DrawBackground(newImg, dc);

			DrawFast(dc);
			DrawHighlightImage(dc, newImg, ClientRectangle);

			gr.DrawImageUnscaled(newImg, ClientRectangle);
			dc.Dispose();
			newImg.Dispose();
		}
		#endregion

		#region DrawFast()
		/// <summary>
		/// Draw this control using the passed Graphics object.
		/// </summary>
		////// <devdoc>
		/// Draw this control using the passed Graphics object.
		/// </devdoc>
		public void DrawFast(Graphics dc)
		{
			// flush the cache
			if (!DesignMode)
			{
				DrawFastBackground(dc);
			}

			// In design mode the value is not evaluated, so the designer keeps showing whichever
			// image was set last, normally the first entry's.
			if (!DesignMode)
				CalculateDisplay();

			// draw the current image, or the default one
			if (m_curImage != null)
			{  // current image exists so display it instead
				dc.DrawImage(m_curImage, ClientRectangle);
			}
			else
			{
				dc.DrawImage(m_defList[0].Image, ClientRectangle);
			}

			// Display alert?
			if (!OverrideAlert)
			{ 
				if (_controlAttachMode == ControlAttachMode.Attached)
				{ 
					dc.DrawImage(AlertIcon, Width - AlertIcon.Width, 0);
				}
				else if (_controlAttachMode == ControlAttachMode.Detached)
				{ 
					// The red icon is placed using the width of the normal alert icon, which
					// assumes both icons are the same size.
					dc.DrawImage(AlertIconRed, Width - AlertIcon.Width, 0);
				}
			}

			// Display mixed lock?
			if (m_ValueAssem == null && MixedState)
			{
				dc.DrawImage(AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
			}
		}
		#endregion

		#region WriteComplexProperties()
		/// <summary>
		/// Write the MinMaxArray to an Xml Document, storing each entry's
		/// image as its image library handle.
		/// </summary>
		////// <devdoc>
		/// Write the MinMaxArray to an Xml Document, storing each entry's
		/// image as its image library handle.
		/// </devdoc>
		public override void WriteComplexProperties(System.Xml.XmlTextWriter w)
		{
			w.WriteStartElement("ComplexProperties");
			w.WriteAttributeString("Tag", "TeltaNexImgList");

			w.WriteStartElement("MinMaxList");
			// Length is written before the items and bounds how many items the reader accepts.
			// m_MinMax must be non-null here.
			w.WriteAttributeString("Length", m_MinMax.Length.ToString());

			foreach (MinMaxImg itm in m_MinMax)
			{
				w.WriteStartElement("MinMaxImg");

				w.WriteAttributeString("MinString", FormatInCurrentLocale(itm.MinString));
				w.WriteAttributeString("MaxString", FormatInCurrentLocale(itm.MaxString));

				if (itm.Image != null)
				{
					// The handle may be -1 after the Image setter ran. Resolving it here also
					// caches it on the item, so the write has a side effect.
					if (itm.ImageHandle == -1)					// No handle, so look it up by name and get the handle
					{
						ImageInfoItem iItem = ImageLibrarian.Instance.LookupResource(itm.Image, ResType.FILE);
						itm.ImageHandle = iItem.Handle;
					}

					// An entry without an image writes no Image attribute, and reading it back
					// leaves that entry's Image null.
					w.WriteAttributeString("Image", itm.ImageHandle.ToString());
				}

				w.WriteEndElement();
			}

			w.WriteEndElement();	// MinMaxList
			w.WriteEndElement();	// TeltaNexImgList

			base.WriteComplexProperties(w);
		}
		#endregion

		#region ReadComplexProperties()
		/// <summary>
		/// Read the Xml Data pertaining to the control's custom properties.
		/// </summary>
		////// <devdoc>
		/// Read the Xml Data pertaining to the control's custom properties.
		/// </devdoc>
		public override void ReadComplexProperties(System.Xml.XmlTextReader r, String tag)
		{
			if ((tag == "TeltaNexImgList") || (tag == ""))
			{
				int arrayLen = 0;
				List<MinMaxImg> items = null;


				while (r.Read())
				{
					if (r.NodeType == System.Xml.XmlNodeType.Element)
					{
						switch (r.Name)
						{
							case "MinMaxList":
								// A missing or non-numeric Length throws here, and the whole read
								// fails.
								arrayLen = int.Parse(r.GetAttribute("Length"));
								items = new List<MinMaxImg>();
								break;
							case "MinMaxImg":
								// Items past the declared Length, or before any MinMaxList, are
								// skipped silently. For example, Length="2" with three MinMaxImg
								// elements loads only the first two.
								if (items == null || items.Count >= arrayLen)
								{
									break;
								}
								MinMaxImg newItem = new MinMaxImg();
								newItem.MinString = r.GetAttribute("MinString");
								newItem.MaxString = r.GetAttribute("MaxString");

							if (r.GetAttribute("Image") != null)
							{

								// An unparsable handle becomes -1. The stored handle is mapped to
								// its current one because library handles can be renumbered
								// between save and load.
								int handle = Safe.ToInt(r.GetAttribute("Image"), -1); //handle that came off the file
								handle = ImageLibrarian.Instance.GetForwardingHandle(handle); //live handle that is to used

								newItem.ImageHandle = handle;
								newItem.Image = ImageLibrarian.Instance.GetImage(handle, false);
							}

								items.Add(newItem);
								break;
							default:
						   		break;
						}	// switch
					}			// if NodeType == Element
					else if (r.NodeType == System.Xml.XmlNodeType.EndElement)
					{
						if (r.Name == "MinMaxList")
						{ 
							// Stops at the end of the list so the reader is left positioned for
							// the caller; later sibling elements are not consumed here.
							break;
						}
					}
				}				// while r.Read()

				if (items != null)
				{
					// This bypasses the MinMaxArray setter, so no localization and no InvalidateEx
					// run on load.
					m_MinMax = items.ToArray();
				}

				// If no list was found, the previous array and image stay as they were.
				if ((m_MinMax != null) && (m_MinMax.Length > 0))
				{
					m_curImage = m_MinMax[0].Image;			// Make sure CurImage gets set.
				}
			}
			else
				base.ReadComplexProperties(r, tag);			// Maybe someone else handles this section.
		}
		#endregion

		/// <summary>
		/// used by WriteXML
		/// Sets the Mark Bit for each image assigned to the MinMaxArray entries.
		/// </summary>
		////// <devdoc>
		/// used by WriteXML
		/// Sets the Mark Bit for each image assigned to the MinMaxArray entries.
		/// </devdoc>
		public override void MarkImages()
		{
			base.MarkImages();				// Bitmap for ~ control.
			// Handles are resolved before marking, so images set through the Image property are
			// also kept when the library is written.
			foreach (MinMaxImg itm in m_MinMax)
			{
				if ((itm.Image != null) && (itm.ImageHandle == -1))					// No handle, so look it up by name and get the handle
				{
					ImageInfoItem iItem = ImageLibrarian.Instance.LookupResource(itm.Image, ResType.FILE);
					itm.ImageHandle = iItem.Handle;
				}

				if (itm.ImageHandle != -1)					// Has a handle, so mark it
				{
					ImageLibrarian.Instance.MarkItem(itm.ImageHandle);
				}
			}
		}

		#region MorphMe()
		/// <summary>
		/// Creates a new TeltaNexImageList out of a variety of different controls.
		/// </summary>
		////// <devdoc>
		/// Creates a new TeltaNexImageList out of a variety of different controls.
		/// </devdoc>
		public override void MorphMe(TeltaNexControl srcCtrl) 
		{
			base.MorphMe(srcCtrl);		// get the base class options.

			// The cast assumes TeltaNexLEDRegion derives from TeltaNexLEDColor; otherwise a region
			// source throws InvalidCastException.
			if ((srcCtrl is TeltaNexLEDColor) || (srcCtrl is TeltaNexLEDRegion))
			{
				TeltaNexLEDColor led = (TeltaNexLEDColor)srcCtrl;

				int i = 0;
				int itmCnt = led.MinMaxArray.Length;
				MinMaxImg[] tmp = new MinMaxImg[itmCnt];

				ImageLibrarian iLib = ImageLibrarian.Instance; // Need to be able to get a default image.
				ImageInfoItem imgOn, imgOff;

				foreach (MinMaxItem baseitem in led.MinMaxArray)
				{
					// Only the last range gets the on image and all earlier ranges get off. For
					// example, three source ranges produce off, off, on.
					if (i == itmCnt-1)
						imgOn = iLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.LED_ON_AH.png", ResType.THIS_DLL);
					else 
						imgOn = iLib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.LED_OFF_AH.png", ResType.THIS_DLL);

					MinMaxImg item = new MinMaxImg();

					item.MinString = baseitem.MinString;
					item.MaxString = baseitem.MaxString;
					item.Image = imgOn.Image;
					item.ImageHandle = imgOn.Handle;

					tmp.SetValue(item, i);
					i++;
				}
				
				// Going through the property applies localization and invalidation, and sets the
				// current image to entry 0.
				MinMaxArray = tmp;

				//Core
				Size	= led.Size;
				BackColor = led.BackColor;
				
				if (itmCnt > 0)
				{
					m_curImage = m_MinMax[0].Image;			// Make sure CurImage gets set.
				}
			}
		}
		#endregion
	}
	#endregion
}
