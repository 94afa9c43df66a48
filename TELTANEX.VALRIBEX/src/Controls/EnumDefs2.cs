//EnumDefs2.cs", supplements enums from EnumDefs.                               
//Miscellaneous control-related enums.                                      
using System;
using System.ComponentModel;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;


namespace TELTANEX.VALRIBEX.Controls
{
    //Internal type info for control info flyouts, etc.
    internal enum eLinkManagerChangeType : ulong
    {
        /// <summary>
        /// Values start at 700, and the enum is ulong, the same type as the type argument of
        /// IObjectChangedControl.ObjectChanged.
        /// </summary>
        RemoveNode = 700,
        ReAttached = 701,
        ReaddressNode = 702,
        ReAddNode = 703,
    }

    /// <summary>
    /// One-to-one mapping of enumeration member to ENCAVC_Mode definition in encoder header file.
    /// </summary>
    public enum EncoderMode
    {
        /// <summary>
        /// Implicit values count up from NONE, so BLANK is 1 through CENTER_OUT at 5. BINARY jumps
        /// to 10 and LCR_DEPTH follows at 11. The numbers follow the encoder header, so members
        /// must not be reordered.
        /// </summary>
        NONE = 0,
        BLANK,
        SINGLE_DOT,
        CLOCKWISE,
        COUNTER_CLOCKWISE,
        CENTER_SPREAD,
        CENTER_OUT,
        BINARY = 10,
        LCR_DEPTH
    }

    /// <summary>
    /// NONE is 0, ROTARY is 1 and METER is 2.
    /// </summary>
    public enum RotaryEncoderIndex : int
    {
        [Description("<none>")]
        NONE = 0x00,
        [Description("Rotary")]
        ROTARY,
        [Description("Meter")]
        METER,
    } ///<summary> Enum to describe an external rotary encoder </summary>

    /// <summary>
    /// This enum indicates the style of the control's base paintable element.
    /// </summary>
    public enum FaderHotSpot
    {
        /// <summary>
        /// FaderCap is 0 and so the default.
        /// </summary>
        FaderCap,
        EntireSlider
    } ///<summary> Enum to describe the control's base paintable element. </summary>

    public enum MeterOrientation
    {
        /// <summary>
        /// No explicit values, so Left_to_Right is 0 and the default.
        /// </summary>
        [Description("Left to Right")] Left_to_Right,
        [Description("Bottom to Top")] Bottom_to_Top,
        [Description("Top to Bottom")] Top_to_Bottom,
        [Description("Right to Left")] Right_to_Left
    } ///<summary> Enum to describe the labeling of Meter controls </summary>

    /// <summary>
    /// This enum is used to indicate the behavior of ProButton controls.
    /// </summary>
    public enum PopupDirection
    {
        /// <summary>
        /// Auto is 8, after the eight fixed directions numbered 0 to 7.
        /// </summary>
        Left = 0,
        Right = 1,
        Up = 2,
        Down = 3,
        UpperLeft = 4,
        UpperRight = 5,
        LowerLeft = 6,
        LowerRight = 7,
        Auto = 8,
    }

    public enum TickLoc
    {
        /// <summary>
        /// TickLocH and TickLocV number their members 0 to 2, so TopSide is 2 here but 0 in
        /// TickLocH. Convert between them by name, not by casting.
        /// </summary>
        LeftSide = 0,
        RightSide = 1,
        TopSide = 2,
        BottomSide = 3,
        BothSides = 4,
    } // Perspective description for drawn ticks relative to the drawn scale ruler (or linebar)

    public enum TickLocH
    {
        TopSide = 0,
        BottomSide,
        BothSides
    }

    public enum TickLocV
    {
        LeftSide = 0,
        RightSide,
        BothSides
    }

    public enum LayoutStyle
    {
        /// <summary>
        /// SplitFlowLayout is 2. The trailing comma is allowed and adds no member.
        /// </summary>
        GridLayout = 0,
        FlowLayout,
        SplitFlowLayout,
    } ///<summary> Enum to describe the automatic control layout style for UltraTabControls </summary>

    /// <summary>
    /// This enum describes the axis along which elements are laid out.
    /// </summary>
    public enum LayoutAxis
    {
        /// <summary>
        /// X is 0, so the default axis is horizontal.
        /// </summary>
        X = 0,
        Y = 1
    }

    /// <summary>
    /// This enum describes the order in which elements are laid out.
    /// </summary>
    public enum LayoutOrder
    {
        /// <summary>
        /// Ascending is 0 and so the default.
        /// </summary>
        Ascending = 0,
        Descending = 1
    }

    /// <summary>
    /// This enum describes what the controls should do on a mouse down event.
    /// </summary>
    public enum OnOffAction { OnDown, OnUp, OnClick }

    /// <summary>
    /// This enum describes the position of a label on a controls as relative to the control client area.
    /// </summary>
    public enum LabelPosition { Left, Right, Top, Bottom }

    /// <summary>
    /// This enum is used to control how the panels open by default.
    /// If CenterScreen is selected, then the panel opens in the center of the applicaiton's center monitor.
    /// If Manual, then the panel will open in the last panel location used during the current Architect session.
    /// If WindowsDefaultLocation, the the panel will open in the upper left location on the main monitor.
    /// </summary>
    public enum PanelStartBehavior
    {
        /// <summary>
        /// The panel will open in the last panel location used during the current Architect session.
        /// </summary>
        Manual,
        /// <summary>
        /// The panel opens in the center of the applicaiton's center monitor.
        /// </summary>
        CenterScreen,
        /// <summary>
        /// Causes the panel to open in the upper left location on the main monitor.
        /// </summary>
        WindowsDefaultLocation
    }

    /// <summary>
    /// This enum describes the mouse events routed from region buttons to their parent.
    /// </summary>
    public enum RoutedMouseEvent
    {
        /// <summary>
        /// OnMouseMove has a value here although moves also have their own RouteMouseMove method.
        /// </summary>
        OnMouseDown = 0,
        OnMouseUp = 1,
        OnMouseClick = 2,
        OnMouseDoubleClick = 3,
        OnMouseMove = 4
    }

    /// <summary>
    /// This enum is used to describe the interactive regions of a Rectangularish shaped RiverNest control.
    /// Some controls have a single, complex shape, such as the Rounded Rectangle etc.  
    /// This enum allows for some level of interactivity in response to mouse onscreen proximity events.
    /// </summary>
    public enum VertexOperation { NONE, ADD, DELETE }

    /// <summary>
    /// This enum describes the kind of message sent to a device.
    /// </summary>
    public enum HiQnetMessageType
    {
        MultiSVSet = 0,
        Recall = 1
    }

    /// <summary>
    /// This enum describes how inbound values are taken over.
    /// </summary>
    public enum InboundMode
    {
        /// <summary>
        /// Primary is 0 and so the default.
        /// </summary>
        Primary = 0,
        Average = 1
    }

    /// <summary>
    /// This enum describes the direction of an arrow.
    /// </summary>
    public enum MVSArrowDir
    {
        [Description("Point Left")]
        POINT_LEFT = 0,
        [Description("Point Right")]
        POINT_RIGHT = 1
    }

    /// <summary>
    /// This enum describes where a resource is loaded from.
    /// </summary>
    public enum ResType
    {
        /// <summary>
        /// UNKNOWN is 2, not 0, so a zero-initialized field reads as THIS_DLL.
        /// </summary>
        THIS_DLL = 0,
        FILE = 1,
        UNKNOWN = 2,
        SPECIAL = 3
    }
}
