/*
 * Type converters and placeholder state variables for the EQ graph's design-time property grid and
 * code serialization. The two graph converters refuse to parse strings and turn a graph into a
 * short summary text. For CodeDom serialization they describe a graph through its parameterless
 * constructor. The color array converter forwards each call to one shared ArrayConverter. The two
 * state variable classes fix a unit, range and starting value in their constructors.
 */
#region Using directives

using System;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Networking;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms.Design;
using System.CodeDom;
using System.Drawing.Design;

using TELTANEX.VALRIBEX.TeltaNexApp;



#endregion


namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// Summary description for ThisEQGraphConvertor.
	/// </summary>
	public class ThisEQGraphConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
		{
			// With string input refused, the summary shown by ConvertTo cannot be typed back into
			// a graph.
			if (sourceType ==  typeof(string) )
			{
				return false;
			}
			return base.CanConvertFrom (context, sourceType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) 
		{
			if (value is string) 
			{
				// A string that reaches here anyway yields null rather than a graph.
				return null;
			} 
			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
		{
			if (destinationType == typeof(string)) 
				return true;
			
			if (destinationType == typeof(InstanceDescriptor)) 
				return true;

			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
		{
			if (destinationType == typeof(string)) 
			{
				TeltaNexEQGraph graph = (TeltaNexEQGraph) value;
				int numParams = 0;
				int numChannels = 0;
				int numCurves = 0;


				// Channels are counted even when the entry is null, but only non-null channels add
				// curves. For example, two channels of three curves each, with four state variable
				// items per curve, give "[2 chans, 6 curves 24 params]".
				foreach(EQChannel chan in graph.Channels)
				{
					numChannels++;
					if(chan != null)
					{
						foreach(TeltaNexEQCurve curve in chan.Curves)
						{
							numCurves++;
							StateVariableItem[] _a = curve.StateVariableItems;
							// A curve with a null or empty item array still counts as a curve but
							// adds no params.
							if(_a != null && _a.Length > 0)			// could be null in dev studio mode
							{
								numParams += _a.Length;
							}
						}
					}
				}
				// The text depends only on the param total, so a graph that has channels and
				// curves but no items still reads "<disconnected>".
				if(numParams == 0)
				{
					return "<disconnected>";
				}
				else
				{
					string val = "[" + numChannels.ToString() + " chans, " + numCurves.ToString() + " curves " + numParams.ToString() + " params]";
					return val;
				}
			}
			else if (destinationType == typeof(InstanceDescriptor)) 
			{
				// With no arguments and isComplete false, the serializer emits a call to the
				// parameterless constructor and writes the graph's properties separately.
				Type t = value.GetType();
				ConstructorInfo ci = t.GetConstructor(Type.EmptyTypes); 
				return new InstanceDescriptor(ci, null, false);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}


	/// <summary>
	/// Summary description for TeltaNexColorArrayConvertor.
	/// </summary>
	public class TeltaNexColorArrayConverter : TypeConverter 
	{
		/// <summary>
		/// One ArrayConverter is shared by all instances. CanConvertTo is not overridden, so that
		/// check uses the base TypeConverter rather than this instance.
		/// </summary>
		private static ArrayConverter fc = new ArrayConverter();
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
		{
			return (fc.CanConvertFrom(context, sourceType));
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture,object value) 
		{
			return (fc.ConvertFrom(context, culture, value));
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
		{
			return (fc.ConvertTo(context, culture, value, destinationType));
		}
	}

	/// <summary>
	/// Summary description for BogusFreqSV.
	/// </summary>
    public class BogusFreqSV : StateVariable
    {
        /// <summary>
        /// Passes 1048 to the base constructor. The range is 20 to 20200 in Hz, with a starting
        /// unit value of 10000, formatted with up to two decimals.
        /// </summary>
        public BogusFreqSV()
            : base(1048)
        {
            base.UnitType = eSvUnits.HZ;
            DataType = eSvValueTypes.eEnumerated;
            ControlLaw = eSvControlLaw.eNonControls;
            Min = 20d;
            Max = 20200d;
            UnitValue = 10000d;
            base.UnitStringFormat = "0.##";
        }



    }

	/// <summary>
	/// Summary description for BogusGainSV.
	/// </summary>
    public class BogusGainSV : StateVariable
    {
        /// <summary>
        /// Same shape as BogusFreqSV but passes 1049 to the base, in dB from -60 to 30, starting at
        /// 0.
        /// </summary>
        public BogusGainSV()
            : base(1049)
        {
            base.UnitType = eSvUnits.DB;
            DataType = eSvValueTypes.eEnumerated;
            ControlLaw = eSvControlLaw.eNonControls;
            Min = -60d;
            Max = 30d;
            UnitValue = 0d;
            base.UnitStringFormat = "0.##";
        }



    }

	/// <summary>
	/// Summary description for ThisEQGraphObjectConverter.
	/// </summary>
	public class ThisEQGraphObjectConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
		{
			if (sourceType ==  typeof(string) )
			{
				return false;
			}
			return base.CanConvertFrom (context, sourceType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) 
		{
			if (value is string) 
			{
				return null;
			} 
			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
		{
			if (destinationType == typeof(string)) 
				return true;
			
			if (destinationType == typeof(InstanceDescriptor)) 
				return true;

			return base.CanConvertTo(context, destinationType);
		}
		/// <summary>
		/// Unlike ThisEQGraphConverter, this counts only the graph's own StateVariableItems. Five
		/// items give "5 Addresses", and none or null give "&lt;disconnected&gt;".
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
		{
			if (destinationType == typeof(string)) 
			{
				TeltaNexEQGraph graph = (TeltaNexEQGraph) value;
				StateVariableItem[] _a = graph.StateVariableItems;
				if (_a == null || _a.Length == 0) 
				{
					return "<disconnected>";
				}
				else
				{
					return _a.Length.ToString() + " Addresses";
				}
			}
			else if (destinationType == typeof(InstanceDescriptor)) 
			{
				Type t = value.GetType();
				ConstructorInfo ci = t.GetConstructor(Type.EmptyTypes); 
				return new InstanceDescriptor(ci, null, false);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
