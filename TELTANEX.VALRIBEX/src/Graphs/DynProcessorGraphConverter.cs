/*
 * Summarizes a dynamics graph for the property grid by walking every curve of every channel and
 * counting curves and parameter items. A graph with no counted items shows as disconnected. String
 * input is refused, so the graph changes only through its editor.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// Shows a dynamics graph in the property grid as a summary, "[n chans, m curves k params]";
	/// it cannot be typed in, only changed through its editor.
	/// </summary>
	public class DynProcessorGraphConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType != typeof(string) && base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			TeltaNexDynProcessorGraph graph = value as TeltaNexDynProcessorGraph;
			// Other target types, and values that are not dynamics graphs, fall back to the base
			// converter.
			if (destinationType != typeof(string) || graph == null)
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
			int numCurves = 0;
			int numParams = 0;
			foreach (TeltaNexDynChannel channel in graph.Channels)
			{
				foreach (TeltaNexDynProcessorCurve curve in channel)
				{
					numCurves++;
					foreach (StateVariableItem svi in curve.StateVariableItems)
					{
						// Null items and items with svID 0xffff are not counted.
						if (svi != null && svi.svID != 0xffff)
						{
							numParams++;
						}
					}
				}
			}
			// With no counted items the curves are ignored: 2 channels and 3 curves give
			// "<disconnected>".
			if (numParams == 0)
			{
				return "<disconnected>";
			}
			// For example, 2 channels, 3 curves and 12 counted items give "[2 chans, 3 curves 12
			// params]".
			return "[" + graph.Channels.Count + " chans, " + numCurves + " curves " + numParams + " params]";
		}
	}
}
