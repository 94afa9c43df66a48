using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Designer of the rotary knob: the shared control designer plus verbs that put the knob's
    /// size, start/end angles and images back to their defaults, each as one undoable step.
    /// </summary>
    public class PotDesigner : TeltaNexBaseDesigner
    {
        private TeltaNexPot _pot;

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            _pot = component as TeltaNexPot;
            if (_pot != null)
            {
                Verbs.Add(new DesignerVerb("Reset Knob Size", new EventHandler(OnResetKnobSize)));
                Verbs.Add(new DesignerVerb("Reset Start/End Positions", new EventHandler(OnResetKnobSE)));
                Verbs.Add(new DesignerVerb("Reset Knob Images", new EventHandler(OnResetKnobImage)));
            }
        }

        private void OnResetKnobSize(object sender, EventArgs e)
        {
            RunReset(new string[] { "KnobSize" }, delegate { _pot.ResetKnobSize(); });
        }

        private void OnResetKnobSE(object sender, EventArgs e)
        {
            RunReset(new string[] { "StartPos", "EndPos" }, delegate { _pot.ResetKnobSE(); });
        }

        private void OnResetKnobImage(object sender, EventArgs e)
        {
            RunReset(new string[] { "KnobBaseInfo", "KnobRingInfo", "KnobShadingInfo" }, delegate { _pot.ResetKnobImage(); });
        }

        private void RunReset(string[] propertyNames, Action reset)
        {
            if (_pot == null || _pot.TeltaNexLocked)
            {
                return;
            }
            try
            {
                EditorUndoHelper.RunUndoable(_pot, propertyNames, reset);
            }
            catch (Exception ex)
            {
                // A knob without a base image has no size to reset to.
                TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log(ex);
            }
        }
    }
}
