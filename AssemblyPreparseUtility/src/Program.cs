using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using System.Diagnostics;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.TeltaNexApp;
using Object = System.Object;

namespace AssemblyPreparseUtility
{
    class Program
    {
        /// <summary>
        /// The process's own main window is hidden so the tool can run without showing a console.
        /// </summary>
        [DllImport("user32.dll")] private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        private const int HIDE = 0;

        private static XmlTextWriter _writer;

        static void Main(string[] args)
        {
            try
            {
                var hWnd = Process.GetCurrentProcess().MainWindowHandle;
                ShowWindow(hWnd, HIDE);

                // Source material is always serialized in this culture,
                // so make sure we're using the correct culture for serialization.
                TeltaNexCulture.PushSerializationVenueCulture();

                // Only the first directory returned is scanned, and an empty result throws here,
                // which the outer catch logs.
                String installPath = RegistryAccess.GetProductDllDirectories()[0];

                DirectoryInfo dir = new DirectoryInfo(installPath);
                Logger.WriteLine("Looking for DLL's in: {0}", installPath);

                String cacheFileName = Path.Combine(Application.StartupPath, TeltaNexApplication.CachedAssemblyFileName);
                // FileMode.Create truncates any existing cache. If scanning fails partway, the
                // file still holds whatever was written before the error.
                FileStream fs = new FileStream(cacheFileName, FileMode.Create);
                // UTF-8, which the reader (DllLoader) assumes for a file without an encoding declaration.
                Program._writer = new XmlTextWriter(fs, System.Text.Encoding.UTF8);
                Program._writer.Formatting = Formatting.Indented;
                // Every record goes under this single root. The finally block only flushes and
                // closes, so after an exception the root element is left unclosed.
                Program._writer.WriteStartElement("AssemblyData");
                foreach (FileInfo info in dir.GetFiles("*.dll"))
                {
                    Console.WriteLine("Caching assembly data for " + info.Name);
                    Logger.WriteLine("Caching assembly data for {0}", info.Name);
                    WriteAssemblyData(info);
                }
                Program._writer.WriteEndElement();
            }
            catch(Exception e)
            {
                Console.Error.WriteLine("Error loading product DLL's:");
                Console.Error.WriteLine(e.ToString());
                Logger.WriteLine("Error loading product DLL's: {0}", e.ToString());
            }
            finally
            {
                if (Program._writer != null)
                {
                    Program._writer.Flush();
                    Program._writer.Close();
                }
                // This must pair with the Push at the top so the culture is restored even when the
                // scan throws.
                TeltaNexCulture.PopVenueCulture();
            }
        }

        private static void WriteAssemblyData(FileInfo file)
        {
            Assembly dll = null;
            Type[] types = null;
            try
            {
                // LoadFrom keeps each assembly loaded for the rest of the process, and later files
                // may resolve dependencies against it.
                dll = Assembly.LoadFrom(file.FullName);
                // If any type in a library fails to load (one that needs a library this machine
                // lacks), GetTypes throws; the types that did load are still cached below.
                types = dll.GetTypes();
            }
            catch (BadImageFormatException)
            {
                // double-opt-out:  we're ignoring files like the .NET framework and a few other native files that
                // get stuffed in the directory as well.
                return;
            }
            catch (ReflectionTypeLoadException ex)
            {
                foreach (Exception le in ex.LoaderExceptions)
                {
                    Console.Error.WriteLine(le.ToString());
                    Logger.WriteLine("Loader Exception: {0}", le.ToString());
                }
                types = ex.Types.Where(t => t != null).ToArray();
            }
            catch (Exception ex)
            {
                Console.Error.Write("Encountered a problem loading DLL: ");
				Console.Error.WriteLine(file.Name);
                Console.Error.WriteLine(ex.ToString());
                Logger.WriteLine("Encountered a problem loading DLL: {0}", file.Name);
                Logger.WriteLine("The exception was: {0}", ex.ToString());
                return;
            }

            // Each type is checked against every kind of record, so one type can contribute
            // several entries to the cache.
            foreach (Type type in types)
            {
                WriteProductInfo(type, dll, file.FullName);

                // occasionally used for custom Forms, not sure if this is even used...
                WriteGroupFormAttribute(type, file.FullName);

                // we latched the BSP forms with the widget-friendly attribute for access by project designer,
                // this collaboration-info xml will give the caller an association between the xml and the
                // tags to as expose on each labelhost for cabinet selection by parameter.
                WriteCollaborationInfo(type);

                // there are also these custom attributes used by the toolbox to display toolbox objects 
                // and configure the 3D toolbox plugin loader.
                WriteControlAttributeInfo(type); 

                // there are also these custom attributes that we place on product main/master control host panels to
                // facilitate on-demand loading of panels.
                WriteMasterPanelInfo(type, file.FullName);
            }
        }

