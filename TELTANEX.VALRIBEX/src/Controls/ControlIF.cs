// ABSTRACT:  This file contains control-level interface definitions for custom controls
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Interface for HradMultiButton-type controls which need TeltaNexControls as output streams
    /// </summary>
    public interface ILiveControl
    {
        /// <summary>
        /// Differentiator for design vs. live controls -- allows the control to decide internally whether or not to process traffic.
        /// </summary>
        bool LiveControl { get; set; }
    }

    /// <summary>
    /// Interface ensuring that controls are capable of having an undo operation performed on them.
    /// </summary>
    public interface IObjectChangedControl
    {
        /// <summary>
        /// Interface method. When the design state of the control has changed, the luckable control will call this method
        /// so that the control can encapsulate whatever action it wants to take internally.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="o"></param>
        /// <param name="type"></param>
        void ObjectChanged(Object Sender, Storage.Object o, ulong type);

    }

    /// <summary>
    /// Interface for controls which are capable of the generated Wizard rendering
    /// </summary>
    public interface IDrawControl
    {
        /// <summary>
        /// Top coordinate of this control relative to its parent
        /// </summary>
        int Top { get; set; }

        /// <summary>
        /// Left coordinate of this control relative to its parent
        /// </summary>
        int Left { get; set; }

        /// <summary>
        /// Width of this control
        /// </summary>
        int Width { get; set; }

        /// <summary>
        /// Height of this control
        /// </summary>
        int Height { get; set; }

        /// <summary>
        /// The method called by the wizard to actually draw the control with GDI-API (for maximum code reuse, should this approach fail)
        /// </summary>
        /// <param name="g"></param>
        void Draw(Graphics g);
    }

    // These implement the new drawing interface.  Had to add the interface because the monitor controls 
    // are now drawn by Wizard and not the controls themselves
    /// <summary>
    /// Interface to support the new wizard-based (gdi-based) 'drawing' for controls
    /// </summary>
    public interface IDrawFastControl
    {
        /// <summary>
        /// GDI-API method which wizard calls to perform a control's graphical update
        /// </summary>
        /// <param name="gr"></param>
        void DrawFast(Graphics gr);

        /// <summary>
        /// Equivalent of 'ClientRectangle'
        /// </summary>
        Rectangle ControlRectangle { get; }
        /// <summary>
        /// Same name and signature as InvalidateEx in IHProHasTextBoxComp and IHProHasListBoxComp,
        /// so one public method in a class covers all three interfaces.
        /// </summary>
        void InvalidateEx();
    }

    /// <summary>
    /// Interface for controls which support implicit grouping
    /// </summary>
    public interface IGroupable
    {
        /// <summary>
        /// GroupParent links items into a tree. GetTopLevelGroup returns the root for this item,
        /// Ungroup returns the items it frees, and GetDiscreteItems lists the members.
        /// </summary>
        IGroupable GetTopLevelGroup();
        List<IGroupable> Ungroup();
        IGroupable GroupParent { get; set; }
        IEnumerable<IGroupable> GetDiscreteItems();
    }

    /// <summary>
    /// Adds a Guid for the parent beside the GroupParent reference. The id can be compared or
    /// stored apart from the live object.
    /// </summary>
    public interface IDiscreetGroupable : IGroupable
    {
        Guid ParentGuid { get; set; }
    }
    /// <summary>
    /// Interface for controls which need to expose information as to how they can support generated behaviors/settings
    /// </summary>
    public interface IControlAttachMode
    {
        /// <summary>
        /// Read-only, so generated behaviors only query how the control may be attached and which
        /// alert goes with it.
        /// </summary>
        ControlAttachMode ControlAttachMode { get; }
        String AlertString { get; }
        Boolean OverrideAlert { get; }
    }

    /// <summary>
    /// Interface for controls which are capable of reporting on basic control information, such as name, version, type, etc.
    /// </summary>
    public interface IControlInfo
    {
        /// <summary>
        /// Version is a Double, so 1.1 and 1.10 compare as the same number.
        /// </summary>
        String HappyClassName { get; }
        Double Version { get; }
        String CtrlType { get; }
        String CtrlName { get; set; }
  
    }

    /// <summary>
    /// Interface to support ICustomScale-type functionality
    /// </summary>
    public interface ICustomScale
    {
        /// <summary>
        /// Field to hold the string representation of the control's min value
        /// </summary>
        String SVMin { get; }
        /// <summary>
        /// Field to hold the string representation of the control's max value
        /// </summary>
        String SVMax { get; }

        /// <summary>
        /// Calculated tick data from SV-min, SV-max
        /// </summary>
        TELTANEX.VALRIBEX.Storage.TickData[] DefaultTickData { get; }

        /// <summary>
        /// User editable/settable tick data, based upon options in CustomScaleMode
        /// </summary>
        TELTANEX.VALRIBEX.Storage.TickData[] TickData { get; set; }
        /// <summary>
        /// ScaleMode decides which options apply to the editable TickData. DefaultTickData stays
        /// calculated from SVMin and SVMax.
        /// </summary>
        CustomScaleMode ScaleMode { get; set; }
    }

    /// <summary>
    /// Utility interface for controls which act as encoder displays
    /// </summary>
    public interface IHProEncoderDisplay
    {
        /// <summary>
        /// The segment array is passed by ref, so the implementer may replace it and callers must
        /// read it back after the call. NumSegments gives the expected count.
        /// </summary>
        int NumSegments { get; }
        void CalculateSegColors(ref Single[] segments);
    }

    /// <summary>
    /// Interface for controls which need to report where and which controls lie within, and participate in the bump/readdress operations.
    /// </summary>
    public interface IHProReaddressable
    {
        /// <summary>
        /// Readdress gets a ushort-to-ushort map of the same address type that
        /// GetReaddressableDeviceAddrs returns. Being a Dictionary, each source address can appear
        /// only once.
        /// </summary>
        List<ushort> GetReaddressableDeviceAddrs();
        Boolean IsLooseReaddressable();
        ushort GetClassIDFromAddress(ushort addr);
        void Readdress(Dictionary<ushort, ushort> addressMap);
    }

    public interface IHProHasListBoxComp
    {
        /// <summary>
        /// Same name and type as ListBox.SelectedIndex, so a ListBox-derived control implements it
        /// without extra code.
        /// </summary>
        int SelectedIndex {get; set;}
        void InvalidateEx();
    }

    /// <summary>
    /// Interface for elements which can be positioned and ordered by an automatic layout
    /// </summary>
    public interface IAlignable<T>
    {
        /// <summary>
        /// Width and Height are get-only here, so a layout can move an element only through
        /// Location. T is the location type.
        /// </summary>
        int Width { get; }
        int Height { get; }
        T Location { get; set; }
        /// <summary>
        /// Where Location lies from the element's top left corner (for a control, on it).
        /// </summary>
        T AlignmentOriginOffset { get; }
        /// <summary>
        /// The width and height the element takes up, as a T.
        /// </summary>
        T AlignmentSize { get; }
        int Compare(IAlignable<T> other, LayoutAxis axis, LayoutOrder order, bool useAnchorPoint);
    }

    public interface ISupportLayout<T>
    {
        /// <summary>
        /// Takes a per-element offset, not a final position. Each element appears at most once as a
        /// key.
        /// </summary>
        void Move(Dictionary<IAlignable<T>, Vector2D> elementDeltas);
    }

    /// <summary>
    /// Interface for controls which keep a browsing history
    /// </summary>
    public interface IBrowsable
    {
        /// <summary>
        /// The history is settable as a whole, so two browsers can be given the same BrowserHistory
        /// instance.
        /// </summary>
        BrowserHistory BrowserHistory { get; set; }
        void AddCurrentPathToBrowser();
        void GoBack();
        void GoForward();
        void UpdateBrowserScrollPosition();
    }

    /// <summary>
    /// Interface for an item stored in a browsing history
    /// </summary>
    public interface IBrowserItem
    {
        /// <summary>
        /// Copy returns a separate item, so a stored history entry is unaffected by later changes
        /// to the current one.
        /// </summary>
        IBrowserItem Copy();
        /// <summary>
        /// This Equals takes IBrowserItem and overloads object.Equals(object) rather than
        /// overriding it. List.Contains and other calls made through object use the other method
        /// unless the implementer also overrides it.
        /// </summary>
        bool Equals(IBrowserItem browserItem);
        bool Navigate(TELTANEX.VALRIBEX.Storage.IBrowserNavigator iNav);
        /// <summary>
        /// Lets stored entries follow a node readdress from oldAddress to newAddress.
        /// </summary>
        void UpdateAddress(ushort oldAddress, ushort newAddress);
    }

    /// <summary>
    /// Interface for controls which are capable of the generated Wizard drag-and-drop behaviors
    /// </summary>
    public interface IHProStateIndicationControl
    {
        StateIndicationItem StateButtonIndicationItem {get; set;}
    }

    /// <summary>
    /// Single-property interfaces like this let callers test for a capability with is or as,
    /// without knowing the control type.
    /// </summary>
    public interface IDeviceStateLogicSupport
    {
        DeviceStateLogic DeviceStateLogic { get; set; }
    }

    /// <summary>
    /// Interface for controls that are supposed to handle logic base don the partial states of devices
    /// </summary>
    public interface IPartialDeviceStateLogicSupport
    {
        DeviceStateLogic PartialDeviceStateLogic { get; set; }
    }

    public interface IPresetTriggerLogicSupport
    {
        LogicStatement Statement { get; set; }
    }

    public interface ISourceSelectServerFinder
    {
        /// <summary>
        /// Returns the source-select server for a path name as the interface below.
        /// </summary>
        ISourceSelectServer GetSourceSelectServer(string pathName);
    }

    public interface ISourceSelectServer
    {
        List<string> SourceSelectChannels { get; }
        string CurrentSource { get; }
        void SelectSource(string sourceSelectName);
        /// <summary>
        /// Subscribers receive the justIndex flag defined by SourcesChangedDelegate.
        /// </summary>
        event SourcesChangedDelegate SourcesChanged;
    }

    public delegate void SourcesChangedDelegate(bool justIndex);

    /// <summary>
    /// Interface for controls that support drawing based on wizard where each item can have lock bits set indicating they do not need to be redrawn
    /// </summary>
    public interface IImageInfoItem
    {
        /// <summary>
        /// Per the summary, this sets the lock bits on each image item so that unchanged items are
        /// not redrawn.
        /// </summary>
        void MarkImages();
    }
}
