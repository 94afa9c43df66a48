using System;
using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// What the graphs need to know of a filter shape: its genus, whether it takes a Q (or a
	/// slope, for shelves) and the short label its control block shows.
	/// </summary>
	public struct FilterSpec
	{
		public FilterGenus _genus;
		public bool _useQSlope;
		public string _shortLabel;

		public FilterSpec(FilterGenus genus, bool useQSlope, string shortLabel)
		{
			_genus = genus;
			_useQSlope = useQSlope;
			_shortLabel = shortLabel;
		}
	}

	/// <summary>
	/// The response math of the EQ curves. A filter is described by analog second-order sections
	/// (BiquadCoeff): H(s) = (A s² + B ωc s + C ωc²) / (D s² + E ωc s + F ωc²), with ωc the
	/// filter's corner or centre frequency in radians per second; a first-order section has A
	/// and D at 0. A curve's gain at a frequency is the product of its sections' magnitudes
	/// there.
	/// </summary>
	public static class FilterMath
	{
		/// <summary>
		/// One spec per FilterType, indexed by the type's value; null until InitFilterSpecs.
		/// </summary>
		public static FilterSpec[] _filterSpecs;

		/// <summary>The Bessel prototypes built so far, by order.</summary>
		private static readonly Dictionary<int, double[][]> s_besselSections = new Dictionary<int, double[][]>();

		/// <summary>
		/// Builds the spec table once.
		/// </summary>
		public static void InitFilterSpecs()
		{
			if (_filterSpecs != null)
			{
				return;
			}
			FilterSpec[] specs = new FilterSpec[Enum.GetValues(typeof(FilterType)).Length];
			specs[(int)FilterType.Parametric] = new FilterSpec(FilterGenus.PARAMETRIC, true, "PEQ");
			specs[(int)FilterType.LowPassShelf] = new FilterSpec(FilterGenus.SHELF, true, "LS");
			specs[(int)FilterType.HighPassShelf] = new FilterSpec(FilterGenus.SHELF, true, "HS");
			specs[(int)FilterType.LowPassShelf_6db] = new FilterSpec(FilterGenus.SHELF, false, "LS6");
			specs[(int)FilterType.HighPassShelf_6db] = new FilterSpec(FilterGenus.SHELF, false, "HS6");
			specs[(int)FilterType.LowPass] = new FilterSpec(FilterGenus.VARIABLE_Q, true, "LP");
			specs[(int)FilterType.HighPass] = new FilterSpec(FilterGenus.VARIABLE_Q, true, "HP");
			specs[(int)FilterType.LPF] = new FilterSpec(FilterGenus.VARIABLE_Q, true, "LPF");
			specs[(int)FilterType.HPF] = new FilterSpec(FilterGenus.VARIABLE_Q, true, "HPF");
			specs[(int)FilterType.APF] = new FilterSpec(FilterGenus.ALLPASS, true, "APF");
			specs[(int)FilterType.AllPass1] = new FilterSpec(FilterGenus.ALLPASS, false, "AP1");
			specs[(int)FilterType.AllPass2] = new FilterSpec(FilterGenus.ALLPASS, true, "AP2");
			specs[(int)FilterType.LowPass_6db] = new FilterSpec(FilterGenus.BUTTERWORTH, false, "LP6");
			specs[(int)FilterType.HighPass_6db] = new FilterSpec(FilterGenus.BUTTERWORTH, false, "HP6");
			specs[(int)FilterType.HIGHPASS_FIR] = new FilterSpec(FilterGenus.FIR, false, "FIR");
			specs[(int)FilterType.LOWPASS_FIR] = new FilterSpec(FilterGenus.FIR, false, "FIR");
			specs[(int)FilterType.BANDPASS_FIR] = new FilterSpec(FilterGenus.FIR, false, "FIR");
			foreach (FilterType type in Enum.GetValues(typeof(FilterType)))
			{
				// The fixed alignments are named after their family and slope: BW24, BS12, LR48.
				string name = type.ToString();
				int db = SlopeDB(type);
				if (name.Contains("Butterworth"))
					specs[(int)type] = new FilterSpec(FilterGenus.BUTTERWORTH, false, "BW" + db);
				else if (name.Contains("Bessel"))
					specs[(int)type] = new FilterSpec(FilterGenus.BESSEL, false, "BS" + db);
				else if (name.Contains("LinkwitzRiley"))
					specs[(int)type] = new FilterSpec(FilterGenus.LINKWITZ_RILEY, false, "LR" + db);
			}
			_filterSpecs = specs;
		}

		/// <summary>
		/// Angular frequency (rad/s) of a frequency in Hz.
		/// </summary>
		public static double ComputeOmega(double frequency)
		{
			return 2.0 * Math.PI * frequency;
		}

		/// <summary>
		/// The lower (left) or upper edge of a band of width Q around a centre frequency: the
		/// edges lie symmetric on a log scale (their product is the centre squared) and are
		/// centre / Q apart.
		/// </summary>
		public static double QToHz(double q, double centerFreq, bool left)
		{
			double half = 1.0 / (2.0 * q);
			double root = Math.Sqrt(1.0 + half * half);
			return left ? centerFreq * (root - half) : centerFreq * (root + half);
		}

		/// <summary>
		/// The Q of a second-order shelf of a given slope and gain: 1/Q² = (A + 1/A)(1/S - 1) + 2
		/// with A = 10^(gain/40). A slope of 1 is the steepest shelf that does not overshoot.
		/// </summary>
		public static double SlopeToQ(double slope, double gainDB)
		{
			double a = Math.Pow(10.0, gainDB / 40.0);
			double inverseQSquared = (a + 1.0 / a) * (1.0 / slope - 1.0) + 2.0;
			return 1.0 / Math.Sqrt(Math.Max(inverseQSquared, 1e-6));
		}

		/// <summary>
		/// The slope of a second-order shelf with a given Q and gain (SlopeToQ's inverse).
		/// </summary>
		public static double QToSlope(double q, double gainDB)
		{
			double a = Math.Pow(10.0, gainDB / 40.0);
			double inverseSlope = (1.0 / (q * q) - 2.0) / (a + 1.0 / a) + 1.0;
			return 1.0 / Math.Max(inverseSlope, 1e-6);
		}

		/// <summary>
		/// The sections of a filter of a given type at a frequency. Gain counts for bells and
		/// shelves, Q for bells, shelves (see SlopeToQ), variable-Q pass filters and all-passes;
		/// the fixed alignments (Butterworth, Bessel, Linkwitz-Riley) have their own Qs and
		/// their -3 dB (Linkwitz-Riley: -6 dB) point at the frequency.
		/// </summary>
		public static BiquadCoeff[] ComputeCoefficients(double gainDB, double frequency, double q, FilterType type)
		{
			double omegaC = ComputeOmega(frequency);
			List<BiquadCoeff> sections = new List<BiquadCoeff>();
			double a = Math.Pow(10.0, gainDB / 40.0);
			double g = Math.Pow(10.0, gainDB / 20.0);
			switch (type)
			{
				case FilterType.Parametric:
					sections.Add(Section(1, a / q, 1, 1, 1 / (a * q), 1, omegaC));
					break;
				case FilterType.LowPassShelf:
					sections.Add(Section(a, a * Math.Sqrt(a) / q, a * a, a, Math.Sqrt(a) / q, 1, omegaC));
					break;
				case FilterType.HighPassShelf:
					sections.Add(Section(a * a, a * Math.Sqrt(a) / q, a, 1, Math.Sqrt(a) / q, a, omegaC));
					break;
				case FilterType.LowPassShelf_6db:
					sections.Add(Section(0, 1, Math.Sqrt(g), 0, 1, 1 / Math.Sqrt(g), omegaC));
					break;
				case FilterType.HighPassShelf_6db:
					sections.Add(Section(0, g, Math.Sqrt(g), 0, 1, Math.Sqrt(g), omegaC));
					break;
				case FilterType.LowPass:
				case FilterType.LPF:
					sections.Add(Section(0, 0, 1, 1, 1 / q, 1, omegaC));
					break;
				case FilterType.HighPass:
				case FilterType.HPF:
					sections.Add(Section(1, 0, 0, 1, 1 / q, 1, omegaC));
					break;
				case FilterType.APF:
				case FilterType.AllPass2:
					sections.Add(Section(1, -1 / q, 1, 1, 1 / q, 1, omegaC));
					break;
				case FilterType.AllPass1:
					sections.Add(Section(0, 1, -1, 0, 1, 1, omegaC));
					break;
				case FilterType.HIGHPASS_FIR:
					AddButterworth(sections, 8, true, omegaC);
					break;
				case FilterType.LOWPASS_FIR:
					AddButterworth(sections, 8, false, omegaC);
					break;
				case FilterType.BANDPASS_FIR:
					break;
				default:
					int order = SlopeDB(type) / 6;
					bool highpass = type.ToString().StartsWith("HighPass");
					string name = type.ToString();
					if (name.Contains("LinkwitzRiley"))
					{
						// A Linkwitz-Riley filter is a Butterworth of half its order, twice over.
						AddButterworth(sections, order / 2, highpass, omegaC);
						AddButterworth(sections, order / 2, highpass, omegaC);
					}
					else if (name.Contains("Bessel"))
					{
						AddBessel(sections, order, highpass, omegaC);
					}
					else
					{
						AddButterworth(sections, order, highpass, omegaC);
					}
					break;
			}
			return sections.ToArray();
		}

		/// <summary>
		/// The slope in dB per octave a type's name gives (HighPassButterworth_24db: 24), 6 for
		/// the first-order pass filters, 0 for the others.
		/// </summary>
		private static int SlopeDB(FilterType type)
		{
			string name = type.ToString();
			int i = name.LastIndexOf('_');
			if (i < 0 || !name.EndsWith("db"))
			{
				return 0;
			}
			return int.Parse(name.Substring(i + 1, name.Length - i - 3));
		}

		private static BiquadCoeff Section(double a, double b, double c, double d, double e, double f, double omegaC)
		{
			BiquadCoeff section = new BiquadCoeff();
			section.A = a;
			section.B = b;
			section.C = c;
			section.D = d;
			section.E = e;
			section.F = f;
			section.OmegaC = omegaC;
			return section;
		}

		/// <summary>
		/// A low- or highpass section with a pole at w times the corner frequency: second order
		/// with the pole's Q, or first order when q is 0.
		/// </summary>
		private static BiquadCoeff PassSection(double w, double q, bool highpass, double omegaC)
		{
			if (q == 0)
			{
				return highpass ? Section(0, 1, 0, 0, 1, w, omegaC) : Section(0, 0, w, 0, 1, w, omegaC);
			}
			return highpass ? Section(1, 0, 0, 1, w / q, w * w, omegaC) : Section(0, 0, w * w, 1, w / q, w * w, omegaC);
		}

		/// <summary>
		/// A Butterworth filter of an order: poles on the unit circle, second-order sections with
		/// Q = 1 / (2 sin((2k - 1)π / 2n)) and a first-order section for an odd order.
		/// </summary>
		private static void AddButterworth(List<BiquadCoeff> sections, int order, bool highpass, double omegaC)
		{
			for (int k = 1; k <= order / 2; k++)
			{
				double q = 1.0 / (2.0 * Math.Sin((2 * k - 1) * Math.PI / (2.0 * order)));
				sections.Add(PassSection(1.0, q, highpass, omegaC));
			}
			if (order % 2 == 1)
			{
				sections.Add(PassSection(1.0, 0, highpass, omegaC));
			}
		}

		/// <summary>
		/// A Bessel filter of an order, scaled to be 3 dB down at the corner frequency.
		/// </summary>
		private static void AddBessel(List<BiquadCoeff> sections, int order, bool highpass, double omegaC)
		{
			foreach (double[] pole in BesselSections(order))
			{
				// A lowpass pole at w becomes a highpass pole at 1/w (s -> 1/s).
				double w = highpass ? 1.0 / pole[0] : pole[0];
				sections.Add(PassSection(w, pole[1], highpass, omegaC));
			}
		}

		/// <summary>
		/// The lowpass Bessel prototype of an order as {pole frequency, Q} pairs (Q 0 for the real
		/// pole of an odd order), normalised to -3 dB at 1 rad/s. The poles are the roots of the
		/// reverse Bessel polynomial, found by Durand-Kerner iteration.
		/// </summary>
		private static double[][] BesselSections(int order)
		{
			lock (s_besselSections)
			{
				double[][] cached;
				if (s_besselSections.TryGetValue(order, out cached))
				{
					return cached;
				}
				// Coefficients of θn(s) = Σ (2n - k)! / (2^(n-k) k! (n-k)!) s^k, lowest first.
				double[] coeff = new double[order + 1];
				for (int k = 0; k <= order; k++)
				{
					coeff[k] = Factorial(2 * order - k) / (Math.Pow(2, order - k) * Factorial(k) * Factorial(order - k));
				}
				System.Numerics.Complex[] roots = new System.Numerics.Complex[order];
				for (int i = 0; i < order; i++)
				{
					roots[i] = System.Numerics.Complex.Pow(new System.Numerics.Complex(0.4, 0.9), i);
				}
				for (int iteration = 0; iteration < 500; iteration++)
				{
					for (int i = 0; i < order; i++)
					{
						System.Numerics.Complex value = 0;
						for (int k = order; k >= 0; k--)
						{
							value = value * roots[i] + coeff[k] / coeff[order];
						}
						System.Numerics.Complex denominator = 1;
						for (int j = 0; j < order; j++)
						{
							if (j != i)
							{
								denominator *= roots[i] - roots[j];
							}
						}
						roots[i] -= value / denominator;
					}
				}
				// The frequency where |θn(0) / θn(jω)|² = 1/2 scales the poles to -3 dB at 1.
				double low = 0.01, high = 100;
				for (int i = 0; i < 200; i++)
				{
					double mid = Math.Sqrt(low * high);
					System.Numerics.Complex value = 0;
					for (int k = order; k >= 0; k--)
					{
						value = value * new System.Numerics.Complex(0, mid) + coeff[k];
					}
					if (coeff[0] / value.Magnitude > Math.Sqrt(0.5))
						low = mid;
					else
						high = mid;
				}
				double scale = Math.Sqrt(low * high);
				List<double[]> poles = new List<double[]>();
				foreach (System.Numerics.Complex root in roots)
				{
					double w = root.Magnitude / scale;
					if (Math.Abs(root.Imaginary) < 1e-9)
					{
						poles.Add(new double[] { w, 0 });
					}
					else if (root.Imaginary > 0)
					{
						poles.Add(new double[] { w, root.Magnitude / (-2.0 * root.Real) });
					}
				}
				cached = poles.ToArray();
				s_besselSections[order] = cached;
				return cached;
			}
		}

		private static double Factorial(int n)
		{
			double result = 1;
			for (int i = 2; i <= n; i++)
			{
				result *= i;
			}
			return result;
		}
	}
}
