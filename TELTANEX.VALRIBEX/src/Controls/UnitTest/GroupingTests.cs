using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.IO;
using NUnit.Framework;

namespace TELTANEX.VALRIBEX.Controls.UnitTest
{
  [TestFixture]
  public class GroupingTests
  {
    private List<MockGroupableItem> groupingSet;

    #region Test Setup Methods and Test Helpers
    /// <summary>
    /// This runs once per fixture, not per test, so every test shares the same twelve items and the
    /// group parents left behind by earlier tests.
    /// </summary>
    [TestFixtureSetUp]
    public void Setup()
    {
      //add a set of fresh items to the test model set
      groupingSet = new List<MockGroupableItem>();
      groupingSet.Add( new MockGroupableItem( "0" ) );
      groupingSet.Add( new MockGroupableItem( "1" ) );
      groupingSet.Add( new MockGroupableItem( "2" ) );
      groupingSet.Add( new MockGroupableItem( "3" ) );
      groupingSet.Add( new MockGroupableItem( "4" ) );
      groupingSet.Add( new MockGroupableItem( "5" ) );
      groupingSet.Add( new MockGroupableItem( "6" ) );
      groupingSet.Add( new MockGroupableItem( "7" ) );
      groupingSet.Add( new MockGroupableItem( "8" ) );
      groupingSet.Add( new MockGroupableItem( "9" ) );
      groupingSet.Add( new MockGroupableItem( "10" ) );
      groupingSet.Add( new MockGroupableItem( "11" ) );

    }
    #endregion

    #region Simple Tests

    /// <summary>
    /// Groups the even items and the odd items into two groups, then puts both under one top-level
    /// group, giving a two-level tree.
    /// </summary>
    [Test]
    public void TestSimpleGrouping()
    {
      List<IGroupable> setOne = new List<IGroupable>();
      List<IGroupable> setTwo = new List<IGroupable>();

      //spread the items out between two sets
      // 0 1 2 3 4 5 6 7 8 9 10 11
      // 0 2 4 6 8 10 
      //  1 3 5 7 9 11
      for ( int i = 0; i < groupingSet.Count; i += 2 )
      {
        setOne.Add( groupingSet[ i ] );
        setTwo.Add( groupingSet[ i + 1 ] );
      }

      //make the new collections into a new group
      IGroupable groupOne = GroupOwner.MakeNewGroup( setOne );
      IGroupable groupTwo = GroupOwner.MakeNewGroup( setTwo );

      //verify that all the items have a valid parent model
      foreach ( MockGroupableItem item in groupingSet )
      {
        Assert.IsNotNull( item.GroupParent );
        int itemInt = Convert.ToInt32( item.ToString() );
        if ( itemInt % 2 == 0 )
        {
          Assert.AreSame( item.GroupParent, groupOne );
        }
        else
        {
          Assert.AreSame( item.GroupParent, groupTwo );
        }
      }

      //now group them together again and verify that the items below are
      //properly aligned
      {
        List<IGroupable> collection = new List<IGroupable>();
        collection.Add( groupOne );
        collection.Add( groupTwo );

        IGroupable newGroup = GroupOwner.MakeNewGroup( collection );

        //verify that the items form a single group
        Assert.AreSame( newGroup, groupOne.GroupParent );
        Assert.AreSame( newGroup, groupTwo.GroupParent );

        //verify that all the items have the new group as their parent
        foreach ( MockGroupableItem item in groupingSet )
        {
          Assert.IsNotNull( item.GroupParent );
          Assert.IsNotNull( item.GroupParent.GroupParent );
          Assert.AreSame( item.GroupParent.GroupParent, newGroup );
        }
      }
    }

    /// <summary>
    /// Relies on TestSimpleGrouping to rebuild the two-level tree over the shared items before
    /// ungrouping it.
    /// </summary>
    [Test]
    public void TestSimpleUngrouping()
    {
      //group all the items
      TestSimpleGrouping();

      //and test the ungrouping helper
      UngroupingTestHelper( groupingSet );
    }

