/*
 * Declares the state of a Windows Forms window that hosts a design surface for editing a custom
 * control panel. The state covers a design-surface manager, a designer host, a service container
 * and the panel's own services, the context-menu items for editing, layout and ordering commands,
 * and flags and buffers for deletion, undo, property copying and pending change records. The form
 * implements IServiceContainer and IServiceProvider, so it can act as a service source itself. It
 * also implements menu, undo, edit-command and Point-based layout interfaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime;
using System.Windows.Forms;
using System.Xml.Serialization;
using TELTANEX.VALRIBEX.Components.Services;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Storage;
namespace TELTANEX.VALRIBEX.Components
{
    public partial class ControlPanelForm : Form, IServiceContainer, IServiceProvider, TELTANEX.VALRIBEX.Components.Interfaces.ISupportMenu, TELTANEX.VALRIBEX.Controls.IUndoControl, IEditCommands, TELTANEX.VALRIBEX.Controls.ISupportLayout<Point>
    {
        /// <summary>
        /// Integer codes for the kinds of recorded change, numbered 0 to 12. Each value is
        /// distinct, so a code maps back to exactly one kind, and any new kind needs an unused
        /// number.
        /// </summary>
        private const int CUSTOMPANEL_COMPLEX = 0;
        private const int CUSTOMPANEL_UNDOCREATE = 1;
        private const int CUSTOMPANEL_UNDODELETE = 2;
        private const int CUSTOMPANEL_UNDOMOVE = 3;
        private const int CUSTOMPANEL_UNDOSIZE = 4;
        private const int CUSTOMPANEL_UNDOPROPERTYCHANGE = 5;
        private const int CUSTOMPANEL_UNDOLOCATION = 6;
        private const int CUSTOMPANEL_UNDOZORDER = 7;
        private const int CUSTOMPANEL_UNDODESIGNERCHANGE = 8;
        private const int CUSTOMPANEL_UNDOMORPH = 9;
        private const int CUSTOMPANEL_UNDOPROPERTIESCHANGE = 10;
        /// <summary>
        /// Unlike its neighbours, this name has no UNDO prefix, yet it draws from the same sequence
        /// of numbers.
        /// </summary>
        private const int CUSTOMPANEL_SVATTACH = 11;
        private const int CUSTOMPANEL_UNDOGROUP = 12;
        /// <summary>
        /// Holds components owned by the form, following the usual Windows Forms designer pattern
        /// of disposing them together with the form.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// There are two separate menus, one for the panel and one for controls. Items with Panel
        /// or Control in their names belong with each.
        /// </summary>
        private ContextMenuStrip panelContextMenuStrip;
        private ContextMenuStrip controlsContextMenuStrip;
        private ToolStripMenuItem cutToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem importFromClipboardControlToolStripMenuItem;
        private ToolStripMenuItem duplicateToolStripMenuItem;
        private ToolStripMenuItem duplicateSpecialToolStripMenuItem;
        private ToolStripMenuItem groupToolStripMenuItem;
        private ToolStripMenuItem ungroupToolStripMenuItem;
        private ToolStripMenuItem morphToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem readdressToolStripMenuItem;
        private ToolStripMenuItem editParametersToolStripMenuItem;
        private ToolStripMenuItem removeParametersToolStripMenuItem;
        private ToolStripMenuItem attachAlertInfoToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem collaborateToolStripMenuItem;
        private ToolStripMenuItem customScaleToolStripMenuItem;
        private ToolStripMenuItem makeLabelToolStripMenuItem;
        private ToolStripMenuItem regionVertexToolStripMenuItem;
        private ToolStripSeparator lastToolStripSeparator;
        private ToolStripMenuItem helpControlsToolStripMenuItem;
        private ToolStripMenuItem insertToolStripMenuItem;
        private ToolStripMenuItem pastePanelToolStripMenuItem;
        private ToolStripMenuItem pasteAsPanelToolStripMenuItem;
        private ToolStripMenuItem importFromClipboardAsPanelToolStripMenuItem;
        private ToolStripMenuItem helpPanelToolStripMenuItem;
        private ToolStripMenuItem copyVisualPropertoesToolStripMenuItem;
        private ToolStripMenuItem pasteVisualPropertiesStripMenuItem;
        private ToolStripMenuItem pasteControlToolStripMenuItem;
        private ToolStripMenuItem importFromClipboardAsControlToolStripMenuItem;
        private ToolStripMenuItem pasteAsControlToolStripMenuItem;
        private ToolStripSeparator verbsToolStripSeparator;
        private ToolStripMenuItem exportToClipboardToolStripMenuItem;
        private ToolStripMenuItem runPanelToolStripMenuItem;
        private ToolStripMenuItem insertControlsToolStripMenuItem;
        private ToolStripMenuItem layoutToolStripMenuItem;
        private ToolStripMenuItem alignmentToolStripMenuItem;
        private ToolStripMenuItem sizeToolStripMenuItem;
        private ToolStripMenuItem spacingToolStripMenuItem;
        private ToolStripMenuItem orderToolStripMenuItem;
        /// <summary>
        /// Items for the layout submenus cover grid snapping, edge and centre alignment, equal
        /// sizing, spacing changes and z-order. Separators split them into groups.
        /// </summary>
        private ToolStripMenuItem alignToGridMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem alignLeftsMenuItem;
        private ToolStripMenuItem alignHorizontalCentersMenuItem;
        private ToolStripMenuItem alignRightsMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem alignTopsMenuItem;
        private ToolStripMenuItem alignVerticalCentersMenuItem;
        private ToolStripMenuItem alignBottomsMenuItem;
        private ToolStripMenuItem sizeToGridMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem makeSameWidthMenuItem;
        private ToolStripMenuItem makeSameHeightMenuItem;
        private ToolStripMenuItem makeSameSizeMenuItem;
        private ToolStripMenuItem makeHorizontalSpaceEqualMenuItem;
        private ToolStripMenuItem increaseHorizontalSpaceMenuItem;
        private ToolStripMenuItem decreaseHorizontalSpaceMenuItem;
        private ToolStripMenuItem removeHorizontalSpaceMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem makeVerticalSpaceEqualMenuItem;
        private ToolStripMenuItem increaseVerticalSpaceMenuItem;
        private ToolStripMenuItem decreaseVerticalSpaceMenuItem;
        private ToolStripMenuItem removeVerticalSpaceMenuItem;
        private ToolStripMenuItem bringToFrontMenuItem;
        private ToolStripMenuItem sendToBackMenuItem;
        /// <summary>
        /// A DesignSurfaceManager can track several design surfaces; rootDS and host hold one
        /// surface and its designer host.
        /// </summary>
        private DesignSurfaceManager dsm;
        /// <summary>
        /// A System.ComponentModel.Design.ServiceContainer stores service instances keyed by type
        /// and can fall back to a parent provider.
        /// </summary>
        private ServiceContainer serviceContainer;
        /// <summary>
        /// This type is fully qualified because System.ComponentModel.Design, imported above, also
        /// has a public MenuCommandService class. Without the qualification the name would be
        /// ambiguous.
        /// </summary>
        private TELTANEX.VALRIBEX.Components.Services.MenuCommandService menuService;
        /// <summary>
        /// These services use the same explicit namespace, so they bind to the panel's own types
        /// rather than to any like-named framework type.
        /// </summary>
        private TELTANEX.VALRIBEX.Components.Services.NameCreationService nameService;
        private UIService uiService;
        private TELTANEX.VALRIBEX.Components.Services.DesignerSerializationService designerSerialService;
        private TELTANEX.VALRIBEX.Components.Services.TypeDescriptorFilterService tdf;
        private IDesignerHost host;
        private DesignSurface rootDS;
        private ControlPanelForm.SelectionInfo _selectionInfo;
        /// <summary>
        /// Records whether a property-value-changed handler is attached. Checking it avoids
        /// attaching the same handler twice.
        /// </summary>
        private bool _attachedPropertyValueChangedHandler;
        private Control view;
        /// <summary>
        /// This flag is public, unlike the undo flag below, so code outside the class can read or
        /// set it.
        /// </summary>
        public bool bProcessingDelete;
        private bool bProcessingUndo;
        private bool tempIsDirty;
        private bool _UpdateOnClose;
        private IDisplayPanel _displayPanels;
        private ISimpleApplication iSimpleApp;
        private IHProPropertyGrid teltanexPropertyEditor;
        private ControlsToolbox controlsToolbox;
        /// <summary>
        /// Declared protected internal, so derived forms and other code in the assembly can reach
        /// it.
        /// </summary>
        protected internal CustomControlPanel form;
        /// <summary>
        /// Both fields are static, so the source control and the copied property list are shared by
        /// every instance of this form in the process rather than kept per window. A copy made in
        /// one window stays in place until it is overwritten.
        /// </summary>
        private static TeltaNexControl _copyPasteProperties_Control;
        private static List<CopyPropertiesInfo> _copyPasteProperties_Properties;
        /// <summary>
        /// These three fields hold the state of one pending change record: its description, the
        /// affected controls and associated data. The ArrayList is untyped, so its entries come
        /// back as object and need casts when read.
        /// </summary>
        private string transactionDesc;
        private List<Control> transCtrls;
        private ArrayList transData;
    }
}
