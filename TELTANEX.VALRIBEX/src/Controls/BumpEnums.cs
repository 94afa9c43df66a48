/*
 * Plain enumerations that bump controls use to choose what a bump targets, how its amount is
 * shown, and where bump buttons sit on vertical, horizontal or any controls, plus a set of
 * numbered action events.
 */
using System;

namespace TELTANEX.VALRIBEX.Controls
{
    public enum BumpType { None, Node, Object, Parameter }

    /// <summary>
    /// Type of bump interface to use
    /// </summary>
    public enum BumpInterface { Percent, Bump, Value }

    /// <summary>
    /// Location of bumpers on Vertically oriented
    /// controls
    /// </summary>
    public enum BumpLocationV { None, Left, Right, Center }

    /// <summary>
    /// Location of bumpers on Horizontally oriented
    /// controls
    /// </summary>
    public enum BumpLocationH { None, Center, Above, Below }
    
    /// <summary>
    /// Location of bumpers on controls
    /// </summary>
    public enum BumpLocation { None, Left, Right, Center, Above, Below }

    /// <summary>
    /// Enumerated Action Events
    /// </summary>
    public enum ActionEvents { PanelPreset = 0, DevicePreset = 1, VenueRecall = 2, AudioFile = 3, StopAudio = 4 };
}
