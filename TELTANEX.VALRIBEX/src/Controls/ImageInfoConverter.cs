/*
 * Converts image items to and from strings for property editing. A string is resolved through the
 * shared ImageLibrarian, which finds or loads a matching item. An item is shown as a short display
 * name built from its resource name and type, or is turned into its Image. Any other source or
 * target type goes to the TypeConverter base.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace TELTANEX.VALRIBEX.Controls
{
    public class ImageInfoConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(System.String))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                string sv = (string)value;
                // The one-argument lookup matches only THIS_DLL and SPECIAL items by name;
                // otherwise it tries to load the name as an embedded resource and returns that
                // item even when loading failed and its handle is BogusHandle.
                ImageInfoItem iinfo = ImageLibrarian.Instance.LookupResource(sv);
                return iinfo;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(System.String))
            {
                return true;
            }
            if (destType == typeof(Image))
            {
                return true;
            }
            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(System.String))
            {
                ImageInfoItem rgi = value as ImageInfoItem;
                // Null or empty names give "<undefined>", while a named item whose type is none of
                // the three below falls through to the base converter.
                if (rgi != null && rgi.ResourceName != null && rgi.ResourceName != "")
                {
                    int pos;
                    string temp = rgi.ResourceName;
                    if (rgi.ResType == ResType.THIS_DLL)
                    {
                        // this dll resource
                        // now do split
                        // first remove trailing tag on resource name
                        pos = temp.LastIndexOf(".");
                        temp = temp.Substring(0, pos);
                        // now remove all but resource name
                        pos = temp.LastIndexOf(".");
                        // Text is taken from the untrimmed name, so the result is its last two
                        // dot-separated parts: "A.B.Icon.png" trims to "A.B.Icon", the last dot
                        // there is at index 3, and the result is "Icon.png".
                        temp = rgi.ResourceName.Substring(pos + 1);
                        return temp;
                    }
                    else if (rgi.ResType == ResType.FILE)
                    {
                        // Names beginning with '<', such as the "<<<n>>>" names the librarian
                        // gives images registered without a name, are shown generically; other
                        // paths keep only the part after the last backslash, so "C:\img\a.bmp"
                        // shows as "a.bmp".
                        if (temp[0] == '<')
                        {
                            return "<resource>";
                        }
                        pos = temp.LastIndexOf("\\");
                        temp = temp.Substring(pos + 1);
                        return temp;
                    }
                    else if (rgi.ResType == ResType.SPECIAL)
                    {
                        return "<resource>";
                    }
                }
                else
                {
                    return "<undefined>";
                }
            }
            else if (destinationType == typeof(Image))
            {
                ImageInfoItem rgi = value as ImageInfoItem;
                if (rgi != null)
                {
                    return rgi.Image;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

    }
}
