/*
 * Rebuilds a control from the type and assembly names stored with it. Two retired type names map
 * to their replacement controls, and any other type is loaded from its assembly and created with
 * its parameterless constructor.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
    public class SerializationControlFactory
    {
        #region methods

        static public Control CreateControl(string ctrlType, string ctrlAssembly)
        {
            // first conversions from old class types to new class names,
            // replacing the deprecated link panel with its equivalent control
            Control c = null;
            if (ctrlType == "TELTANEX.VALRIBEX.Controls.TeltaNexLinkPanel")
            {
                c = new TeltaNexPanelLink(); 
            }
            // put this here so we can convert pre-version 3.0 xml files
            else if (ctrlType == "TELTANEX.VALRIBEX.Controls.TeltaNexTabControl")
            {
                c = new TeltaNexTabControl2();
                ((TeltaNexTabControl2)c).UpConverting = true;
            }                
            else
            {
                Assembly a = null;
                try
                {
                    a = Assembly.Load(PublicKeyModifier.NullifyPublicToken(ctrlAssembly));
                }
                catch
                {
                    string[] dirs = RegistryAccess.GetProductDllDirectories();
                    foreach (string dir in dirs)
                    {
                        try
                        {
                            // A name without a comma makes Substring throw here, and that
                            // directory is skipped like any other failed load.
                            string dllName = ctrlAssembly.Substring(0, ctrlAssembly.IndexOf(','));
                            a = AssemblyLoader.GetAssembly(dir + "\\" + dllName + ".dll");
                        }
                        catch
                        {
                        }
                        if (a != null)
                        {
                            break;
                        }
                    }
                    if (a == null)
                    {
                        // When no directory yields the assembly, the failure is logged as a hard
                        // error and then thrown to the caller.
                        string msg = "Unable to create control.  Could not find dll for assembly " + ctrlAssembly + ".";
                        TeltaNexEventLog.TeltaNexLog.Log(0, TeltaNexEventLog.logType.HARD, TeltaNexEventLog.logCategory.Error, TeltaNexEventLog.logPriority.Medium,
                                                                            DateTime.Now, "Custom Control Panels", msg);
                        throw new Exception(msg);
                    }
                } 	
                // An unknown type name leaves c null, so the caller gets null instead of an
                // exception; a type that is not a Control is rejected before it is created.
                Type t = a.GetType(ctrlType);
                if (t != null)
                {
                    if (!typeof(Control).IsAssignableFrom(t))
                    {
                        throw new InvalidCastException("Type " + ctrlType + " is not a control.");
                    }
                    c = (Control)Activator.CreateInstance(t);
                }
            }

            return c;
        }

        #endregion
    }
}
