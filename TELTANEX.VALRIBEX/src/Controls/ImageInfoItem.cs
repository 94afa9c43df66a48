/*
 * Holds one image known to the image librarian: its numeric handle, its source (resource type and
 * name), the loaded Image, a flipped copy built on demand, a content hash used to spot duplicates,
 * and a tag the librarian checks when deciding what to save. Handle, name and type are fixed at
 * construction, while image, hash and tag can change later, for example when XML loading fills in
 * the image after the item is built.
 */
using System.Drawing;
using System.ComponentModel;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
    public class ImageInfoItem
    {
        #region constants

        /// <summary>
        /// Marks an item with no valid place in the librarian; lookups that fail to load return
        /// items with this handle, and the librarian does not store them.
        /// </summary>
        public const int BogusHandle = -1;

        #endregion

        #region private data

        private readonly int _handle;
        private Image _image;
        private Image _imageFlipped;
        private string _imageHash;

        // everything else is constant
        private readonly ResType _resType;
        private readonly string _resourceName;

        /// <summary>
        /// Compared with ImageLibrarian.GarbageCollectionTag when saving; only items whose tag
        /// equals the librarian's current tag are written.
        /// </summary>
        private int _gcTag;

        #endregion

        #region properties

        [DefaultValue(ImageInfoItem.BogusHandle)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Handle
        {
            get { return _handle; }
        }

        /// <summary>
        /// Unlike the other properties, Image is not hidden from designer serialization.
        /// </summary>
        [DefaultValue(null)]
        public Image Image
        {
            get { return _image; }

            set { _image = value; }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image ImageFlipped
        {
            get { return _imageFlipped; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public string ImageHash
        {
            get { return _imageHash; }

            set { _imageHash = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(ResType.UNKNOWN)]
        public ResType ResType
        {
            get { return _resType; }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ResourceName
        {
            get { return _resourceName; }
        }

        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GarbageCollectionTag
        {
            get { return _gcTag; }

            set { _gcTag = value; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Constructor for  { handle = BogusHandle,
        ///                    resourceName = null
        ///                    image = null,
        ///                    flipped = false,
        ///                    resType = ResType.UNKNOWN,  }
        /// </summary>
        public ImageInfoItem()
        {
            _handle = BogusHandle;
            _image = null;
            _imageFlipped = null;
            _imageHash = null;
            _resType = ResType.UNKNOWN;
            _resourceName = null;
            _gcTag = 0;
        }

        public ImageInfoItem(int handle, string resourceName, Image image, bool flipped, ResType resType, string imgHash)
        {
            _handle = handle;
            _image = image;
            _imageHash = imgHash;
            // With flipped set, the flipped copy is built at once instead of on first request;
            // only _image is needed for that, and it is already assigned.
            if (flipped)
            {
                FlipImage();
            }

            _resourceName = resourceName;
            _resType = resType;
            _gcTag = 0;
        }

        /// <summary>
        /// Computes the hash from the image, which gives an empty string for a null image or when
        /// saving the image fails.
        /// </summary>
        public ImageInfoItem(int handle, string resourceName, Image image, bool flipped, ResType resType)
            : this(handle, resourceName, image, flipped, resType, ImageLibrarian.MakeImageHash(image)) { }

        #endregion

        #region methods

        public void FlipImage()
        {
            // Builds the copy once; later calls, and calls with no image, do nothing. The copy is
            // a new Bitmap rotated 90 degrees clockwise and then flipped horizontally, leaving the
            // original untouched.
            if (_imageFlipped == null && _image != null)
            {
                _imageFlipped = new Bitmap(_image);
                _imageFlipped.RotateFlip(RotateFlipType.Rotate90FlipX);
            }
        }

        #endregion

    }
}
