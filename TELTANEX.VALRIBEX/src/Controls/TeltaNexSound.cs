/*
 * Plays audio files through the Windows MCI string interface in winmm.dll. One static table maps
 * file names to MediaObject entries and is shared by every TeltaNexSound instance. Open sends an
 * open command under a generated alias, sets milliseconds as the time format and reads the length.
 * Play, Pause, Stop and Close look the entry up by file name and send commands to its alias, while
 * MediaObject flags track opened, playing, paused and looping state. StopAll stops and closes the
 * aliases and empties the table. MCI error codes are logged as text rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using TELTANEX.VALRIBEX;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
    public class TeltaNexSound
    {
        /// <summary>
        /// Static, so every instance reads and changes the same table. Entries are added only by
        /// Open and removed only by StopAll.
        /// </summary>
        private static Dictionary<String, MediaObject> mediaList = new Dictionary<string, MediaObject>();

        /// <summary>
        /// The last command and return code are static too. Each constructor resets them to empty
        /// and zero for all instances.
        /// </summary>
        private static String command;
        private static Int32 error;

        public class MediaObject
        {
            /// <summary>
            /// One counter for all MediaObjects. As a ushort it wraps from 65535 to 0, so aliases
            /// repeat after 65536 objects.
            /// </summary>
            private static ushort handle;

            private String mediaID;
            private String fileName;
            private UInt64 sampleLength;
            private Boolean isOpened;
            private Boolean isPlaying;
            private Boolean isPaused;
            private Boolean isLooping;

            public String ID
            {
                get { return this.mediaID; }
            }
            public String FileName
            {
                get { return this.fileName; }
            }
            public UInt64 SampleLength
            {
                get { return this.sampleLength; }
            }
            public Boolean IsOpened
            {
                get { return this.isOpened; }
                set { this.isOpened = value; }
            }
            public Boolean IsPlaying
            {
                get { return this.isPlaying; }
                set { this.isPlaying = value; }
            }
            public Boolean IsPaused
            {
                get { return this.isPaused; }
                set { this.isPaused = value; }
            }
            public Boolean IsLooping
            {
                get { return this.isLooping; }
                set { this.isLooping = value; }
            }

            public MediaObject(String file)
            {
                // Uses the counter value before the increment: the first object gets MediaFile0,
                // the next MediaFile1.
                this.mediaID = "MediaFile" + handle++;
                this.fileName = file;
                this.isOpened = false;
                this.isPlaying = false;
                this.isPaused = false;
                this.isLooping = false;
                this.sampleLength = 0;
            }

            public void CalculateLength()
            {
                StringBuilder returnString = new StringBuilder(128);
                // The reply is text in the alias's time format, milliseconds after Open's set
                // command, so "5000" gives 5000. The return code is not checked, and an empty
                // reply leaves the length at 0. Non-numeric text makes Convert.ToUInt64 throw.
                mciSendString("status " + this.mediaID + " length", returnString, 128, IntPtr.Zero);

                if (!(String.IsNullOrEmpty(returnString.ToString())))
                    this.sampleLength = Convert.ToUInt64(returnString.ToString());
            }

            public override Boolean Equals(System.Object obj)
            {
                if (obj == null)
                    return false;

                MediaObject media = obj as MediaObject;
                if (media == null)
                    return false;

                // Objects match on file name and length only; the ID and state flags are ignored.
                return ((this.fileName == media.fileName) && (this.sampleLength == media.sampleLength));
            }

            public override Int32 GetHashCode()
            {
                 return base.GetHashCode();
            }

            public override String ToString()
            {
                // For example, song.mp3 with length 5000 gives "MediaObject: song.mp3.5000"
                // followed by a newline. TeltaNexSound.ToString joins these strings.
                return "MediaObject: " + this.fileName + "." + this.sampleLength + "\n";
            }
        }

        [DllImport("winmm.dll")]
        static extern Int32 mciSendString(String strCommand, StringBuilder strReturn, Int32 iReturnLength, IntPtr hwndCallback); //This method sends a command string to the MCI driver

        [DllImport("winmm.dll")]
        static extern Int32 mciGetErrorString(Int32 errCode, StringBuilder errText, UInt32 buflen); //This method gets the description of an MCI error code

        public TeltaNexSound()
        {
            command = "";
            error = 0;
        }

        public TeltaNexSound(String fileName)
        {
            command = "";
            error = 0;

            // The file is opened only if it is not already in the table.
            if (!mediaList.ContainsKey(fileName))
                this.Open(fileName);
        }

        public void Open(String fileName)
        {
            // A file already in the table keeps its open alias.
            if (mediaList.ContainsKey(fileName))
                return;
            //open the source file.
            MediaObject media = new MediaObject(fileName);
            // The quotes keep a path with spaces as one argument, and the device type is named
            // explicitly as mpegvideo.
            command = "Open \"" + fileName + "\" type mpegvideo alias " + media.ID;
            // A failed open is only logged. The method still sets the time format, reads the
            // length, marks the object opened and adds it to the table.
            if ((error = mciSendString(command, null, 0, IntPtr.Zero)) != 0)
                this.Error(error, fileName);

            // Sent before CalculateLength so the length reply is in milliseconds.
            command = "set " + media.ID + " time format milliseconds";
            if ((error = mciSendString(command, null, 0, IntPtr.Zero)) != 0)
                this.Error(error, command);

            //calculate length.
            media.CalculateLength();
            media.IsOpened = true;
            mediaList.Add(fileName, media);
        }

        private void Error(Int32 errorNumber, String infoString)
        {
            StringBuilder sb = new StringBuilder(128);
            // The MCI description of the code is read into a 128-character buffer and logged under
            // a fixed title with high priority.
            mciGetErrorString(errorNumber, sb, 128);
            TeltaNexLog.Log(0,
                        logType.Error,
                        logCategory.Software,
                        logPriority.High,
                        DateTime.Now,
                        "Error while playing audio",
                        "Error information: " + sb);
        }

        public void Play(String fileName, Boolean looping)
        {
            MediaObject media = null;
            // Normally runs at most once, because Open adds the entry even after an MCI error. An
            // exception from Open ends the loop instead.
            while (!mediaList.TryGetValue(fileName, out media))
                this.Open(fileName);

            // An entry released by Close stays in the table with IsOpened false, so Play does
            // nothing for it until StopAll clears the table.
            if (media.IsOpened)
            {
                if (!media.IsPlaying)
                {
                    // The flags are set before the command is sent, so they stay set even if MCI
                    // returns an error.
                    media.IsPlaying = true;
                    media.IsLooping = looping;
                    // With looping, the repeat keyword makes MCI restart at the end, as in "play
                    // MediaFile0 repeat".
                    command = (media.IsLooping ? string.Format("play {0} repeat", media.ID) : string.Format("play {0}", media.ID));
                    if ((error = mciSendString(command, null, 0, IntPtr.Zero)) != 0)
                    {
                        this.Error(error, command);
                        return;
                    }
                }
                else
                {
                    // A looping track that is already playing is left alone even when paused; only
                    // Pause resumes it.
                    if (media.IsLooping)
                        return;

                    if (!media.IsPaused)
                    {
                        // Playing and not paused: seeking to the start and playing again restarts
                        // the track from the beginning.
                        command = "seek " + media.ID + " to start";
                        if ((error = mciSendString(command, null, 0, IntPtr.Zero)) != 0)
                            this.Error(error, command);

                        command = "play " + media.ID;
                        if ((error = mciSendString(command, null, 0, IntPtr.Zero)) != 0)
                        {
                            this.Error(error, command);
                            return;
                        }
                    }
                    else
                    {
                        // Looping tracks returned above, so resuming with plain play is enough
                        // here.
                        media.IsPaused = false;
                        command = "play " + media.ID;
                        if ((error = mciSendString(command, null, 0, IntPtr.Zero)) != 0)
                            this.Error(error, command);
                    }
                }
            }
        }

        public void Pause(String fileName)
        {
            MediaObject media = null;
            // Pause toggles and does not check IsPlaying. The first call pauses, the next resumes
            // with repeat for looping tracks, and unknown names are ignored.
            if(!mediaList.TryGetValue(fileName, out media))
                return;

            if (media.IsOpened)
            {
                if (!media.IsPaused)
                {
                    media.IsPaused = true;
                    command = "pause " + media.ID;
                    if ((error = mciSendString(command, null, 0, IntPtr.Zero)) != 0)
                    {
                        this.Error(error, command);
                        return;
                    }
                }
                else
                {
                    media.IsPaused = false;
                    command = (media.IsLooping ? string.Format("play {0} repeat", media.ID) : string.Format("play {0}", media.ID));
                    if ((error = mciSendString(command, null, 0, IntPtr.Zero)) != 0)
                        this.Error(error, command);
                }
            }
        }

        public void Stop(String fileName)
        {
            MediaObject media = null;
            if (!mediaList.TryGetValue(fileName, out media))
                return;

            // Only a track marked playing is stopped. The seek resets the position, so the next
            // Play starts from the beginning, and the alias stays open with its entry kept.
            if (media.IsOpened && media.IsPlaying)
            {
                media.IsPlaying = false;
                media.IsPaused = false;
                command = "seek " + media.ID + " to start";
                if ((error = mciSendString(command, null, 0, IntPtr.Zero)) != 0)
                    this.Error(error, command);

                command = "stop " + media.ID;
                if ((error = mciSendString(command, null, 0, IntPtr.Zero)) != 0)
                    this.Error(error, command);
            }
        }

        /// <summary>
        /// After this call, every alias is closed and the table is emptied, so the next Play opens the
        /// file again under a new alias.
        /// </summary>
        public void StopAll()
        {
            if (mediaList == null)
                return;

            String cmd;
            // Stop goes to every alias, but close goes only to opened ones. The table is cleared
            // after the loop because removing entries while enumerating Values would throw.
            foreach (MediaObject media in mediaList.Values)
            {
                cmd = "stop " + media.ID;
                if ((error = mciSendString(cmd, null, 0, IntPtr.Zero)) != 0)
                    this.Error(error, cmd);

                if (media.IsOpened)
                {
                    cmd = "close " + media.ID;
                    if ((error = mciSendString(cmd, null, 0, IntPtr.Zero)) != 0)
                        this.Error(error, cmd);
                    media.IsOpened = false;
                }
            }
            mediaList.Clear();
        }

        public void Close(String fileName)
        {
            MediaObject media = null;
            if (!mediaList.TryGetValue(fileName, out media))
                return;

            // The alias is closed but the entry remains, so Open returns early for this name and
            // Play finds IsOpened false.
            if (media.IsOpened)
            {
                command = "close " + media.ID;
                if ((error = mciSendString(command, null, 0, IntPtr.Zero)) != 0)
                    this.Error(error, command);

                media.IsOpened = false;
                media.IsPlaying = false;
                media.IsPaused = false;
            }
        }

        public override bool Equals(object obj)
        {
            TeltaNexSound teltaNexSound = obj as TeltaNexSound;
            if (teltaNexSound == null)
                return false;

            // Both ToString texts come from the same static table, so any two instances compare
            // equal while the table is unchanged between the calls.
            return this.ToString().Equals(teltaNexSound.ToString());
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("MediaList:\n");
            foreach (MediaObject media in mediaList.Values)
                sb.Append(media.ToString());

            return sb.ToString();
        }

        public override int GetHashCode()
        {
            // The hash of the shared table is the same for every instance, which is consistent
            // with Equals.
            return mediaList.GetHashCode();
        }
    }
}
