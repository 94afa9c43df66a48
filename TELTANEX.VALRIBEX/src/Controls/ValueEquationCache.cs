/*
 * Turns a user-written value equation into a compiled method and caches it. On a cache miss, the
 * equation text is placed inside a generated C# class and the named helper functions it uses are
 * appended. The source is then compiled in memory, and the resulting instance and its Value method
 * are stored under the equation string. Callers invoke the returned method with a double array of
 * parameters P. The singleton owns the dictionary and one compiler setup that is reused for every
 * equation.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using Microsoft.CSharp;
using System.CodeDom;
using System.CodeDom.Compiler;

using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Pairs an instance of the generated Eval class with its Value method; invoking _method on
    /// _inst with one double[] argument evaluates the equation.
    /// </summary>
    public class ValueEquationAssem
    {
        public readonly object _inst;
        public readonly MethodInfo _method;

        public ValueEquationAssem(object assem, MethodInfo method)
        {
            _inst = assem;
            _method = method;
        }
    }

    public class ValueEquationCache
    {
        /// <summary>
        /// Singleton
        /// </summary>
        static ValueEquationCache _Instance;
        /// <summary>
        /// The static constructor builds the single instance before the class is first used.
        /// </summary>
        static ValueEquationCache()
        {
            _Instance = new ValueEquationCache();
        }

        public static ValueEquationCache Instance
        {
            get { return _Instance; }
        }

        private ValueEquationCache()
        {
            _dictionary = new Dictionary<string, ValueEquationAssem>();

            // One provider and one parameter set serve every compilation; the output is a library
            // kept in memory, never an executable file.
            _codeProvider = new CSharpCodeProvider();
            _compilerparams = new CompilerParameters();
            _compilerparams.GenerateExecutable = false;
            _compilerparams.GenerateInMemory = true;
        }

        public void Clear()
        {
            // Removes only the cached entries, so the next lookup recompiles; assemblies that are
            // already loaded stay in the application domain.
            _dictionary.Clear();
        }

        /// <summary>
        /// Get an Assembly for a Value Equation. 
        /// If it does not exist compile and create it.
        /// </summary>
        /// <param name="equation"></param>
        /// <returns></returns>
        public ValueEquationAssem LookupValueEquation(string equation)
        {
            // Failed compiles are cached as null too, so a bad equation returns null here without
            // recompiling or showing the error again.
            if (_dictionary.ContainsKey(equation))
            {
                return _dictionary[equation];
            }

            // Build the standard assembly
            StringBuilder execHead = new StringBuilder(256);

            execHead.Append("	using System;						");
            execHead.Append("	namespace TELTANEX.VALRIBEX.Controls.SVEval	");
            execHead.Append("	{									");
            execHead.Append("		public class Eval			    ");
            execHead.Append("		{							    ");
            execHead.Append("			public double Value(double[] P)	");
            execHead.Append("			{							    ");
            execHead.Append("				return(System.Convert.ToDouble (");
            execHead.Append(equation);
            execHead.Append("					) );                ");
            execHead.Append("			}							    ");

            // Helpers are added by case-sensitive substring tests, so "MaxAbsValue" also pulls in
            // Max, and a word that merely contains "Or" or "And" adds that helper; unused private
            // helpers still compile.
            if (equation.Contains("Max"))
                AddMax(ref execHead);

            if (equation.Contains("Min"))
                AddMin(ref execHead);

            if (equation.Contains("Avg"))
                AddAvg(ref execHead);

            if (equation.Contains("MaxAbsValue"))
                AddMaxAbsValue(ref execHead);

            if (equation.Contains("And"))
                AddAnd(ref execHead);

            if (equation.Contains("Or"))
                AddOr(ref execHead);

            if (equation.Contains("DRADETIASpcl"))
                AddDRADETIASpcl(ref execHead);

            // These close the Eval class and the namespace, so every helper appended above becomes
            // a member of Eval.
            execHead.Append("		}								");  
            execHead.Append("	}                                   ");


            ValueEquationAssem vea = null;

            Assembly assembly = BuildAssembly(execHead.ToString());

            if (assembly != null)
            {
                // This type name must match the namespace and class written into the generated
                // source.
                Object meterInst = assembly.CreateInstance("TELTANEX.VALRIBEX.Controls.SVEval.Eval");
                Type meterType = meterInst.GetType();
                MethodInfo MethodValue = meterType.GetMethod("Value");

                vea = new ValueEquationAssem(meterInst, MethodValue);
            }
            // The entry is stored even when vea is null.
            _dictionary.Add(equation, vea);

            return vea;
        }

        private void AddMax(ref StringBuilder code)
        {
            // Takes an array rather than params, so an equation calls it as Max(P) or with an
            // array expression; an empty array returns negative infinity.
            code.Append("		private double Max(double[] args)   ");
            code.Append("		{									");
            code.Append("			double rtn = double.NegativeInfinity;	");
            code.Append("			foreach (double d in args)	    ");
            code.Append("				if (d > rtn) rtn = d;	    ");
            code.Append("			return rtn;					    ");
            code.Append("		}									");
        }

        private void AddMin(ref StringBuilder code)
        {
            code.Append("		private double Min(double[] args)   ");
            code.Append("		{									");
            // An empty array returns positive infinity.
            code.Append("			double rtn = double.PositiveInfinity;	");
            code.Append("			foreach (double d in args)	    ");
            code.Append("				if (d < rtn) rtn = d;	    ");
            code.Append("			return rtn;					    ");
            code.Append("		}									");
        }

        private void AddAvg(ref StringBuilder code)
        {
            code.Append("		private double Avg (double[] args)  ");
            code.Append("		{									");
            code.Append("			double rtn = 0.0;				");
            code.Append("			foreach (double d in args)	    ");
            code.Append("				rtn += d;				    ");
            // An empty array gives 0.0 / 0, which is NaN.
            code.Append("			return (rtn / args.Length);	    ");
            code.Append("		}									");
        }

        private void AddMaxAbsValue(ref StringBuilder code)
        {
            code.Append("		private double MaxAbsValue(double[] args)	");
            code.Append("		{									");
            // Compares absolute values, so {-5, 3} returns 5; an empty array returns negative
            // infinity.
            code.Append("			double rtn = double.NegativeInfinity;	");
            code.Append("			foreach (double d in args)	    ");
            code.Append("			{									");
            code.Append("				double a = Math.Abs(d);	    ");
            code.Append("				if (a > rtn) rtn = a;	    ");
            code.Append("			}									");
            code.Append("			return rtn;					    ");
            code.Append("		}									");
        }

        private void AddAnd(ref StringBuilder code)
        {
            code.Append("		private double And(double[] args)   ");
            code.Append("		{									    ");
            code.Append("			foreach (double d in args)	    ");
            code.Append("			{									    ");
            // Any element at or below 0 makes the result 0, otherwise it is 1; {1, 0.5} gives 1,
            // and an empty array gives 1.
            code.Append("				if (d <= 0)                 ");
            code.Append("				    return 0;               ");
            code.Append("			}									    ");
            code.Append("			return 1;					    ");
            code.Append("		}									    ");
        }

        private void AddOr(ref StringBuilder code)
        {
            code.Append("		private double Or(double[] args)    ");
            code.Append("		{									    ");
            code.Append("			foreach (double d in args)	    ");
            code.Append("			{									    ");
            // Any element at or above 1 makes the result 1, otherwise it is 0; {0.5, 0.2} gives 0,
            // and an empty array gives 0.
            code.Append("				if (d >= 1)                 ");
            code.Append("				    return 1;               ");
            code.Append("			}									    ");
            code.Append("			return 0;					    ");
            code.Append("		}									    ");
        }



        private void AddDRADETIASpcl(ref StringBuilder code)
        {
            // Follows the same rule as DRADETIASpecial.DRADETIASpcl, and is emitted without an
            // access modifier, so it is private to Eval.
            code.Append("	double DRADETIASpcl( double[] P)			    ");
            code.Append("	{											");
            code.Append("	double size = 0;							");
            code.Append("	for (int i = 0; i < P.Length / 2; i++)	    ");
            code.Append("	{											");
            code.Append("		size += P[i * 2] + P[i * 2 + 1];		");
            code.Append("	}											");
            code.Append("	if (size == P.Length)						");
            code.Append("		return 0;								");
            code.Append("	else if (size == 0)							");
            code.Append("		return 2;								");
            code.Append("	else										");
            code.Append("		return 1;								");
            code.Append("	}											");
        }

        // Private Data
        private Dictionary<string, ValueEquationAssem> _dictionary;
        private CSharpCodeProvider _codeProvider;
        private CompilerParameters _compilerparams;


        /// <summary>
        /// Create a runtime assembly.
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private Assembly BuildAssembly(string code)
        {
            StringBuilder err = new StringBuilder();
            CompilerResults r = null;
            try
            {
                // Both compilation exceptions and compiler errors go into err; warnings alone
                // leave HasErrors false and do not stop the build.
                r = _codeProvider.CompileAssemblyFromSource(_compilerparams,new string[] { code });
            }
            catch (System.Exception cx)
            {
                err.Append("Compile Exception: " + cx.ToString());
            }

            if (r != null && r.Errors.HasErrors)
            {
                err.Append("Compiler Errors :" + "\r\n");
                foreach (CompilerError ce in r.Errors)
                {
                    err.AppendFormat("Line {0},{1}\t: {2}\n",
                        ce.Line, ce.Column, ce.ErrorText);
                }
            }

            if (err.Length > 0)
            {
                // The message box is skipped when TeltaNexApplication.InCodeDom is set, but the
                // error is logged either way and null is returned.
                if (!TeltaNexApplication.InCodeDom)
                    MessageBox.Show("Meter: Unable to Compile expression",err.ToString());

				TeltaNexLog.Log((ushort)0, logType.Error, logCategory.OTHER, logPriority.Low, DateTime.Now,
					"Compile Error", err.ToString());
                return null;
            }

            return r.CompiledAssembly;
        }

    }
}
