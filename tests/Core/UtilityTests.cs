using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Tests.Core
{
    [TestFixture]
    public class UtilityTests
    {
        [Test]
        public void SafeReadsBackWhatItWritesAndFallsBackOnAnythingElse()
        {
            Assert.AreEqual(Color.FromArgb(128, 10, 20, 30), Safe.ToColor(Safe.FromColor(Color.FromArgb(128, 10, 20, 30)), Color.Red));
            Assert.AreEqual(Color.Red, Safe.ToColor("no colour", Color.Red));
            Assert.AreEqual(new Point(3, -4), Safe.ToPoint(Safe.FromPoint(new Point(3, -4)), Point.Empty));
            Assert.AreEqual(new Size(30, 40), Safe.ToSize(Safe.FromSize(new Size(30, 40)), Size.Empty));
            Assert.AreEqual(12.5f, Safe.ToFont(Safe.FromFont(new Font(FontFamily.GenericSansSerif, 12.5f)), null).Size);

            Assert.AreEqual(42, Safe.ToInt("42"));
            Assert.AreEqual(7, Safe.ToInt(null, 7));
            Assert.AreEqual(7, Safe.ToInt("seven", 7));
            Assert.AreEqual((ushort)0xFFFF, Safe.ToUShort("-1", ushort.MaxValue));
            Assert.AreEqual(2.5, Safe.ToDouble(2.5.ToString()));
            Assert.IsTrue(Safe.ToBool("True"));
            Assert.IsTrue(Safe.ToBool("x", true));
            Assert.AreEqual("", Safe.ToString(null));
            Assert.AreEqual(BorderStyle.Fixed3D, Safe.ToEnum(typeof(BorderStyle), "fixed3d"));
            Assert.AreEqual(BorderStyle.FixedSingle, Safe.ToEnum(typeof(BorderStyle), "Dotted", BorderStyle.FixedSingle));
            Guid g = Guid.NewGuid();
            Assert.AreEqual(g, Safe.ToGuid(g.ToString(), Guid.Empty));
            Assert.AreEqual(Guid.Empty, Safe.ToGuid("{x}", Guid.Empty));
        }

        [Test]
        public void LogEntriesAreAppendedToTheLogFile()
        {
            string title = "Test " + Guid.NewGuid();
            TeltaNexLog.Log(12, logType.Warning, logCategory.Controls, logPriority.Low, DateTime.Now, title, "first");
            TeltaNexLog.Log(new InvalidOperationException("second"), title);

            string[] lines = File.ReadAllLines(TeltaNexLog.LogFileName);
            string[] ours = Array.FindAll(lines, l => l.Contains(title));
            Assert.AreEqual(2, ours.Length);
            StringAssert.Contains("| Warning | Controls | Low | 12 |", ours[0]);
            StringAssert.Contains("InvalidOperationException: second", ours[1]);
        }
    }
}
