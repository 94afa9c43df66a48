/*
 * Defines the abstract base for a dynamics-processor curve that lives as a child control of a
 * TeltaNexDynProcessorGraph. Subclasses supply the threshold, ratio, gain, knee and meter values,
 * drawing through DrawCurve and DrawControlPoints, and hit-testing and drag behaviour through the
 * virtual mouse hooks. Once the curve is parented to a graph, it hides and disables itself, and it
 * invalidates the graph when it is selected or activated. Binding StateVariableItems calls Attach
 * only after a parent graph is known, so the graph reference has to be set first. Colour and
 * active state are saved and restored through a Hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Graphs;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using Infragistics.Win;

namespace TELTANEX.VALRIBEX.Graphs
{
   /// <summary>
   /// This is the base for curves painted by a TeltaNexDynProcessorGraph. Subclasses supply the
   /// parameter values and drawing, and this base keeps the graph repainting whenever selection,
   /// activity or parenting changes.
   /// </summary>
   public abstract class TeltaNexDynProcessorCurve : TeltaNexComplexSVControl
   {
      /// <summary>
      /// Set either by OnParentChanged or through ParentGraph; every repaint and attach-mode
      /// request is skipped while it is null.
      /// </summary>
      protected TeltaNexDynProcessorGraph _parentGraph;
      protected TeltaNexDynChannel _parentChannel;
      protected bool _isSelected;

      /// <summary>
      /// Read by IsWorthDrawing; it starts true so a new curve is drawable by default.
      /// </summary>
      protected bool _isVisible = true;
      /// <summary>
      /// Starts true but is overwritten by ReadProperties when properties are loaded.
      /// </summary>
      protected bool _active = true;
      protected Color _color;
      protected bool _isValidated;

      #region Instance Construct and Destruct Methods
      /// <summary>
      /// The curve repaints on resize and can have a transparent background. It is not selectable,
      /// so clicking it does not move keyboard focus to it.
      /// </summary>
      public TeltaNexDynProcessorCurve()
      {
         SetStyle(
            ControlStyles.ResizeRedraw |
            ControlStyles.SupportsTransparentBackColor,
            true);
         SetStyle(ControlStyles.Selectable, false);

         // Marks the curve as compatible with both text and numeric state variables.
         _controlType = eControlCompatibility.Text | eControlCompatibility.Numeric;
      }


      /// <summary>
      /// Only a real dispose drops the graph and channel references; a finalizer pass (disposing
      /// false) leaves them alone before handing off to the base class.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            _parentGraph = null;
            _parentChannel = null;
         }
         base.Dispose(disposing);
      }
      #endregion Instance Construct and Destruct Methods

      #region Instance Properties
      /// <summary>
      /// Subclasses can override this to add conditions, but the base answer depends only on the
      /// visibility flag.
      /// </summary>
      [Browsable(false)]
      public virtual bool IsWorthDrawing => _isVisible;

      [Browsable(false)]
      public bool IsSelected
      {
         get => _isSelected;
         // The graph is invalidated on every assignment, even when the value does not change.
         set
         {
            _isSelected = value;
            InvalidateHelper();
         }
      }

      /// <summary>
      /// Routes repaint requests to the graph instead of this control, since the curve is hidden
      /// once it is parented to a graph.
      /// </summary>
      protected void InvalidateHelper()
      {
         if (_parentGraph != null)
            _parentGraph.InvalidateEx();
      }

      public bool IsValidated
      {
         get => _isValidated;
         set => _isValidated = value;
      }

      /// <summary>
      /// Counts the state-variable items currently bound to the curve; subclasses may report a
      /// different number.
      /// </summary>
      public virtual int SVCount => _StateVariableItems.Count;

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      [DefaultValue(false)]
      public bool Stale
      {
         get => false;
         set { }
      }

      /// <summary>
      /// As with IsSelected, setting this always asks the parent graph to repaint.
      /// </summary>
      public virtual bool Active
      {
         get => _active;
         set
         {
            _active = value;

            InvalidateHelper();
         }
      }

      [Browsable(false)]
      public TeltaNexDynProcessorGraph ParentGraph
      {
         get => _parentGraph;
         set => _parentGraph = value;
      }

      [Browsable(false)]
      public TeltaNexDynChannel ParentChannel
      {
         get => _parentChannel;
         set => _parentChannel = value;
      }

      /// <summary>
      /// A curve of a graph is bound to the parameters it is given, as the graph's own curves are
      /// when a panel is loaded.
      /// </summary>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public override StateVariableItem[] StateVariableItems
      {
         get => base.StateVariableItems;
         // The base class stores the items first, and Attach then runs only when a graph is
         // already known. Items assigned before parenting are therefore stored but not attached
         // here.
         set
         {
            base.StateVariableItems = value;
            if (_parentGraph != null)
               Attach();
         }
      }

      [Browsable(false)]
      public bool ParentGraphInDesignMode => _parentGraph?.ParentGraphInDesignMode ?? false;
      #endregion Instance Properties

      #region Parameter Properties
      [Browsable(false)]
      public abstract void AssignParameters();

      [Browsable(false)]
      public abstract bool HaveParams { get; }

      [Browsable(false)]
      public abstract List<DynProcessorGraphParams> ParameterList { get; set; }


      [Category("Threshold Value")]
      [DisplayName("Threshold")]
      [Description("The Dynamic Processor Graph threshold is dB.")]
      [PropertyOrder(100)]
      [DefaultValue(0)]
      public abstract double Threshold { get; set; }


      [Category("Ratio Value")]
      [DisplayName("Ratio")]
      [Description("This Dynamic Processor Graph gain in dB.")]
      [PropertyOrder(110)]
      [DefaultValue(10)]
      public abstract double Ratio { get; set; }


      [Category("Gain Value")]
      [DisplayName("Gain")]
      [Description("This Dynamic Processor Graph gain in dB.")]
      [PropertyOrder(120)]
      [DefaultValue(0)]
      public abstract double Gain { get; set; }


      [Category("Knee Value")]
      [DisplayName("Knee")]
      [Description("The Dynamic Processor Graph knee.")]
      [PropertyOrder(130)]
      [DefaultValue(0)]
      public abstract int Knee { get; set; }


      [Category("Gain Reduction Meter Value")]
      [DisplayName("Gain Reduction Meter")]
      [Description("The Dynamic Processor Graph Gain Reduction Meter.")]
      [PropertyOrder(130)]
      [DefaultValue(0)]
      public abstract double GainReductionMeter { get; }


      [Category("Input Meter Value")]
      [DisplayName("Input Meter")]
      [Description("The Dynamic Processor Graph Input Meter.")]
      [PropertyOrder(130)]
      [DefaultValue(0)]
      public abstract double InputMeter { get; }

      [Category("Output Meter Value")]
      [DisplayName("Output Meter")]
      [Description("The Dynamic Processor Graph Output Meter.")]
      [PropertyOrder(130)]
      [DefaultValue(0)]
      public abstract double OutputMeter { get; }
      #endregion Parameter Properties

      #region Abstract Methods
      protected abstract void DrawControlPoints(Graphics g);

      protected abstract void DrawCurve(Graphics g);

      public abstract void ResetCurve(bool active, bool selected);
      #endregion

      #region  Mouse Handling Methods
      protected override void OnMouseDown(MouseEventArgs e)
      {
         if (_parentGraph != null)
         {
            var mEvent = new MouseEventArgs(
               e.Button, e.Clicks, e.X + _parentGraph.MarginWidthOffset,
               e.Y + _parentGraph.MarginHeightOffset, e.Delta);
         }
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
         if (_parentGraph != null)
         {
            var mEvent = new MouseEventArgs(
               e.Button, e.Clicks, e.X + _parentGraph.MarginWidthOffset,
               e.Y + _parentGraph.MarginHeightOffset, e.Delta);
         }
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
         if (_parentGraph != null)
         {
            var mEvent = new MouseEventArgs(
               e.Button, e.Clicks, e.X + _parentGraph.MarginWidthOffset,
               e.Y + _parentGraph.MarginHeightOffset, e.Delta);
         }
      }
      #endregion Mouse Handling Methods

      #region Overriden Mouse Methods

      /// <summary>
      /// The base curve never reports a hit on a control point, whatever the coordinates or latch
      /// flag. Subclasses override this to claim mouse interaction.
      /// </summary>
      public virtual bool PointOnNubs(int x, int y, bool latch)
      {
         return false;
      }

      /// <summary>
      /// No-op by default, like StopDrag and Wheel, so a curve ignores dragging unless a subclass
      /// implements it.
      /// </summary>
      public virtual void Drag(int X, int Y)
      {
      }

      public virtual void StopDrag()
      {
      }
      #endregion

      #region Mouse Wheel Handling Methods

      public virtual void Wheel(int delta)
      {
      }

      /// <summary>
      /// Resets the cursor to the default arrow; subclasses can override this to show a drag cursor
      /// over their control points.
      /// </summary>
      public virtual void SetTheCursor()
      {
         Cursor.Current = Cursors.Default;
      }
      #endregion

      #region Event Handling Methods
      /// <summary>
      /// After base handling, any object change makes the graph re-evaluate how its controls are
      /// attached.
      /// </summary>
      public override void ObjectChanged(object Sender, TELTANEX.VALRIBEX.Storage.Object obj, ulong type)
      {
         base.ObjectChanged(Sender, obj, type);
         if (_parentGraph != null)
         {
            _parentGraph.AssessControlAttachMode();
         }
      }

      public override void SvChanged(object Sender, StateVariable sv, eSvChangeType type)
      {
         base.SvChanged(Sender, sv, type);
         // Only a Reset change triggers re-evaluation; value updates are left to base handling.
         if (type == eSvChangeType.Reset)
         {
            if (_parentGraph != null)
            {
               _parentGraph.AssessControlAttachMode();
            }
         }
      }
      #endregion Event Handling Methods

      #region Parent Handling Methods
      protected override void OnParentChanged(EventArgs e)
      {
         base.OnParentChanged(e);

         // Inside a graph, the curve is hidden and disabled so it does not act as a separate
         // control. The graph is invalidated so the new curve appears in its painting.
         if ((Parent != null) && (Parent is TeltaNexDynProcessorGraph))
         {
            _parentGraph = Parent as TeltaNexDynProcessorGraph;
            Enabled = false;
            Visible = false;
            _parentGraph.InvalidateEx();
         }
         else
         {
            // Outside a graph, the curve becomes an ordinary visible, enabled control again. The
            // stored graph reference is not changed on this path.
            Enabled = true;
            Visible = true;
         }
      }
      #endregion Parent Handling Methods

      [Browsable(false)]
      public override ArrayList HiddenProperties
      {
         get
         {
            var ar = base.HiddenProperties;
            ar.Add("StateVariableItems");
            ar.Add("ControlLocation");
            ar.Add("ControlSize");
            ar.Add("BackColor");
            ar.Add("BackgroundImageInfo");
            ar.Add("BackgroundImage");
            ar.Add("ToolTipText");
            ar.Add("TabIndex");
            ar.Add("TabStop");
            ar.Add("AccessibleDescription");
            ar.Add("AccessibleName");
            ar.Add("AccessibleRole");
            ar.Add("Cursor");
            ar.Add("Font");
            ar.Add("RightToLeft");
            ar.Add("AllowDrop");
            ar.Add("ContextMenu");
            ar.Add("Enabled");
            ar.Add("ImeMode");
            ar.Add("Visible");
            ar.Add("DataBindings");
            ar.Add("Tag");
            ar.Add("DrawGrid");
            ar.Add("GridSize");
            ar.Add("Locked");
            ar.Add("SnapToGrid");
            ar.Add("CausesValidation");
            ar.Add("Anchor");
            ar.Add("AutoScroll");
            ar.Add("AutoScrollMargin");
            ar.Add("AutoScrollMinSize");
            ar.Add("Dock");
            ar.Add("DockPadding");
            ar.Add("SeeFocus");
            ar.Add("ThisSVObject");

            return ar;
         }
      }

      [Browsable(false)]
      public override ArrayList FactoryHiddenProperties
      {
         get
         {
            var list = base.FactoryHiddenProperties;
            list.Add("BackColor");
            list.Add("BackgroundImageInfo");
            list.Add("BackgroundImage");
            list.Add("StateVariableItems");
            list.Add("StateVariableItemsInfo");
            list.Add("ThisSVObject");
            return list;
         }
      }

      public override void ReadProperties(Hashtable h)
      {
         base.ReadProperties(h);
         // The current colour is passed as the second argument when the stored "Color" entry is
         // converted.
         _color = Safe.ToColor(h["Color"], _color);
         // The active flag is taken from "IsActive" and assigned directly to the field. Unlike the
         // Active setter, this does not invalidate the graph.
         _active = Safe.ToBool(h["IsActive"]);
      }

      public override void WriteProperties(Hashtable h)
      {
         base.WriteProperties(h);
         // Hashtable.Add throws if the key already exists, so the base class must not have written
         // "Color" or "IsActive" itself.
         h.Add("Color", Safe.FromColor(_color));
         h.Add("IsActive", _active.ToString());
      }
   }
}
