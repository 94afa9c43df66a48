using System;
using System.ComponentModel;
using System.Drawing;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The look of one state of a button-like control: the state's name, the label drawn on it
    /// with its colour, and a backing colour and image. The backing image is tracked together with
    /// its ImageLibrarian handle, which is what the controls save; a handle of -1 means the image
    /// is not (yet) registered with the librarian.
    /// </summary>
    [TypeConverter(typeof(IHProStateIndicationConverter))]
    public class StateIndicationItem : IDisposable
    {
        private string _stateName;
        private string _labelText;
        private Color _labelColor;
        private Color _backingColor;
        private Image _backingImage;
        private int _backingImageHandle;
        private string _obsoleteStateValue;

        /// <summary>
        /// True when this item made its own copy of an unregistered image (see the copy
        /// constructor), so Dispose may release it.
        /// </summary>
        private bool _ownsImage;

        /// <summary>
        /// Creates an item with no name or label, a black label on a transparent backing and no
        /// image.
        /// </summary>
        public StateIndicationItem()
        {
            _stateName = "";
            _labelText = "";
            _labelColor = Color.Black;
            _backingColor = Color.Transparent;
            _backingImage = null;
            _backingImageHandle = ImageInfoItem.BogusHandle;
            _obsoleteStateValue = "";
            _ownsImage = false;
        }

        /// <summary>
        /// Copies every field of rhs. An image registered with the librarian is shared through its
        /// handle; an unregistered image is cloned, so disposing one item never breaks the other.
        /// </summary>
        public StateIndicationItem(StateIndicationItem rhs)
            : this()
        {
            if (rhs == null)
            {
                return;
            }
            _stateName = rhs._stateName;
            _labelText = rhs._labelText;
            _labelColor = rhs._labelColor;
            _backingColor = rhs._backingColor;
            _backingImageHandle = rhs._backingImageHandle;
            _obsoleteStateValue = rhs._obsoleteStateValue;
            if (rhs._backingImage != null && rhs._backingImageHandle == ImageInfoItem.BogusHandle)
            {
                try
                {
                    _backingImage = new Bitmap(rhs._backingImage);
                    _ownsImage = true;
                }
                catch (Exception ex)
                {
                    // A clone failure falls back to sharing the source image.
                    TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log(ex);
                    _backingImage = rhs._backingImage;
                }
            }
            else
            {
                _backingImage = rhs._backingImage;
            }
        }

        /// <summary>
        /// The name of the state this item shows, e.g. "On" or "Flash Off".
        /// </summary>
        [Category("State"), DisplayName("State Name"), Description("The name of the state.")]
        public string StateName
        {
            get { return _stateName; }
            set { _stateName = value; }
        }

        /// <summary>
        /// The text drawn on the control in this state.
        /// </summary>
        [Category("Label"), DisplayName("Label"), Description("The text drawn on the control in this state.")]
        public string LabelText
        {
            get { return _labelText; }
            set { _labelText = value; }
        }

        /// <summary>
        /// The colour of the label text in this state.
        /// </summary>
        [Category("Label"), DisplayName("Label Color"), Description("The color of the label text in this state.")]
        [DefaultValue(typeof(Color), "Black")]
        public Color LabelColor
        {
            get { return _labelColor; }
            set { _labelColor = value; }
        }

        /// <summary>
        /// The colour filled behind the image in this state; Transparent fills nothing.
        /// </summary>
        [Category("Background"), DisplayName("Background Color"), Description("The color filled behind the image in this state.")]
        [DefaultValue(typeof(Color), "Transparent")]
        public Color BackingColor
        {
            get { return _backingColor; }
            set { _backingColor = value; }
        }

        /// <summary>
        /// The image drawn in this state. Assigning an image other than the one the current handle
        /// stands for clears the handle, so a stale handle is never saved with a new picture;
        /// assigning the librarian's image for the current handle (as the loaders do) keeps it.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public Image BackingImage
        {
            get { return _backingImage; }
            set
            {
                if (value == _backingImage)
                {
                    return;
                }
                ReleaseOwnedImage();
                _backingImage = value;
                if (value == null)
                {
                    _backingImageHandle = ImageInfoItem.BogusHandle;
                }
                else if (_backingImageHandle != ImageInfoItem.BogusHandle &&
                    ImageLibrarian.Instance.GetImage(_backingImageHandle, false) != value)
                {
                    _backingImageHandle = ImageInfoItem.BogusHandle;
                }
            }
        }

        /// <summary>
        /// The librarian handle of BackingImage, or -1 when the image is not registered. The
        /// controls register the image and store the handle here when they save.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(ImageInfoItem.BogusHandle)]
        public int BackingImageHandle
        {
            get { return _backingImageHandle; }
            set { _backingImageHandle = value; }
        }

        /// <summary>
        /// The backing image as a librarian entry. Setting it takes both the image and its handle
        /// from the entry; getting it returns the registered entry, an unregistered wrapper for an
        /// image without a handle, or an empty entry when there is no image.
        /// </summary>
        [Category("Background"), DisplayName("Background Image"), Description("The image drawn in this state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Editor(typeof(ImageInfoEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageInfoConverter))]
        public ImageInfoItem BackingImageInfo
        {
            get
            {
                if (_backingImageHandle != ImageInfoItem.BogusHandle)
                {
                    ImageInfoItem info = ImageLibrarian.Instance.LookupResource(_backingImageHandle);
                    if (info != null)
                    {
                        return info;
                    }
                }
                if (_backingImage != null)
                {
                    return new ImageInfoItem(ImageInfoItem.BogusHandle, null, _backingImage, false, ResType.UNKNOWN);
                }
                return new ImageInfoItem();
            }
            set
            {
                ReleaseOwnedImage();
                if (value == null)
                {
                    _backingImage = null;
                    _backingImageHandle = ImageInfoItem.BogusHandle;
                }
                else
                {
                    _backingImage = value.Image;
                    _backingImageHandle = (value.Image != null) ? value.Handle : ImageInfoItem.BogusHandle;
                }
            }
        }

        /// <summary>
        /// The parameter value string this state had in the old value-list format. Kept only so
        /// old layouts convert; it plays no part in drawing.
        /// </summary>
        [Browsable(false)]
        public string ObsoleteStateValue
        {
            get { return _obsoleteStateValue; }
            set { _obsoleteStateValue = value; }
        }

        /// <summary>
        /// Drops the backing image. An image this item cloned is disposed; images from the
        /// librarian or handed in by a caller are left to their owners.
        /// </summary>
        public void Dispose()
        {
            ReleaseOwnedImage();
            _backingImage = null;
            _backingImageHandle = ImageInfoItem.BogusHandle;
        }

        /// <summary>
        /// The state name, used in messages that name a state; the label stands in when there is
        /// no name.
        /// </summary>
        public override string ToString()
        {
            if (!String.IsNullOrEmpty(_stateName))
            {
                return _stateName;
            }
            if (!String.IsNullOrEmpty(_labelText))
            {
                return _labelText;
            }
            return "(unnamed)";
        }

        private void ReleaseOwnedImage()
        {
            if (_ownsImage && _backingImage != null && _backingImageHandle == ImageInfoItem.BogusHandle)
            {
                _backingImage.Dispose();
                _backingImage = null;
            }
            _ownsImage = false;
        }
    }
}
