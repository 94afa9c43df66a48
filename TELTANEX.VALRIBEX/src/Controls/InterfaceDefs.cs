// ABSTRACT:  This file contains definitions for miscellaneous control-related interfaces. 
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;


namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Interface for Database bumpable objects -- complements the IRemotelyBumpable paradigm, allowing DB elements
    /// to be address-bumped in a straightforward way
    /// </summary>
    public interface IHProAddressBumpable
    {
        /// <summary>
        /// Method for bumping address of TeltaNexControls (Called recursively for all IHProAddressBumpable objects during bump operations)
        /// </summary>
        /// <param name="bumpAmount"></param>
        /// <param name="type"></param>
        void BumpAddress(int bumpAmount, BumpType type);
    }

    /// <summary>
    /// Interface for region buttons whose shape is described by a set of vertices
    /// </summary>
    public interface IHProRegionButton
    {
        /// <summary>
        /// True when the point lies inside the shape described by Vertices.
        /// </summary>
        bool HitTest(int xx, int yy);
        TeltaNexControl DesignerControl { get; }
        Point[] Vertices { get; set; }
        /// <summary>
        /// Takes both the old and the new vertex arrays, so the old array has to be captured before
        /// the edit changes it.
        /// </summary>
        void MakeVertexChangeUndo(Point[] origVerts, Point[] newVerts);
        /// <summary>
        /// Returns NONE, ADD or DELETE for a point. DoVertexOperation takes no arguments, so
        /// whatever it applies has to be set up before it is called.
        /// </summary>
        VertexOperation GetVertexOperation(Point pnt);
        void DoVertexOperation();
    }

    /// <summary>
    /// Region buttons pass their mouse input up to the parent. RoutedMouseEvent says which event it
    /// is, while moves and leaves have their own methods. Leave carries no sender.
    /// </summary>
    public interface IHProRegionButtonParent
    {
        void RouteMouseEvent(IHProRegionButton sender, MouseEventArgs e, RoutedMouseEvent eventType);
        void RouteMouseMove(IHProRegionButton sender, MouseEventArgs e);
        void RouteMouseLeave(EventArgs e);
    }

    /// <summary>
    /// Interface for controls which can save and restore themselves as xml
    /// </summary>
    public interface IXMLSerializableControl
    {
        /// <summary>
        /// ToXml and FromXml save and restore a whole control. CopyFromXml reads the same kind of
        /// input when building a copy.
        /// </summary>
        void ToXml(XmlTextWriter w);
        void FromXml(XmlTextReader r);
        void CopyFromXml(XmlTextReader r);
        /// <summary>
        /// Simple properties travel through a Hashtable. Properties that need their own XML
        /// elements go through the Complex pair, which gets the current tag.
        /// </summary>
        void WriteProperties(Hashtable h);
        void ReadProperties(Hashtable h);
        void ReadComplexProperties(XmlTextReader r, string tag);
        void WriteComplexProperties(XmlTextWriter w);
    }
}