    /// <summary>
    /// Expects the two-level structure built by TestSimpleGrouping. With 12 items the expected
    /// owner counts are 1, then 2, then 12/2+1 = 7, then 12.
    /// </summary>
    private void UngroupingTestHelper( List<MockGroupableItem> groupedSet )
    {
      //the test is composed of four main parts
      // 1. Verify that the item list has the correct number of groups
      List<IGroupable> topLevelOwners = GroupOwner.GetGroupOwnersForSet( groupedSet.Cast<IGroupable>() );
      Assert.IsNotEmpty( topLevelOwners );
      Assert.AreEqual( topLevelOwners.Count, 1 );
      // 2. Remove the groups and then verify that the items are in individual groups
      groupedSet[ 0 ].GetTopLevelGroup().Ungroup();
      topLevelOwners = GroupOwner.GetGroupOwnersForSet( groupedSet.Cast<IGroupable>() );
      Assert.IsNotEmpty( topLevelOwners );
      Assert.AreEqual( topLevelOwners.Count, 2 );
      // 3. Next ungroup the groups one level up the hierarchy and verify that the items
      //    are divided back between two groups
      groupedSet[ 0 ].GetTopLevelGroup().Ungroup();
      topLevelOwners = GroupOwner.GetGroupOwnersForSet( groupedSet.Cast<IGroupable>() );
      Assert.IsNotEmpty( topLevelOwners );
      Assert.AreEqual( ( groupedSet.Count / 2 ) + 1, topLevelOwners.Count );
      // 4. Lastly, ungroup the last groups and verify that all the items are left in
      //    individual groups
      groupedSet[ 1 ].GetTopLevelGroup().Ungroup();
      topLevelOwners = GroupOwner.GetGroupOwnersForSet( groupedSet.Cast<IGroupable>() );
      Assert.IsNotEmpty( topLevelOwners );
      Assert.AreEqual( groupedSet.Count, topLevelOwners.Count );
    }

    [Test]
    public void TestSimpleXmlOutput()
    {
      TestSimpleXmlOutputHelper();
    }

    /// <summary>
    /// This method tests XML *serialization* not deserialization.
    /// 
    /// It returns the stream that is the output of the serialization so that the
    /// deserialization test can use this same data
    /// </summary>
    /// <returns></returns>
    public Stream TestSimpleXmlOutputHelper()
    {
      //group all the items into the proper structure
      TestSimpleGrouping();

      //generate XML from the grouped items
      Stream outputStream = DoXmlWriting();

      //reset the stream back to the beginning
      outputStream.Position = 0;
      // The stream is rewound above because DoXmlWriting leaves its position at the end.
      XmlTextReader reader = new XmlTextReader( outputStream );

      // These checks must run in order, since each one moves the same reader forward.
      VerifySimpleCriticalOutput( reader );
      VerifySimpleGroupableListItemOutput( reader );

      //make sure that the file is empty
      VerifyAllXmlGotParsed( reader );

      //pass the stream back so other tests can use it
      return outputStream;
    }

    /// <summary>
    /// Each MockGroupableItem element must carry a non-empty group id. The loop stops at the first
    /// element with any other name, or at EOF.
    /// </summary>
    private void VerifySimpleGroupableListItemOutput( XmlTextReader reader )
    {
      while ( !reader.EOF )
      {
        do
        {
          reader.Read();
        } while ( !reader.IsStartElement() && !reader.EOF );

        if ( reader.EOF )
        {
          break;
        }

        if ( reader.Name != "MockGroupableItem" )
        {
          break;
        }

        Guid groupingGuid = GroupOwner.ParseAttributeIntoGuid( reader, "ControlGroupIdentifier" );
        Assert.AreNotEqual( groupingGuid, Guid.Empty );

        if ( reader.EOF )
        {
          break;
        }
      }
    }

