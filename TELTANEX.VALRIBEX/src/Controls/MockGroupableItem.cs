/*
 * Minimal groupable leaf used by the grouping tests: it carries one text string and links to at
 * most one GroupOwner parent. It can be built from a MockGroupableItem XML element and written
 * back as one. The XML constructor reads the Text attribute and the ControlGroupIdentifier GUID
 * into ParentGuid. ToXml writes Text and, only while a parent is set, that parent's group GUID
 * under the same attribute name.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace TELTANEX.VALRIBEX.Controls
{
  /// <summary>
  /// This class is used for testing the Group / Ungroup code in the controls.GroupPanel class.
  /// </summary>
  public class MockGroupableItem : IDiscreetGroupable, IGroupable
  {
    /// <summary>
    /// This constructor creates a MockGroupableItem for use in the testing.  It takes
    /// a simple string as its text.
    /// </summary>
    public MockGroupableItem( string info )
    {
      _info = info;
    }

    public MockGroupableItem( XmlTextReader reader )
    {
      _info = reader.GetAttribute( "Text" );
      _groupGuid = GroupOwner.ParseAttributeIntoGuid( reader, "ControlGroupIdentifier" );
    }

    public override string ToString()
    {
      return _info;
    }

    #region IGroupable Members

    public IGroupable GetTopLevelGroup()
    {
      return GroupOwner.GetTopLevelGroupOwner( this );
    }

    public IGroupable GroupParent
    {
      get
      {
        return _parent;
      }
      set
      {
        // The value is cast with as, so assigning an IGroupable that is not a GroupOwner stores
        // null and clears the parent.
        _parent = value as GroupOwner;
      }
    }

    public List<IGroupable> Ungroup()
    {
      // Only this item's own parent link is cleared; the item is returned alone in a one-element
      // list.
      this.GroupParent = null;
      return new List<IGroupable>( new IGroupable[] { this } );
    }

    #endregion

    #region IDiscreteGroupable Members

    public IEnumerable<IGroupable> GetDiscreteItems()
    {
      return new MockGroupableItem[] { this };
    }

    #endregion

    #region IDiscreetGroupable Members

    public Guid ParentGuid
    {
      get
      {
        return _groupGuid;
      }
      set
      {
        _groupGuid = value;
      }
    }

    public void ToXml(XmlTextWriter writer)
    {
      writer.WriteStartElement( "MockGroupableItem" );

      writer.WriteAttributeString( "Text", _info );

      if (this.GroupParent != null)
      {
        (GroupParent as GroupOwner).WriteGroupGuidToXmlAttribute( writer, "ControlGroupIdentifier" );
      }

      writer.WriteEndElement();
    }

    #endregion

    string _info;
    GroupOwner _parent;
    Guid _groupGuid = Guid.Empty;
  }
}
