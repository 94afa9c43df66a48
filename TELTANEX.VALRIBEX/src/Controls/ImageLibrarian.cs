/*
 * Keeps one process-wide registry of images keyed by integer handle, loading them from embedded
 * resources or files, reusing entries that match by name and type or by content hash, and saving
 * or restoring the set as XML. Handles come from a running counter that Clear resets, so the first
 * new item afterwards gets handle 1. Saving writes only items carrying the current collection tag,
 * so callers advance the tag and mark the handles still in use before ToXml, which fires
 * Serializing first. FromXml restores handles as written or, while Integrating is set, merges
 * items and records how each old handle maps to its new one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Security.Cryptography;
using System.Xml;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;


namespace TELTANEX.VALRIBEX.Controls
{
    public class ImageLibrarian
    {
        /// <summary>
        /// Looking up a handle that is not present returns null, since the underlying Hashtable
        /// yields null for missing keys; Add replaces any item already stored under the same
        /// handle.
        /// </summary>
        private class ImageDictionary : System.Collections.DictionaryBase
        {
            public ImageDictionary()
            {
                Dictionary.Clear();
            }

            public Boolean Contains(int handle)
            {
                return (Dictionary.Contains(handle));
            }

            public void Add(ImageInfoItem item)
            {
                Dictionary[item.Handle] = item;
            }

            public ImageInfoItem this[int handle]
            {
                get { return ((ImageInfoItem)Dictionary[handle]); }
                set { Dictionary[handle] = value; }
            }
        }

        /// <summary>
        /// Maps handles read from a file being integrated to the handles those items have here;
        /// reading a handle that was never recorded casts null to int and throws.
        /// </summary>
        private class IntegrationList : System.Collections.DictionaryBase
        {
            public IntegrationList()
            {
                Dictionary.Clear();
            }

            public void Add(int oldHandle, int newHandle)
            {
                Dictionary[oldHandle] = newHandle;
            }

            public int this[int oldHandle]
            {
                get { return ((int)Dictionary[oldHandle]); }
                set { Dictionary[oldHandle] = value; }
            }

        }

        #region fields
        /// <summary>
        /// Created once in the static constructor, after the MD5 instance that MakeImageHash uses.
        /// </summary>
        private static ImageLibrarian _Instance;

        private ImageDictionary _dictionary;
        private IntegrationList _integrationList;

        private VoidFunctionDelegate _serializingEvent;

        /// <summary>
        /// Last handle issued; NextHandle pre-increments it, and ToXml writes handles from 1 up to
        /// this value.
        /// </summary>
        private int _lastHandle;

        private bool _integrating;

        /// <summary>
        /// Current collection tag; items whose own tag matches it are the ones ToXml writes.
        /// </summary>
        private int _gcTag;

        private static MD5 _md5;

        #endregion

        #region constructors
        static ImageLibrarian()
        {
            _md5 = (MD5)new MD5CryptoServiceProvider();
            _Instance = new ImageLibrarian();
        }

        #endregion

        #region properties

        public static ImageLibrarian Instance
        {
            get { return _Instance; }
        }

        private ImageLibrarian()
        {
            _dictionary = new ImageDictionary();
            _integrationList = new IntegrationList();
        }
        #endregion

        #region events

        public event VoidFunctionDelegate Serializing
        {
            add { _serializingEvent += value; }

            remove { _serializingEvent -= value; }
        }

        #endregion


        #region methods
        /// <summary>
        /// A handle number is always consumed first; if the name is empty or loading throws, the
        /// item gets BogusHandle instead and that number stays unused. THIS_DLL names load as
        /// embedded resources found through the resfinder type, FILE names load from disk, and
        /// other types get no image but keep their handle.
        /// </summary>
        public ImageInfoItem NewImageInfo(string resourceName, ResType resType, bool flipped)
        {
            int handle = NextHandle();
            Image image = null;
            try
            {
                if (!string.IsNullOrEmpty(resourceName))
                {
                    if (resType == ResType.THIS_DLL)
                    {
                        image = new Bitmap(typeof(resfinder), resourceName);
                    }
                    else if (resType == ResType.FILE)
                    {
                        image = CreateImageUnlocked(resourceName);
                    }
                }
                else
                {
                    handle = ImageInfoItem.BogusHandle;
                }
            }
            catch (Exception exc)
            {
                handle = ImageInfoItem.BogusHandle;
                resourceName = "";
                image = null;
                // The failure is logged, and an item with BogusHandle, an empty name and no image
                // is returned instead of throwing.
                TeltaNexLog.Log(new LogEntry(0, logType.SOFT, logCategory.Error, logPriority.Medium, DateTime.Now, "Image Librarian", exc.Message));
            }
            ImageInfoItem item = new ImageInfoItem(handle, resourceName, image, flipped, resType);
            return item;
        }

        private static Image ImageFromImageData(byte[] imgData)
        {
            // The stream is left open because Image.FromStream needs it for the whole lifetime of
            // the image.
            MemoryStream ms = new MemoryStream(imgData);
            return Image.FromStream(ms);
        }

        public static byte[] ImageDataFromImage(Image img)
        {
            MemoryStream ms = new MemoryStream();
            img.Save(ms, img.RawFormat);
            byte[] imgData = ms.GetBuffer();
            ms.Dispose();
            return imgData;
        }

        /// <summary>
        /// Loads the file, re-encodes it into memory and disposes the file-backed bitmap, so the
        /// returned image no longer holds the file open.
        /// </summary>
        private static Image CreateImageUnlocked(string resourceName)
        {
            Image img = new Bitmap(resourceName);
            byte[] data = ImageDataFromImage(img);
            img.Dispose();
            return ImageFromImageData(data);
        }


    	/// <summary>
    	/// Used for images registered without a name: handle 7 gets the name
    	/// "&lt;&lt;&lt;7&gt;&gt;&gt;", which ImageInfoConverter shows as "&lt;resource&gt;" for
    	/// FILE items.
    	/// </summary>
    	private ImageInfoItem NewImageInfo(Image image, ResType resType, string imageHash)
        {
            int handle = NextHandle();
            string resourceName = "<<<" + handle.ToString() + ">>>";
            ImageInfoItem item = new ImageInfoItem(handle, resourceName, image, false, resType, imageHash);
            return item;
        }

        private int NextHandle()
        {
            return (_lastHandle += 1);
        }

        /// <summary>
        /// Resets numbering so the next handle issued is 1, and drops all items, integration
        /// mappings and the collection tag.
        /// </summary>
        public void Clear()
        {
            _lastHandle = 0;
            _dictionary.Clear();
            _integrationList.Clear();
            _gcTag = 0;
            CustomControlPanel.ClearStaticResources();
        }

        /// <summary>
        /// After this increment no item matches the tag until MarkItem stamps it, so only handles
        /// marked afterwards are written by ToXml; MarkItem ignores unknown handles.
        /// </summary>
        public void SetNextGarbageCollectionTag()
        {
            _gcTag++;
        }

        public int GarbageCollectionTag { get { return _gcTag; } }

        public void MarkItem(int handle)
        {
            ImageInfoItem item = _dictionary[handle];
            if (item != null)
            {
                item.GarbageCollectionTag = _gcTag;
            }
        }

        public bool Integrating
        {
            set
            {
                // Setting the flag either way discards earlier handle mappings.
                _integrating = value;
                _integrationList.Clear();
            }
            get { return _integrating; }
        }

        /// <summary>
        /// While integrating, turns a handle read from the merged file into the handle FromXml gave
        /// that item; otherwise returns the handle unchanged.
        /// </summary>
        public int GetForwardingHandle(int handle)
        {
            if (_integrating)
            {
                return _integrationList[handle];
            }
            else
            {
                return handle;
            }
        }

        public Image GetImage(int handle, bool getFlipped)
        {
            // Returns null for an unknown handle; the flipped copy is built on first request and
            // reused afterwards.
            ImageInfoItem item = _dictionary[handle];
            if (item != null)
            {
                if (getFlipped)
                {
                    item.FlipImage();
                    return item.ImageFlipped;
                }
                else
                {
                    return item.Image;
                }
            }
            return null;
        }

        public int LookupHandle(string resourceName, ResType resType)
        {
            // Linear scan; returns BogusHandle if no item has both the name and the type.
            foreach (System.Collections.DictionaryEntry e in _dictionary)
            {
                ImageInfoItem item = (ImageInfoItem)e.Value;
                if (item.ResourceName == resourceName && item.ResType == resType)
                {
                    return item.Handle;
                }
            }
            return ImageInfoItem.BogusHandle;
        }

        public ImageInfoItem LookupResource(int handle)
        {
            foreach (System.Collections.DictionaryEntry e in _dictionary)
            {
                ImageInfoItem sri1 = (ImageInfoItem)e.Value;
                if (sri1.Handle == handle)
                {
                    return sri1;
                }
            }
            return null;
        }

        public ImageInfoItem LookupResource(string resourceName, ResType resType)
        {
            // Finds or loads: a match on name and type is returned, otherwise the item is loaded
            // and stored only if it got a valid handle, so a failed name is tried again on the
            // next call.
            foreach (System.Collections.DictionaryEntry e in _dictionary)
            {
                ImageInfoItem sri1 = (ImageInfoItem)e.Value;
                if (sri1.ResourceName == resourceName && sri1.ResType == resType)
                {
                    return sri1;
                }
            }
            ImageInfoItem sri2 = NewImageInfo(resourceName, resType, false);
            if (sri2.Handle != ImageInfoItem.BogusHandle)
            {
                _dictionary.Add(sri2);
            }
            return sri2;
        }

        public ImageInfoItem LookupResource(string resourceName)
        {
            foreach (System.Collections.DictionaryEntry e in _dictionary)
            {
                ImageInfoItem sri1 = (ImageInfoItem)e.Value;
                if (sri1.ResourceName == resourceName &&
                    (sri1.ResType == ResType.THIS_DLL || sri1.ResType == ResType.SPECIAL))
                {
                    return sri1;
                }
            }
            // Unmatched names are always loaded as THIS_DLL embedded resources; SPECIAL items can
            // be found here but never created.
            ImageInfoItem sri2 = NewImageInfo(resourceName, ResType.THIS_DLL, false);
            if (sri2.Handle != ImageInfoItem.BogusHandle)
            {
                _dictionary.Add(sri2);
            }
            return sri2;
        }

        // see if already resident, add if not
        public ImageInfoItem LookupResource(Image image, ResType resType)
        {
            ImageInfoItem ret;  // the result
            ImageInfoItem temp;

            // handle possibility of null image
            if (image == null)
            {
                // A null image yields an unstored item with BogusHandle and type UNKNOWN.
                ret = new ImageInfoItem(ImageInfoItem.BogusHandle, null, null, false, ResType.UNKNOWN);
                return ret;
            }

            // The same instance matches at once; otherwise an item of the same type and size
            // matches when its stored hash equals this MD5 of the image, and a stored item lacking
            // a hash gets one computed and kept along the way.
            string relevantHash = MakeImageHash(image);
            foreach (System.Collections.DictionaryEntry e in _dictionary)
            {
                temp = (ImageInfoItem)e.Value;
                if (image == temp.Image)
                {
                    return temp;
                }
                // VALRIBEX images should be built of the same size and format, but may be stored different
                // so make sure we compare only relavent data for VALRIBEX images.
                if (temp.ResType == resType // We should only be checking for VALRIBEX images here, but we can double check
                    && temp.Image != null && temp.Image.Height == image.Height && temp.Image.Width == image.Width)
                {
                    if (String.IsNullOrEmpty(temp.ImageHash))
                    {
                        temp.ImageHash = ImageLibrarian.MakeImageHash(temp.Image); // if no hash, try to create one
                    }

                    if (temp.ImageHash.Equals(relevantHash))
                    {
                        return temp;
                    }
                }
            }
            // not found, create new record
            ImageInfoItem ii = NewImageInfo(image, resType, relevantHash);
            if (ii.Handle != ImageInfoItem.BogusHandle)
            {
                _dictionary.Add(ii);
            }
            return ii;
        }

        /// <summary>
        /// Saves the image in its own raw format and returns the Base64 of the MD5 over those
        /// bytes, so identical pictures stored in different formats hash differently; a null image
        /// or a failed save gives an empty string, and the failure is logged.
        /// </summary>
        public static string MakeImageHash(Image image)
        {
            if (image == null)
                return string.Empty;
            byte[] hash = null;

            MemoryStream temporaryStream = null;

            try
            {
                temporaryStream = new MemoryStream();
                image.Save(temporaryStream, image.RawFormat);
                byte[] imageData = temporaryStream.ToArray();
                hash = _md5.ComputeHash(imageData);
            }
            catch (Exception ex)
            {
                string message = string.Format("MakeImageHash failed due to: {0}", ex.Message);
                TeltaNexLog.Log(new LogEntry(0, logType.SOFT, logCategory.Error, logPriority.Medium, DateTime.Now, "Image Librarian", message)); 
                return string.Empty;
            }
            finally
            {
                if (temporaryStream != null)
                {
                    temporaryStream.Dispose();
                }
            }


            if (hash != null)
            {
                return Convert.ToBase64String(hash);
            }

            return string.Empty;
        }

        public ImageInfoItem LookupResource(string resourceName, Image image, ResType resType)
        {
            foreach (System.Collections.DictionaryEntry e in _dictionary)
            {
                ImageInfoItem sri1 = (ImageInfoItem)e.Value;
                if (sri1.ResourceName == resourceName && sri1.ResType == resType)
                {
                    return sri1;
                }
            }
            // Unlike the other lookups, this one always stores a new item under a fresh handle,
            // without checking the image.
            int nh = NextHandle();
            ImageInfoItem sri2 = new ImageInfoItem(nh, resourceName, image, false, resType);
            _dictionary.Add(sri2);
            return sri2;
        }

        public Image LookupImage(string resourceName, ResType resType, bool getFlipped)
        {
            // LookupResource never returns null here, but after a failed load the item's Image is
            // null, and that null is what gets returned.
            ImageInfoItem item = LookupResource(resourceName, resType);
            if (getFlipped)
            {
                item.FlipImage();
                return item.ImageFlipped;
            }
            else
            {
                return item.Image;
            }
        }

        /// <summary>
        /// Serializing handlers run first, so marking done inside them decides what is written.
        /// Index records the last handle so that a later load continues numbering after it, and it
        /// is written as an attribute, so the writer must be inside an open element.
        /// </summary>
        public void ToXml(XmlTextWriter writer)
        {
            // fire serialization event
            if (_serializingEvent != null)
            {
                _serializingEvent();
            }

            // dump last index
            writer.WriteAttributeString("Index", _lastHandle.ToString());

            // begin items
            writer.WriteStartElement("Items");

            for (int i = 1; i <= _lastHandle; i++)
            {
                // Missing handles come back null and are skipped, as are items not marked with the
                // current tag.
                ImageInfoItem item = _dictionary[i];
                if (item != null && item.GarbageCollectionTag == this.GarbageCollectionTag)
                {
                    // begin item
                    writer.WriteStartElement("ItemEntry");

                    // write attributes
                    writer.WriteAttributeString("Handle", item.Handle.ToString());
                    writer.WriteAttributeString("ResType", item.ResType.ToString());
                    writer.WriteAttributeString("ResourceName", item.ResourceName.ToString());
                    writer.WriteAttributeString("ImageHash", item.ImageHash.ToString());

                    // THIS_DLL images are not embedded because FromXml reloads them from the
                    // assembly by name; FILE and SPECIAL images are stored inline as Base64 along
                    // with their byte length, which FromXml uses to size its buffer.
                    if (item.ResType == ResType.FILE || item.ResType == ResType.SPECIAL)
                    {
                        if (item.Image != null)
                        {
                            // write image as base 64 string
                            MemoryStream ms = new MemoryStream();
                            item.Image.Save(ms, item.Image.RawFormat);
                            byte[] imgData = ms.ToArray();

                            writer.WriteStartElement("Image");
                            writer.WriteAttributeString("Length", imgData.Length.ToString());
                            writer.WriteBase64(imgData, 0, imgData.Length);
                            writer.WriteEndElement(); // end element Image

                        } // else just use a resource handle
                    }

                    // end item
                    writer.WriteEndElement(); // end element item entry
                }
            }

            // end items
            writer.WriteEndElement(); // end element Items

        }

        /// <summary>
        /// Expects the reader on the element ToXml wrote, whose Index attribute is read here, and
        /// stops at its end tag named ImageLibrarian; Index is ignored while integrating so that
        /// existing numbering continues.
        /// </summary>
        public void FromXml(XmlTextReader r)
        {
            if (!_integrating)
            {
                _lastHandle = Safe.ToInt(r.GetAttribute("Index"), _lastHandle);
            }

            ImageInfoItem item = null;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element && r.Name == "ItemEntry")
                {
                    // get all attributes necessary for new item
                    int handle = Safe.ToInt(r.GetAttribute("Handle"), ImageInfoItem.BogusHandle);
                    ResType resType = (ResType)Safe.ToEnum(typeof(ResType), r.GetAttribute("ResType"), ResType.UNKNOWN);
                    string resourceName = Safe.ToString(r.GetAttribute("ResourceName"), "");
                    Image image = null;
                    // Embedded images are reloaded by name here; FILE and SPECIAL images arrive in
                    // a following Image element.
                    if (resType == ResType.THIS_DLL)
                    {
                        image = new Bitmap(typeof(resfinder), resourceName);
                    }
                    string imageHash = r.GetAttribute("ImageHash");
                    // If the image librarian has to load the data from XML (and not a resource)
                    // a hash may not exist. If one does not exist, create one.
                    if (string.IsNullOrEmpty(imageHash) && resType == ResType.THIS_DLL)
                    {
                        imageHash = ImageLibrarian.MakeImageHash(image);
                    }
                    
                    // create another item with more information
                    item = new ImageInfoItem(handle, resourceName, image, false, resType, imageHash);

                    // When merging, an existing item with the same name, type and hash takes over
                    // the entry and the old handle is forwarded to it; otherwise the entry is
                    // stored under a fresh handle. For example, an entry written as handle 3 that
                    // matches existing handle 12 makes GetForwardingHandle(3) return 12.
                    if (_integrating)
                    {
                        // see if this ImageInfoItem is already present
                        int found = -1;
                        foreach (System.Collections.DictionaryEntry dicientry in _dictionary)
                        {
                            ImageInfoItem item1 = (ImageInfoItem)dicientry.Value;
                            if (item.ResourceName == item1.ResourceName
                                && item.ResType == item1.ResType
                                && item.ImageHash == item1.ImageHash)
                            {
                                found = item1.Handle;
                                break;
                            }
                        }
                        int origHandle = item.Handle;
                        // found starts at -1, which equals BogusHandle, so this branch means a
                        // match was found.
                        if (found != ImageInfoItem.BogusHandle)
                        {
                            _integrationList[origHandle] = found;
                        }
                        else
                        {
                            found = NextHandle();
                            _integrationList[origHandle] = found;
                            item = new ImageInfoItem(found, resourceName, image, false, resType, imageHash);
                            _dictionary.Add(item);
                        }
                    }
                    else
                    {
                        // Handles are kept as written, and the counter is raised to cover them so
                        // later NextHandle calls cannot reuse one.
                        if (item.Handle > _lastHandle)
                        {
                            _lastHandle = item.Handle;
                        }
                        _dictionary.Add(item);
                    }
                }
                else if (r.NodeType == XmlNodeType.Element && r.Name == "Image")
                {
                    // base 64 encoded image
                    int len = int.Parse(r.GetAttribute("Length"));
                    byte[] imgData = new byte[len];
                    r.ReadElementContentAsBase64(imgData, 0, len);
                    if (imgData != null && imgData.Length > 0)
                    {
                        try
                        {
                            MemoryStream ms = new MemoryStream(imgData);
                            item.Image = new Bitmap(ms);
                        }
                        catch (Exception exc)
                        {
                            TeltaNexLog.Log(exc, "ImageLibrarian loading image");
                        }
                        
                        // Only a missing hash is filled in; an empty one is kept as it is.
                        if (item.ImageHash == null)
                        {
                            item.ImageHash = ImageLibrarian.MakeImageHash(item.Image);
                        }
                    }
                }
                else if (r.NodeType == XmlNodeType.EndElement && r.Name == "ImageLibrarian")
                {
                    return;
                }

            }
        }

        #endregion
    }
}