    /// <summary>
    /// Expects three ControlGroupMap elements in document order: first the root with an empty
    /// ParentGuid, then its two children, whose ParentGuid is the root's MyGuid.
    /// </summary>
    private static void VerifySimpleCriticalOutput( XmlTextReader reader )
    {
      //make sure that the bogus root block was added
      EatBogusRootElement( reader );

      //read the first grouping structure
      do
      {
        reader.Read();
      } while ( !reader.IsStartElement() );

      Assert.AreEqual( reader.Name, "ControlGroupMap" );

      Guid firstGuid = GroupOwner.ParseAttributeIntoGuid( reader, "MyGuid" );
      Guid parentGuid = GroupOwner.ParseAttributeIntoGuid( reader, "ParentGuid" );
      Assert.AreEqual( parentGuid, Guid.Empty );
      //and verify that both GUID are good.
      Assert.AreNotEqual( firstGuid, Guid.Empty );

      //verify that the next item is also a guid block
      do
      {
        reader.Read();
      } while ( !reader.IsStartElement() );

      Assert.AreEqual( reader.Name, "ControlGroupMap" );

      //parse the guids out of it and verify that it has the previous guid as its parent
      //guid
      Guid secondGoup = GroupOwner.ParseAttributeIntoGuid( reader, "MyGuid" );
      Guid firstParentGuid = GroupOwner.ParseAttributeIntoGuid( reader, "ParentGuid" );
      Assert.AreNotEqual( firstParentGuid, Guid.Empty );
      //verify that both GUID are good.
      Assert.AreNotEqual( secondGoup, Guid.Empty );
      Assert.AreEqual( firstParentGuid, firstGuid );

      //next, verify that the last guid block inside of this GroupOwner has
      //this relationship as well
      do
      {
        reader.Read();
      } while ( !reader.IsStartElement() );

      Assert.AreEqual( reader.Name, "ControlGroupMap" );

      secondGoup = GroupOwner.ParseAttributeIntoGuid( reader, "MyGuid" );
      firstParentGuid = GroupOwner.ParseAttributeIntoGuid( reader, "ParentGuid" );
      Assert.AreNotEqual( firstParentGuid, Guid.Empty );
      //verify that both GUID are good.
      Assert.AreNotEqual( secondGoup, Guid.Empty );
      Assert.AreEqual( firstParentGuid, firstGuid );
    }

    /// <summary>
    /// The writer is not closed, so the MemoryStream stays open for the readers that follow.
    /// </summary>
    private Stream DoXmlWriting()
    {
      //next, write out that structure using the methods provided and try loading
      //it back again
      MemoryStream memoryStream = new MemoryStream();
      // A null encoding makes XmlTextWriter write UTF-8 with no encoding attribute.
      XmlTextWriter writer = new XmlTextWriter( memoryStream, null );
      writer.Formatting = System.Xml.Formatting.Indented;
      writer.Flush();

      //make sure that the memory stream is at the proper position
      Assert.AreEqual( memoryStream.Position, 0 );

      //this XML block is invalid unless there is one root element, so write it in
      writer.WriteStartElement( "Foo" );

      //have the top-level control write out itself and all of its children
      GroupOwner topLevelOwner = groupingSet[ 0 ].GetTopLevelGroup() as GroupOwner;
      Assert.IsNotNull( topLevelOwner );
      topLevelOwner.WriteGroupStructureToXml( writer );

      //write each one of the items out to the XML file
      foreach ( IGroupable groupable in groupingSet )
      {
        MockGroupableItem item = groupable as MockGroupableItem;
        if ( item != null )
        {
          item.ToXml( writer );
        }
      }
      //flush the XML file so it can be read
      writer.WriteEndElement();
      writer.Flush();

      //make sure that the stream has been written to
      Assert.Greater( memoryStream.Position, 0 );
      return memoryStream;
    }

    /// <summary>
    /// Only end tags or whitespace may remain; any further start element fails the test.
    /// </summary>
    private static void VerifyAllXmlGotParsed( XmlTextReader reader )
    {
      do
      {
        reader.Read();
        Assert.IsFalse( reader.IsStartElement() );
      }
      while ( !reader.EOF );
    }

    private static void EatBogusRootElement( XmlTextReader reader )
    {
      reader.MoveToContent();
      Assert.IsTrue( reader.IsStartElement() );
      Assert.AreEqual( "Foo", reader.Name );
    }

    [Test]
    public void TestSimpleXmlLoading()
    {
      //write some Xml out to the test string
      Stream stream = TestSimpleXmlOutputHelper();

      //read the XML back in
      IEnumerable<IGroupable> reconstructedGroups;
      List<MockGroupableItem> reconstructedItems;

      DoXmlReading( stream, out reconstructedGroups, out reconstructedItems );

      //verify that the group owners are intact
      Assert.AreEqual( 1, reconstructedGroups.Count() );
      //make sure that it got parsed properly
      Assert.AreEqual( 2, ( reconstructedGroups.ElementAt( 0 ) as GroupOwner ).NumChildren );

      //verify that the new item list references get put into the right owner order
      VerifyNewItemsHaveCorrectParentage( reconstructedItems );

      //now, let's try ungrouping the group
      UngroupingTestHelper( reconstructedItems );
    }

