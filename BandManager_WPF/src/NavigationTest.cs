/*
 * NUnit tests for NavigationManager's history logic, using a fresh manager per test with no
 * buttons, combo or host area attached, so only the stacks and parent map are exercised. Each test
 * builds a chain of four proxies, node 1 to node 4 where each is the parent of the next, and then
 * checks CurrentForm after Back, Forward, Up and clearing.
 */
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;
using NUnit.Framework;

namespace BandManager_WPF
{
	[TestFixture]
	public class NavigationTest
	{
		private NavigationManager _mgr;

		[SetUp]
		public void SetupNavigation()
		{
			_mgr = new NavigationManager();
		}

		[Test]
		public void TestInsertion()
		{
			// Node numbers 1 to 4 in FormId let the later tests identify the current form through
			// FormId.node.
			FormProxy node1 = new FormProxy(null, new FormId((ushort)1, 0, 0), new FormsAvailable(1), FormTypes.Navigation);
			_mgr.DisplayNewForm(node1, null);
			Assert.IsTrue(_mgr.CurrentForm == node1);
			FormProxy node2 = new FormProxy(null, new FormId((ushort)2, 0, 0), new FormsAvailable(1), FormTypes.Navigation);
			_mgr.DisplayNewForm(node2, node1);
			Assert.IsTrue(_mgr.CurrentForm == node2);
			FormProxy node3 = new FormProxy(null, new FormId((ushort)3, 0, 0), new FormsAvailable(1), FormTypes.Navigation);
			_mgr.DisplayNewForm(node3, node2);
			Assert.IsTrue(_mgr.CurrentForm == node3);
			FormProxy node4 = new FormProxy(null, new FormId((ushort)4, 0, 0), new FormsAvailable(1), FormTypes.Navigation);
			_mgr.DisplayNewForm(node4, node3);
			Assert.IsTrue(_mgr.CurrentForm == node4);
		}

		[Test]
		public void TestFwdBackNavigation()
		{
			TestInsertion();
			_mgr.MoveBackwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 3);
			_mgr.MoveBackwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 2);
			_mgr.MoveBackwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 1);
			_mgr.MoveBackwardInHistory(null, null);
			// The first entry is never popped, so extra Back calls stay on node 1.
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 1);
			_mgr.MoveBackwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 1);
			_mgr.MoveForwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 2);
			_mgr.MoveForwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 3);
			_mgr.MoveForwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 4);
			_mgr.MoveForwardInHistory(null, null);
			// With Forward history empty, Forward leaves node 4 current.
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 4);
			_mgr.MoveForwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 4);
		}

		[Test]
		public void TestUpNavigation()
		{
			TestInsertion();
			_mgr.MoveUpInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 3);
			_mgr.MoveUpInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 2);
			_mgr.MoveUpInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 1);
			// Node 1 was recorded with a null parent, so Up leaves it current.
			_mgr.MoveUpInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 1);
			_mgr.MoveUpInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 1);
		}

		[Test]
		public void TestMixedButtonNavigation()
		{
			TestInsertion();
			// Up pushes node 3 on top of node 4, giving history 1,2,3,4,3, so the following Back
			// returns to node 4.
			_mgr.MoveUpInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 3);
			_mgr.MoveBackwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 4);
			_mgr.MoveForwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 3);
			// This Up pushes node 2 and discards Forward history, giving 1,2,3,4,3,2.
			_mgr.MoveUpInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 2);
			_mgr.MoveBackwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 3);
			_mgr.MoveBackwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 4);
			_mgr.MoveForwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 3);
			_mgr.MoveForwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 2);
			// History is now 1,2,3,4,3,2,1, which the three Back calls walk down to node 4 and the
			// Forward calls walk back to node 1.
			_mgr.MoveUpInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 1);
			_mgr.MoveBackwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 2);
			_mgr.MoveBackwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 3);
			_mgr.MoveBackwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 4);
			_mgr.MoveForwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 3);
			_mgr.MoveForwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 2);
			_mgr.MoveForwardInHistory(null, null);
			Assert.AreEqual(_mgr.CurrentForm.FormId.node, 1);
		}

		[Test]
		public void TestHistoryClearing()
		{
			TestInsertion();
			_mgr.ClearHistory();
			// ClearHistory ends on the home page, whose history entry is null, so CurrentForm is
			// null.
			Assert.IsNull(_mgr.CurrentForm);
		}
	}
}
