using TELTANEX.VALRIBEX.Storage.Presets;

namespace TELTANEX.VALRIBEX.Storage.Interfaces
{
    /// <summary>
    /// The keeper of the custom control panels, as the lookups of CustomPanels find it.
    /// </summary>
    public interface IProvideCCPData : ICustomPanelManager
    {
    }
}