    /// <summary>
    /// Order matters here: group maps are read before the leaf items, because the items are matched
    /// to groups through their ControlGroupIdentifier.
    /// </summary>
    private static void DoXmlReading( Stream stream, out IEnumerable<IGroupable> topLevelGroups, out List<MockGroupableItem> newListItemSet)
    {
      stream.Position = 0;
      XmlTextReader reader = new XmlTextReader( stream );

      //make sure that the bogus root element is gone
      EatBogusRootElement( reader );

      //now, read back the groupings from the proper control
      topLevelGroups = GroupOwner.BuildGroupStructureFromXml( reader );

      //and rebuild each of the IGroupable owners
      newListItemSet = ReadLeafItems( reader );

      PutNewItemsIntoGroupStructure( topLevelGroups, newListItemSet.Cast<IGroupable>() );

      //make sure that the file is empty
      VerifyAllXmlGotParsed( reader );
    }

    /// <summary>
    /// Every item must share the same grandparent, which is the single top-level group.
    /// </summary>
    private void VerifyNewItemsHaveCorrectParentage( List<MockGroupableItem> newListItemSet )
    {
      IGroupable traceWarnGrouping = null;
      foreach ( IGroupable groupingResult in newListItemSet )
      {
        Assert.IsNotNull( groupingResult.GroupParent );
        Assert.IsNotNull( groupingResult.GroupParent.GroupParent );

        if ( traceWarnGrouping != null )
        {
          Assert.AreSame( groupingResult.GroupParent.GroupParent, traceWarnGrouping );
        }
        else
        {
          traceWarnGrouping = groupingResult.GroupParent.GroupParent;
        }
      }
    }

    private static void PutNewItemsIntoGroupStructure(IEnumerable<IGroupable> topLevelGroups, IEnumerable<IGroupable> discreetItemSet )
    {
      foreach ( IGroupable topGroup in topLevelGroups )
      {
        foreach ( IDiscreetGroupable discreetItem in discreetItemSet )
        {
          GroupOwner.InsertDiscreetItemsIntoGroupStructure( topGroup, discreetItem );
        }
      }
    }

    /// <summary>
    /// Assumes the reader is already positioned on the first MockGroupableItem, so at least one
    /// item is always created.
    /// </summary>
    private static List<MockGroupableItem> ReadLeafItems( XmlTextReader reader )
    {
      List<MockGroupableItem> newItems = new List<MockGroupableItem>();

      do
      {
        newItems.Add( new MockGroupableItem( reader ) );
        do
        {
          reader.Read();
        } while ( !reader.IsStartElement() && !reader.EOF );
      }
      while ( !reader.EOF && reader.Name == "MockGroupableItem" && !reader.EOF );
      return newItems;
    }
    #endregion Simple Tests

    #region More Advanced Tests

    /// <summary>
    /// Pairs the items into six groups, then chains them so each group owns the next. With 12 items
    /// that makes 6 levels.
    /// </summary>
    [Test]
    public void AdvancedGroupingTest()
    {
      //start by grouping together all of the pairs of elements in this object
      //so there will be six groups.  1x2, 3x4, 5x6, 7x8, 9x10, and 11x12
      for ( int i = 0; i < groupingSet.Count; i += 2 )
      {
        GroupOwner.MakeNewGroup( new IGroupable[] { groupingSet[ i ], groupingSet[ i + 1 ] } );
      }

      IEnumerable<IGroupable> groupOwners = GroupOwner.GetGroupOwnersForSet( groupingSet.Cast<IGroupable>() );

      IGroupable[] groups = groupOwners.ToArray();

      //verify that there are six groups
      Assert.AreEqual( groups.Length, 6 );

      //next, put each one of these groups into a parent grouping that is growing larger each
      //iteration
      for ( int i = 0; i < groups.Length - 1; i++ )
      {
        ( groups[ i ] as GroupOwner ).AddChild( groups[ i + 1 ] );
      }

      //at this point, it should be VERY easy to find out the total number of group owners
      //that are in this model, so let's do that
      IGroupable testGroup = groupingSet[ groupingSet.Count - 1 ];
      // The last item sits in the deepest group, which still has only its two items.
      IGroupable traceWarn = testGroup.GroupParent;
      Assert.IsTrue( traceWarn is GroupOwner );
      Assert.AreEqual( ( traceWarn as GroupOwner ).NumChildren, 2 );

      traceWarn = traceWarn.GroupParent;
      while ( traceWarn != null )
      {
        Assert.IsTrue( traceWarn is GroupOwner );
        Assert.AreEqual( ( traceWarn as GroupOwner ).NumChildren, 3 );
        traceWarn = traceWarn.GroupParent;
      }
    }

