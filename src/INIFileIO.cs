using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RenreTor
{
    class INIFileIO
     {

        public string path;
        private Stream localIniStream = null;
        private Dictionary<string, string> localIniMap = new Dictionary<string, string>();

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,
        string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section,
                 string key, string def, StringBuilder retVal,
            int size, string filePath);

        /// <summary>
        /// INIFile Constructor.
        /// </summary>
        public INIFileIO(string INIPath)
        {
            path = INIPath;
        }

        public INIFileIO(Stream iniStream)
        {
            localIniStream = iniStream;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        public string IniReadValue(string Section, string Key)
        {
            // With no stream, values come from the file on disk through the Windows API; with a
            // stream, they come from an in-memory map.
            if (localIniStream == null)
            {
                try
                {
                    StringBuilder temp = new StringBuilder(255);
                    // Values longer than 254 characters are cut off, and a missing key returns the
                    // empty default.
                    GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
                    return temp.ToString();
                }
                catch (Exception)
                {
                    return "";
                }
            }
            else
            {
                // The stream is read and then closed on the first call, and the map is reused
                // after that, even when it is empty; section names are ignored, so a key that
                // appears in several sections keeps its last value.
                if (localIniMap.Count == 0 && localIniStream.CanRead)
                {
                    StreamReader reader = new StreamReader(localIniStream);
                    while (!reader.EndOfStream)
                    {
                        // Text after a second '=' is dropped, because only the first two pieces
                        // are kept.
                        String[] line = reader.ReadLine().Split(new char[] { '=' });
                        if (line.Length > 1) localIniMap[line[0]] = line[1]; 
                    }
                    localIniStream.Close();
                }
                if (localIniMap.ContainsKey(Key))
                    return localIniMap[Key];
                return "";
            }
        }

        /// <summary>
        /// Releases the stream and clears all cached entries read from it.
        /// </summary>
        public void Clear()
        {
            // After this, reads fall back to the path, since the stream has been dropped.
            localIniStream = null;
            localIniMap.Clear();
        }
    }//End INI Class
}
