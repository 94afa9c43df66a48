using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TELTANEX.VALRIBEX.Components.Services;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// The custom panel designer window: it hosts a copy of a custom panel on a design surface,
    /// where the user places and edits controls. Every change is recorded with the Caretaker so it
    /// can be undone. Made with copyOnly set, the window holds the panel only to copy it
    /// (CopyForm) and builds no design surface.
    /// </summary>
    public partial class ControlPanelForm
    {
        /// <summary>
        /// The grid the designer snaps to, from the designer's layout options.
        /// </summary>
        private Size gridSize;
        /// <summary>
        /// Where the context menu was opened, in the edited panel's coordinates.
        /// </summary>
        private Point menuPnt;
        /// <summary>
        /// Each designed control's parent before and after its last move (control to
        /// ControlParentHistory).
        /// </summary>
        private Hashtable ctrlsParentHash = new Hashtable();
        private UndoComposite _transactionUndo;
        private bool _closeWithNoUpdate;

        public ControlPanelForm(CustomControlPanel panel, bool copyOnly)
        {
            InitializeComponent();
            form = panel;
            _displayPanels = TeltaNexApplication.IDisplayPanel;
            if (!copyOnly)
            {
                CreateDesignSurface();
            }
        }

        #region Properties

        /// <summary>
        /// The panel being edited (on the design surface), or being copied.
        /// </summary>
        public CustomControlPanel CustomForm
        {
            get { return form; }
        }

        public CustomControlPanel Form
        {
            get { return form; }
        }

        public IDesignerHost Host
        {
            get { return host; }
        }

        public UIService UIService
        {
            get { return uiService; }
        }

        /// <summary>
        /// The host's property grid, which shows the designer's selection; the host sets it.
        /// </summary>
        public IHProPropertyGrid PropertyEditor
        {
            get { return teltanexPropertyEditor; }
            set { teltanexPropertyEditor = value; }
        }

        /// <summary>
        /// The main program, marked changed when the panel changes; the host sets it.
        /// </summary>
        public ISimpleApplication SimpleApplication
        {
            get { return iSimpleApp; }
            set { iSimpleApp = value; }
        }

        /// <summary>
        /// Set to close the window without storing the edited panel back into the panel model.
        /// </summary>
        public bool CloseWithNoUpdate
        {
            get { return _closeWithNoUpdate; }
            set { _closeWithNoUpdate = value; }
        }

        #endregion

        #region Design surface

        /// <summary>
        /// Builds the design surface with the designer's services, loads a new panel as its root
        /// and copies the given panel into it. The model then holds the hosted panel, so the undo
        /// commands find this window through it.
        /// </summary>
        private void CreateDesignSurface()
        {
            serviceContainer = new ServiceContainer();
            serviceContainer.AddService(typeof(IUndoControl), this);
            rootDS = new DesignSurface(serviceContainer);
            host = (IDesignerHost)rootDS.GetService(typeof(IDesignerHost));

            nameService = new NameCreationService(rootDS);
            serviceContainer.AddService(typeof(INameCreationService), nameService);
            menuService = new Services.MenuCommandService(rootDS, this);
            serviceContainer.AddService(typeof(IMenuCommandService), menuService);
            uiService = new UIService(this);
            serviceContainer.AddService(typeof(IUIService), uiService);
            controlsToolbox = new ControlsToolbox();
            serviceContainer.AddService(typeof(IToolboxService), controlsToolbox);
            designerSerialService = new DesignerSerializationService(host);
            serviceContainer.AddService(typeof(IDesignerSerializationService), designerSerialService);
            if (host.GetService(typeof(IReferenceService)) == null)
            {
                serviceContainer.AddService(typeof(IReferenceService), new ReferenceService(host));
            }
            // The design surface brings a filter service of its own; this one takes its place.
            tdf = new Services.TypeDescriptorFilterService(host);
            host.RemoveService(typeof(ITypeDescriptorFilterService));
            host.AddService(typeof(ITypeDescriptorFilterService), tdf);
            LayoutDesignerOptions options = new LayoutDesignerOptions();
            gridSize = new Size(8, 8);
            serviceContainer.AddService(typeof(DesignerOptionService), new DesignerLayoutOptionService(options));

            IComponentChangeService changeSvc = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
            changeSvc.ComponentAdded += new ComponentEventHandler(OnComponentAdded);
            changeSvc.ComponentChanged += new ComponentChangedEventHandler(OnComponentChanged);
            host.TransactionOpened += new EventHandler(OnTransactionOpened);
            host.TransactionClosed += new DesignerTransactionCloseEventHandler(OnTransactionClosed);

            rootDS.BeginLoad(typeof(CustomControlPanel));
            _selectionInfo = new SelectionInfo(rootDS);

            bProcessingUndo = true;
            form = HostForm((CustomControlPanel)host.RootComponent);
            bProcessingUndo = false;

            view = (Control)rootDS.View;
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
            Text = form.PanelName;

            ISelectionService selectionSvc = (ISelectionService)host.GetService(typeof(ISelectionService));
            selectionSvc.SelectionChanged += new EventHandler(OnSelectionChanged);
            UpdateSelectionInfo();

            if (CustomPanelModel.Instance.ContainsCustomPanel(form.FormId))
            {
                CustomPanelModel.Instance.UpdateCustomPanelValue(form.FormId, form);
            }
            form.PanelChanged = false;
        }

        private void DisposeDesignSurface()
        {
            if (rootDS != null)
            {
                OnLostPanelFocus();
                nameService.Dispose();
                designerSerialService.Dispose();
                rootDS.Dispose();
                rootDS = null;
                host = null;
            }
        }

        /// <summary>
        /// Stores the edited panel back into the panel model, unless CloseWithNoUpdate is set.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel && rootDS != null && !_closeWithNoUpdate)
            {
                CustomPanelModel.Instance.UpdateCustomPanelFormOnClose(this);
            }
        }

        #endregion

        #region Selection

        /// <summary>
        /// The components selected on the design surface.
        /// </summary>
        public object[] GetSelection()
        {
            ISelectionService selectionSvc = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            ICollection selection = selectionSvc.GetSelectedComponents();
            object[] objects = new object[selection.Count];
            selection.CopyTo(objects, 0);
            return objects;
        }

        private void UpdateSelectionInfo()
        {
            _selectionInfo.Update();
        }

        /// <summary>
        /// Shows the designer's selection in the property grid.
        /// </summary>
        private void UpdatePropertyGrid()
        {
            if (teltanexPropertyEditor != null)
            {
                teltanexPropertyEditor.SelectedObjects = GetSelection();
            }
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            UpdateSelectionInfo();
            UpdatePropertyGrid();
        }

        /// <summary>
        /// Select all also picks the curves and channels inside graphs, which are edited through
        /// their graph: only the controls directly on the panel or in containers stay selected.
        /// </summary>
        private void FilterGraphCurvesSelection()
        {
            ArrayList kept = new ArrayList();
            foreach (object o in GetSelection())
            {
                Control control = o as Control;
                if (control != null && !(control.Parent is TeltaNexComplexSVControl))
                {
                    kept.Add(o);
                }
            }
            ISelectionService selectionSvc = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            selectionSvc.SetSelectedComponents(kept, SelectionTypes.Replace);
        }

        #endregion

        #region Edit commands

        /// <summary>
        /// Copies the selection to the clipboard and deletes it (the delete can be undone).
        /// </summary>
        public void CutCommand()
        {
            menuService.GlobalInvoke(StandardCommands.Copy);
            DeleteCommand();
        }

        #endregion

        #region Undo of designer changes

        /// <summary>
        /// Starts tracking a control's parent once it sits on the panel, for the move undo.
        /// </summary>
        private void OnComponentAdded(object sender, ComponentEventArgs e)
        {
            Control ctrl = e.Component as Control;
            if (ctrl != null && ctrl != host.RootComponent)
            {
                ctrl.ParentChanged += new EventHandler(OnDesignedControlParentChanged);
            }
        }

        private void OnDesignedControlParentChanged(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            ControlParentHistory history = ctrlsParentHash[ctrl] as ControlParentHistory;
            if (ctrl.Parent == null)
            {
                return;
            }
            if (history == null)
            {
                ctrlsParentHash[ctrl] = new ControlParentHistory(ctrl.Parent);
            }
            else
            {
                history.currentParent = ctrl.Parent;
            }
        }

        /// <summary>
        /// After a move was recorded, the control's present parent is the one a later move starts
        /// from.
        /// </summary>
        private void UpdateControlParentHistory(Control ctrl)
        {
            ControlParentHistory history = ctrlsParentHash[ctrl] as ControlParentHistory;
            if (history == null)
            {
                ctrlsParentHash[ctrl] = new ControlParentHistory(ctrl.Parent);
            }
            else
            {
                history.oldParent = history.currentParent = ctrl.Parent;
            }
        }

        private void OnTransactionOpened(object sender, EventArgs e)
        {
            if (_transactionUndo == null)
            {
                transactionDesc = host.TransactionDescription;
                _transactionUndo = new UndoComposite();
            }
        }

        /// <summary>
        /// The moves and resizes made in one designer transaction (a key press, a drag) are
        /// undone as one step.
        /// </summary>
        private void OnTransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            if (e.LastTransaction && _transactionUndo != null)
            {
                UndoComposite undo = _transactionUndo;
                _transactionUndo = null;
                if (e.TransactionCommitted && undo.Count > 0)
                {
                    Caretaker.Instance.Add(undo);
                    form.PanelChanged = true;
                }
            }
        }

        /// <summary>
        /// Records the moves and resizes the user makes on the design surface (dragging, the arrow
        /// keys, the designer's layout commands). Property grid edits and the undo commands record
        /// themselves.
        /// </summary>
        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            Control ctrl = e.Component as Control;
            if (bProcessingUndo || e.Member == null || ctrl == null || ctrl == host.RootComponent || ctrl.Site == null)
            {
                return;
            }
            if (e.Member.Name != "Location" && e.Member.Name != "Size")
            {
                return;
            }
            if (object.Equals(e.OldValue, e.NewValue))
            {
                return;
            }
            UndoProperty undo = new UndoProperty(ctrl, e.Member.Name, e.OldValue, e.NewValue, this);
            if (!undo.HasNewValue)
            {
                return;
            }
            if (_transactionUndo != null)
            {
                _transactionUndo.Add(undo);
            }
            else
            {
                Caretaker.Instance.Add(undo);
                form.PanelChanged = true;
            }
        }

        #endregion
    }
}