    [Test]
    public void AdvancedUngroupingTest()
    {
      AdvancedGroupingTest();
      AdvancedUngroupHelper( groupingSet );
    }

    /// <summary>
    /// Each round ungroups only the top-level owners. Starting from one owner, that gives totals of
    /// 3, 5, 7, 9 and 11, and then 12 once the last pair is split.
    /// </summary>
    private void AdvancedUngroupHelper( List<MockGroupableItem> itemList )
    {
      //get the current groups for the items
      List<IGroupable> currentGroupings = GroupOwner.GetGroupOwnersForSet( itemList.Cast<IGroupable>() );
      //make sure that there is a single top-level group
      Assert.AreEqual( currentGroupings.Count, 1 );

      //and now, to ungroup all of these test the numbers
      UngroupAndCheckTotal( ref currentGroupings, itemList, 3 );
      UngroupAndCheckTotal( ref currentGroupings, itemList, 5 );
      UngroupAndCheckTotal( ref currentGroupings, itemList, 7 );
      UngroupAndCheckTotal( ref currentGroupings, itemList, 9 );
      UngroupAndCheckTotal( ref currentGroupings, itemList, 11 );
      UngroupAndCheckTotal( ref currentGroupings, itemList, 12);
    }

    private void UngroupAndCheckTotal(ref List<IGroupable> topLevelOwners, List<MockGroupableItem> itemList, int totalCheck)
    {
      foreach ( IGroupable owner in topLevelOwners )
      {
        owner.Ungroup();
      }
      topLevelOwners = GroupOwner.GetGroupOwnersForSet( itemList.Cast<IGroupable>() );
      Assert.AreEqual( topLevelOwners.Count, totalCheck );
    }

    [Test]
    public void AdvancedXmlSaveLoadTest()
    {
      AdvancedGroupingTest();
      Stream xmlStream = DoXmlWriting();

      IEnumerable<IGroupable> reconstructedTopLevelGroups;
      List<MockGroupableItem> newItemSet;

      DoXmlReading( xmlStream, out reconstructedTopLevelGroups, out newItemSet );

      Assert.AreEqual( reconstructedTopLevelGroups.ToArray().Length, 1 );
      Assert.AreEqual( newItemSet.Count, 12 );
      // Item 11 is the deepest item in the chain, so reaching the same root from it shows the
      // whole chain was rebuilt.
      Assert.AreSame( reconstructedTopLevelGroups.ElementAt(0), GroupOwner.GetTopLevelGroupOwner( newItemSet[11] ) );

      //try ungrouping the entire structure this time
      AdvancedUngroupHelper( newItemSet );
    }

    /// <summary>
    /// A duplicated structure copies the groups but not the leaf items, so the copy has two child
    /// groups and no discrete items.
    /// </summary>
    [Test]
    public void GroupDuplicationTest()
    {
      //create a base group that only has two simple children and have it
      //duplicate its group onto itself
      TestSimpleGrouping();
      List<IGroupable> topLevelGroups = GroupOwner.GetGroupOwnersForSet( groupingSet.Cast<IGroupable>() );
      List<IGroupable> duplicatedTopLevelGroups = new List<IGroupable>( GroupOwner.DuplicateGroupStructure( topLevelGroups ) );

      Assert.AreEqual( duplicatedTopLevelGroups.Count, 1 );
      Assert.IsTrue( duplicatedTopLevelGroups[ 0 ] is GroupOwner );

      GroupOwner duplicatedTopLevelGroup = duplicatedTopLevelGroups[ 0 ] as GroupOwner;

      Assert.AreEqual( duplicatedTopLevelGroup.NumChildren, 2 );
      List<IGroupable> iterator = new List<IGroupable>( duplicatedTopLevelGroup.GetDiscreteItems() );
      Assert.IsEmpty( iterator );
    }
    #endregion
  }
}
