using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Designer of the faders: the shared control designer plus verbs that put the fader cap size
    /// and the channel (its ends, centre, colour, style and width) back to their defaults, each as
    /// one undoable step.
    /// </summary>
    public class SliderDesigner : TeltaNexBaseDesigner
    {
        private TeltaNexSlider _slider;

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            _slider = component as TeltaNexSlider;
            if (_slider != null)
            {
                Verbs.Add(new DesignerVerb("Reset Fader Cap Size", new EventHandler(OnResetKnobSize)));
                Verbs.Add(new DesignerVerb("Reset Channel", new EventHandler(OnResetChannel)));
            }
        }

        private void OnResetKnobSize(object sender, EventArgs e)
        {
            RunReset(new string[] { "KnobSize" }, delegate { _slider.ResetKnobSize(); });
        }

        private void OnResetChannel(object sender, EventArgs e)
        {
            RunReset(new string[] { "ChannelStart", "ChannelEnd", "ChannelCenter", "ChannelColor", "ChannelStyle", "ChannelWidth" },
                delegate { _slider.ResetChannel(); });
        }

        private void RunReset(string[] propertyNames, Action reset)
        {
            if (_slider == null || _slider.TeltaNexLocked)
            {
                return;
            }
            try
            {
                EditorUndoHelper.RunUndoable(_slider, propertyNames, reset);
            }
            catch (Exception ex)
            {
                // A fader without a cap image has no size to reset to.
                TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log(ex);
            }
        }
    }
}
