/*
 * A WinForms panel that hosts other controls in the designer and at runtime, paints itself through
 * a cached bitmap, and writes itself and its children to XML and reads them back. Appearance
 * setters and layout events only set _backgroundImageDirty and invalidate; DrawFast and
 * PaintTransparentBackground then rebuild the cached bitmap in base.BackgroundImage through
 * CreateBackgroundImage before drawing it. ToXml writes attributes, a PanelProperties block and
 * one Control element per child, and FromXml reads them back in the same order, creating each
 * child and recursing into it. Lookup, attach, image-marking, address-bump and mouse-routing calls
 * descend through child containers recursively.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using System.Collections;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

using TELTANEX.VALRIBEX.Storage;

using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Controls.Interfaces;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The attributes place the panel in the toolbox and property grid, and the many interfaces let
    /// containers, serializers, image marking and alignment tools treat it like other TeltaNex
    /// controls without knowing its concrete type.
    /// </summary>
    [ToolboxName("Panel")]
    [TeltaNexContainer]
    [Designer(typeof(TeltaNexContainerDesigner))]
    [TypeConverter(typeof(PropertiesTypeConverter))]
    [ToolboxOrder(10)]
    [ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Panel.bmp")]
    public class TeltaNexPanel : Panel, IHProContainer, ILiveControl, IXMLSerializableControl, IDrawControl, IDrawFastControl, IControlInfo, IHiddenProperties, ISupportConvertCustom, ISupportInitialize, IImageInfoItem, IHProRegionButtonParent, IAcceptsImportOrPaste, IHProAddressBumpable, IAlignable<Point>
    {
        /// <summary>
        /// Created by InitializeComponent in the constructor and disposed and cleared in Dispose.
        /// </summary>
        protected System.ComponentModel.Container components;
        /// <summary>
        /// The parent's ToXml reads this through ISupportConvertCustom. Skip leaves the panel out
        /// of the output, and Custom replaces it with whatever _convertCustomFunction returns.
        /// </summary>
        protected ControlConvertCustom _convertCustom;
        /// <summary>
        /// Called by the parent's ToXml only when _convertCustom is Custom. When it is null, a
        /// warning is logged and the panel is left out.
        /// </summary>
        protected ConvertToCustom _convertCustomFunction;
        
        /// <summary>
        /// The page name is appended to the compiled help path in ControlHelp. The constructor
        /// replaces this default with "Panel.htm".
        /// </summary>
        protected string _helpLink = "Controls.htm";

        // Fixed Properties
        private Image _backgroundImageOrig;
        /// <summary>
        /// Handle -1 is the value ToXml and MarkImages test for to mean the image has no library
        /// entry. Setters replace a null with a new item, but ToXml and MarkImages read Handle
        /// without a null check.
        /// </summary>
        private ImageInfoItem _backgroundInfo = new ImageInfoItem();
        /// <summary>
        /// Set by appearance setters, size, location, visibility and scroll changes, and by
        /// CreateBackgroundImage_Reset. DrawFast and PaintTransparentBackground clear it just
        /// before calling CreateBackgroundImage.
        /// </summary>
        private bool _backgroundImageDirty;
        /// <summary>
        /// Direction passed to the LinearGradientBrush when PaintStyle is GradientBrush.
        /// </summary>
        private LinearGradientMode _linearGradientMode;

        /// <summary>
        /// The BorderDraw and Rounded setters keep this and _rounded exclusive: setting either one
        /// to true clears the other.
        /// </summary>
        private bool _borderDraw;
        /// <summary>
        /// GradientBrush selects the gradient branch in CreateBackgroundImage, and every other
        /// value falls to the solid BackColor branch.
        /// </summary>
        private fPaintStyle _paintStylePick;

        private bool _rounded;
        /// <summary>
        /// Corner radius used by PanelPathRounded. The Radius setter limits it, but FromXml assigns
        /// it directly without that check.
        /// </summary>
        private int _radius;
        /// <summary>
        /// Gradient start and end colors. If either has alpha below 255, the parent background is
        /// copied under the gradient.
        /// </summary>
        private Color _colorLeft = Color.DarkGray;
        private Color _colorRight = Color.Gray;

        /// <summary>
        /// Drawn on every paint by DrawDecorations when _borderDraw is set, not baked into the
        /// cached bitmap.
        /// </summary>
        private Border3DStyle _borderStyle = Border3DStyle.Etched;

        // Misc Properties 
        protected bool _LiveControl = true;
        /// <summary>
        /// Each instance starts with a fresh Guid. FromXml overwrites it with the stored value, so
        /// a copy made through CopyFromXml carries the same ID. FindChildContainer matches on its
        /// string form.
        /// </summary>
        private Guid _ParentID = Guid.NewGuid();

        // Runtime properties
        protected bool _copying;
        /// <summary>
        /// True between BeginInit and EndInit. While it is set, CreateBackgroundImage and
        /// PaintTransparentBackground return at once.
        /// </summary>
        protected bool _inInitialization;
        /// <summary>
        /// Clip rectangle from the most recent OnPaint. DrawFast passes it to the child-drawing
        /// helper, and Draw reuses whatever value that paint left.
        /// </summary>
        private Rectangle _paintClipRect;
        /// <summary>
        /// Kept across calls and passed by reference to the routing helper, so mouse moves and
        /// leaves over region buttons can compare against the control seen last.
        /// </summary>
        private TeltaNexControl _lastCtrlUnderRegionControl;

        #region Constructors/Destructor
        public TeltaNexPanel()
        {
            // Must run first so that components exists before anything else can use it.
            InitializeComponent();

            // The panel paints itself fully in WM_PAINT with double buffering. OnPaintBackground
            // is empty, so every visible pixel comes from DrawFast.
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer |
                ControlStyles.OptimizedDoubleBuffer, true);
            // When created for a custom control panel, the panel starts at 150 by 150 with a dark
            // gray fill and no border. Otherwise the border is drawn.
            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                _borderDraw = false;
                ControlSize = new Size(150, 150);
                BackColor = Color.FromArgb(70, 70, 70);
            }
            else
            {
                _borderDraw = true;
            }
            // Goes through the Radius setter, which requires a value below half the smaller side.
            // With Panel's default 200 by 100 the limit is 50, and with 150 by 150 it is 75, so 25
            // is accepted in both cases.
            Radius = 25;
            HelpLink = "Panel.htm";

            // Both handlers mark the cached background dirty, because scrolling moves the client
            // area that the bitmap was built for.
            Scroll += new ScrollEventHandler(TeltaNexPanel_Scroll);
            MouseWheel += new MouseEventHandler(TeltaNexPanel_MouseWheel);
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                
                // Unhooks the same handlers attached in the constructor.
                Scroll -= new ScrollEventHandler(TeltaNexPanel_Scroll);
                MouseWheel -= new MouseEventHandler(TeltaNexPanel_MouseWheel);

                // Children are disposed through the shared container helper before the panel's own
                // resources.
                IHProContainerHelper.DisposeChildren(Controls);
                
                if (_backgroundInfo != null)
                {
                    _backgroundInfo = null;
                }

                // The cached composite bitmap is detached from the base property before it is
                // disposed, so the base control does not keep a disposed image.
                // _backgroundImageOrig is not touched here.
                Image cachedBackground = base.BackgroundImage;
                base.BackgroundImage = null;
                if (cachedBackground != null)
                {
                    cachedBackground.Dispose();
                }

                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Used for Translation - Converts the Control to XMLData for the Happy Deck
        /// XMLData Tag "Control" Type contains the Class name which is used for conversion
        /// Override this method for custom controls
        /// </summary>
        public virtual void ToXml(XmlTextWriter w)
        {
            // The TeltaNexPanel class is derived from Panel which is derived from Container.
            // It holds other controls which is why the TeltaNexPanel is unique.
            // 1)  Serialize all Panel Properties
            // 2)  Serialize all Child Properties

            // The Properties for the Panel Class are located in this function.
            // Override the WriteProperties Method when adding
            // additional properties to a class derived class
            //
            w.WriteAttributeString("Name", CtrlName);
            // Type and Assembly together let SerializationControlFactory recreate the right class
            // in the parent's FromXml.
            w.WriteAttributeString("Type", GetType().ToString());
            // The assembly full name is written after PublicKeyModifier.NullifyPublicToken has
            // processed it.
            w.WriteAttributeString("Assembly", PublicKeyModifier.NullifyPublicToken(GetType().Assembly.FullName));
            w.WriteAttributeString("Text", Text);
            // Size and Location are stored here, but FromXml applies them last, after the children
            // and ReadProperties.
            w.WriteAttributeString("Size", Safe.FromSize(Size));
            w.WriteAttributeString("Location", Safe.FromPoint(Location));
            w.WriteAttributeString("BackColor", Safe.FromColor(BackColor));
            w.WriteAttributeString("ForeColor", Safe.FromColor(ForeColor));
            w.WriteAttributeString("ColorLeft", Safe.FromColor(_colorLeft));
            w.WriteAttributeString("ColorRight", Safe.FromColor(_colorRight));
            w.WriteAttributeString("GradientMode", _linearGradientMode.ToString());
            w.WriteAttributeString("BorderStyle", _borderStyle.ToString());
            w.WriteAttributeString("BorderDraw", _borderDraw.ToString());
            w.WriteAttributeString("RoundedCorners", _rounded.ToString());
            w.WriteAttributeString("CornerRadius", _radius.ToString());
            w.WriteAttributeString("PaintStyle", _paintStylePick.ToString());
            w.WriteAttributeString("ParentID", _ParentID.ToString());
            w.WriteAttributeString("TabIndex", TabIndex.ToString());
            w.WriteAttributeString("TabStop", TabStop.ToString());
            w.WriteAttributeString("AutoScroll", AutoScroll.ToString());
            // The handle is written only when the image has a library entry. FromXml looks up the
            // image only when this attribute is present.
            if (_backgroundInfo.Handle != -1)
            {
                w.WriteAttributeString("BackgroundHandle", _backgroundInfo.Handle.ToString());
            }
            w.WriteAttributeString("BackgroundImageLayout", BackgroundImageLayout.ToString());
            // Hook for derived classes, which write nested elements before PanelProperties. The
            // base writes nothing.
            WriteComplexProperties(w);
            // Values added by WriteProperties become child elements of PanelProperties. Each value
            // is cast to string, so overrides must store strings. Hashtable order is not fixed, so
            // element order can vary between saves.
            Hashtable transHT = new Hashtable();
            WriteProperties(transHT);
            w.WriteStartElement("PanelProperties");
            foreach (string key in transHT.Keys)
            {
                w.WriteElementString(key, (string)transHT[key]);
            }
            w.WriteEndElement();

            // add dummy element to prevent the Panel from appearing as an empty 
            // element which XmlHelper treats as a control which gets inserted
            // it also prevents the control from attempting to add another Panel
            if (Controls.Count == 0)
            {
                // An empty panel would otherwise serialize with no child content, so a Dummy
                // element is written. FromXml skips elements named Dummy.
                w.WriteStartElement("Dummy");
                w.WriteEndElement();
            }

            // Only children implementing IXMLSerializableControl are written; all others are
            // silently left out.
            IXMLSerializableControl xmlc;
            foreach (Control c in Controls)
            {
                // Look for serializable controls
                if (c is IXMLSerializableControl)
                {
                    xmlc = (IXMLSerializableControl)c;

                    if (c is ISupportConvertCustom)
                    {
                        // Skip drops the child entirely. Custom hands the child to its delegate
                        // and serializes the returned object instead.
                        if (((ISupportConvertCustom)c).ConvertToCustomAction == ControlConvertCustom.Skip)
                        {
                            continue;
                        }
                        else if (((ISupportConvertCustom)c).ConvertToCustomAction == ControlConvertCustom.Custom)
                        {
                            // Call the delegate function and place the results into the print
                            if (((ISupportConvertCustom)c).ConvertToCustomDelegate == null)
                            {
                                TeltaNexEventLog.TeltaNexLog.Log(0, logType.Alert, logCategory.Warning, logPriority.Medium, DateTime.Now, "Convert To Custom", "The Convert To Custom delegate was not provided by the dll.");
                                continue;
                            }
                            else
                            {
                                // The delegate's result is cast to IXMLSerializableControl and
                                // written in place of the child.
                                xmlc = (IXMLSerializableControl)((ISupportConvertCustom)c).ConvertToCustomDelegate(c);
                            }
                        }
                    }

                    // Each child gets its own Control wrapper. Its FromXml reads up to its own
                    // closing Control tag, so this panel's read loop resumes after each child and
                    // stops at its own closing tag.
                    w.WriteStartElement("Control");
                    xmlc.ToXml(w);
                    w.WriteEndElement();
                }
            }
        }//end ToXml()

        /// <summary>
        /// Used by the UI when copying/pasting
        /// Parses XML string and generates copy of the element
        /// By default (control sname ends in "_" & number) -> finds next available name 
        /// </summary>
        /// <param name="r"></param>
        public virtual void CopyFromXml(XmlTextReader r)
        {
            // Detect copy/paste and use the same name if
            // a) the name is valid
            // b) there is no pre-existing control with the name
            _copying = true;
            // Two conditions decide whether the pasted panel keeps its saved name: a valid name,
            // and no existing component already using it.
            bool useSameName = false;
            string saveName = r.GetAttribute("Name");
            // Names can only be checked against the designer host in design mode. Outside it, the
            // name always comes from Name after loading.
            if (DesignMode)
            {
                INameCreationService nameSvc = (INameCreationService)GetService(typeof(INameCreationService));
                IDesignerHost host = (IDesignerHost)Container;
                if (nameSvc.IsValidName(saveName) && host.Container.Components[saveName] == null)
                {
                    useSameName = true;
                }
            }
            // Runs with _copying set, so the children are created by the designer with fresh names
            // and are loaded through their own CopyFromXml.
            FromXml(r);
            if (useSameName)
            {
                // Assigned through CtrlName, so the designer site's name and Name are both
                // updated.
                CtrlName = saveName;
            }
            else
            {
                // Otherwise the panel keeps whatever Name it has after loading.
                CtrlName = Name;
            }
            // Must be reset because _copying also steers how FromXml names and loads children.
            _copying = false;
        }
        
        /// <summary>
        /// Used for Translation - Converts XML back to a control
        /// XMLData Tag Type contains the Class name which is used for conversion.
        /// Override this method for custom controls
        /// </summary>
        public virtual void FromXml(XmlTextReader r)
        {
            // The TeltaNexPanel class is derived from Panel which is derived from Container.
            // It holds other controls which is why the TeltaNexPanel is unique.
            // 1)  Serialize all Panel Properties
            // 2)  Serialize all Child Properties

            // The Properties for the Panel Class are located in this function.
            // Override the ReadProperties Method when adding
            // additional properties to a class derived class
            //
            Text = r.GetAttribute("Text");
            // A missing Size falls back to 0 by 0. The Size setter rejects non-positive sides, so
            // in that case the current size is kept. A missing Location falls back to (0,0), which
            // is applied.
            Size size = Safe.ToSize(r.GetAttribute("Size"), new Size());     // define size here, save
            Point pt = Safe.ToPoint(r.GetAttribute("Location"), new Point());     // define position here, save
            // Each Safe conversion receives the current value as its fallback. An absent attribute
            // therefore leaves the property unchanged, apart from Size and Location above.
            BackColor = Safe.ToColor(r.GetAttribute("BackColor"), BackColor);
            ForeColor = Safe.ToColor(r.GetAttribute("ForeColor"), ForeColor);
            _colorLeft = Safe.ToColor(r.GetAttribute("ColorLeft"), _colorLeft);
            _colorRight = Safe.ToColor(r.GetAttribute("ColorRight"), _colorRight);
            _linearGradientMode = (LinearGradientMode)Safe.ToEnum(typeof(LinearGradientMode), r.GetAttribute("GradientMode"), _linearGradientMode);
            // Border style and BorderDraw go through their setters, so a true BorderDraw clears
            // _rounded. The next line then assigns _rounded straight from the XML.
            Border3DStyle = (Border3DStyle)Safe.ToEnum(typeof(Border3DStyle), r.GetAttribute("BorderStyle"), Border3DStyle);
            BorderDraw = Safe.ToBool(r.GetAttribute("BorderDraw"), BorderDraw);
            _rounded = Safe.ToBool(r.GetAttribute("RoundedCorners"), _rounded);
            // Assigned directly, so the Radius setter's range check is not applied.
            // PanelPathRounded shrinks an oversized radius when it draws.
            _radius = Safe.ToInt(r.GetAttribute("CornerRadius"), _radius);
            _paintStylePick = (fPaintStyle)Safe.ToEnum(typeof(fPaintStyle), r.GetAttribute("PaintStyle"), _paintStylePick);
            // Restoring the ID keeps FindChildContainer lookups by stored ID working after a load.
            _ParentID = Safe.ToGuid(r.GetAttribute("ParentID"), _ParentID);
            TabIndex = Safe.ToInt(r.GetAttribute("TabIndex"), TabIndex);
            TabStop = Safe.ToBool(r.GetAttribute("TabStop"), TabStop);
            AutoScroll = Safe.ToBool(r.GetAttribute("AutoScroll"), AutoScroll);

            // An old handle is first mapped through GetForwardingHandle, and the image is then
            // fetched from the library under the resulting handle.
            if (r.GetAttribute("BackgroundHandle") != null)
            {
                int LookupHandle = Safe.ToInt(r.GetAttribute("BackgroundHandle"), -1);
                LookupHandle = ImageLibrarian.Instance.GetForwardingHandle(LookupHandle);
                _backgroundInfo = ImageLibrarian.Instance.LookupResource(LookupHandle);
                // If the lookup fails, the user is told and an empty ImageInfoItem is installed
                // through BackgroundImageInfo. The next line then reads that empty item's image.
                if (_backgroundInfo == null)
                {
                    MessageBox.Show("An image associated with this control has been lost and will have to be reset");
                    BackgroundImageInfo = new ImageInfoItem();
                }
                _backgroundImageOrig = _backgroundInfo.Image;
            }

            // A missing attribute gives Stretch here, even though the property's DefaultValue is
            // Tile.
            BackgroundImageLayout = (ImageLayout)Safe.ToEnum(typeof(ImageLayout), r.GetAttribute("BackgroundImageLayout"), ImageLayout.Stretch);

            // Simple property elements are collected by pairing each element name with the next
            // text node. For example, in <PanelProperties><Version>2</Version>, PanelProperties is
            // first recorded, then replaced by Version, and the text "2" is stored under Version.
            // Only the first value for a name is kept.
            Hashtable transHT = new Hashtable();
            string lastProperty = "";
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    if (!r.IsEmptyElement)
                    {
                        // Only non-empty elements are handled, so empty elements are neither
                        // properties nor children. A ComplexProperties element is handed to the
                        // override together with its Tag attribute.
                        if (r.Name == "ComplexProperties")
                        {
                            string tag = r.GetAttribute("Tag");
                            ReadComplexProperties(r, tag);
                        }
                        else if (r.Name == "Control")
                        {
                            // Each child is described by its type, its assembly and the name it
                            // was saved under.
                            string className = r.GetAttribute("Type");
                            string asmName = r.GetAttribute("Assembly");
                            string oldName = r.GetAttribute("Name");

                            // Outside a designer, host is null and the factory-created control is
                            // used as is.
                            IDesignerHost host = (IDesignerHost)Container;

                            IUndoControl undo = null;
                            // All SVControls and TeltaNexContainers are handled the same way here
                            Control c = SerializationControlFactory.CreateControl(className, asmName);

                            // Instantiation
                            if (host != null)
                            {
                                // Instantiate the IDE Designed Control
                                Type t = c.GetType();
                                // Undo recording is switched on for the duration of this child's
                                // creation and loading, and switched off again after it is added
                                // and its widget assignment fixed up.
                                undo = (IUndoControl)host.GetService(typeof(IUndoControl));
                                undo.ChangeUndoProcessingFlag(true);
                                // When copying, the designer picks a new name. Otherwise the saved
                                // name is reused, with a numeric suffix added until it is unique.
                                // For example, if Button1 and Button1_1 exist, the child becomes
                                // Button1_2. An invalid saved name leaves the unsited factory
                                // control in use.
                                if (_copying)
                                {
                                    // The designer creates a new sited instance, which replaces
                                    // the one made by the factory.
                                    c = (Control)host.CreateComponent(t);
                                }
                                else
                                {
                                    INameCreationService nameSvc = (INameCreationService)host.GetService(typeof(INameCreationService));
                                    if (nameSvc.IsValidName(oldName))
                                    {
                                        string prefix = oldName;
                                        int suffix = 0;
                                        while (host.Container.Components[oldName] != null)
                                        {
                                            oldName = prefix + "_" + (++suffix);
                                        }
                                        c = (Control)host.CreateComponent(t, oldName);
                                    }
                                }
                            }

                            // if live, set live
                            if (c as ILiveControl != null)
                            {
                                ((ILiveControl)c).LiveControl = LiveControl;
                            }

                            // Load Properties
                            //  IHProSVControl
                            if (c is IHProSVControl)
                            {
                                // Value controls are loaded, given their deduplicated name unless
                                // copying, and then attached. The child reader consumes everything
                                // up to the child's closing Control tag.
                                IHProSVControl csvc = (IHProSVControl)c;
                                if (c is IXMLSerializableControl)
                                {
                                    if (_copying)
                                    {
                                        ((IXMLSerializableControl)c).CopyFromXml(r);
                                    }
                                    else
                                    {
                                        ((IXMLSerializableControl)c).FromXml(r);
                                    }
                                }
                                // CtrlName is set after loading, because the child's own FromXml
                                // does not apply the name.
                                if (c is IControlInfo && !_copying)
                                {
                                    ((IControlInfo)c).CtrlName = oldName;
                                }
                                // attach
                                csvc.Attach();
                            }
                            //  IHProContainer
                            else if (c is IHProContainer)
                            {
                                // Nested containers recurse through this same method. They are not
                                // attached here.
                                IHProContainer cont = (IHProContainer)c;
                                if (c is IXMLSerializableControl)
                                {
                                    if (_copying)
                                    {
                                        ((IXMLSerializableControl)c).CopyFromXml(r);
                                    }
                                    else
                                    {
                                        ((IXMLSerializableControl)c).FromXml(r);
                                    }
                                }
                                if (c is IControlInfo && !_copying)
                                {
                                    ((IControlInfo)c).CtrlName = oldName;
                                }
                                // no attach, the function will be called when the child controls are done being read
                            }
                            //  IHProOpaqueControl
                            else if (c is IXMLSerializableControl)
                            {
                                ((IXMLSerializableControl)c).FromXml(r);
                                // Other serializable controls are read with FromXml even during a
                                // copy. They receive the saved name only when not copying.
                                if (c is IControlInfo && !_copying)
                                {
                                    ((IControlInfo)c).CtrlName = oldName;
                                }
                            }

                            // The child is added only after its properties are loaded. A control
                            // matching none of the branches is still added, with its default
                            // properties.
                            Controls.Add(c);

                            // This is here for panel not table cell
                            if (c is TeltaNexSVControl && this is TeltaNexWidgetPanel)
                            {
                                // Widget panels remap widget assignments from the saved name to
                                // the child's actual name. When not copying, both names are the
                                // same deduplicated name.
                                TeltaNexWidgetPanel wp = (TeltaNexWidgetPanel)this;
                                TeltaNexSVControl svc = (TeltaNexSVControl)c;
                                if (_copying)
                                {
                                    wp.FixupWidgetAssignment(oldName, svc.CtrlName, svc);
                                }
                                else
                                {
                                    wp.FixupWidgetAssignment(oldName, oldName, svc);
                                }
                            }

                            // turn undo back on processing
                            if (undo != null)
                            {
                                // Undo recording is restored only when it was switched on, which
                                // happens only under a designer host.
                                undo.ChangeUndoProcessingFlag(false);
                            }

                            // Children are shown explicitly once they are fully loaded and
                            // parented.
                            c.Show();
                        }
                        else if (r.Name != "Dummy")
                        {
                            // Any other non-empty element except Dummy is remembered as a property
                            // name, waiting for its text node.
                            lastProperty = r.Name;
                        }
                    }
                }

                else if (r.NodeType == XmlNodeType.Text)
                {
                    // A text node is stored only if a property name is pending. The name is then
                    // cleared, so stray text is never paired with an earlier element.
                    if (!String.IsNullOrEmpty(lastProperty) && !transHT.Contains(lastProperty))
                    {
                        transHT.Add(lastProperty, r.Value);
                    }
                    lastProperty = "";
                }
                
                // only way to break
                else if (r.NodeType == XmlNodeType.EndElement && r.Name == "Control")
                {
                    // The loop ends at the first closing Control tag that reaches this level,
                    // which is the panel's own. Children's closing tags are consumed inside their
                    // own FromXml.
                    break;
                }
            }

            // Derived classes receive the collected values here. The base ignores them.
            ReadProperties(transHT);
            // Position and size are applied last. Size goes through the bounded setter, so a 0 by
            // 0 fallback is ignored.
            Location = pt;
            Size = size;
        }//end FromXml()


        /// <summary>
        /// Convert Our Proprietary Control's Properties to a Hashtable
        /// </summary>
        /// <param name="h"></param>
        public virtual void WriteProperties(Hashtable h)
        {
            // The double 2.0 formats as "2".
            h.Add("Version", Version.ToString());
        }

        /// <summary>
        /// Convert our Hashtable to Proprietary Controlor Support ConvertCustom property
        /// </summary>
        /// <param name="h"></param>
        public virtual void ReadProperties(Hashtable h)
        {
        }

        /// <summary>
        /// Read Complex Properties and add them to the proper class properties
        /// </summary>
        /// <param name="r"></param>
        public virtual void ReadComplexProperties(XmlTextReader r, string tag)
        {
        }

        /// <summary>
        /// Write all Complex Properties to the XMLTranslation
        /// </summary>
        /// <param name="w"></param>
        public virtual void WriteComplexProperties(XmlTextWriter w)
        {
        }
        
        /// <summary>
        /// Registers the original background image with the librarian if it has no handle yet,
        /// marks its handle, and then recurses into every child that also tracks images.
        /// </summary>
        public void MarkImages()
        {
            // A FILE resource is looked up only when an image exists but has no handle, for
            // example one assigned through BackgroundImage before registration.
            if (_backgroundImageOrig != null && _backgroundInfo.Handle == -1)
            {
                _backgroundInfo = ImageLibrarian.Instance.LookupResource(_backgroundImageOrig, ResType.FILE);
            }
            // If no image exists, Handle stays -1 and nothing is marked.
            if (_backgroundInfo.Handle != -1)
            {
                ImageLibrarian.Instance.MarkItem(_backgroundInfo.Handle);
            }
            foreach (Control ctrl in Controls)
            {
                if (ctrl is IImageInfoItem)
                {
                    ((IImageInfoItem)ctrl).MarkImages();
                }
            }
        }


        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        #region Base Properties (Show for Serialization)
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string HappyClassName
        {
            // Class name used by this panel's own serialization logic. Derived classes override
            // it.
            get { return "Panel"; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CtrlType
        {
            // This read only property is used to
            // get the control type name.  It 'might' be removed
            // in the future because all the given control names 
            // are stripped of the .Net defined namespace stuff
            // MessageBox.Show(button.CtrlType)  should result in
            // a box with "TeltaNexButton" in it.  This is placed here
            // to support viewing of the control
            get
            {
                // Returns the last dot-separated segment of the full type name. For example,
                // TELTANEX.VALRIBEX.Controls.TeltaNexPanel gives TeltaNexPanel.
                string s = GetType().ToString();
                string[] a = s.Split('.');
                if (a.Length > 0)
                    return a[a.Length - 1];
                return "";
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CtrlName
        {
            get
            {
                // In the designer, the site name is the name the user sees, so it takes priority
                // over Name.
                if (Site != null)
                {
                    return Site.Name;
                }
                else
                {
                    return Name;
                }
            }
            set
            {
                if (Site != null)
                {
                    // Both the site name and Name are set, so the two stay in step.
                    Site.Name = value;
                }
                Name = value;
            }
        }
        #endregion

        //!! NOTE::: >>>>> IF you want extra properties appearing in the Contextual property panel
        //!! NOTE::: >>>>> then you would add a custom Properties to this class!

        #region Custom Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual double Version
        {
            // Written into PanelProperties by WriteProperties. Derived classes can override it.
            get { return 2.0; }
        }

        [Category("\t\t\t\t\t\t\tGeneral")]
        [PropertyOrder(100)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Editor("TELTANEX.VALRIBEX.Controls.PanelInfoEditor", typeof(UITypeEditor))]
        [TypeConverter(typeof(PanelInfoConverter))]
        [DisplayName("Control Info")]
        [Description("Control Information")]
        public TeltaNexPanel ControlInfo
        {
            // Hands the panel itself to the PanelInfo editor and converter. Assignments are
            // ignored.
            get { return this; }
            set { }
        }

        // Live Control 
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool LiveControl
        {
            // FromXml copies this flag onto every child implementing ILiveControl.
            get { return _LiveControl; }
            set { _LiveControl = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Guid ParentID
        {
            // Read-only. It changes only when FromXml restores it.
            get { return _ParentID; }
        }


        #region Inherited Property Overrides
        /****************************************
         * INHERITED BASE PROPERTY OVERIDES
         * TO MAINTAIN PREV BEHAVIOR
         ************************************
         * These appear in the location 
         * where they were unordered prior
         * to this scheme.  The conversion
         * should therefore be compatible.
         * This was done to enhance the
         * UI.
         ****************************************/

        [DisplayName("Location")]
        [PropertyOrder(100)]
        [Description("The location of the top left corner of the control.")]
        [Category("Appearance")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point ControlLocation
        {
            get 
            {
                return Location; 
            }
            set
            {
                // In design mode, a move is rejected when the control's center would leave its
                // parent. With Width 100, X -60 gives a center of -10 and is refused, while X -40
                // gives 10 and is accepted. Outside design mode, every value is applied.
                bool allowed = true;

                if (DesignMode)
                {
                    // Width / 2 is integer division before the float conversion, so an odd width
                    // rounds down.
                    float middleX = value.X + Width / 2;
                    float middleY = value.Y + Height / 2;
                    
                    if (middleX < 0 || middleY < 0)
                        allowed = false;
                    else if (Parent != null)
                    {
                        if (middleX > Parent.Width ||
                            middleY > Parent.Height)
                            allowed = false;
                    }
                }

                if (allowed)
                {
                    Location = value;
                    InvalidateEx();
                }
            }
        }

        [Browsable(false)]
        public new Point Location
        {
            // Hidden from the property grid so that ControlLocation is the only browsable position
            // property.
            get { return base.Location; }
            set { base.Location = value; }
        }

        [Category("Appearance")]
        [PropertyOrder(110)]
        [DisplayName("Size")]
        [Description("The size of the control.")]
        [DefaultValue(typeof(System.Drawing.Size), "200,100")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Size ControlSize
        {
            // Sides must each be between 1 and 1999. For example, 2000 by 100 is ignored. The
            // dirty flag is set even when the value is rejected.
            get { return Size; }
            set
            {
                if (value.Height > 0 & value.Width > 0 & value.Height < 2000 & value.Width < 2000)
                {
                    Size = value;
                }
                _backgroundImageDirty = true;
            }
        }

        [Browsable(false)]
        public new Size Size
        {
            // Declared with new, so the bound applies only when Size is reached through this type.
            // Code holding a plain Control reference sets base.Size directly.
            get { return base.Size; }
            set
            {
                // prevent too big or small sizes that tend to crash gdi
                if (value.Height > 0 & value.Width > 0 & value.Height < 2000 & value.Width < 2000)
                {
                    base.Size = value;
                }
                _backgroundImageDirty = true;
            }

        }

        #endregion

        /******************************************************************
         * TELTANEX CONTROL FIXED PROPERTIES
         * *********************************
         * these appear in a defined lcoation
         * so that people can see them easily
         * and easily mirror their functionality,
         * it seemed the previous way of taking
         * the category and making it the header
         * just messed up the database representation
         * when we make a new one we can do this all
         * in a schema that is less messy.
         * *****************************************
         * CATEGORIES:
         * 
         * Appearance
         * 
         * Data
         * 
         * 
         * Layout
         * 
         * Misc
         * 
         * 
         * Behavior
         * 
         * 
         * Security
         * 
         *******************************************************************
         */
        [Category("Appearance")]
        [Description("The type of background fill.")]
        [DefaultValue(typeof(fPaintStyle), "SolidBrush")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Paint Style")]
        [PropertyOrder(120)]
        public fPaintStyle PaintStyle
        {
            // Like the other appearance setters, this stores the value, invalidates, and marks the
            // cached bitmap dirty so the next paint rebuilds it.
            get { return _paintStylePick; }
            set
            {
                _paintStylePick = value;
                InvalidateEx();
                _backgroundImageDirty = true;
            }
        }

        [Category("Appearance")]
        [Description("The direction a color gradient will flow.")]
        [DefaultValue(typeof(LinearGradientMode), "Horizontal")]
        [DisplayName("Gradient Mode")]
        [PropertyOrder(130)]
        public LinearGradientMode GradientMode
        {
            get { return _linearGradientMode; }
            set
            {
                _linearGradientMode = value;
                InvalidateEx();
                _backgroundImageDirty = true;
            }
        }

        [Browsable(false)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }


        [Category("Appearance")]
        [Description("The background color when in SolidBrush style")]
        [DisplayName("Background Color")]
        [PropertyOrder(140)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                InvalidateEx();
                _backgroundImageDirty = true;
            }
        }

        [Category("Appearance")]
        [Description("The starting color of a gradient fill.")]
        [DisplayName("Gradient Color Start")]
        [PropertyOrder(150)]
        public Color GradientColorStart
        {
            get { return _colorLeft; }
            set
            {
                _colorLeft = value;
                InvalidateEx();
                _backgroundImageDirty = true;
            }
        }

        [Category("Appearance")]
        [Description("The ending color of a gradient fill.")]
        [DisplayName("Gradient Color End")]
        [PropertyOrder(160)]
        public Color GradientColorEnd
        {
            get { return _colorRight; }
            set
            {
                _colorRight = value;
                InvalidateEx();
                _backgroundImageDirty = true;
            }
        }

        [Category("Appearance")]
        [Description("USE ONLY in DevStudio Not in SystemArchitect.")]
        [DisplayName("BackgroundImage")]
        [PropertyOrder(170)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(UITypeEditor))]
        public override Image BackgroundImage
        {
            // The getter returns the original image, not the composite cached bitmap that
            // base.BackgroundImage holds.
            get { return _backgroundImageOrig; }
            set
            {
                _backgroundImageOrig = value;
                // Every assignment registers the image with the librarian as a FILE resource and
                // replaces _backgroundInfo with the result.
                _backgroundInfo = ImageLibrarian.Instance.LookupResource(_backgroundImageOrig, ResType.FILE);
                InvalidateEx();
                _backgroundImageDirty = true;
            }
        }

        [Category("Appearance")]
        [Description("The image to display in the background.")]
        [DisplayName("Background Image")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [PropertyOrder(180)]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(UITypeEditor))]
        [TypeConverter(typeof(ImageInfoConverter))]
        public ImageInfoItem BackgroundImageInfo
        {
            get
            {
                return _backgroundInfo;
            }
            set
            {
                // Null is replaced with an empty item, so ToXml and MarkImages can read Handle
                // afterwards.
                if (value == null)
                {
                    _backgroundInfo = new ImageInfoItem();
                }
                else
                {
                    _backgroundInfo = value;
                }
                _backgroundImageOrig = _backgroundInfo.Image;
                InvalidateEx();
                _backgroundImageDirty = true;
            }
        }

      
        [Category("Appearance")]
        [Description("The way to draw the background image.")]
        [DefaultValue(typeof(ImageLayout), "Tile")]
        [DisplayName("Background Image Layout")]
        [PropertyOrder(185)]
        public override ImageLayout BackgroundImageLayout
        {
            // CreateBackgroundImage reads this layout when drawing the original image into the
            // cached bitmap.
            get { return base.BackgroundImageLayout; }
            set
            {
                base.BackgroundImageLayout = value;
                InvalidateEx();
                _backgroundImageDirty = true;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool BackgroundImageTiled
        {
            // Always reports false, and assignments are ignored.
            get { return false; }
            set
            {
            }
        }

        [Browsable(false)]
        [Obsolete("The BorderStyle property is wrong use the Border3DStyle instead! Please")]
        public new BorderStyle BorderStyle
        {
            // Hidden and marked obsolete. Painting uses Border3DStyle through DrawDecorations and
            // never this value.
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        [Category("Appearance")]
        [Description("The border style to be used.")]
        [DefaultValue(typeof(Border3DStyle), "Etched")]
        [DisplayName("Border Style")]
        [PropertyOrder(190)]
        public Border3DStyle Border3DStyle
        {
            get { return _borderStyle; }
            set
            {
                // The dirty flag is not set here, because the border is drawn fresh on every paint
                // rather than stored in the cached bitmap.
                _borderStyle = value;
                InvalidateEx();
            }
        }

        [Category("Appearance")]
        [Description("If 'True', the selected border type will be drawn around the panel.")]
        [DisplayName("Draw Border")]
        [PropertyOrder(200)]
        [TeltaNexRefreshPropertyGridOnChanged]
        public bool BorderDraw
        {
            get { return _borderDraw; }
            set
            {
                // Turning the border on turns rounded corners off, and the grid attribute
                // refreshes the grid so both properties show the change.
                _borderDraw = value;
                if (_borderDraw)
                {
                    _rounded = false;
                }
                InvalidateEx();
                _backgroundImageDirty = true;
            }
        }

        [Category("Appearance")]
        [Description("The corners of the panel will be rounded if set to 'True'.")]
        [DisplayName("Rounded Corners")]
        [DefaultValue(false)]
        [PropertyOrder(210)]
        [TeltaNexRefreshPropertyGridOnChanged]
        public bool Rounded
        {
            get { return _rounded; }
            set
            {
                // Turning rounded corners on turns the border off, mirroring BorderDraw.
                _rounded = value;
                if (_rounded)
                {
                    _borderDraw = false;
                }
                InvalidateEx();
                _backgroundImageDirty = true;
            }
        }

        [Category("Appearance")]
        [Description("The radius of the corners.")]
        [DefaultValue(25)]
        [DisplayName("Corner Radius")]
        [PropertyOrder(220)]
        public int Radius
        {
            get { return _radius; }
            set
            {
                // The radius must be positive and less than half the smaller side, using integer
                // division. At 200 by 100 the limit is 50, so 49 is accepted and 50 is silently
                // ignored.
                int extreme = Width > Height ? Height : Width;
                if (value > 0 & value < extreme / 2)
                {
                    _radius = value;
                    InvalidateEx();
                    _backgroundImageDirty = true;
                }
            }
        }

        [Category("Appearance")]
        [Description("If Tab Stop is set to True, determines the position of the control in the tab order.")]
        [DefaultValue(0)]
        [DisplayName("Tab Index")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [PropertyOrder(500)]
        public int TabIndexUser
        {
            // Forwards to TabIndex. It is listed in FactoryHiddenProperties.
            get { return TabIndex; }
            set { TabIndex = value; }
        }

        [Category("Appearance")]
        [Description("Specifies whether the control appears in the tab order")]
        [DefaultValue(true)]
        [DisplayName("Tab Stop")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [PropertyOrder(510)]
        public bool TabStopUser
        {
            get { return TabStop; }
            set { TabStop = value; }
        }
        #endregion

        #region Runtime Properties
        [Browsable(false)]
        public bool InDevStudioMode
        {
            // True only when the designer is active and the application reports InCodeDom.
            get { return DesignMode && TeltaNexApplication.InCodeDom; }
        }

        [Browsable(false)]
        public ControlConvertCustom ConvertToCustomAction
        {
            // Read by the parent's ToXml to choose between writing, skipping or converting this
            // panel.
            get { return _convertCustom; }
            set { _convertCustom = value; }
        }

        [Browsable(false)]
        public ConvertToCustom ConvertToCustomDelegate
        {
            get { return _convertCustomFunction; }
            set { _convertCustomFunction = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected string HelpLink
        {
            // Derived classes set their own page. ControlHelp builds the help topic from it.
            get { return _helpLink; }
            set { _helpLink = value; }
        }
        #endregion

        #region ISupportInitialize

        public void BeginInit()
        {
            // While set, bitmap rebuilding and transparent-background requests return early.
            _inInitialization = true;
        }

        public void EndInit()
        {
            // Clearing the flag does not itself mark the bitmap dirty or invalidate.
            _inInitialization = false;
        }
        #endregion

        #region Designer Support
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            // Added on each parent change, but only if no verb named Help exists yet, so repeated
            // re-parenting does not add duplicate menu entries.
            IDesignerHost host = Container as IDesignerHost;
            if (host != null)
            {
                IDesigner designer = host.GetDesigner(this);
                if (designer != null)
                {
                    bool foundHelp = false;
                    #region Look for existing Help "verb"
                    if (designer.Verbs != null)
                    {
                        foreach (DesignerVerb verb in designer.Verbs)
                        {
                            if (verb.Text == "Help")
                            {
                                foundHelp = true;
                                break;
                            }
                        }
                    }
                    #endregion

                    if (!foundHelp)
                    {
                        designer.Verbs.Add(new DesignerVerb("Help", new EventHandler(ControlHelp)));
                    }
                }
            }
        }//end OnParentChanged()

        private void ControlHelp(object sender, EventArgs e)
        {
            // Opens the panel's page inside the compiled help file, in the application's help
            // namespace.
            Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/" + _helpLink);
        }
        #endregion


        #region Event Handlers
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Visibility, size and location changes all make the cached background stale, because
            // transparent areas are copied from the parent at the panel's current position and
            // size. The parent is invalidated so the area the panel covered or uncovered is
            // repainted.
            _backgroundImageDirty = true;
            if (Parent != null)
            {
                Parent.Invalidate();
            }
        }//end OnVisibleChanged()

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            _backgroundImageDirty = true;
            if (Parent != null)
            {
                Parent.Invalidate();
            }
        }//end OnSizeChanged()

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            _backgroundImageDirty = true;
            if (Parent != null)
            {
                Parent.Invalidate();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // When the hosting custom control panel hides the cursor, entering increments its
            // counter and hides the cursor. OnMouseLeave undoes both, so the two must stay paired.
            CustomControlPanel cp = ParentForm as CustomControlPanel;
            if (cp != null && cp.HideCursor)
            {
                cp.HideCursorCount += 1;
                Cursor.Hide();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            CustomControlPanel cp = ParentForm as CustomControlPanel;
            if (cp != null && cp.HideCursor)
            {
                cp.HideCursorCount -= 1;
                Cursor.Show();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
        	// If a focused child is a slider, the base handling is skipped. The panel then neither
        	// scrolls nor raises MouseWheel, so its dirty-marking handler is not called.
        	foreach(Control ctrl in Controls)
        	{
        		if(ctrl.Focused && ctrl is TeltaNexSlider)
        		{
        			return;
        		}
        	}
            base.OnMouseWheel(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Clicking the panel's own area takes focus away from any focused child.
            base.OnMouseClick(e);

            foreach (Control c in Controls)
            {
                if (c.Focused)
                {
                    Focus();
                }
            }
        }
        #endregion

        #region Drawing

        /// <summary>
        /// Left empty because the cached bitmap drawn in DrawFast covers the whole client area.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // We handle the drawing of the background down in our DrawFast.
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The clip rectangle is stored for DrawFast, which limits child drawing to the damaged
            // area.
            _paintClipRect = e.ClipRectangle;
            DrawFast(e.Graphics);
        }

        /// <summary>
        /// Renders through a temporary premultiplied 32-bit bitmap and copies it unscaled onto the
        /// target. Both temporaries are disposed afterwards.
        /// </summary>
        public void Draw(Graphics gr)
        {
            //Our Draw function doesn't support nonopaque colors
            //We'll fake it here with an offscreen image
            Bitmap offscreenImage = new Bitmap(Width,Height,PixelFormat.Format32bppPArgb);
            Graphics offscreenGraphic = Graphics.FromImage(offscreenImage);

            DrawFast(offscreenGraphic);

            gr.DrawImageUnscaled(offscreenImage, 0, 0, Width, Height);
            offscreenGraphic.Dispose();
            offscreenImage.Dispose();
        }

        /// <summary>
        /// Rebuilds the cached bitmap only when dirty, then draws it, then the border, and then,
        /// outside design mode, the child controls through the helper.
        /// </summary>
        public void DrawFast(Graphics gr)
        {
            if (_backgroundImageDirty)
            {
                _backgroundImageDirty = false;
                CreateBackgroundImage(_backgroundImageOrig);
            }

            gr.DrawImageUnscaled(base.BackgroundImage, ClientRectangle);

            DrawDecorations(gr);


            if (!DesignMode)
            {
                IHProContainerHelper.DrawChildControls(gr, _paintClipRect, Controls);
            }
        }

        /// <summary>
        /// Derived classes override this to add drawing on top of the cached background. The base
        /// draws only the optional 3D border over the full bounds.
        /// </summary>
        protected virtual void DrawDecorations(Graphics gr)
        {
            if (_borderDraw)
            {
                ControlPaint.DrawBorder3D(gr, 0, 0, Width, Height, _borderStyle);
            }
        }

        #endregion

        #region Helper Functions
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle ControlRectangle
        {
            get
            {
                // Left and Top are in the parent's coordinates, so the rectangle is the panel's
                // bounds within its parent.
                return new Rectangle(Left, Top, Width, Height);
            }
        }

        /// <summary>
        /// Every repaint request in this class goes through here, so derived classes can widen or
        /// redirect invalidation.
        /// </summary>
        public virtual void InvalidateEx()
        {
            Invalidate();
        }

        private GraphicsPath PanelPathRounded()
        {
            // The radius shrinks when the corners cannot fit. At 100 by 40 with radius 25:
            // innerRadius = 40 - 50 - 2 = -12, so r = 25 - 6 = 19, diameter = 36 and diamAdjusted
            // = 38. At 100 by 60, innerRadius is 8, so r stays 25 and diameter is 48.
            int innerRadius = Math.Min(Height, Width) - (2 * _radius) - 2;
            int r = _radius;
            if (innerRadius < 0)
            {
                r += (innerRadius / 2);
                if (r < 1)
                {
                    r = 1;
                }
            }

            int diameter = (r) * 2 - 2;
            if (diameter < 1)
            {
                diameter = 1;
            }
            int diamAdjusted = diameter + 2;

            GraphicsPath p = new GraphicsPath();
            // The path starts at the middle of the left edge, runs up, then arcs through the four
            // corners clockwise and comes back down. The 1 and 2 pixel offsets keep the outline
            // inside the bitmap edges.
            p.AddLine(1, Height / 2, 1, r + 2);
            p.AddArc(1, 1, diameter, diameter, 180, 90);
            p.AddArc(Width - (diamAdjusted), 1, diameter, diameter, 270, 90);
            p.AddArc(Width - (diamAdjusted), Height - diamAdjusted, diameter, diameter, 0, 90);
            p.AddArc(1, Height - diamAdjusted, diameter, diameter, 90, 90);
            p.AddLine(1, Height - 2 - r, 1, Height / 2);
            return p;
        }
        #endregion

        #region ContainerHelper
        /// <summary>
        /// The type tests are ordered so that a child implementing both interfaces is treated as a
        /// container and recurses, rather than being attached as a value control.
        /// </summary>
        public void AttachControls(Storage.Object obj)
        {
            foreach (Control c in Controls)
            {
                // these case statements are ordered in hierarchy
                if (c is IHProContainer)
                {
                    IHProContainer container = (IHProContainer)c;
                    container.AttachControls(obj);
                }
                else if (c is IHProSVControl)
                {
                    IHProSVControl svc = (IHProSVControl)c;
                    svc.Attach(obj);
                }
            }
        }

        public Control FindChildControl(string name)
        {
            // Depth-first search: each child is matched by site name or by Name before its own
            // children are searched. The first match in Controls order wins.
            foreach (Control c in Controls)
            {
                if (c.Site != null)
                {
                    if (c.Site.Name == name)
                    {
                        return c;
                    }
                }
                if (c.Name == name)
                {
                    return c;
                }

                if (c is IHProContainer)
                {
                    IHProContainer container = (IHProContainer)c;
                    Control cretVal = container.FindChildControl(name);
                    if (cretVal != null)
                    {
                        return cretVal;
                    }
                }
            }
            return null;
        }

        public IHProContainer FindChildContainer(string parentID)
        {
            foreach (Control c in Controls)
            {
                if (c is IHProContainer)
                {
                    IHProContainer container = (IHProContainer)c;
                    // Compares against the Guid's default string form, the same form ToXml writes.
                    // The comparison is case-sensitive, so IDs in another format or case will not
                    // match.
                    if (parentID.Equals(container.ParentID.ToString()))
                    {
                        return container;
                    }

                    container = container.FindChildContainer(parentID);
                    if (container != null)
                    {
                        return container;
                    }
                }
            }
            return null;
        }
        #endregion

        #region IHiddenProperties
        // IHiddenProperties Interface - Hides the properties.
        // The names are defined in string format because the
        // definitions are anal about exposing these properties
        // If they aren't exposed to the general control, then
        // when they are unavailable to us as well
        public virtual ArrayList HiddenProperties
        {
            // A new list is built on every read, so callers can change it without affecting the
            // panel.
            get
            {
                // These are <hidden> by default and 
                // <shown> if the hidden property names don't show them
                ArrayList ht = new ArrayList
                {
                    "AccessibleDescription",
                    "AccessibleName",
                    "AccessibleRole",
                    "Cursor",
                    "Font",
                    "AllowDrop",
                    "ContextMenu",
                    "Enabled",
                    "ImeMode",
                    "Visible",
                    "DataBindings",
                    "Tag",
                    "CausesValidation",
                    "RightToLeft",
                    "Anchor",
                    "AutoScroll",
                    "AutoScrollMargin",
                    "AutoScrollMinSize",
                    "DockPadding",
                    "Dock",
                    "Locked",
                    "Modifiers",
                    "AutoSize",
                    "AutoSizeMode",
                    "Margin",
                    "MaximumSize",
                    "MinimumSize",
                    "Padding",
                    "UseWaitCursor",
                    "ContextMenuStrip",
                    "BackgroundImage",
                    "BackgroundImageTiled",
                    "DrawGrid",
                    "SnapToGrid",
                    "GridSize",
                    "HiddenProperties",
                    "FactoryHiddenProperties",
                    "DynamicHiddenProperties",
                    "CtrlName",
                    "CtrlType",
                    "LiveControl",
                    "Version",
                    "TabStop",// hidden from base
                    "TabIndex" // hidden from base
                };
                return ht;
            }
        }

        /// <summary>
        /// Property names hidden regardless of the other lists. IsHiddenProperty does not consult
        /// this list.
        /// </summary>
        public virtual ArrayList FactoryHiddenProperties
        {
            get
            {
                // These are <hidden> by default regardless
                // of their presence in the other hidden property
                // arrays.  We assign them dynamically depending
                // upon whether we are in DevStudio or Architect
                // mode.  In the past we had no way of hiding
                // these properties dynamically, so there presence
                // kept items like BackgroundImageTiled from showing
                // when necessary in Architect while hiding it for
                // DevStudio.  This has now been resolved by anding
                // the inclusion of these properties at designMode
                // in the container designer.
                //
                ArrayList ht = new ArrayList
                {
                    "DrawGrid",
                    "SnapToGrid",
                    "GridSize",
                    "BackgroundImageInfo",
                    "HiddenProperties",
                    "FactoryHiddenProperties",
                    "DynamicHiddenProperties",
                    "TabStopUser",
                    "TabIndexUser"
                };
                return ht;
            }
        }

        public virtual System.Collections.ArrayList DynamicHiddenProperties
        {
            get
            {
                // Empty here. Derived classes can override it to return names that depend on
                // state.
                ArrayList ht = new ArrayList();
                return ht;
            }
        }

        public bool IsHiddenProperty(string propertyName)
        {
            // Checks only HiddenProperties, by exact case-sensitive name.
            foreach (string s in HiddenProperties)
            {
                if (s == propertyName)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region FormWalker
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Form ParentForm
        {
            get
            {
                // Walks up the parent chain and returns the first Form found, or null if none.
                // OnMouseEnter and OnMouseLeave use it to find the custom control panel.
                for (Control p = Parent; p != null; p = p.Parent)
                {
                    if (p is Form)
                    {
                        return (Form)p;
                    }
                }
                return null;
            }
        }

        public void WalkForm(FormWalkerCallback cb, object args)
        {
            // The traversal itself is done by the shared helper over this panel's children.
            IHProContainerHelper.WalkForm(Controls, cb, args);
        }
        #endregion

        #region RegionButton
        /******************************
        nasty code used to
        Route a mouse click from a button sender to all the
        buttons that it is over, so that each button
        can figure out that the button that sent the click
        was the one the button user clicked on
        *******************************/
        public void RouteMouseEvent(IHProRegionButton sender, MouseEventArgs e, RoutedMouseEvent eventType)
        {
            // Routing is done by the shared helper over this panel's children.
            IHProContainerHelper.RouteMouseEvent(Controls, sender, e, eventType);
        }

        public void RouteMouseMove(IHProRegionButton sender, MouseEventArgs e)
        {
            // The field is passed by reference so the helper can record which control the pointer
            // is over between calls. RouteMouseLeave then uses that same record.
            IHProContainerHelper.RouteMouseMove(Controls, sender, e, ref _lastCtrlUnderRegionControl);
        }

        public void RouteMouseLeave(EventArgs e)
        {
            IHProContainerHelper.RouteMouseLeave(e, ref _lastCtrlUnderRegionControl);
        }
        #endregion

        #region TeltaNexAddressBumpable

        public virtual void BumpAddress(int bumpAmount, BumpType type)
        {
            // Forwards the bump to each child that supports it. Child containers pass it on to
            // their own children.
            IHProAddressBumpable bumpable;
            foreach (Control child in Controls)
            {
                bumpable = child as IHProAddressBumpable;
                if (bumpable != null)
                {
                    bumpable.BumpAddress(bumpAmount,type);
                }

            }
        }

        #endregion

        void TeltaNexPanel_Scroll(object sender, ScrollEventArgs e)
        {
            // Scrolling moves the visible client area, so the cached background is rebuilt on the
            // next paint.
            _backgroundImageDirty = true;
            InvalidateEx();
        }

        void TeltaNexPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            _backgroundImageDirty = true;
            InvalidateEx();
        }


        private void CreateBackgroundImage(Image img)
        {
            // Skipped during initialization, so neither a bitmap is built nor children reset.
            if (_inInitialization)
            {
                return;
            }



            // A zero side cannot back a bitmap, so the cached image is released and
            // base.BackgroundImage left null.
            if (Height == 0 || Width == 0)
            {
                Image staleBackground = base.BackgroundImage;
                base.BackgroundImage = null;
                if (staleBackground != null)
                {
                    staleBackground.Dispose();
                }
                return;
            }

            Bitmap bitmap;
            Image oldBackground = null;
            // The existing cache bitmap is reused when its size still matches, which saves an
            // allocation on every repaint. Otherwise a new premultiplied bitmap is made, and the
            // old one is disposed once the new one is in place.
            if (base.BackgroundImage != null && base.BackgroundImage.Height == Height && base.BackgroundImage.Width == Width)
            {
                bitmap = (Bitmap)base.BackgroundImage;
            }
            else
            {
                oldBackground = base.BackgroundImage;
                bitmap = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb);
            }


            // Every step below draws into the cached bitmap, not onto the screen.
            Graphics gr2 = Graphics.FromImage(bitmap);

            if (_paintStylePick == fPaintStyle.GradientBrush)
            {
                // If either color is not fully opaque, the parent's background under the panel is
                // copied in first, so the gradient blends over it.
                if (_colorRight.A < 255 || _colorLeft.A < 255)
                {
                    ParentPaintHelper(bitmap);
                }

                // The gradient is skipped only when both colors equal Color.Transparent.
                if (_colorRight != Color.Transparent || _colorLeft != Color.Transparent)
                {
                    LinearGradientBrush myBrush = new LinearGradientBrush(ClientRectangle, _colorLeft, _colorRight, _linearGradientMode);
                    // For rounded corners, the parent background is painted under the corners so
                    // they show the parent. The shape is filled antialiased, outlined in
                    // ForeColor, and then set as the clip, so the image drawn below stays inside
                    // the rounded shape.
                    if (_rounded)
                    {
                        ParentPaintHelper(bitmap);
                        GraphicsPath p = PanelPathRounded();
                        SmoothingMode oldMode = gr2.SmoothingMode;
                        gr2.SmoothingMode = SmoothingMode.AntiAlias;
                        gr2.FillPath(myBrush, p);
                        gr2.DrawPath(new Pen(ForeColor), p);
                        gr2.SmoothingMode = oldMode;
                        gr2.SetClip(p);
                        p.Dispose();
                    }
                    else
                    {
                        gr2.FillRectangle(myBrush, ClientRectangle);
                    }
                    myBrush.Dispose();
                }
            }
            else
            {
                // Any style other than GradientBrush uses BackColor, following the same
                // transparency and rounding steps as the gradient branch.
                if (BackColor.A < 255)
                {
                    ParentPaintHelper(bitmap);
                }

                if (BackColor != Color.Transparent)
                {
                    SolidBrush myBrush = new SolidBrush(BackColor);
                    if (_rounded)
                    {
                        ParentPaintHelper(bitmap);
                        GraphicsPath p = PanelPathRounded();
                        SmoothingMode oldMode = gr2.SmoothingMode;
                        gr2.SmoothingMode = SmoothingMode.AntiAlias;
                        gr2.FillPath(myBrush, p);
                        gr2.DrawPath(new Pen(ForeColor), p);
                        gr2.SmoothingMode = oldMode;
                        gr2.SetClip(p);
                        p.Dispose();
                    }
                    else
                    {
                        gr2.FillRectangle(myBrush, ClientRectangle);
                    }
                    myBrush.Dispose();
                }
            }

            // The original image is drawn over the fill using the current layout. If corners are
            // rounded, it is clipped to the rounded path.
            if (img != null)
            {
                IHProContainerHelper.DrawBackgroundImageIntoGraphic(gr2, img, BackgroundImageLayout, ClientRectangle);
            }

            // The new bitmap is installed before the old one is disposed, so base.BackgroundImage
            // never refers to a disposed image.
            base.BackgroundImage = bitmap;
            if (oldBackground != null)
            {
                oldBackground.Dispose();
            }


            // The clip is cleared and the graphics disposed only after the bitmap has been
            // installed.
            gr2.ResetClip();
            gr2.Dispose();

            // Child containers copy their transparent areas from this bitmap, so each one is told
            // to rebuild its own on its next paint.
            foreach (Control child in Controls)
            {
                if (child is IHProContainer)
                {
                    IHProContainer childCont = (IHProContainer)child;
                    childCont.CreateBackgroundImage_Reset();
                }
            }
        }


        /// <summary>
        /// Fills the bitmap with what lies behind the panel, provided by a TeltaNexFormBase or
        /// container parent. For any other parent, the bitmap is left as it is.
        /// </summary>
        private void ParentPaintHelper(Bitmap preMultipliedImage)
        {
            if (Parent is TeltaNexFormBase)
            {
                TeltaNexFormBase hpform = (TeltaNexFormBase)Parent;
                hpform.PaintTransparentBackground(this, preMultipliedImage);
            }
            else if (Parent is IHProContainer)
            {
                IHProContainer hpcont = (IHProContainer)Parent;
                hpcont.PaintTransparentBackground(this, preMultipliedImage);
            }

        }

        /// <summary>
        /// Called by a parent container after it rebuilds its own bitmap, because this panel's
        /// transparent parts were copied from it.
        /// </summary>
        public void CreateBackgroundImage_Reset()
        {
            _backgroundImageDirty = true;
            InvalidateEx();
        }

        /// <summary>
        /// Copies the part of this panel's cached background that lies under the given child into
        /// the child's bitmap. Requests for controls that are not direct children are ignored.
        /// </summary>
        public void PaintTransparentBackground(Control ctrl, Bitmap bm)
        {
            if (_inInitialization)
            {
                return;
            }

            int ctrlIndex = Controls.IndexOf(ctrl);
            if (ctrlIndex == -1)
            {
                return;
            }

            // The cached bitmap is brought up to date first, so the child copies current pixels.
            if (_backgroundImageDirty)
            {
                _backgroundImageDirty = false;
                CreateBackgroundImage(_backgroundImageOrig);
            }

            Graphics gr2 = Graphics.FromImage(bm);

            if (base.BackgroundImage != null)
            {
                // Despite their names, the first rectangle is the destination and the second the
                // source. For a child at (30,20) sized 50 by 40, panel pixels from x 30 to 80 and
                // y 20 to 60 land at the origin of the child's bitmap.
                Rectangle srcRect = new Rectangle(0, 0, bm.Width, bm.Height);
                Rectangle trgRect = new Rectangle(ctrl.Left, ctrl.Top, bm.Width, bm.Height);
                gr2.DrawImage(base.BackgroundImage, srcRect, trgRect, GraphicsUnit.Pixel);
            }
            // Only when the transparency preference is on are sibling controls drawn into the
            // child's bitmap, with the child's index passed to the helper.
            if (TeltaNexApplication.Preferences != null && TeltaNexApplication.Preferences.EnableControlTransparency)
            {
                IHProContainerHelper.DrawChildControlsDesignTime(gr2, ctrl, ctrlIndex, Controls);
            }
            gr2.Dispose();
        }


        public void UpdateOverlayingControls(Control cc)
        {
            // The work is done by the shared helper over this panel's children.
            IHProContainerHelper.UpdateOverlayingControls(Controls, cc);
        }

        #region IAlignable
        public int Compare(IAlignable<Point> other, LayoutAxis axis, LayoutOrder order, bool useAnchorPoints)
        {
            // With anchor points, the designer's primary selection is used as the reference.
            // Otherwise the two locations are compared along the given axis and order.
            if (useAnchorPoints)
            {
                ISelectionService svc = GetService(typeof(ISelectionService)) as ISelectionService;
                return TeltaNexControl.SelectionCompare(svc.PrimarySelection, this, other, axis, order);
            }
            return TeltaNexControl.PointCompare(this.Location, other.Location, axis, order);
        }
        /// <summary>
        /// Explicit interface access to the same child collection that the helpers iterate.
        /// </summary>
        System.Windows.Forms.Control.ControlCollection IHProContainer.Controls
        {
            get
            {
                return Controls;
            }
        }

        #endregion

        #region IDrawControl Members

        /// <summary>
        /// The IDrawControl and IAlignable members map directly onto the control's own bounds.
        /// </summary>
        int IDrawControl.Left
        {
            get
            {
                return Left;
            }
            set
            {
                Left = value;
            }
        }

        int IDrawControl.Top
        {
            get
            {
                return base.Top;
            }
            set
            {
                Top = value;
            }
        }

        int IDrawControl.Width
        {
            get
            {
                return Width;
            }
            set
            {
                Width = value;
            }
        }

        int IDrawControl.Height
        {
            get
            {
                return Height;
            }
            set
            {
                Height = value;
            }
        }
        int IAlignable<Point>.Width
        {
            get
            {
                return Width;
            }
        }
        int IAlignable<Point>.Height
        {
            get
            {
                return Height;
            }
        }
        Point IAlignable<Point>.AlignmentOriginOffset
        {
            // Alignment uses the top-left corner as the origin, with no offset.
            get { return Point.Empty; }
        }
        Point IAlignable<Point>.AlignmentSize
        {
            // Width and height are packed into a Point, as the interface's type parameter
            // requires.
            get { return new Point(Width, Height); }
        }
        #endregion

    }

}//end namespace
