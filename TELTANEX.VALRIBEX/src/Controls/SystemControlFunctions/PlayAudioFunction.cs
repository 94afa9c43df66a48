using System.IO;
using System.Xml;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Plays a sound file, once or (when not single shot) repeating until the sound is stopped. A
    /// file name of "&lt;None&gt;" (no file chosen when the function was loaded) plays nothing.
    /// </summary>
    public class PlayAudioFunction : SystemFunction
    {
        private static readonly string NO_FILE_STR = "<None>";

        private bool _isSingleShot;

        public PlayAudioFunction(string audioFileName, bool isSingleShot)
        {
            _type = SystemFunctionType.PlayAudio;
            _audioFileName = audioFileName;
            _isSingleShot = isSingleShot;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new PlayAudioFunction(_audioFileName, _isSingleShot);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        public override bool HasAudio
        {
            get { return true; }
        }

        public override void Execute()
        {
            if (string.IsNullOrEmpty(_audioFileName) || _audioFileName == NO_FILE_STR)
            {
                return;
            }

            SoundItem sound = SoundLibrarian.Instance.LookupResource(_audioFileName, ResType.FILE);
            if (sound == null)
            {
                return;
            }
            if (_isSingleShot)
            {
                sound.Play();
            }
            else
            {
                // Restart rather than stack a second looping playback.
                sound.Stop();
                sound.Play(true);
            }
        }

        /// <summary>
        /// For example "Play Sound File -> alarm.wav".
        /// </summary>
        public override string ToString()
        {
            string file = NO_FILE_STR;
            if (!string.IsNullOrEmpty(_audioFileName))
            {
                // A name with characters a path cannot hold is shown as it is.
                file = (_audioFileName.IndexOfAny(Path.GetInvalidPathChars()) < 0) ? Path.GetFileName(_audioFileName) : _audioFileName;
            }
            return base.ToString() + SEPARATOR_STR + file;
        }

        protected override void WriteXmlAttributes(XmlTextWriter w)
        {
            base.WriteXmlAttributes(w);
            if (_audioFileName != null)
            {
                w.WriteAttributeString(AUDIO_FILE_TAG, _audioFileName);
            }
        }
    }
}
