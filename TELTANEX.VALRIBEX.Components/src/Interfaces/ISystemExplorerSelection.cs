using System;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.Interfaces
{
    public delegate void DeviceSelectionHandler(ushort deviceAddress);
    public delegate void ObjectSelectionHandler(IQNetAddress objectAddress);
    public delegate void StateVariableSelectionHandler(SVAddress svAddress);

    /// <summary>
    /// An explorer that tells what was selected in it: a device, an object, a parameter or
    /// nothing.
    /// </summary>
    public interface ISystemExplorerSelection
    {
        event DeviceSelectionHandler DeviceSelection;
        event ObjectSelectionHandler ObjectSelection;
        event StateVariableSelectionHandler StateVariableSelection;
        event EventHandler EmptySelection;
    }
}
