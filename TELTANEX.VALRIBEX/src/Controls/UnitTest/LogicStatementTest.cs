/*
 * NUnit test that LogicStatement.Equals compares property values. A filled-in statement must
 * differ from a fresh default one and must equal a second statement given the same values.
 */
using System;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Controls.UnitTest
{
  /// <summary>
  /// Tests for the LogicStatement class
  /// </summary>
  [TestFixture]
  public class LogicStatementTest
  {
    [Test]
    public void Equals()
    {
      LogicStatement theStatement1 = new LogicStatement();

      theStatement1.ActivationAction = "foo";
      theStatement1.ActivationAudioFile = "/tmp/foo.mp3";
      theStatement1.ActivationEvent = "event";
      theStatement1.ActivationLogMessage = "log message";
      theStatement1.ActivationLogPriority = "critical";
      theStatement1.ActivationLogType = "round";
      theStatement1.ActivationPlayAudio = true;
      theStatement1.ActivationQualifier = "on wake";
      theStatement1.Active = true;
      theStatement1.Condition = LogicStatement.PresetCondition.EQUAL_TO;

      LogicStatement theStatement2 = new LogicStatement();

      // This check runs before theStatement2 is filled in, so the default values must not compare
      // equal to the ones set above.
      Assert.IsFalse(theStatement1.Equals(theStatement2), "Testing Equals");

      theStatement2.ActivationAction = "foo";
      theStatement2.ActivationAudioFile = "/tmp/foo.mp3";
      theStatement2.ActivationEvent = "event";
      theStatement2.ActivationLogMessage = "log message";
      theStatement2.ActivationLogPriority = "critical";
      theStatement2.ActivationLogType = "round";
      theStatement2.ActivationPlayAudio = true;
      theStatement2.ActivationQualifier = "on wake";
      theStatement2.Active = true;
      theStatement2.Condition = LogicStatement.PresetCondition.EQUAL_TO;

      // Equality is expected once the same ten properties match; properties not set here stay at
      // their defaults on both objects.
      Assert.IsTrue(theStatement1.Equals(theStatement2), "Testing Equals");
    }
  }
}
