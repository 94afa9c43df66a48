using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// Turns what the user picked and typed in the advanced parameter search into search
    /// filters. Typed text is split into words at white space; each word is matched as plain
    /// text (no pattern characters), anywhere in a field and ignoring case.
    /// </summary>
    public class ExpressionBreaker
    {
        private const RegexOptions PATTERN_OPTIONS = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        /// <summary>
        /// A filter passing the devices whose node address is one of the picked ones.
        /// </summary>
        public static APSSearchFilter CreateNodeFilters(List<ushort> deviceChoices)
        {
            List<ushort> addresses = new List<ushort>(deviceChoices);
            return new APSSearchFilter(TeltaNexAdvSrchFilterTypes.HiQnetAddress,
                delegate(object obj)
                {
                    Node node = obj as Node;
                    return node != null && addresses.Contains(node.Address);
                });
        }

        /// <summary>
        /// A filter passing the objects whose object address is one of the picked ones.
        /// </summary>
        public static APSSearchFilter CreateObjectFilters(List<uint> deviceObjectChoices)
        {
            List<uint> addresses = new List<uint>(deviceObjectChoices);
            return new APSSearchFilter(TeltaNexAdvSrchFilterTypes.HiQnetObjAddress,
                delegate(object obj)
                {
                    Storage.Object deviceObject = obj as Storage.Object;
                    return deviceObject != null && addresses.Contains(deviceObject.Address);
                });
        }

        /// <summary>
        /// Filters for the state-variable search text: per word, one on the variable's name and,
        /// for a word that is a number, one on its parameter ID. Empty text gives no filter.
        /// </summary>
        public List<APSSearchFilter> CreateStateVariableFilters(string searchString)
        {
            List<APSSearchFilter> filters = new List<APSSearchFilter>();
            foreach (string word in SplitWords(searchString))
            {
                filters.Add(CreateSVNameFilter(word));

                ushort id;
                if (ushort.TryParse(word, NumberStyles.None, CultureInfo.InvariantCulture, out id))
                {
                    filters.Add(CreateSVIdFilter(id));
                }
            }
            return filters;
        }

        /// <summary>
        /// Filters for free keywords: per word, one each on the device name, device class name,
        /// node address, object name, object address ("b2.b1.b0"), state variable name and, for
        /// a number, parameter ID. An item passes its level when any word matches any of its
        /// fields. Empty text gives no filter.
        /// </summary>
        public List<APSSearchFilter> BreakString(string searchString)
        {
            List<APSSearchFilter> filters = new List<APSSearchFilter>();
            foreach (string word in SplitWords(searchString))
            {
                Regex pattern = new Regex(Regex.Escape(word), PATTERN_OPTIONS);

                filters.Add(new APSSearchFilter(TeltaNexAdvSrchFilterTypes.HiQnetName,
                    delegate(object obj)
                    {
                        Node node = obj as Node;
                        return node != null && IsMatch(pattern, node.DeviceName);
                    }));
                filters.Add(new APSSearchFilter(TeltaNexAdvSrchFilterTypes.HiQnetClassName,
                    delegate(object obj)
                    {
                        Node node = obj as Node;
                        return node != null && IsMatch(pattern, node.ClassName);
                    }));
                filters.Add(new APSSearchFilter(TeltaNexAdvSrchFilterTypes.HiQnetAddress,
                    delegate(object obj)
                    {
                        Node node = obj as Node;
                        return node != null && IsMatch(pattern, node.Address.ToString(CultureInfo.InvariantCulture));
                    }));
                filters.Add(new APSSearchFilter(TeltaNexAdvSrchFilterTypes.HiQnetObjectName,
                    delegate(object obj)
                    {
                        Storage.Object deviceObject = obj as Storage.Object;
                        return deviceObject != null && IsMatch(pattern, deviceObject.Name);
                    }));
                filters.Add(new APSSearchFilter(TeltaNexAdvSrchFilterTypes.HiQnetObjAddress,
                    delegate(object obj)
                    {
                        Storage.Object deviceObject = obj as Storage.Object;
                        return deviceObject != null && IsMatch(pattern, FormatObjectAddress(deviceObject.Address));
                    }));
                filters.AddRange(CreateStateVariableFilters(word));
            }
            return filters;
        }

        private static APSSearchFilter CreateSVNameFilter(string word)
        {
            Regex pattern = new Regex(Regex.Escape(word), PATTERN_OPTIONS);
            return new APSSearchFilter(TeltaNexAdvSrchFilterTypes.HiQnetSVName,
                delegate(object obj)
                {
                    StateVariable sv = obj as StateVariable;
                    return sv != null && IsMatch(pattern, sv.Name);
                });
        }

        private static APSSearchFilter CreateSVIdFilter(ushort id)
        {
            return new APSSearchFilter(TeltaNexAdvSrchFilterTypes.HiQnetSVId,
                delegate(object obj)
                {
                    StateVariable sv = obj as StateVariable;
                    return sv != null && sv.ID == id;
                });
        }

        /// <summary>
        /// The words of the text; none for null or blank text.
        /// </summary>
        private static string[] SplitWords(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new string[0];
            }
            return text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }

        private static bool IsMatch(Regex pattern, string text)
        {
            return text != null && pattern.IsMatch(text);
        }

        /// <summary>
        /// The object address as shown to the user: its low three bytes, high byte first.
        /// </summary>
        private static string FormatObjectAddress(uint address)
        {
            FourByte fb = new FourByte(address);
            return fb.b2 + "." + fb.b1 + "." + fb.b0;
        }
    }
}
