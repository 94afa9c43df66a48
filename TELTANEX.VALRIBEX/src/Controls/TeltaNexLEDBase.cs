/*
 * Base for LED-style controls that map a parameter value to one of a set of min/max ranges and let
 * the subclass show that range's item. Subclasses supply the ranges through GetMinMaxItem and
 * GetMinMaxCount and receive the chosen range through SetCurrentItem. CalculateDisplay ties these
 * together: it computes a value, finds its range with FindStateIndex and hands the item on. The
 * value comes either from the primary parameter or from a compiled value equation, looked up
 * through ValueEquation, that is fed every attached parameter. Parameter notifications repaint
 * only when a cached unit position changes, and Attached resets those caches to a -1 sentinel.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;

using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls;

public abstract class TeltaNexLEDBase : TeltaNexSVControl
{
    /// <summary>
    /// Sentinel that Attached puts in each item's stateCache. StateVariableValueChanged repaints
    /// only when a new unit position differs from the cache, so after a reset the next real
    /// position counts as a change unless it is exactly -1.
    /// </summary>
    protected const float m_stateCacheUnused = -1f;

    /// <summary>
    /// Last value that CalculateDisplay passed to FindStateIndex. The current item is replaced only
    /// when a newly computed value differs from this one.
    /// </summary>
    protected double m_value;
    protected string m_ValueEquation = "";
    /// <summary>
    /// Preset chosen in the property grid. Its setter writes the matching equation text into
    /// ValueEquation.
    /// </summary>
    protected VEQSelect m_ValueEquationSelection;
    /// <summary>
    /// Compiled form of m_ValueEquation, or null when no equation is set. CalculateDisplay takes
    /// the equation path only when this is non-null.
    /// </summary>
    protected ValueEquationAssem m_ValueAssem;

    [TypeConverter(typeof(EnumDescConverter)), PropertyOrder(220), Description("When specified this equation combines the attached parameter's values and returns the value the control will display."), DisplayName("Value Equation"), Category("\t\t\t\t\t\tParameters"), DefaultValue(VEQSelect.none)]
    public VEQSelect VEQSelection
    {
        get { return m_ValueEquationSelection; }
        // Each preset maps to a fixed equation over P. Assigning through the ValueEquation
        // property rather than the field makes the compiled form get looked up as well. An enum
        // value not listed below leaves the current equation text unchanged.
        set
        {
            m_ValueEquationSelection = value;

            switch (m_ValueEquationSelection)
            {
                case VEQSelect.none: ValueEquation = ""; break;

                case VEQSelect.Average: ValueEquation = "Avg(P)"; break;
                case VEQSelect.Maximum: ValueEquation = "Max(P)"; break;
                case VEQSelect.Minimum: ValueEquation = "Min(P)"; break;
                case VEQSelect.MaxAbsValue: ValueEquation = "MaxAbsValue(P)"; break;
                case VEQSelect.And: ValueEquation = "And(P)"; break;
                case VEQSelect.Or: ValueEquation = "Or(P)"; break;
            }

            InvalidateEx();
        }
    }

    [DefaultValue(""), PropertyOrder(220), Description("When specified this equation combines the attached parameter's values and returns the value the control will display."), Category("\t\t\t\t\t\tParameters"), Browsable(false), DisplayName("Value Equation")]
    public string ValueEquation
    {
        get { return m_ValueEquation; }
        // A null or empty equation drops the compiled form, which sends CalculateDisplay back to
        // the plain parameter value. Otherwise the compiled form is fetched from the shared
        // ValueEquationCache by its text.
        set
        {
            m_ValueEquation = value;

            if (!String.IsNullOrEmpty(m_ValueEquation))
            {
                m_ValueAssem = ValueEquationCache.Instance.LookupValueEquation(m_ValueEquation);
            }
            else
            {
                m_ValueAssem = null;
            }

            InvalidateEx();
        }
    }

    #region Overrides

    /// <summary>
    /// The caches are reset before the base attach runs, so the first value notification afterwards
    /// is compared against -1 and repaints.
    /// </summary>
    public override void Attached()
    {
        foreach (StateVariableItem svi in _StateVariableItems)
        {
            svi.stateCache = StateCacheUnused;
        }

        base.Attached();
    }

    /// <summary>
    /// A control with no ranges cannot map a value to a state. It is downgraded to Unattached,
    /// though Detached is kept as it is, and a note is appended to the alert text.
    /// </summary>
    public override void AssessControlAttachMode()
    {
        base.AssessControlAttachMode();

        if (GetMinMaxCount() == 0)
        {
            if (_controlAttachMode != ControlAttachMode.Detached)
                _controlAttachMode = ControlAttachMode.Unattached;

            AlertString += " No parameter values specified.";
        }
    }

    /// <summary>
    /// Finds the item for the changed object and parameter and compares its unit position, as a
    /// float, with the cached one. It repaints once, on the first difference. An equal position
    /// does not stop the search, so a later matching item can still trigger the repaint. The base
    /// handler runs in every case.
    /// </summary>
    public override void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
    {
        if (IsReadable && (_StateVariableItems.Count > 0))
        {
            float stateCache;

            foreach (StateVariableItem svi in _StateVariableItems)
            {
                if (svi != null && svi.OBJ == obj && svi.svID == svid && svi.SV != null)
                {
                    stateCache = (float)svi.SV.UnitPosition;

                    if (stateCache != svi.stateCache)
                    {
                        svi.stateCache = stateCache;
                        InvalidateEx();
                        break;
                    }
                }
            }
        }
        base.StateVariableValueChanged(obj, svid);
    }

    /// <summary>
    /// Only when the control is hosted by a designer, and not for TeltaNexLEDRegion, a Reset Size
    /// verb bound to ResizeControl is added to the control's designer.
    /// </summary>
    protected override void OnParentChanged(EventArgs e)
    {
        //If in design-time mode, add context-menu verb to resize control
        IDesignerHost iDesignerHost = Container as IDesignerHost;
        if ((iDesignerHost != null) && !(this is TeltaNexLEDRegion))
        {
            System.ComponentModel.Design.IDesigner iDesigner = iDesignerHost.GetDesigner(this);
            if (iDesigner != null)
            {
                bool AddedResizeVerb = false;

                //Make sure we don't already have this verb (because of repeated calls to this function)
                foreach (System.ComponentModel.Design.DesignerVerb dv in iDesigner.Verbs)
                {
                    if (dv.Text == "Reset Size")
                    {
                        AddedResizeVerb = true;
                        break;
                    }
                }

                if (!AddedResizeVerb)
                {
                    iDesigner.Verbs.Add(new System.ComponentModel.Design.DesignerVerb("Reset Size", new EventHandler(ResizeControl)));
                }
            }
        }

        base.OnParentChanged(e);
    }

    /// <summary>
    /// Applies the subclass's default size. The old and new sizes are recorded with the host's undo
    /// service as one ControlSize change, so the resize can be undone.
    /// </summary>
    private void ResizeControl(object sender, EventArgs args)
    {
        Size oldSize = Size;
        Size newSize = GetDefaultSize();
        Size = newSize;

        IDesignerHost idh = Container as IDesignerHost;
        IUndoControl iuc = idh.GetService(typeof(IUndoControl)) as IUndoControl;
        iuc.CreatePropertiesChangedAction(this, new PropertyChangedItem[] { new PropertyChangedItem("ControlSize", oldSize, newSize) });
    }

    /// <summary>
    /// The separate-display entry is offered only when more than one parameter is attached. The
    /// base items are added after it.
    /// </summary>
    public override void SetupContextMenu()
    {
        if (_StateVariableItems.Count > 1)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem();
            menu.Text = "Display Parameters Separately";
            menu.Click += MixedStateEditor;
            _contexMenuStrip.Items.Add(menu);
        }

        base.SetupContextMenu();
    }

    /// <summary>
    /// Opens a modal slider popup over this control's parameters. An image-list control asks for
    /// the LED preference and any other LED asks for COLORLED. The dialog is disposed when it
    /// closes.
    /// </summary>
    private void MixedStateEditor(object sender, EventArgs e)
    {
        using PopupMVSliders dlg = new PopupMVSliders();

        dlg.StateVariableItems = StateVariableItems;
        dlg.CallingControl = this;
        dlg.ControlPreferrence = ((this is TeltaNexImgList) ? PreferredControl.LED : PreferredControl.COLORLED);
        dlg.Generate();
        dlg.ShowDialog();
    }

    /// <summary>
    /// Nothing is done without a primary parameter or without ranges. Otherwise each range's min
    /// and max strings are rewritten into the primary parameter's current unit using the control's
    /// Format.
    /// </summary>
    protected override void ValueUnitChanged()
    {
        base.ValueUnitChanged();

        // If we have no attached SV, get out
        StateVariable atSV = GetPrimarySV();

        if (atSV == null || GetMinMaxCount() == 0)
        {
            return;
        }

        // Convert our current unit range to this new unit
        eSvUnits atSVU = GetSVUnits(atSV);

        for (int i = 0; i < GetMinMaxCount(); i++)
        {
            MinMaxItem atMMC = GetMinMaxItem(i);

            atMMC.MinString = atSV.ConvertUnitStringTo(atMMC.MinString, atSVU, Format);
            atMMC.MaxString = atSV.ConvertUnitStringTo(atMMC.MaxString, atSVU, Format);
        }
    }

    [Browsable(false)]
    protected override float StateCacheUnused
    {
        get { return m_stateCacheUnused; }
    }

    /// <summary>
    /// Extends the list built by the base class in place, including the range array and
    /// ResetParamString, and returns it.
    /// </summary>
    public override ArrayList HiddenProperties
    {
        get
        {
            ArrayList hideList = base.HiddenProperties;

            hideList.Add("AccessibleDescription");
            hideList.Add("BackgroundImage");
            hideList.Add("BackgroundImageInfo");
            hideList.Add("AccessibleName");
            hideList.Add("AccessibleRole");
            hideList.Add("RightToLeft");
            hideList.Add("Font");
            hideList.Add("ForeColor");
            hideList.Add("AllowDrop");
            hideList.Add("ContextMenu");
            hideList.Add("Enabled");
            hideList.Add("ImeMode");
            hideList.Add("Locked");
            hideList.Add("CausesValidation");
            hideList.Add("Modifiers");
            hideList.Add("AutoScroll");
            hideList.Add("AutoScrollMargin");
            hideList.Add("AutoScrollMinSize");
            hideList.Add("Value");
            hideList.Add("TabIndex");
            hideList.Add("TabStop");
            hideList.Add("TabIndexUser");
            hideList.Add("TabStopUser");
            hideList.Add("Cursor");
            hideList.Add("Visible");
            hideList.Add("DynamicProperties");
            hideList.Add("Tag");
            hideList.Add("DataBindings");
            hideList.Add("Anchor");
            hideList.Add("Dock");
            hideList.Add("DockPadding");

            hideList.Add("MinMaxArray");
            hideList.Add("ResetParamString");

            return hideList;
        }
    }

    /// <summary>
    /// Adds ThisLEDObject to the list built by the base class.
    /// </summary>
    public override ArrayList FactoryHiddenProperties
    {
        get
        {
            ArrayList hideList = base.FactoryHiddenProperties;
            hideList.Add("ThisLEDObject");
            return hideList;
        }
    }

    #endregion

    #region Abstracts

    /// <summary>
    /// Subclasses supply the ranges as an indexed list. FindStateIndex and CalculateDisplay read
    /// indexes 0 to GetMinMaxCount() - 1 and pass the chosen item to SetCurrentItem.
    /// </summary>
    public abstract MinMaxItem GetMinMaxItem(int index);
    public abstract int GetMinMaxCount();
    public abstract Size GetDefaultSize();
    public abstract void SetCurrentItem(MinMaxItem item);

    #endregion

    #region Serialization

    #region Write

    /// <summary>
    /// A preset is stored by its enum name and takes precedence over the equation text. Custom
    /// equation text is stored only when no preset is set, so at most one of the two keys is
    /// written.
    /// </summary>
    public override void WriteProperties(Hashtable h)
    {
        // Save base class properties
        base.WriteProperties(h);

        if (m_ValueEquationSelection != VEQSelect.none)
            h.Add("VEQSelect", m_ValueEquationSelection.ToString());
        else if (!String.IsNullOrEmpty(m_ValueEquation))
            h.Add("ValueEquation", m_ValueEquation);

        h.Add("Version", Version.ToString());
    }

    #endregion

    #region Read

    /// <summary>
    /// Mirrors WriteProperties by checking VEQSelect first. Both branches go through the property
    /// setters, so the compiled equation is looked up and the control repaints.
    /// </summary>
    public override void ReadProperties(Hashtable h)
    {
        base.ReadProperties(h);

        if (h["VEQSelect"] != null)
        {
            VEQSelection = (VEQSelect)Safe.ToEnum(typeof(VEQSelect), h["VEQSelect"]);
        }
        else if (h["ValueEquation"] != null)
        {
            ValueEquation = Safe.ToString(h["ValueEquation"], ValueEquation);
        }
    }

    #endregion

    #endregion

    #region Protected Helper Methods

    /// <summary>
    /// Returns the index of the first range that contains dValue. It returns 0 when nothing
    /// matches, when there are no ranges or when no item is given. For the first ten ranges the
    /// bounds come from the item's per-range cache; for later ranges, or on a cache miss, they are
    /// parsed from the range strings in the control's units. The clamped flag chooses between the
    /// attributed and plain conversions and the matching cache slot. With the defaults -127..0 and
    /// 0..127, a value of 0 returns 0 because both ends are inclusive and the first range is
    /// checked first, while 50 returns 1.
    /// </summary>
    protected int FindStateIndex(StateVariableItem svi, double dValue, bool clamped)
    {
        if (GetMinMaxCount() == 0 || svi == null)
            return 0;

        for (int i = 0, iMax = GetMinMaxCount(); i < iMax; i++)
        {
            double min = 0.0;
            double max = 0.0;

            MinMaxItem mmi = GetMinMaxItem(i);

            // An item that is not attached leaves both bounds at 0, so only a value of exactly 0
            // matches.
            if (svi.isAttached)
            {
                if ((i < 10) && (clamped == true) && svi.CacheLEDMinMax[i].IsLEDClampedMinMaxCached)
                {
                    min = svi.CacheLEDMinMax[i].ClampedMin;
                    max = svi.CacheLEDMinMax[i].ClampedMax;
                }
                else if ((i < 10) && (clamped == false) && svi.CacheLEDMinMax[i].IsLEDUnclampedMinMaxCached)
                {
                    min = svi.CacheLEDMinMax[i].UnclampedMin;
                    max = svi.CacheLEDMinMax[i].UnclampedMax;
                }
                else
                {
                    // A string that fails to convert is logged and leaves that bound at 0. The
                    // pair, including that 0, is still cached below.
                    try
                    {
                        if (clamped)
                        {
                            min = svi.SV.UnitStringToValueAttributed(mmi.MinString, SVUnits);
                        }
                        else
                        {
                            min = svi.SV.UnitStringToNumber(mmi.MinString, SVUnits);
                        }
                    }
                    catch (Exception e)
                    {
                        TeltaNexLog.Log(0, logType.Event, logCategory.TELTANEX, logPriority.High, DateTime.Now, "TeltaNexLEDBase", e.ToString());
                    }

                    try
                    {
                        if (clamped)
                        {
                            max = svi.SV.UnitStringToValueAttributed(mmi.MaxString, SVUnits);
                        }
                        else
                        {
                            max = svi.SV.UnitStringToNumber(mmi.MaxString, SVUnits);
                        }
                    }
                    catch (Exception e)
                    {
                        TeltaNexLog.Log(0, logType.Event, logCategory.TELTANEX, logPriority.High, DateTime.Now, "TeltaNexLEDBase", e.ToString());
                    }

                    // Cache value if used
                    if (i < 10)
                    {
                        if (clamped)
                            svi.CacheLEDMinMax[i].SetClampedMinMax(min, max);
                        else
                            svi.CacheLEDMinMax[i].SetUnclampedMinMax(min, max);
                    }
                }
            }

            // A range whose min equals max is a single point and matches only that exact value.
            if (min == max)
            {
                if (dValue == min) return i;
            }
            else
            {
                if ((dValue >= min) && (dValue <= max)) return i;
                if ((i == (iMax - 1)) && (dValue == max)) return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Computes the displayed value and its range, and updates the subclass's current item only
    /// when the value changed since the last call. With a compiled equation, the unit value of
    /// every attached parameter is passed in order as one double array, using 0 for an item without
    /// a parameter. That result is then matched against unclamped bounds. Without an equation,
    /// SVValue is matched against clamped bounds. Both lookups use the primary item's bounds.
    /// </summary>
    protected void CalculateDisplay()
    {
        double Value = 0;
        int stateIndex = 0;

        if (m_ValueAssem != null)
        {
            double[] args = new double[_StateVariableItems.Count];
            int idx;

            for (idx = 0; idx < _StateVariableItems.Count; idx++)
            {
                StateVariableItem svi = _StateVariableItems[idx];
                args[idx] = svi.SV != null ? svi.SV.UnitValue : 0.0;
            }

            object[] param = new object[1];
            param[0] = args;
            // The compiled method receives the array as its single argument, and its result is
            // cast to double.
            Value = (double)m_ValueAssem._method.Invoke(m_ValueAssem._inst, param);

            stateIndex = FindStateIndex(GetPrimarySVItem(), Value, false);
        }
        else
        {
            Value = SVValue;
            stateIndex = FindStateIndex(GetPrimarySVItem(), Value, true);
        }

        if (Value != m_value)
        {
            m_value = Value;
            SetCurrentItem(GetMinMaxItem(stateIndex));
        }
    }

    #endregion
}
