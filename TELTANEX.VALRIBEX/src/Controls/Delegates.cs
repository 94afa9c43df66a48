/*
 * Declares the callback signatures through which controls ask the host to choose nodes, node
 * presets or venue presets, show or close panels, create custom panel proxies and convert
 * controls. Other callbacks report a finished thread, a triggered event or a browser path change.
 */
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    public delegate string[] ChooseNodeLocate();
    public delegate string[] ChooseNodePreset();
    public delegate string ChooseVenuePreset();
    public delegate string ChooseVenuePresetII(string preset);
    public delegate ushort ChooseVenuePresetNumber();
    public delegate void DelegateThreadFinished();
    public delegate void DelegateTriggerEvent();
    public delegate void DisplayCustomPanel(FormId formId);
    public delegate bool DisplayMasterPanel(string panelName);
    public delegate void CloseForm(FormId formId);
    public delegate FormProxy CustomPanelFactoryDelegate(FormId formId);
    public delegate System.Windows.Forms.Control ConvertToCustom(System.Windows.Forms.Control ctrl);
    public delegate void BrowserPathChangedDelegate(BrowserHistory browserHistory);
}
