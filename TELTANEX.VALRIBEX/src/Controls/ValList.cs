/*
 * ValList holds the settings for one button state: a string value, an image, a background color, a
 * caption and a caption color, each exposed as a designer-editable property. ValListEx is a copy
 * of such an entry tied to a TeltaNexBtnList and an index. Its image, color, text and text-color
 * getters read the button's StateIndicationItems entry at that index, and its setters write both
 * the local field and that entry. ToValueArray builds these wrappers for a whole array.
 * ValListConverter gives the designer a display caption and tells it to rebuild instances through
 * a parameterless constructor.
 */
using System;

using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls {
	[System.ComponentModel.TypeConverter(typeof(ValListConverter))]
	public class ValList {
		public String str;
		public System.Drawing.Image img;
		public int imgHandle;
		public System.Drawing.Color clr;
		public String txt;
		public System.Drawing.Color txtClr;

        [System.ComponentModel.DefaultValue("")]
		[PropertyOrder(100)]
		[System.ComponentModel.Category("Element Properties"), System.ComponentModel.DisplayName("Value (string)")]
        [System.ComponentModel.Description("This is the string value sent to the state variable")]
        public virtual String String
        {
			get { return str; }
			set { str = value; }
		}

        [PropertyOrder(110)]
        [System.ComponentModel.DisplayName("Image")]
        [System.ComponentModel.Description("Bitmap image for button")]
        [System.ComponentModel.Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.Category("Element Properties")]
        public virtual System.Drawing.Image Image {
			get { return img; }
			// The handle is reset to -1 because it belongs to the previous image; -1 is also the
			// value the constructor uses when no image is set.
			set { img = value; imgHandle = -1; }
		}

		[PropertyOrder(120)]
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Transparent")]
        [System.ComponentModel.Description("If non-transparent, the background color of button")]
        [System.ComponentModel.Category("Element Properties"), System.ComponentModel.DisplayName("Background Color")]
        public virtual System.Drawing.Color Color {
			get { return clr; }
			set { clr = value; }
		}

		[PropertyOrder(130)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("Caption to write on the button")]
        [System.ComponentModel.DisplayName("Text")]
        [System.ComponentModel.Category("Element Properties")]
        public virtual String Text {
            get { return txt; }
            set { txt = value; }
        }

        [PropertyOrder(150)]
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Black")]
        [System.ComponentModel.Description("Color for text caption")]
        [System.ComponentModel.DisplayName("Text Color")]
        [System.ComponentModel.Category("Element Properties")]
        public virtual System.Drawing.Color TextColor {
			get { return txtClr; }
			set { txtClr = value; }
        }

        public ValList() {
			this.str = "";
			clr = System.Drawing.Color.Transparent;
			txt = "";
			txtClr = System.Drawing.Color.Black;
			
			//Set up
			img = null;
			imgHandle = -1;
		}

		/// <summary>
		/// Copies every field; the Image is a reference type, so the copy shares the same image
		/// object rather than cloning it.
		/// </summary>
		public ValList(ValList rhs) {
			this.str = rhs.str;
			this.clr = rhs.clr;
			this.txt = rhs.txt;
			this.txtClr = rhs.txtClr;
			//Set up
			this.img = rhs.img;
			this.imgHandle = rhs.imgHandle;
		}

	}

    public class ValListEx : ValList {
		private TeltaNexBtnList _button;
		private int _index;

		/// <summary>
		/// The getter reads the button's entry, not img, so a change made directly on the entry is
		/// what shows here. The setter goes through base.Image so imgHandle is reset as well.
		/// </summary>
		public override System.Drawing.Image Image {
			get { return _button.StateIndicationItems[_index].BackingImage; }
			set { base.Image = value; _button.StateIndicationItems[_index].BackingImage = value; }
		}

		public override System.Drawing.Color Color {
			get { return _button.StateIndicationItems[_index].BackingColor; }
			set { clr = value; _button.StateIndicationItems[_index].BackingColor = value; }
		}

		public override String Text {
			get { return _button.StateIndicationItems[_index].LabelText; }
			set { txt = value; _button.StateIndicationItems[_index].LabelText = value; }
		}

        public override System.Drawing.Color TextColor {
			get { return _button.StateIndicationItems[_index].LabelColor; }
			set { txtClr = value; _button.StateIndicationItems[_index].LabelColor = value; }
        }

		/// <summary>
		/// Copying rhs keeps String and imgHandle, which are not forwarded to the button. Index
		/// must be valid in StateIndicationItems whenever a forwarded property is used.
		/// </summary>
		private ValListEx(TeltaNexBtnList button, int index, ValList rhs) {
			this.str = rhs.str;
			this.clr = rhs.clr;
			this.txt = rhs.txt;
			this.txtClr = rhs.txtClr;
			//Set up
			this.img = rhs.img;
			this.imgHandle = rhs.imgHandle;
			_button = button;
			_index = index;
		}

		/// <summary>
		/// A null array gives null. Element i is bound to item i, so a 3-element array gives
		/// wrappers for items 0, 1 and 2; the result is typed ValList[] but overrides still apply.
		/// </summary>
		public static ValList[]	ToValueArray(TeltaNexBtnList button, ValList[] array) {
			if (array == null) {
				return null;
			}
			ValListEx[] list = new ValListEx[array.Length];
			for (int i = 0; i < array.Length; i++) {
				list[i] = new ValListEx(button, i, array[i]);
			}
			return list;
		}

	} //ValListEx

	internal class ValListConverter : System.ComponentModel.TypeConverter {
        /// <summary>
        /// Advertising InstanceDescriptor lets designer serialization ask ConvertTo how to
        /// construct the object.
        /// </summary>
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType) {
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				return true;
            return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
			// Reads the txt field rather than Text, so a ValListEx shows its local copy. An empty
			// caption shows as "Item".
			if (destinationType == typeof(string)) {
				ValList vl = (ValList)value;
				if (vl.txt != "")
					return vl.txt;
				else
					return "Item";
			}
			// Gives no arguments and isComplete false, so the serializer must set the remaining
			// properties after construction.
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) {
				Type t = value.GetType();
                System.Reflection.ConstructorInfo ctor = t.GetConstructor(Type.EmptyTypes);
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, null, false);
			}

		  return base.ConvertTo(context, culture, value, destinationType);
		}
	} //ValListConverter
}
