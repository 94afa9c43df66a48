/*
 * Adapts six state variables (active flag, target, gain, window, low threshold and limiter
 * threshold) to the typed properties of the abstract AGC data model. Each constructor prepares the
 * six items and then calls the virtual Initialize, which registers them in _StateVariableItems and
 * subscribes one change handler per item. Getters read the item's UnitValue and throw when
 * isAttached is false. Setters read the current value first and write only when it differs. Each
 * handler forwards only DataChange notifications, re-reading its property and passing the value to
 * the matching Fire*Changed method.
 */
using System;
using System.Xml.XPath;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls;



namespace TELTANEX.VALRIBEX.Graphs
{
  public class TeltaNexAGCDataModel : TeltaNexAbstractAGCDataModel
  {
    /// <summary>
    /// The fields are protected so that a derived Initialize override can choose which of them to
    /// register.
    /// </summary>
    protected StateVariableItem _activeSVI;
    protected StateVariableItem _targetSVI;
    protected StateVariableItem _gainSVI;
    protected StateVariableItem _windowSVI;
    protected StateVariableItem _lowThresholdSVI;
    protected StateVariableItem _limiterThresholdSVI;

    #region Constructors


    /// <summary>
    /// Wraps each raw StateVariable in a new item. Unlike the other constructor, this one makes no
    /// Attach call.
    /// </summary>
    public TeltaNexAGCDataModel(StateVariable activeSV,
                            StateVariable targetSV,
                            StateVariable gainSV,
                            StateVariable windowSV,
                            StateVariable lowThresholdSV,
                            StateVariable limiterThresholdSV) 
    {
      _activeSVI           = new StateVariableItem(activeSV);
      _targetSVI           = new StateVariableItem(targetSV);
      _gainSVI             = new StateVariableItem(gainSV);
      _windowSVI           = new StateVariableItem(windowSV);
      _lowThresholdSVI     = new StateVariableItem(lowThresholdSV);
      _limiterThresholdSVI = new StateVariableItem(limiterThresholdSV);

      // Initialize is virtual, so a derived override runs here, before the derived constructor
      // body has assigned anything.
      Initialize();
    }

    /// <summary>
    /// Takes ready-made items and calls Attach on each one before Initialize, so an override can
    /// check their attached state.
    /// </summary>
    public TeltaNexAGCDataModel(StateVariableItem activeSVI,
                            StateVariableItem targetSVI,
                            StateVariableItem gainSVI,
                            StateVariableItem windowSVI,
                            StateVariableItem lowThresholdSVI,
                            StateVariableItem limiterThresholdSVI)
    {
      _activeSVI = activeSVI;
      _targetSVI = targetSVI;
      _gainSVI = gainSVI;
      _windowSVI = windowSVI;
      _lowThresholdSVI = lowThresholdSVI;
      _limiterThresholdSVI = limiterThresholdSVI;

      _activeSVI.Attach();
      _targetSVI.Attach();
      _gainSVI.Attach();
      _windowSVI.Attach();
      _lowThresholdSVI.Attach();
      _limiterThresholdSVI.Attach();

      Initialize();
    }

    /// <summary>
    /// Items are registered in field order, and handlers are subscribed only after all six items
    /// are listed.
    /// </summary>
    protected virtual void Initialize()
    {
      _StateVariableItems.Add(_activeSVI);
      _StateVariableItems.Add(_targetSVI);
      _StateVariableItems.Add(_gainSVI);
      _StateVariableItems.Add(_windowSVI);
      _StateVariableItems.Add(_lowThresholdSVI);
      _StateVariableItems.Add(_limiterThresholdSVI);
      AttachSviHandlers();
    }

    #endregion Constructors

    #region SVI Handlers


    protected override void AttachSviHandlers()
    {
      _activeSVI.SubscribeSvChangedEvents(ActiveSVChangeHandler);
      _targetSVI.SubscribeSvChangedEvents(TargetSVChangeHandler);
      _gainSVI.SubscribeSvChangedEvents(GainSVChangeHandler);
      _windowSVI.SubscribeSvChangedEvents(WindowSVChangeHandler);
      _lowThresholdSVI.SubscribeSvChangedEvents(LowThresholdSVChangeHandler);
      _limiterThresholdSVI.SubscribeSvChangedEvents(LimiterThresholdSVChangeHandler);
    }

    /// <summary>
    /// Passes the same method groups as AttachSviHandlers, so each unsubscribe matches a
    /// subscription made there.
    /// </summary>
    protected override void DetachSviHandlers()
    {
      _activeSVI.UnsubscribeSvChangedEvents(ActiveSVChangeHandler);
      _targetSVI.UnsubscribeSvChangedEvents(TargetSVChangeHandler);
      _gainSVI.UnsubscribeSvChangedEvents(GainSVChangeHandler);
      _windowSVI.UnsubscribeSvChangedEvents(WindowSVChangeHandler);
      _lowThresholdSVI.UnsubscribeSvChangedEvents(LowThresholdSVChangeHandler);
      _limiterThresholdSVI.UnsubscribeSvChangedEvents(LimiterThresholdSVChangeHandler);
    }

    #endregion SVI Handlers

