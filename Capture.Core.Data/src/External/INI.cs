/*
 * Reads a text file line by line and splits "key=value" lines into two dictionaries, one for the
 * "[general]" section and one for the "[index]" section. Both dictionaries are data members for
 * data-contract serialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Runtime.Serialization;

namespace Capture.Core.Data.External
{
    /// <summary>
    /// Utility class for reading INI files.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Ini
    {
        private string _path = "";
        [DataMember]
        public Dictionary<string, string> General
        {
            get { return _general; }
            set { _general = value; }
        }
        private Dictionary<string, string> _general = new Dictionary<string, string>();
        [DataMember]
        public Dictionary<string, string> Index
        {
            get { return _index; }
            set { _index = value; }
        }
        private Dictionary<string, string> _index = new Dictionary<string, string>();

        /// <summary>
        /// NotSet is the starting state, so key/value lines before the first recognised header are
        /// ignored.
        /// </summary>
        private enum Sections
        {
            NotSet, General, Index
        }

        /// <summary>
        /// Initializes Ini using the provided file path.
        /// </summary>
        public Ini(System.IO.FileInfo fileInfo)
        {
            // The reader owns the opened stream, and the using block closes both when parsing ends
            // or throws.
            using (StreamReader sr = new StreamReader(fileInfo.OpenRead()))
            {
                String line = "";
                var section = Sections.NotSet;
                while ((line = sr.ReadLine()) != null)
                {
                    if (!String.IsNullOrEmpty(line))
                    {
                        // Headers are matched without regard to case and anywhere in the line, so
                        // "x[INDEX]y" also switches sections. Another header such as "[other]"
                        // matches neither, so the lines after it keep going into the previous
                        // section.
                        if (line.ToLower().Contains("[general]"))
                        {
                            section = Sections.General;
                            continue;
                        }
                        else if (line.ToLower().Contains("[index]"))
                        {
                            section = Sections.Index;
                            continue;
                        }
                        else if (section == Sections.General)
                        {
                            // The line is split on every '=' and only the first two parts are
                            // kept. "a=b=c" stores a with value b, and a line with no '=' is
                            // skipped. Keys and values are not trimmed.
                            var lineVal = line.Split(new Char[] { '=' });
                            if (lineVal.Length < 2) continue;
                            // A duplicate key within one section makes Add throw ArgumentException
                            // and ends parsing.
                            _general.Add(lineVal[0], lineVal[1]);
                            continue;
                        }
                        else if (section == Sections.Index)
                        {
                            var lineVal = line.Split(new Char[] { '=' });
                            if (lineVal.Length < 2) continue;
                            _index.Add(lineVal[0], lineVal[1]);
                            continue;
                        }
                    }
                }
            }
        }
    }
}