        private static void WriteProductInfo(Type type, Assembly productAssembly, String dllFileName)
        {
            object[] attrs = type.GetCustomAttributes(typeof(ProductDefinitionNode), false);
            
            String version = GetAssemblyVersion(productAssembly);

            foreach (ProductDefinitionNode node in attrs)
            {
                // Products, ToolBoxImages and SystemViewImages are indexed in parallel. Either
                // image array being shorter than Products throws.
                for(uint index = 0; index < node.Products.LongLength; index++)
                {
                    // A product whose toolbox icon cannot be loaded is left out of the cache
                    // entirely.
                    Image venueViewIcon = GetImage(productAssembly, type, node.ToolBoxImages[index]);

                    // this value can be null on purpose by the products, 
                    // since not all parameters are implemented yet, so we check for null value here. 
                    if (venueViewIcon != null)
                    {
                        ProductInfo productInfo = new ProductInfo(node.Products[index], node.NodeManagerClassID, node.NodeManagerClassName);

                        productInfo.AssemblyClassName = type.FullName;
                        productInfo.VersionString = version;
                        productInfo.VenueViewImage = node.SystemViewImages[index];
                        productInfo.DllFileName = dllFileName;
                        // The index is stored so a reader can find the same entry in the
                        // attribute's parallel arrays again.
                        productInfo.ProductDefinitionIndex = index;
                        productInfo.SecondaryClassIDs = node.SecondaryClassIDs;
                        productInfo.SecondaryClassNames = node.SecondaryClassNames;
                        productInfo.TreeViewImages = node.TreeViewImages;
                        productInfo.GroupName = node.Group;
                        
                        // Copying into a new Bitmap detaches the image from the resource stream it
                        // was loaded from.
                        productInfo.ToolBoxImage = new Bitmap(venueViewIcon);

                        productInfo.ToXml(Program._writer);
                    }
                }
            }
        }


        private static void WriteGroupFormAttribute(Type type, String dllFileName)
        {
            // This only reports the attribute and writes nothing to the cache.
            Object[] attrs = type.GetCustomAttributes(typeof(GroupFormAttribute), false);
            if (attrs != null && attrs.Length > 0)
            {
                String msg = String.Format("Encountered a GroupFormAttribute in type {0} located in {1}", type.ToString(), dllFileName);
                Console.Error.WriteLine(msg);
                Console.Error.WriteLine("This attribute is not completely implemented.");
            }
        }

        private static void WriteCollaborationInfo(Type type)
        {
            Object[] attrs = type.GetCustomAttributes(typeof(WidgetFriendlyAttribute), false);
            if (attrs != null && attrs.Length > 0)
            {
                // Write the collaboration information to the assembly.cache file

                // Get Info
                FieldInfo[] info = type.GetFields();

                // Only write it out if info exists
                if (info != null && info.Length > 0)
                {
                    // Create something to serialize the data
                    CollaborationInfoEx collaborationInfo = new CollaborationInfoEx();

                    // Go through the list
                    foreach (FieldInfo field in info)
                    {
                        // Only get the enumerated parameters
                        if (field.FieldType.BaseType.Name == "Enum")
                        {
                            // Add the argument to the index
                            collaborationInfo.NubIdx.Add((uint)(int)field.GetRawConstantValue());

                            // Add the description
                            DescriptionAttribute[] enumAttrs = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);

                            // Add in the name description
                            if (enumAttrs.Length > 0)
                                collaborationInfo.Parameter.Add(enumAttrs[0].Description);
                        }
                    }

                    // Grab the attribute we want
                    WidgetFriendlyAttribute attribute = (WidgetFriendlyAttribute)attrs[0];
                    // Attach the type attribute
                    collaborationInfo.Type = attribute.Type;

                    // Add list of node class ID against type
                    collaborationInfo.NodeClassIDList = new List<UInt16>();

                    // There is likely a better way to do this:  The info is located under the "nodeManagerClassID" so we could associate it
                    // with the main/master panels.
                    foreach (Type typee in type.Assembly.GetTypes())
                    {
                        object[] productDefinitionNodeAttrs = typee.GetCustomAttributes(typeof(ProductDefinitionNode), false);

                        foreach (object attr in productDefinitionNodeAttrs)
                        {
                            ProductDefinitionNode node = (ProductDefinitionNode)attr;

                            foreach (string str in node.Products)
                            {
                                ProductInfo product = new ProductInfo(str, node.NodeManagerClassID, node.NodeManagerClassName);
                                collaborationInfo.NodeClassIDList.Add(product.NodeClassID);
                            }
                        }
                    }

                    // Only write it out if they have enumerated parameters
                    if (collaborationInfo.Parameter.Count == collaborationInfo.NubIdx.Count &&
                    collaborationInfo.NubIdx.Count > 0)
                    {
                        // Do the serialization
                        collaborationInfo.ToXml(Program._writer);
                    }
                }
            }
        }

