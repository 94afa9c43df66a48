using System;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// A sound file that rules and device-state logic play and stop, got from
    /// SoundLibrarian.LookupResource so that every user of one file shares one item. Playback goes
    /// through TeltaNexSound. An item made with the parameterless constructor has no sound: Play
    /// and Stop do nothing.
    /// </summary>
    public class SoundItem
    {
        private string _fileName;
        private ResType _resType = ResType.UNKNOWN;
        private TeltaNexSound _sound;

        public SoundItem()
        {
        }

        public SoundItem(string fileName, ResType resType)
        {
            _fileName = fileName;
            _resType = resType;
            _sound = new TeltaNexSound();
        }

        /// <summary>
        /// The player, or null when the item has no file.
        /// </summary>
        public TeltaNexSound Sound
        {
            get { return _sound; }
        }

        public string FileName
        {
            get { return _fileName; }
        }

        public ResType ResType
        {
            get { return _resType; }
        }

        /// <summary>
        /// Plays the sound once from the start (a sound already playing restarts).
        /// </summary>
        public void Play()
        {
            Play(false);
        }

        /// <summary>
        /// Plays the sound, repeating it until Stop when loop is true. A looping sound already
        /// playing keeps playing.
        /// </summary>
        public void Play(bool loop)
        {
            if (_sound == null)
            {
                return;
            }
            try
            {
                _sound.Play(_fileName, loop);
            }
            catch (Exception ex)
            {
                // No audio device or player on this machine: the sound is skipped, the caller goes
                // on.
                TeltaNexLog.Log(ex, "Play sound " + _fileName);
            }
        }

        /// <summary>
        /// Stops the sound and rewinds it; does nothing when it is not playing.
        /// </summary>
        public void Stop()
        {
            if (_sound == null)
            {
                return;
            }
            try
            {
                _sound.Stop(_fileName);
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Stop sound " + _fileName);
            }
        }

        /// <summary>
        /// Two items are equal when they name the same file in the same kind of place.
        /// </summary>
        public override bool Equals(object obj)
        {
            SoundItem item = obj as SoundItem;
            if (item == null)
            {
                return false;
            }
            return _resType == item._resType && string.Equals(_fileName, item._fileName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (_fileName == null) ? 0 : _fileName.ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return (_fileName == null) ? "" : _fileName;
        }
    }
}