    #region Active Variable

    public override bool Active
    {
      get
      {
        // Every getter in this class has this guard. Because each setter reads its getter first,
        // the setters throw too when not attached.
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        // Only an exact unit value of 1.0 reads as active, so 0.5 or 0.999 reads as inactive.
        return _activeSVI.UnitValue==1.0;
      }
      set
      {
        // A repeated value returns early, so no write reaches the state variable.
        if (Active == value)
        {
          return;
        }
        // Stores true as 1 and false as 0, which matches the getter's test against 1.0.
        _activeSVI.UnitValue = value?1:0;
      }
    }

    protected virtual void ActiveSVChangeHandler(object sender, StateVariable sv, eSvChangeType changeType)
    {
      // Other change types are ignored. The event carries the value re-read through Active, not a
      // value taken from sv.
      if (changeType == eSvChangeType.DataChange)
      {
        FireActiveChanged(Active);
      }
    }

    public override bool ActiveIsWriteable
    {
      get
      {
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        // Writeability comes from the wrapped StateVariable rather than from the item.
        return _activeSVI.SV.IsWriteable;
      }
    }
    #endregion Active Variable

    #region Target

    public override double Target
    {
      get
      {
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        return _targetSVI.UnitValue;
      }
      set
      {
        // Exact double comparison: a computed 0.1+0.2 differs from 0.3, so it would be written.
        if (Target == value)
        {
          return;
        }
        _targetSVI.UnitValue = value;
      }
    }

    protected virtual void TargetSVChangeHandler(object sender, StateVariable sv, eSvChangeType changeType)
    {
      if (changeType == eSvChangeType.DataChange)
      {
        // Target is re-read here, so the fired value is the item's current UnitValue.
        FireTargetChanged(Target);
      }
    }

    public override bool TargetIsWriteable
    {
      get
      {
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        return _targetSVI.SV.IsWriteable;
      }
    }

    #endregion Target

    #region Gain

    public override double Gain
    {
      get
      {
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        return _gainSVI.UnitValue;
      }
      set
      {
        // Exact equality again: only a bit-identical gain skips the write.
        if (Gain == value)
        {
          return;
        }
        _gainSVI.UnitValue = value;
      }
    }

    protected virtual void GainSVChangeHandler(object sender, StateVariable sv, eSvChangeType changeType)
    {
      if (changeType == eSvChangeType.DataChange)
      {
        FireGainChanged(Gain);
      }
    }

    public override bool GainIsWriteable
    {
      get
      {
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        return _gainSVI.SV.IsWriteable;
      }
    }

    #endregion Gain

    #region Window

    public override double Window
    {
      get
      {
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        return _windowSVI.UnitValue;
      }
      set
      {
        // Same guard as the other setters: an equal window value skips the write.
        if (Window == value)
        {
          return;
        }
        _windowSVI.UnitValue = value;
      }
    }

    protected virtual void WindowSVChangeHandler(object sender, StateVariable sv, eSvChangeType changeType)
    {
      if (changeType == eSvChangeType.DataChange)
      {
        FireWindowChanged(Window);
      }
    }

    public override bool WindowIsWriteable
    {
      get
      {
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        return _windowSVI.SV.IsWriteable;
      }
    }

    #endregion Window

    #region LowThreshold

    public override double LowThreshold
    {
      get
      {
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        return _lowThresholdSVI.UnitValue;
      }
      set
      {
        // The getter call also enforces the attached check before any write.
        if (LowThreshold == value)
        {
          return;
        }
        _lowThresholdSVI.UnitValue = value;
      }
    }

    protected virtual void LowThresholdSVChangeHandler(object sender, StateVariable sv, eSvChangeType changeType)
    {
      if (changeType == eSvChangeType.DataChange)
      {
        FireLowThresholdChanged(LowThreshold);
      }
    }

    public override bool LowThresholdIsWriteable
    {
      get
      {
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        return _lowThresholdSVI.SV.IsWriteable;
      }
    }

    /// <summary>
    /// Always true in this model, because Initialize always registers the limiter threshold item.
    /// </summary>
    public override bool hasLimiter
    {
      get
      {
        return true;
      }
    }
    #endregion LowThreshold

    #region LimiterThreshold

    public override double LimiterThreshold
    {
      get
      {
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        return _limiterThresholdSVI.UnitValue;
      }
      set
      {
        // A repeated limiter threshold returns early without writing.
        if (LimiterThreshold == value)
        {
          return;
        }
        _limiterThresholdSVI.UnitValue = value;
      }
    }

    protected virtual void LimiterThresholdSVChangeHandler(object sender, StateVariable sv, eSvChangeType changeType)
    {
      if (changeType == eSvChangeType.DataChange)
      {
        // Fires only for DataChange, with the value re-read through LimiterThreshold.
        FireLimiterThresholdChanged(LimiterThreshold);
      }
    }

    public override bool LimiterThresholdIsWriteable
    {
      get
      {
        if (!isAttached)
        {
          throw new Exception("SVs are not attached");
        }
        return _limiterThresholdSVI.SV.IsWriteable;
      }
    }
    #endregion LimiterThreshold
  }
}