        private static void WriteControlAttributeInfo(Type type)
        {
            // Needs to capture the Controls and the LabelHosts
            Type[] attribType = new Type[] { typeof(TeltaNexControlAttribute), typeof(TeltaNexContainerAttribute), typeof(TeltaNexGraphicAttribute), typeof(TeltaNexGraphAttribute), typeof(WidgetFriendlyAttribute) };

            // A type is written once for each listed attribute it carries, so a type tagged with
            // both a control and a WidgetFriendly attribute produces two records.
            foreach (Type t in attribType)
            {
                Object[] attribs = type.GetCustomAttributes(t, false);
                if (attribs != null && attribs.Length > 0)
                {
                    attribs = type.GetCustomAttributes(typeof(ToolboxNameAttribute), false);
                    // break rather than continue: a missing name or bitmap ends the check for
                    // every remaining attribute kind, not just this one.
                    if (attribs == null || attribs.Length == 0)
                        break;

                    ToolboxNameAttribute toolboxNameAttrib = (ToolboxNameAttribute)attribs[0];
                    String toolboxName = toolboxNameAttrib.GetName();
                    // A type with no ToolboxOrderAttribute sorts at 100.
                    Int32 toolboxOrder = 100; // default order
                    attribs = type.GetCustomAttributes(typeof(ToolboxOrderAttribute), false);
                    if (attribs != null && attribs.Length > 0)
                    {
                        ToolboxOrderAttribute toolboxOrderAttrib = (ToolboxOrderAttribute)attribs[0];
                        toolboxOrder = toolboxOrderAttrib.GetOrder();
                    }

                    attribs = type.GetCustomAttributes(typeof(ToolboxBitmapAttribute), false);
                    if (attribs == null || attribs.Length == 0)
                        break;
                    ToolboxBitmapAttribute toolboxBitmapAttrib = (ToolboxBitmapAttribute)attribs[0];

                    // Grab the toolbox image for the type and store it
                    // within the ControlAttributeInfo object that is written to assembly.cache.
                    Image image = (Image)toolboxBitmapAttrib.GetImage(type);

                    if (image != null)  // move along if image is null
                    {
                        ControlAttributeInfo cai = new ControlAttributeInfo(toolboxName, image, toolboxOrder, type, t);
                        cai.ToXml(Program._writer);
                    }
                }
            }
        }

        private static void WriteMasterPanelInfo(Type type, String dllFileName)
        {
            object[] mainPanelAttrs = type.GetCustomAttributes(typeof(SupportedNodes), false);
            // Each SupportedNodes attribute on a panel type produces its own master-panel record.
            foreach (SupportedNodes attr in mainPanelAttrs)
            {
                MasterControlPanelType masterPanelType = new MasterControlPanelType(attr.Name, type.FullName, dllFileName, attr.ClassIDs);
                masterPanelType.PanelGenus = attr.panelGenus;

                masterPanelType.ToXml(Program._writer);
            }
        }

        private static string GetAssemblyVersion(Assembly productAssembly)  // grabs version info of the assembly, used when associating an assembly with a venue
        {
            String version;
            try
            {
                Object[] attrs = productAssembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
                if (attrs.Length == 1)
                {
                    version = ((AssemblyInformationalVersionAttribute)(attrs[0])).InformationalVersion;
                }
                else
                {
                    //String name, version, public, and signing key
                    String strFullName = productAssembly.FullName.ToString();
                    String[] parts = strFullName.Split(',');
                    String[] vparts = parts[1].Split('=');
                    version = vparts[1];
                }
            }
            catch
            {
                // Any failure leaves the version empty instead of skipping the product.
                version = String.Empty;
            }
            return version;
        }

        /// <summary>
        /// Performs a multi-level attempt to get an embedded image from an assembly.
        /// First tries to load the image relative to the type, then from the assembly itself,
        /// then from the assembly resolved from the image name.
        /// </summary>
        /// <param name="assembly">assembly with desired resource</param>
        /// <param name="t">type supporting the resource</param>
        /// <param name="imageName">resource base name </param>
        /// <returns>new instance of an  Image, or null if not loadable</returns>
        private static Image GetImage(Assembly assembly, Type t, String imageName)
        {
            Image image = null;
            if (!String.IsNullOrEmpty(imageName))
            {
                image = AssemblyLoader.GetImageFromAssemblyByType(assembly, t, imageName);
                if (image == null)
                {
                    image = AssemblyLoader.GetImageFromAssembly(assembly, imageName);
                    if (image == null)
                    {
                        // As a last resort, the image name itself is used to find which assembly
                        // holds the resource.
                        image = AssemblyLoader.GetImageFromAssembly(AssemblyLoader.GetAssembly(imageName), imageName);
                    }
                }
            }
            return image;
        }
    }
}
