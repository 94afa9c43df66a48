/*
 * Builds the AGC model from a DynProcessorGraphParams bundle, so every item is attached before
 * Initialize runs. The limiter item is registered, and hasLimiter returns true, only when that
 * item is attached. The active flag goes through the IHProActiveSV on the SV and defaults to
 * active. ToXml wraps the bundle's output in ParameterList.
 */
using System.Xml;
using System.Xml.XPath;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls;



namespace TELTANEX.VALRIBEX.Graphs
{
  public class TeltaNexAGCParametersModel : TeltaNexAGCDataModel
  {
    /// <summary>
    /// While the base constructor calls Initialize, this still holds the initializer's new bundle;
    /// the constructor body replaces it afterwards.
    /// </summary>
    DynProcessorGraphParams _parameters = new DynProcessorGraphParams();
    
    #region Constructors

    /// <summary>
    /// ThresholdSVI fills the base model's low-threshold slot.
    /// </summary>
    public TeltaNexAGCParametersModel(DynProcessorGraphParams parameters)
      :base(parameters.ActiveSVI,
            parameters.TargetSVI, 
            parameters.GainSVI, 
            parameters.WindowSVI, 
            parameters.ThresholdSVI,
            parameters.LimiterThresholdSVI)
    {
      _parameters = parameters;
    }

    protected override void Initialize()
    {
      _StateVariableItems.Add(_activeSVI);
      _StateVariableItems.Add(_targetSVI);
      _StateVariableItems.Add(_gainSVI);
      _StateVariableItems.Add(_windowSVI);
      _StateVariableItems.Add(_lowThresholdSVI);
      if (_limiterThresholdSVI.isAttached)
      {
        _StateVariableItems.Add(_limiterThresholdSVI);
      }
      AttachSviHandlers();
    }

    #endregion Constructors

    #region Active Variable

    /// <summary>
    /// Returns true when the item is unattached or its SV is not an IHProActiveSV. The setter
    /// ignores writes in both cases.
    /// </summary>
    public override bool Active {
      get {
        if (!_activeSVI.isAttached)
        {
          return true;
        }
        IHProActiveSV activeSV = _activeSVI.SV as IHProActiveSV;
        return (activeSV == null) ? true : activeSV.Active;
      }
      set {
        if (!_activeSVI.isAttached)
        {
          return;
        }
        IHProActiveSV activeSV = _activeSVI.SV as IHProActiveSV;
        if (activeSV != null)
        {
          activeSV.Active = value;
        }
      }
    }

    public override bool hasLimiter
    {
      get
      {
        return _limiterThresholdSVI.isAttached;
      }
    }

    #endregion Active Variable

    #region WriteXml

    public override void ToXml(XmlTextWriter w)
    {
      w.WriteStartElement("ParameterList");
      _parameters.ToXml(w);
      w.WriteEndElement();
    }

    #endregion WriteXml
  }
}
