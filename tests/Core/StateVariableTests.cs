/*
 * Exercises a state variable's value handling: clamping to Min and Max, conversion to its data
 * type, unit text in and out, logarithmic frequency positions, enumerated unit strings, change
 * events and write permission. Most tests start from Gain, a -80 to 10 dB variable, and change one
 * aspect at a time.
 */
using System.Collections.Generic;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Core
{
    [TestFixture]
    public class StateVariableTests
    {
        /// <summary>
        /// Builds a fresh variable for each test so no state carries over; the range, the default
        /// of 0 and the "0.0" format are the numbers the assertions rely on.
        /// </summary>
        private static StateVariable Gain()
        {
            Object obj = new Object(3, 0x010203, null);
            StateVariable sv = new StateVariable(100, obj);
            sv.ID = 4;
            sv.Name = "Gain";
            sv.Min = -80;
            sv.Max = 10;
            sv.DefaultValue = 0;
            sv.UnitType = eSvUnits.DB;
            sv.UnitStringFormat = "0.0";
            obj.StateVariables.Add(sv);
            return sv;
        }

        [Test]
        public void AValueIsStoredInTheDataTypeAndKeptInRange()
        {
            StateVariable sv = Gain();
            sv.Value = 20;
            // Writing 20, above Max, reads back as 10; the unit value -100 is likewise clamped to
            // Min, -80.
            Assert.AreEqual(10f, sv.Value);
            sv.UnitValue = -100;
            Assert.AreEqual(-80.0, sv.UnitValue);

            sv.DataType = eSvValueTypes.SV_DT_UINT8;
            sv.Min = 0;
            sv.Max = 3;
            sv.Value = 2.6;
            // As an unsigned byte with range 0 to 3, 2.6 is rounded to 3 and stored as a byte, not
            // a float.
            Assert.AreEqual((byte)3, sv.Value);

            sv.DataType = eSvValueTypes.SV_DT_STRING;
            sv.Value = "Main hall";
            Assert.AreEqual("Main hall", sv.GetUnitString(eSvUnits.None));
        }

        [Test]
        public void ListenersAreToldOfChangesButNotOfUnchangedValues()
        {
            StateVariable sv = Gain();
            List<eSvChangeType> seen = new List<eSvChangeType>();
            object sender = null;
            sv.SvChanged += delegate(object s, StateVariable v, eSvChangeType type) { sender = s; seen.Add(type); };

            sv.SetValue(this, -6);
            // Setting the same value again raises no event; SetToDefault does raise one later
            // because -6 differs from the default 0.
            sv.SetValue(this, -6);
            Assert.AreEqual(new[] { eSvChangeType.Value }, seen.ToArray());
            Assert.AreSame(this, sender);

            sv.SetToDefault();
            Assert.IsTrue(sv.IsDefault);
            // FireChangeNotification raises the event with the given change type whether or not
            // anything changed.
            sv.FireChangeNotification(null, eSvChangeType.IMax);
            Assert.AreEqual(new[] { eSvChangeType.Value, eSvChangeType.Value, eSvChangeType.IMax }, seen.ToArray());
        }

        [Test]
        public void ValueTextIsWrittenAndReadInTheGivenUnit()
        {
            StateVariable sv = Gain();
            sv.UnitValue = -6;
            Assert.AreEqual((-6.0).ToString("0.0") + " dB", sv.GetUnitString(eSvUnits.DB));
            Assert.AreEqual((-6.0).ToString("0.0"), sv.GetUnitString(eSvUnits.DB, "0.0", false));

            // 1 V is 0 dBV and 2.2 dBu.
            Assert.AreEqual(0.0, sv.UnitStringToValueAttributed("1 V", eSvUnits.None), 1e-9);
            // Converting 0 dB (1 V) to dBu gives 20·log10(1 / 0.775) ≈ 2.218.
            Assert.AreEqual(2.218, sv.UnitConvert(0, eSvUnits.DB, eSvUnits.DBU), 1e-3);
            Assert.AreEqual(-12.0, sv.UnitStringToValueAttributed("-12", eSvUnits.DB), 1e-9);
            // The text "40 dB" is parsed as 40 but clamped to Max, so the attributed value is 10,
            // while UnitStringToNumber returns the raw 40.
            Assert.AreEqual(10.0, sv.UnitStringToValueAttributed("40 dB", eSvUnits.DB), 1e-9);
            Assert.AreEqual(40.0, sv.UnitStringToNumber("40 dB", eSvUnits.DB), 1e-9);
            Assert.Throws<svException>(() => sv.ValidateUnitString("loud", eSvUnits.DB, "0.0"));
            // Non-numeric text fails validation with svException, yet ConvertUnitStringTo hands it
            // back unchanged.
            Assert.AreEqual("loud", sv.ConvertUnitStringTo("loud", eSvUnits.DB, "0.0"));
        }

        [Test]
        public void FrequenciesUseALogarithmicPositionAndKilohertzText()
        {
            StateVariable sv = new StateVariable(200, null);
            sv.Min = 20;
            sv.Max = 20000;
            sv.UnitType = eSvUnits.HZ;
            sv.UnitStringFormat = "0.##";

            sv.UnitPosition = 0.5;
            // With a 20 Hz to 20 kHz range the position is logarithmic: 0.5 is sqrt(20 × 20000) ≈
            // 632.46, and 200 Hz, one decade of three, is at 1/3.
            Assert.AreEqual(632.46, sv.UnitValue, 0.01);
            Assert.AreEqual(1.0 / 3, sv.UnitValToPos(200), 1e-9);
            sv.UnitValue = 1500;
            // The expected strings are built with the current culture's formatting, so the decimal
            // separator does not matter.
            Assert.AreEqual(1.5.ToString("0.##") + " kHz", sv.GetUnitString(eSvUnits.HZ));
            Assert.AreEqual(1200.0, sv.UnitStringToValueAttributed(1.2.ToString() + " kHz", eSvUnits.HZ), 1e-9);
        }

        [Test]
        public void AnEnumeratedVariableShowsAndReadsItsUnitStrings()
        {
            StateVariable sv = new StateVariable(300, null);
            sv.DataType = eSvValueTypes.SV_DT_UINT8;
            sv.UnitStrings = new string[] { "Off", "Low", "High" };
            // "high" matches the third unit string regardless of case, selecting index 2, and
            // ParameterValue shows the stored spelling.
            sv.SetUnitString(eSvUnits.None, "high");

            Assert.AreEqual((byte)2, sv.Value);
            Assert.AreEqual("High", sv.ParameterValue);
            StringData[] list = sv.GetList();
            Assert.AreEqual(3, list.Length);
            Assert.AreEqual("Low", list[1].Label);
        }

        [Test]
        public void WritingIsAllowedOnlyWhenNoFlagForbidsIt()
        {
            StateVariable sv = Gain();
            Assert.IsTrue(sv.IsWriteable);
            sv.Flags = SVFLAGS.READONLY;
            Assert.IsFalse(sv.IsWriteable);
            sv.Flags = SVFLAGS.None;
            sv.IsSensor = true;
            // IsSensor alone makes the variable unwriteable while it stays readable.
            Assert.IsFalse(sv.IsWriteable);
            Assert.IsTrue(sv.IsReadable);
        }
    }
}
