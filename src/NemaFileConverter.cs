/*
 * Reads .nse text files line by line and fills an RBCStructure, which is then written through a
 * Writer to a .rbc file in the input's folder. ConvertFiles walks the nseFiles list and calls
 * convertFile for each path. convertFile switches the thread culture to en-US for parsing, splits
 * the input into CONST and ARRAY sections, and hands each line to convertConst or convertArray.
 * Those split "key=value", parse bracketed number lists with breakArrays and
 * getValuesFromStringArray, and write into the shared structure or into one of the patterns
 * returned by GetPattern. Several keys read what earlier lines stored, so the order of lines in
 * the input changes the result, and failures are reported through the Messenger as ErrorLevel
 * results.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

namespace RenreTor
{
    /// <summary>
    /// The parsers pass information through the fields below rather than through parameters: an
    /// ARRAY line can read what earlier lines wrote into str or into the flags, so the fields hold
    /// state for the whole file being converted.
    /// </summary>
    public class NemaFileConverter
    {
        /// <summary>
        /// Every message in this class goes through this object, and only the Messenger constructor
        /// assigns it.
        /// </summary>
        private Messenger msg;

        /// <summary>
        /// Holds only the file name, with no folder, of the output from the last file ConvertFiles
        /// attempted; the three-argument convertFile overload never changes it.
        /// </summary>
        public string OutputFile { get { return outputFileName; } }

        /// <summary>
        /// ConvertFiles enumerates this list, so it must hold the input paths before that call.
        /// </summary>
        private List<String> nseFiles;
        /// <summary>
        /// The structure being filled for the current file; convertFile replaces it with a new
        /// instance at the start of each file.
        /// </summary>
        private RBCStructure str;
        /// <summary>
        /// Key of the line being parsed, kept only so getValuesFromStringArray can name it in an
        /// error message.
        /// </summary>
        private String currentValue = "";
        /// <summary>
        /// Path of the input being read, used in message texts.
        /// </summary>
        private String currentFile = "";
        /// <summary>
        /// Set by EditType=1 in the CONST section; it makes the Overlaps parsing use fixed overlap
        /// numbers 9 to 16 instead of the first element of each row.
        /// </summary>
        private bool simpleNema;
        /// <summary>
        /// Guard for parseRailroadClearance, reset by convertFile for each file, so that setup runs
        /// at most once per file.
        /// </summary>
        private bool rrcParsed;
        /// <summary>
        /// Filled by the OverlapInhibit case with the positions whose value is 0.
        /// </summary>
        private List<int> ovlInhibits = new List<int>();
        private double[] drrAdvance = new double[2];
        private double[] drrAdvanceDelay = new double[2];
        /// <summary>
        /// Becomes true as soon as any ForceOff value is positive; AutoCalc reads it to choose
        /// between computing force-off splits and making a pattern free-running.
        /// </summary>
        private bool forceOffsSet;
        /// <summary>
        /// The caller's culture, saved by convertFile before it switches to en-US and put back on
        /// every way out.
        /// </summary>
        private System.Globalization.CultureInfo currentCulture;

        /// <summary>
        /// Backing field of OutputFile, passed by reference into convertFile.
        /// </summary>
        private string outputFileName = "";

        /// <summary>
        /// Only this constructor sets msg, which every report in the class relies on.
        /// </summary>
        public NemaFileConverter(Messenger logwriter)
        {
            msg = logwriter;
        }

        public NemaFileConverter(NemaFileConverter p)
        {
        }

        /// <summary>
        /// Converts list of .nse files to .rbc
        /// </summary>
        /// <returns>ErrorLevel 0 for success.</returns>
        public ErrorLevel ConvertFiles()
        {
            // Stays false unless some file fails, so one bad file does not stop the rest from
            // being converted.
            bool anyErrors = false;
            foreach (String file in nseFiles)
            {
                try
                {
                    // Set here as well as inside convertFile so that the exception message below
                    // and the parsers name the right file.
                    currentFile = file;
                    // Passing the field by reference means OutputFile names the last file
                    // attempted, even a failed one, because convertFile assigns the name before it
                    // checks whether the output exists.
                    ErrorLevel result = convertFile(file, ref this.outputFileName);
                    // Success and Warning are only logged; any other result sets anyErrors. An
                    // exception escaping convertFile is caught below and counted the same way.
                    switch (result)
                    {
                        case ErrorLevel.Success:
                            msg.WriteMessage(result, file + " successfully converted.", "NemaFileConverter::ConvertFiles()");
                            break;
                        case ErrorLevel.Warning:
                            msg.WriteMessage(result, file + " already exists, no conversion done.", "NemaFileConverter::ConvertFiles()");
                            break;
                        default:
                            msg.WriteMessage(result, "Error converting " + file + ".", "NemaFileConverter::ConvertFiles()");
                            anyErrors = true;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    msg.WriteMessage(ErrorLevel.Error, "Error converting " + file + ": " + ex.Message, "NemaFileConverter::ConvertFiles()");
                    anyErrors = true;
                }
            }
            // A single failed file makes the whole call return Error; an empty file list returns
            // Success.
            if (!anyErrors)
            {
                return ErrorLevel.Success;
            }
            else
            {
                return ErrorLevel.Error;
            }
        }

        /// <summary>
        /// Converts the file from the .nse format to RBC format.
        /// </summary>
        /// <param name="pathName">
        /// path to file named fileName.
        /// </param>
        /// <param name="fileName">
        /// Name of file to be opened. File should contain a valid .nse file.
        /// </param>
        /// <param name="outputName">
        /// On return it holds the name of the converted file.
        /// </param>
        /// <returns>
        /// ErrorLevel.Success if the file is successfully converted.
        /// </returns>
        public ErrorLevel convertFile(string pathName, string fileName, ref string outputName)
        {
            // The result name goes through a local variable, so this overload reports the name to
            // its caller but leaves OutputFile untouched.
            string outputFile = "";
            ErrorLevel returnVal = convertFile(Path.Combine(pathName, fileName), ref outputFile);
            outputName = outputFile;
            return returnVal;
        }

        public ErrorLevel convertFile(string fileName, ref string outputName)
        {
            // With en-US as the thread culture, Double.TryParse and int.Parse in the parsers read
            // '.' as the decimal point and numbers turn into strings the same way on every
            // machine; the finally block and the early return below both restore the saved
            // culture.
            currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture =
                System.Globalization.CultureInfo.GetCultureInfo("en-US");
            // A new structure and a cleared railroad flag per file keep one file's values out of
            // the next output.
            str = new RBCStructure();
            rrcParsed = false;

            currentFile = fileName;

            FileStream fStream = null;
            StreamReader fin = null;

            // The output path keeps the input's folder and swaps the extension, so site.nse in a
            // folder becomes site.rbc in the same folder.
            string writeFileName = convertFileName(fileName);
            // Only the name part goes back to the caller, not the folder.
            outputName = Path.GetFileName(writeFileName);
            // An existing output is never overwritten, and Error is returned, with the caller's
            // culture given back.
            if (File.Exists(writeFileName))
            {
                msg.WriteMessage(
                    ErrorLevel.Error,
                    writeFileName + " Already Exists, Please remove file to recreate",
                    "NemaFileConverter::ConvertFile(" + fileName + ")");
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                return ErrorLevel.Error;
            }
            try
            {
                #region Open Files
                // A missing or locked input throws here; the catch below reports it and returns
                // Error, and the finally block closes whatever was opened.
                fStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                fin = new StreamReader(fStream);
                #endregion

                // The output is prepared by Writer.Load before anything is read; when Load returns
                // false the input is never parsed and Error is returned.
                Writer writer = new Writer();

                if (writer.Load(writeFileName))
                {
                    #region Read Files
                    // Lines before the first CONST or ARRAY marker go to neither parser and are
                    // skipped; after a marker, every line goes to that section's parser until the
                    // other marker appears.
                    bool isConst = false;
                    bool isArray = false;
                    while (!fin.EndOfStream)
                    {
                        // Trimming lets the section markers and keys match even when the file
                        // indents them; ReadLine cannot return null here because EndOfStream was
                        // checked first.
                        String line = fin.ReadLine().Trim();

                        if (line == "CONST")
                        {
                            isConst = true;
                            isArray = false;
                        }
                        else if (line == "ARRAY")
                        {
                            isConst = false;
                            isArray = true;
                        }
                        else if (isConst)
                        {
                            convertConst(line);
                        }
                        else if (isArray)
                        {
                            convertArray(line);
                        }
                    }
                    // The structure is written only after the whole file is read, because later
                    // keys revise values set by earlier ones, for example Coordinated and AutoCalc
                    // rewriting transition limits and offsets.
                    str.Write(writer);
                    #endregion
                }
                else
                {
                    msg.WriteMessage(ErrorLevel.Error, "Cannot write " + writeFileName, "NemaFileConverter::ConvertFile(" + fileName + ")");
                    return ErrorLevel.Error;
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing or writing, such as an index past the end of a
                // structure array, ends up here, so a single bad line fails the whole file.
                msg.WriteMessage(ErrorLevel.Error, ex.Message, "NemaFileConverter::ConvertFile(" + fileName + ")");
                return ErrorLevel.Error;
            }
            finally
            {
                // Runs on success and on both error returns inside the try; the reader is closed
                // before the stream it wraps.
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                #region Close Files
                if (fin != null) fin.Close();
                if (fStream != null) fStream.Close();
                #endregion
            }
            // Reached only when no return fired above, that is when Load succeeded and parsing and
            // writing threw nothing.
            return ErrorLevel.Success;
        }

        //returns name of converted file
        public string convertFileName(String nseFile)
        {
            // The file name is lower-cased before the extension is swapped, so the output name is
            // lower case; the folder stays as it is. Without ".nse" it returns an empty path.
            string name = Path.GetFileName(nseFile).ToLower();
            // Contains is used rather than an end-of-name test, so every ".nse" in the name is
            // replaced: "Site.NSE" gives "site.rbc" and "a.nse.bak" gives "a.rbc.bak".
            if (name.Contains(".nse"))
            {
                return Path.Combine(Path.GetDirectoryName(nseFile), name.Replace(".nse", ".rbc"));
            }
            return "";
        }

        //parses single constant line
        void convertConst(String line)
        {
            // Blank lines inside the CONST section are ignored.
            if (line == "")
            {
                return;
            }
            // A line without '=' leaves key and value empty and falls through to the default case;
            // with more than one '=', only the text between the first and second '=' becomes the
            // value.
            String[] assignment = line.Split('=');
            String key = "";
            String value = "";
             if (assignment.Length > 1)
            {
                key = assignment[0];
                value = assignment[1];
            }
            double dValue = 0;
            // When parsing fails TryParse leaves dValue at 0, so a non-numeric value behaves like
            // 0 in every case below.
            Double.TryParse(value, out dValue);

            currentValue = key;
            switch (key)
            {
                // Only the value 1 sets simpleNema; any other EditType leaves the flag as it was.
                case "EditType":
                    if (dValue == 1)
                    {
                        simpleNema = true;
                    }
                    break;
                // The clearance time is truncated to an integer and used for both track clearance
                // entries; 12.7 becomes 12.
                case "RRClearTime":
                    str.TrackClearance.TrackClearance1[0] = (int)dValue;
                    str.TrackClearance.TrackClearance1[1] = (int)dValue;
                    break;
                // These settings have no counterpart in the output; a positive value produces one
                // warning naming the key, while zero or a negative value passes silently.
                case "EPAC_MaxExtend":
                case "LMD_GroupSelectMode":
                case "RRPPThreshold":
                case "Econo_ReserviceCount":
                case "LMD_MinReserveAll":
                case "RRPPGreenTime":
                    if (dValue <= 0)
                    {
                        return;
                    }
                    msg.WriteMessage(ErrorLevel.Warning, key + " > 0", "NemaFileConverter::convertConst(" + currentFile + ")");
                    break;

                default:    //Variable not supported
                    break;

            }//switch
        }

        /// <summary>
        /// Handles one ARRAY line of the form Name[...]=value. The key is cut at its first '[' and
        /// the value is parsed either as one flat list or, for per-pattern tables, as several
        /// bracketed rows, where row i feeds pattern i+1. Position j in a list is signal group slot
        /// j throughout, so a list longer than its target array throws and fails the file. Many
        /// cases read values stored by earlier lines, such as SigGrNum for warning texts, MinRecall
        /// in MaxRecall and ParentPhase in OverlapAmberDelay.
        /// </summary>
        void convertArray(String line)
        {
            double[] enables = new double[3];
            if (line == "")
            {
                return;
            }
            string[] assignment = line.Split('=');
            String key = "";
            String value = "";
            if (assignment.Length > 1)
            {
                key = assignment[0];
                // Everything from the first '[' on is removed, so "Amber[16]" becomes "Amber"; a
                // key with no '[' makes IndexOf return -1, Remove throw, and convertFile report
                // the whole file as failed.
                key = key.Remove(key.IndexOf('['));
                value = assignment[1];
            }
            // Recorded before any parsing so a number-conversion error can name this key.
            currentValue = key;
            switch (key)
            {
                // Each slot gets its signal group number, truncated to an integer; the warnings
                // printed by later cases label slots with these numbers, so this line is best read
                // first.
                case "SignalGroups":
                    double[] basicSGs = getValuesFromStringArray(value);
                    for (int i = 0; i < basicSGs.Length; i++)
                    {
                        str.Basic.SigGrNum[i] = (int)basicSGs[i];
                    }
                    break;
                // Ped phase numbers per slot; the PedPhase case later treats a slot as having a
                // pedestrian phase only when this value is positive.
                case "PedSignalGroups":
                    double[] pedSGs = getValuesFromStringArray(value);
                    for (int i = 0; i < pedSGs.Length; i++)
                    {
                        str.Basic.PedPhase[i] = (int)pedSGs[i];
                    }
                    break;
                // Entry i names the detector that calls pedestrians for slot i, and 0 means none.
                // Entries are grouped by detector number: with [0,5,5,6], detector 5 gets slots 1
                // and 2 and detector 6 gets slot 3, each detector taking one row with a
                // sixteen-slot call mask, so a nonzero entry at position 16 or later throws.
                case "PedDetectors":
                    double[] PedDet = getValuesFromStringArray(value);
                    Dictionary<int, List<int>> panels = new Dictionary<int, List<int>>();
                    for (int i = 0; i < PedDet.Length; i++)
                    {
                        if (PedDet[i] != 0)
                        {
                            if (panels.ContainsKey((int)PedDet[i]))
                            {
                                panels[(int)PedDet[i]].Add(i);
                            }
                            else
                            {
                                panels.Add((int)PedDet[i], new List<int>(new int[] { i }));
                            }
                        }
                    }
                    // Counts the detector rows written so far, so the rows fill from 0 without
                    // gaps.
                    int index = 0;
                    foreach (KeyValuePair<int, List<int>> panel in panels)
                    {
                        bool[] enabled = new bool[16];
                        foreach (int phase in panel.Value)
                        {
                            enabled[phase] = true;
                        }
                        str.PedDetectors.CallPeds[index] = enabled;
                        str.PedDetectors.DetectorNumber[index++] = panel.Key;
                    }
                    break;
                // Yellow times are stored as given, without the rounding applied to Walk and
                // PedClear.
                case "Amber":
                    double[] amber = getValuesFromStringArray(value);
                    for (int i = 0; i < amber.Length; i++)
                    {
                        str.Basic.Yellow[i] = amber[i];
                    }
                    break;
                // Uses the same grouping as PedDetectors; one bool array per detector is stored as
                // both Call and ExtendPhases, so the two share that array instance and a later
                // change through either shows in both.
                case "Detectors":
                    double[] det = getValuesFromStringArray(value);
                    Dictionary<int, List<int>> dets = new Dictionary<int, List<int>>();
                    for (int i = 0; i < det.Length; i++)
                    {
                        if (det[i] != 0)
                        {
                            if (dets.ContainsKey((int)det[i]))
                            {
                                dets[(int)det[i]].Add(i);
                            }
                            else
                            {
                                dets.Add((int)det[i], new List<int>(new int[] { i }));
                            }
                        }
                    }
                    int index2 = 0;
                    foreach (KeyValuePair<int, List<int>> panel in dets)
                    {
                        bool[] enabled = new bool[16];
                        foreach (int phase in panel.Value)
                        {
                            enabled[phase] = true;
                        }
                        str.Detectors.Call[index2] = enabled;
                        str.Detectors.ExtendPhases[index2] = enabled;
                        str.Detectors.DetectorNumber[index2++] = panel.Key;
                    }
                    break;
                // Math.Round uses round-half-to-even by default, so 7.5 becomes 8 and 6.5 becomes
                // 6; each changed value produces a warning naming the slot's signal group.
                case "Walk":
                    double[] walkT = getValuesFromStringArray(value);
                    for (int i = 0; i < walkT.Length; i++)
                    {
                        str.Basic.Walk[i] = Math.Round(walkT[i]);
                        if (str.Basic.Walk[i] != walkT[i])
                        {
                            msg.WriteMessage(ErrorLevel.Warning, "Walk of SG:" + str.Basic.SigGrNum[i]
                                + " was rounded from " + walkT[i] + " to " + str.Basic.Walk[i] + ".",
                                "NemaFileConverter(" + currentFile + ")");
                        }
                    }
                    break;
                // Rounded and reported the same way as Walk.
                case "PedClear":
                    double[] ClrT = getValuesFromStringArray(value);
                    for (int i = 0; i < ClrT.Length; i++)
                    {
                        str.Basic.PedClr[i] = Math.Round(ClrT[i]);
                        if (str.Basic.PedClr[i] != ClrT[i])
                        {
                            msg.WriteMessage(ErrorLevel.Warning, "PedClearance of SG:" + 
                                str.Basic.SigGrNum[i] + " was rounded from " + 
                                ClrT[i] + " to " + str.Basic.PedClr[i] + ".",
                                "NemaFileConverter(" + currentFile + ")");
                        }
                    }
                    break;
                // Red clearance is kept with its fraction, unlike Walk and PedClear.
                case "RedClear":
                    double[] redClr = getValuesFromStringArray(value);
                    for (int i = 0; i < redClr.Length; i++)
                    {
                        str.Basic.RedClr[i] = redClr[i];
                    }
                    break;
                // eobCode marks a barrier inside the sequence lists: the signal group count
                // reported by GetNumberOfSGs when this line is read, plus 2. Both loops start at
                // index 1, so the first element of each ring list is never placed. A 999 after a
                // group flags that group as a startup group, and a position holding 0 in every
                // ring ends the sequence.
                case "Sequence":
                    double eobCode = str.Basic.GetNumberOfSGs() + 2;
                    string[] seq = breakArrays(value);
                    // Two bracketed rows are read as ring 1 and ring 2; one row as a single ring;
                    // anything else is reported and nothing is written.
                    if (seq.Length == 2)
                    {
                        List<double> r1Val = new List<double>(getValuesFromStringArray(seq[0]));
                        List<double> r2Val = new List<double>(getValuesFromStringArray(seq[1]));

                        // Positions are compared across rings index by index, so rings of
                        // different length are rejected before anything is stored.
                        if (r1Val.Count != r2Val.Count)
                        {
                            msg.WriteMessage(ErrorLevel.Error,
                                "Sequence not written, syntax error in sequence array",
                                "NemaFileConverter(" + currentFile + ")");
                            return;
                        }


                        // This pads the ring that reaches the barrier code earlier with zeros
                        // until both rings hit it at the same index. IndexOf returns the first
                        // occurrence only, so only the first barrier is aligned. If only one ring
                        // contains the code, nothing is inserted.
                        while (r1Val.IndexOf(eobCode) != r2Val.IndexOf(eobCode) && r1Val.Contains(eobCode) && r2Val.Contains(eobCode))
                        {
                            if (r1Val.IndexOf(eobCode) < r2Val.IndexOf(eobCode))
                            {
                                r1Val.Insert(r1Val.IndexOf(eobCode), 0);
                            }
                            if (r2Val.IndexOf(eobCode) < r1Val.IndexOf(eobCode))
                            {
                                r2Val.Insert(r2Val.IndexOf(eobCode), 0);
                            }
                        }
                        // sI1 and sI2 count positions in each ring that produce no cell (the
                        // skipped first element, barriers and startup markers), so i minus the
                        // counter gives the ring's next column. With eobCode 10 and ring 1
                        // [x,1,2,10,3], columns 0 and 1 get groups 1 and 2; if ring 2 also has 10
                        // at index 3, Barriers[3-1-1] = Barriers[1] is set, the last column before
                        // the barrier, both counters become 2, and group 3 lands in column 4-2 =
                        // 2.
                        int sI1 = 1;
                        int sI2 = 1;
                        for (int i = 1; i < r1Val.Count; i++)
                        {
                            // A barrier counts only where both rings hold the code at the same
                            // index, which the alignment loop above arranges for the first
                            // barrier.
                            if (r1Val[i] == eobCode && r2Val[i] == eobCode)
                            {
                                str.Sequence.Barriers[i - sI1 - 1] = true;
                                sI1++;
                                sI2++;
                            }
                            else if (r1Val[i] == 0 && r2Val[i] == 0)
                            {
                                break;
                            }
                            else if (r1Val[i] == 999 || r2Val[i] == 999)
                            {
                                if (r1Val[i] == 999 && r2Val[i] == 999)
                                {
                                    str.Basic.StartUp[(int)r1Val[i - 1] - 1] = true;
                                    sI1++;
                                    str.Basic.StartUp[(int)r2Val[i - 1] - 1] = true;
                                    sI2++;
                                }
                                else if (r1Val[i] == 999)
                                {
                                    str.Basic.StartUp[(int)r1Val[i - 1] - 1] = true;
                                    sI1++;
                                    if (r2Val[i] > 0)
                                    {
                                        str.Sequence.Cell[1, i - sI2] = (int)r2Val[i];
                                    }
                                }
                                else if (r2Val[i] == 999)
                                {
                                    str.Basic.StartUp[(int)r2Val[i - 1] - 1] = true;
                                    sI2++;
                                    if (r1Val[i] > 0)
                                    {
                                        str.Sequence.Cell[0, i - sI1] = (int)r1Val[i];
                                    }
                                }
                            }
                            else
                            {
                                // A 0 in one ring leaves that ring's column empty without moving
                                // its counter, which is how the zero padding added by the
                                // alignment loop turns into blank cells that keep the barriers
                                // lined up.
                                if (r1Val[i] > 0)
                                {
                                    str.Sequence.Cell[0, i - sI1] = (int)r1Val[i];
                                }
                                if (r2Val[i] > 0)
                                {
                                    str.Sequence.Cell[1, i - sI2] = (int)r2Val[i];
                                }
                            }
                        }
                    }
                    else if (seq.Length == 1)
                    {
                        List<double> val = new List<double>(getValuesFromStringArray(seq[0]));
                        for (int i = 1; i < val.Count; i++)
                        {
                            if (val[i] == eobCode)
                            {
                                str.Sequence.Barriers[i - 1] = true;
                            }
                            else if (val[i] == 0)
                            {
                                break;
                            }
                            else if (val[i] == 999)
                            {
                                str.Basic.StartUp[(int)val[i - 1] - 1] = true;
                            }
                            else if (val[i] > 0)
                            {
                                str.Sequence.Cell[0, i] = (int)val[i];
                            }
                            
                        }
                    }
                    else
                    {
                        msg.WriteMessage(ErrorLevel.Error,
                                "Sequence not written, syntax error in sequence array", 
                                "NemaFileConverter(" + currentFile + ")");
                        return;
                    }
                    // Slot 15 of Barriers is set whenever one or two rings were parsed; the error
                    // paths return before reaching it.
                    str.Sequence.Barriers[15] = true;
                    break;
                // Row i holds the splits of pattern i+1, rounded half-to-even. Unless the
                // transition mode is LongMode, TransitionMax becomes the split plus 20 percent,
                // truncated, and TransitionMin always becomes the split minus 20 percent: a split
                // of 27 gives 27 + (int)5.4 = 32 and 27 - 5 = 22. The mode comes from
                // OffsetSeekMode, so that line must come earlier to affect this.
                case "Split":
                    string[] splits = breakArrays(value);
                    for (int i = 0; i < splits.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(splits[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            if (GetPattern(i + 1) != null)
                            {
                                GetPattern(i + 1).Splits[j] = Math.Round(vals[j]);
                                if (GetPattern(i + 1).Splits[j] != vals[j])
                                {
                                    msg.WriteMessage(ErrorLevel.Warning, "Splits of Pattern:" + (i + 1) + " in SG:" + 
                                        str.Basic.SigGrNum[j] + " was rounded from " + vals[j] + " to " + 
                                        GetPattern(i + 1).Splits[j] + ".", 
                                        "NemaFileConverter(" + currentFile + ")");
                                }
                                if (str.Globals.TransitionMode != TransitionMode.LongMode)
                                {
                                    GetPattern(i + 1).TransitionMax[j] = 
                                        (int)GetPattern(i + 1).Splits[j] + 
                                        (int)(0.2 * GetPattern(i + 1).Splits[j]);
                                }
                                GetPattern(i + 1).TransitionMin[j] = 
                                    (int)GetPattern(i + 1).Splits[j] - 
                                    (int)(0.2 * GetPattern(i + 1).Splits[j]);
                            }
                        }
                    }
                    break;
                // Permissive start and end times are stored per pattern and slot without rounding.
                case "PermissiveStart":
                    string[] p1 = breakArrays(value);
                    for (int i = 0; i < p1.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(p1[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            GetPattern(i + 1).PermStart[j] = vals[j];
                        }
                    }
                    break;
                case "PermissiveEnd":
                    string[] p2 = breakArrays(value);
                    for (int i = 0; i < p2.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(p2[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            GetPattern(i + 1).PermEnd[j] = vals[j];
                        }
                    }
                    break;
                // Any positive value in any row sets forceOffsSet, which AutoCalc later reads for
                // patterns whose auto calc entry is 0.
                case "ForceOff":
                    string[] forceOffs = breakArrays(value);
                    for (int i = 0; i < forceOffs.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(forceOffs[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            GetPattern(i + 1).ForceOff[j] = vals[j];
                            if (vals[j] > 0)
                            {
                                forceOffsSet = true;
                            }
                        }
                    }
                    break;
                // Only the first row is used, as the basic minimum green; later rows are parsed
                // and ignored.
                case "MinGreen":
                    string[] mins = breakArrays(value);
                    for (int i = 0; i < mins.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(mins[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            if(i == 0)
                            {
                                str.Basic.MinGreen[j] = Math.Round(vals[j]);
                                if (str.Basic.MinGreen[j] != vals[j])
                                {
                                    msg.WriteMessage(ErrorLevel.Warning, "MinGreen of Basic in SG:" + 
                                        str.Basic.SigGrNum[j] + " was rounded from " + vals[j] + " to " +
                                        str.Basic.MinGreen[j] + ".", 
                                        "NemaFileConverter(" + currentFile + ")");
                                }
                            }
                        }
                    }
                    break;
                // Rows 1 to 3 fill Max1, Max2 and Max3 for all slots. Rows 2 and 3 also flag each
                // slot in pattern 2 or pattern 3 respectively, and each of the first three rows
                // sets its own pattern's MaxGreenMode, pattern 1 to Max1, pattern 2 to Max2 and
                // pattern 3 to Max3. Values in rows after the third are ignored.
                case "MaxGreen":
                    string[] maxGreens = breakArrays(value);
                    for (int i = 0; i < maxGreens.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(maxGreens[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            switch (i+1)
                            {
                                case 1:
                                    str.Basic.Max1[j] = Math.Round(vals[j]);
                                    if (str.Basic.Max1[j] != vals[j])
                                    {
                                        msg.WriteMessage(ErrorLevel.Warning,
                                            "Max1 of Basic in SG:" + str.Basic.SigGrNum[j] +
                                            " was rounded from " + vals[j] + " to " + 
                                            str.Basic.Max1[j] + ".", "NemaFileConverter(" + currentFile + ")");
                                    }
                                    break;
                                case 2:
                                    str.Advanced.Max2[j] = Math.Round(vals[j]);
                                    if (str.Advanced.Max2[j] != vals[j])
                                    {
                                        msg.WriteMessage(ErrorLevel.Warning,
                                        "Max2 of Advanced in SG:" + str.Basic.SigGrNum[j] + 
                                        " was rounded from " + vals[j] + " to " + 
                                        str.Advanced.Max2[j] + ".", "NemaFileConverter(" + currentFile + ")");
                                    }
                                    GetPattern(i + 1).Max2[j] = true;
                                    break;
                                case 3:
                                    str.Advanced.Max3[j] = Math.Round(vals[j]);
                                    if (str.Advanced.Max3[j] != vals[j])
                                    {
                                        msg.WriteMessage(ErrorLevel.Warning,
                                        "Max3 of Advanced in SG:" + str.Basic.SigGrNum[j] + 
                                        " was rounded from " + vals[j] + " to " + 
                                        str.Advanced.Max3[j] + ".", "NemaFileConverter(" + currentFile + ")");
                                    }
                                    GetPattern(i + 1).Max3[j] = true;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // A MaxInhibit line read later replaces the mode set here with MaxInhibit.
                        if (i == 0)
                        {
                            GetPattern(i + 1).Globals.MaxGreenMode = MaxGreenMode.Max1;
                        }
                        if (i == 1)
                        {
                            GetPattern(i + 1).Globals.MaxGreenMode = MaxGreenMode.Max2;
                        }
                        if (i == 2)
                        {
                            GetPattern(i + 1).Globals.MaxGreenMode = MaxGreenMode.Max3;
                        }
                    }
                    break;
                // Only the first row becomes the vehicle extension (passage) time; it is stored
                // without rounding.
                case "Pass":
                    string[] passes = breakArrays(value);
                    for (int i = 0; i < passes.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(passes[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            if (i == 0)
                            {
                                str.Basic.VehExt[j] = vals[j];
                            }
                        }
                    }
                    break;
                // A positive value turns on minimum recall for that pattern and slot; MaxRecall
                // reads these flags, so this line has to come before it.
                case "VehRecall":
                    string[] recalls = breakArrays(value);
                    for (int i = 0; i < recalls.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(recalls[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            GetPattern(i + 1).MinRecall[j] = vals[j] > 0;
                        }
                    }
                    break;
                // Only the first row is read, and it sets the red lock flags for the whole
                // structure rather than per pattern.
                case "RedLock":
                    string[] RLs = breakArrays(value);
                    if (RLs.Length > 0)
                    {
                        double[] vals = getValuesFromStringArray(RLs[0]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            str.Advanced.RedLock[j] = vals[j] > 0;
                        }
                    }
                    break;
                // Same as RedLock, for the yellow lock flags.
                case "YellowLock":
                    string[] YLs = breakArrays(value);
                    if (YLs.Length > 0)
                    {
                        double[] vals = getValuesFromStringArray(YLs[0]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            str.Advanced.YelLock[j] = vals[j] > 0;
                        }
                    }
                    break;
                // Coordinated-phase flags per pattern; AutoCalc walks the ring sequences looking
                // for these.
                case "CoordPhase":
                    string[] CRs = breakArrays(value);
                    for (int i = 0; i < CRs.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(CRs[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            GetPattern(i + 1).Coordinated[j] = vals[j] > 0;
                        }//for
                    }//for
                    break;
                // A slot is omitted only when this pattern's value is 0 and the slot has a ped
                // phase from PedSignalGroups; slots without a ped phase are never marked, whatever
                // the value.
                case "PedPhase":
                    string[] PPs = breakArrays(value);
                    for (int i = 0; i < PPs.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(PPs[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            GetPattern(i + 1).PedOmit[j] = (vals[j] == 0 && str.Basic.PedPhase[j] > 0);
                        }
                    }
                    break;
                // Ped recall flags per pattern and slot, set by any positive value.
                case "PedRecall":
                    string[] PRs = breakArrays(value);
                    for (int i = 0; i < PRs.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(PRs[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            
                            GetPattern(i + 1).PedRecall[j] = vals[j] > 0;
                        }
                    }
                    break;
                // Only the first row is read, into the structure-wide dual entry flags.
                case "DblEntry":
                    string[] dEs = breakArrays(value);
                    if (dEs.Length > 0)
                    {
                        double[] vals = getValuesFromStringArray(dEs[0]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            str.Basic.DualEntry[j] = vals[j] > 0;
                        }
                    }
                    break;
                // Every row writes the same RedRevert array, so after the loop the values of the
                // last row remain, and each row's rounding is reported separately.
                case "RedRevert":
                    string[] reds = breakArrays(value);
                    for (int i = 0; i < reds.Length; i++)
                    {
                        double[] rrs = getValuesFromStringArray(reds[i]);
                        for (int j = 0; j < rrs.Length; j++)
                        {
                            str.Advanced.RedRevert[j] = Math.Round(rrs[j]);
                            if (str.Advanced.RedRevert[j] != rrs[j])
                            {
                                msg.WriteMessage(ErrorLevel.Warning,
                                "RedRevert of Advanced in SG:" + str.Basic.SigGrNum[j] + 
                                " was rounded from " + rrs[j] + " to " + str.Advanced.RedRevert[j] + ".", 
                                "NemaFileConverter(" + currentFile + ")");
                            }
                        }
                    }
                    break;
                // A positive value sets MaxRecall when the slot already has minimum recall from
                // VehRecall, and NSEMaxRecall otherwise; 0 clears both. For one slot, VehRecall 1
                // with MaxRecall 1 gives MaxRecall true, while VehRecall 0 with MaxRecall 1 gives
                // NSEMaxRecall true.
                case "MaxRecall":
                    string[] MRs = breakArrays(value);
                    for (int i = 0; i < MRs.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(MRs[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            if (vals[j] > 0)
                            {
                                if (GetPattern(i + 1).MinRecall[j])
                                {
                                    GetPattern(i + 1).MaxRecall[j] = true;
                                }
                                else
                                {
                                    GetPattern(i + 1).NSEMaxRecall[j] = true;
                                }
                            }
                            else
                            {
                                GetPattern(i + 1).MaxRecall[j] = false;
                                GetPattern(i + 1).NSEMaxRecall[j] = false;
                            }
                        }
                    }
                    break;
                // Lead flags per pattern; AutoCalc passes them to parseSeq when it builds the ring
                // order.
                case "LeadPhase":
                    string[] LPs = breakArrays(value);
                    for (int i = 0; i < LPs.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(LPs[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                    
                            GetPattern(i + 1).Lead[j] = vals[j] > 0;
                        }
                    }
                    break;
                // CNA flags per pattern and slot, set by any positive value.
                case "CNA":
                    string[] CNAs = breakArrays(value);
                    for (int i = 0; i < CNAs.Length; i++)
                    {
                        double[] vals = getValuesFromStringArray(CNAs[i]);
                        for (int j = 0; j < vals.Length; j++)
                        {
                            GetPattern(i + 1).CNA[j] = vals[j] > 0;
                        }
                    }
                    break;
                // Overlaps and NegativeOverlaps share this parsing. Each bracketed row is one
                // overlap: its first element is the overlap number and the rest are 1-based
                // phases, each setting a slot in a sixteen-slot bool array, so [9,2,5] sets slots
                // 1 and 4. Rows with no positive phase are dropped, the list is padded to sixteen
                // rows, and any exception only skips this key after it is reported.
                case "Overlaps":
                case "NegativeOverlaps":
                    try
                    {
                        String[] overlaps = breakArrays(value);
                        List<bool[]> toReturn = new List<bool[]>();

                        // In the simple edit type the first eight overlap numbers are fixed at 9
                        // to 16, and the first element of each row is not used.
                        if (simpleNema)
                        {
                            for (int i = 0; i < 8; i++)
                            {
                                str.Overlap.OverlapNumbers[i] = i + 9;
                            }
                            for (int i = 0; i < overlaps.Length; i++)
                            {
                                double[] ovlVal = getValuesFromStringArray(overlaps[i]);
                                bool[] newVals = new bool[16];
                                bool hasVal = false;
                                for (int j = 0; j < ovlVal.Length - 1; j++)
                                {
                                    if (ovlVal[j + 1] > 0)
                                    {
                                        newVals[(int)ovlVal[j + 1] - 1] = true;
                                        hasVal = true;
                                    }
                                }
                                if (hasVal)
                                {
                                    toReturn.Add(newVals);
                                }
                            }
                        }
                        else
                        {
                            // Here the first element of each kept row becomes the overlap number,
                            // in the order the kept rows appear.
                            List<int> ovlNums = new List<int>();

                            bool[] ovlBarriers = new bool[overlaps.Length];
                            for (int i = 0; i < overlaps.Length; i++)
                            {
                                double[] ovlVal = getValuesFromStringArray(overlaps[i]);
                                bool[] newVals = new bool[16];
                                bool hasVal = false;
                                for (int j = 0; j < ovlVal.Length - 1; j++)
                                {
                                    if (ovlVal[j + 1] > 0)
                                    {
                                        newVals[(int)ovlVal[j + 1] - 1] = true;
                                        ovlBarriers[i] = true;
                                        hasVal = true;
                                    }
                                }
                                if (hasVal)
                                {
                                    if (ovlVal.Length > 0)
                                    {
                                        ovlNums.Add((int)ovlVal[0]);
                                    }
                                    toReturn.Add(newVals);
                                }
                            }
                            if (ovlNums.Count > ovlBarriers.Length)
                            {
                                msg.WriteMessage(ErrorLevel.Error, "Error Converting Overlaps",
                                    "NemaFileConverter::convertArray(" + currentFile + ")");
                            }
                            for (int i = 0; i < ovlNums.Count; i++)
                            {
                                str.Overlap.OverlapNumbers[i] = ovlNums[i];
                            }
                        }
                        // The stored list always has at least sixteen rows, so later code can
                        // index any overlap slot from 0 to 15.
                        while (toReturn.Count < 16)
                        {
                            toReturn.Add(new bool[16]);
                        }
                        // Both keys rewrite OverlapNumbers above, so whichever of the two lines
                        // comes later decides the numbering.
                        switch (key)
                        {
                            case "NegativeOverlaps":
                                str.Overlap.NegativeVehicle = toReturn;
                                break;
                            case "Overlaps":
                                str.Overlap.ParentPhase = toReturn;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        msg.WriteMessage(ErrorLevel.Error, key + " not converted: " + ex.Message, "NemaFileConverter::convertArray(" + currentFile + ")");
                    }
                    break;
                // In each row the first element is skipped and the rest are signal group numbers,
                // which getIndex turns into slots through SigGrNum; a number not found there maps
                // to slot 0. The rows are padded to sixteen and stored as the delay enables.
                case "ParentNegativeGreenTime":
                    string[] PNs = breakArrays(value);
                    List<bool[]> values = new List<bool[]>();
                    for (int j = 0; j < PNs.Length; j++)
                    {

                        double[] vals = getValuesFromStringArray(PNs[j]);
                        bool[] toReturn = new bool[16];
                        for (int i = 0; i < vals.Length - 1; i++)
                        {
                            if (vals[i + 1] > 0)
                            {
                                toReturn[getIndex((int)vals[i + 1], str.Basic.SigGrNum)] = true;
                            }
                        }
                        values.Add(toReturn);
                    }//for
                    while (values.Count < 16)
                    {
                        values.Add(new bool[16]);
                    }
                    str.Overlap.DelayEnable = values;
                    break;
                // Overlap yellow times per overlap slot, stored unrounded.
                case "OverlapAmber":
                    double[] ovlYs = getValuesFromStringArray(value);
                    for (int i = 0; i < ovlYs.Length; i++)
                    {
                        str.Overlap.YellowClr[i] = ovlYs[i];
                    }
                    break;
                // A positive delay makes TrailEnable[i] refer to the same parent-phase array that
                // Overlaps stored as row i, so Overlaps must be read earlier for the trail enables
                // to carry any phases.
                case "OverlapAmberDelay":
                    double[] ovlPs = getValuesFromStringArray(value);
                    for (int i = 0; i < ovlPs.Length; i++)
                    {
                        str.Overlap.TrailGreen[i] = ovlPs[i];
                        if (ovlPs[i] > 0)
                        {
                            str.Overlap.TrailEnable[i] = str.Overlap.ParentPhase[i];
                        }
                    }
                    break;
                // The list is cleared first, so only the last OverlapInhibit line counts; it
                // collects the positions whose value is 0.
                case "OverlapInhibit":
                    ovlInhibits.Clear();
                    double[] ovlDs = getValuesFromStringArray(value);
                    for (int i = 0; i < ovlDs.Length; i++)
                    {
                        if (ovlDs[i] == 0)
                        {
                            ovlInhibits.Add(i);
                        }
                    }
                    break;
                // Entry i is pattern i+1. The cycle is rounded half-to-even, so 90.5 becomes 90
                // with a warning, and stored as integer text, which AutoCalc compares with "0".
                case "CycleLength":
                    double[] cycLens = getValuesFromStringArray(value);
                    for (int i = 0; i < cycLens.Length; i++)
                    {
                        double cycLen = Math.Round(cycLens[i]);
                        if (cycLen != cycLens[i])
                        {
                            msg.WriteMessage(ErrorLevel.Warning, "Cycle Length of Pattern:" + (i + 1) +
                                " was rounded from " + cycLens[i] + " to " + cycLen + ".", 
                                "NemaFileConverter(" + currentFile + ")");
                        }

                        GetPattern(i + 1).Globals.CycleLength = cycLen + "";
                    }
                    break;
                // Stored as integer text because AutoCalc reads it back with int.Parse; a
                // fractional value would not parse there, which the rounding prevents.
                case "Offset":
                    double[] offs = getValuesFromStringArray(value);
                    for (int i = 0; i < offs.Length; i++)
                    {
                        double offset = Math.Round(offs[i]);
                        if (offset != offs[i])
                        {
                            msg.WriteMessage(ErrorLevel.Warning,
                            "Offset of Pattern:" + (i + 1) + " was rounded from " + offs[i] 
                            + " to " + offset + ".", "NemaFileConverter(" + currentFile + ")");
                        }
                        GetPattern(i + 1).Globals.Offset = offset + "";
                    }
                    break;
                // 0 selects Best and 1 selects LongMode; any other value leaves the mode as it
                // was. Split and MaxDwell read this mode, so the line has to come before them.
                case "OffsetSeekMode":
                    double[] tMode = getValuesFromStringArray(value);
                    if (tMode.Length > 0)
                    {
                        if (tMode[0] == 0)
                        {
                            str.Globals.TransitionMode = TransitionMode.Best;
                        }
                        if (tMode[0] == 1)
                        {
                            str.Globals.TransitionMode = TransitionMode.LongMode;
                        }
                    }
                    break;
                // Builds the schedule from increasing end times: each entry greater than the
                // running end adds pattern i+1 starting at that end, which then becomes the entry
                // plus one. For [100,250,0], pattern 1 starts at 0 and the end becomes 101,
                // pattern 2 starts at 101 and the end becomes 251, and the last entry, though not
                // greater, still adds pattern 3 starting at 251.
                case "PlanTimeEnd":

                    double[] pEnd = getValuesFromStringArray(value);
                    double end = 0;
                    for (int i = 0; i < pEnd.Length; i++)
                    {
                        if (pEnd[i] > end)
                        {
                            str.PatternSchedule.Schedule[0, i] = i + 1;
                            str.PatternSchedule.Schedule[1, i] = (int)end;
                            end = Math.Round(pEnd[i] + 1);
                            // The end is compared before the one is taken back off, so 99.6 gives
                            // Round(100.6) = 101, and the warning reports 99.6 rounded to 100.
                            if (end != pEnd[i] + 1)
                            {
                                msg.WriteMessage(ErrorLevel.Warning, 
                                    "PlanTimeEnd for Schedule:" + (i + 1) + 
                                    " was rounded from " + pEnd[i] + " to " + (end - 1) + ".", 
                                    "NemaFileConverter(" + currentFile + ")");
                            }
                        }
                        else if (i == pEnd.Length - 1)
                        {
                            str.PatternSchedule.Schedule[0, i] = i + 1;
                            str.PatternSchedule.Schedule[1, i] = (int)end;
                        }
                    }
                    break;
                // Only in LongMode: entry i adds that dwell to every split of pattern i+1 to give
                // TransitionMax, replacing the 20 percent band Split leaves in the other modes.
                case "MaxDwell":
                    double[] dwellVals = getValuesFromStringArray(value);
                    if (str.Globals.TransitionMode == TransitionMode.LongMode)
                    {
                        for (int i = 0; i < dwellVals.Length; i++)
                        {
                            for (int j = 0; j < GetPattern(i + 1).TransitionMax.Length; j++)
                            {
                                GetPattern(i + 1).TransitionMax[j] = GetPattern(i + 1).Splits[j] + dwellVals[i];
                            }
                        }
                    }
                    break;
                // A positive value sets partial ped permissive for pattern i+1; 0 leaves the mode
                // as it was.
                case "PedPermissive":
                    double[] pedPer = getValuesFromStringArray(value);
                    for (int i = 0; i < pedPer.Length; i++)
                    {
                        if (pedPer[i] > 0)
                        {
                            GetPattern(i + 1).Globals.PedPermMode = PedPermissiveMode.Partial;
                        }
                    }
                    break;
                case "Coordinated":
                    double[] coords = getValuesFromStringArray(value);
                    // Entry i is pattern i+1; this step replaces the transition limits that Split
                    // and MaxDwell computed, so its place in the file decides which of them
                    // survive.
                    for (int i = 0; i < coords.Length; i++)
                    {
                        // TransitionMin is given a copy of Splits, so later writes through either
                        // field leave the other alone.
                        GetPattern(i + 1).TransitionMin = (double[])GetPattern(i + 1).Splits.Clone();
                        // A positive value marks the pattern as coordinated; any other value also
                        // clears the pattern number in schedule entry i, which PlanTimeEnd filled
                        // with i+1, so PlanTimeEnd must come first for this to have effect.
                        if (coords[i] > 0)
                        {
                            for (int j = 0; j < enables.Length; j++)
                            {
                                // This loop runs over the three-element enables array, which is
                                // only ever zero-filled, so this pattern gets TransitionMax[j] =
                                // Splits[j] for j = 0..2.
                                GetPattern(i + 1).TransitionMax[j] = GetPattern(i + 1).Splits[j] + enables[j];
                            }
                        }
                        else
                        {
                            // TransitionMax is given a copy of Splits here, so a later dwell is
                            // not added to the splits.
                            GetPattern(i + 1).TransitionMax = (double[])GetPattern(i + 1).Splits.Clone();
                            str.PatternSchedule.Schedule[0, i] = 0;
                        }
                    }
                    break;
                // A positive value overrides whatever MaxGreen set with MaxInhibit, so this line
                // has to come after MaxGreen.
                case "MaxInhibit":
                    double[] men = getValuesFromStringArray(value);
                    for (int i = 0; i < men.Length; i++)
                    {
                        if (men[i] > 0)
                        {
                            GetPattern(i + 1).Globals.MaxGreenMode = MaxGreenMode.MaxInhibit;
                        }
                    }
                    break;
                // Sets the offset reference to lead green whenever the line appears, then handles
                // each pattern by its entry. A positive entry shifts the pattern's offset using
                // the split time ahead of the first coordinated phase in each ring. A zero entry
                // either computes force-off splits and a new offset, when any ForceOff value was
                // positive, or makes the pattern free-running by setting its cycle length to "0".
                case "AutoCalc":
                    bool[] barriers = str.Sequence.Barriers;
                    double[] auto = getValuesFromStringArray(value);
                    str.Globals.OffsetReference = Reference.LeadGreen;
                    for (int i = 0; i < auto.Length; i++)
                    {
                        if (auto[i] > 0)
                        {
                            bool[] leads = GetPattern(i + 1).Lead;
                            // parseSeq gives, for one ring, the barrier groups in order, each a
                            // list of 1-based phase numbers, which is why b[k] - 1 is used as the
                            // slot index below.
                            List<List<int>> r0 = GetPattern(i + 1).parseSeq(0, barriers, leads, str.Sequence);
                            List<List<int>> r1 = GetPattern(i + 1).parseSeq(1, barriers, leads, str.Sequence);

                            //Adjust Offsets to Ring1 Coordinated Phases
                            int firstPhases = 0;
                            int secondPhases = 0;
                            int r0idx = -1;
                            int r1idx = -1;
                            int numSPH = 0;
                            int numSPH2 = 0;
                            for (int j = 0; j < r0.Count; j++)
                            {
                                List<int> b = r0[j];
                                for (int k = 0; k < b.Count; k++)
                                {
                                    numSPH++;
                                    if (GetPattern(i + 1).Coordinated[b[k] - 1])
                                    {
                                        r0idx = j;
                                        break;
                                    }
                                    else
                                    {
                                        int idx = b[k] - 1;
                                        firstPhases += (int)GetPattern(i + 1).Splits[idx];
                                    }
                                }
                                if (r0idx > -1) break;
                            }
                            for (int j = 0; j < r1.Count; j++)
                            {
                                List<int> b = r1[j];
                                for (int k = 0; k < b.Count; k++)
                                {
                                    numSPH2++;
                                    if (GetPattern(i + 1).Coordinated[b[k] - 1])
                                    {
                                        r1idx = j;
                                        break;
                                    }
                                    else
                                    {
                                        secondPhases += (int)GetPattern(i + 1).Splits[b[k] - 1];
                                    }
                                }
                                if (r1idx > -1) break;
                            }
                            // The coordinated phases must fall in the same barrier group in both
                            // rings. Otherwise an error is reported, and the next pattern is
                            // processed.
                            if (r0idx != r1idx)
                            {
                                // When one ring visited no phases at all and the other did, the
                                // pattern is skipped without a message.
                                if ((numSPH == 0 && numSPH2 != 0) || (numSPH2 == 0 && numSPH != 0))
                                {
                                    continue;
                                }
                                msg.WriteMessage(ErrorLevel.Error,
                                    "Incompatible coordination was detected, Pattern " + (i + 1) +
                                    " will not run as coordinated until this is corrected.",
                                    "NemaFileConverter::ConvertArray(" + currentFile + ")");
                                continue;
                            }
                            // Only when ring 1 has more split time before its coordinated phase is
                            // the offset reduced, by the difference: offset 20 with 30 seconds
                            // ahead in ring 1 and 15 in ring 2 gives 20 - 15 = 5. The Offset line
                            // has to come earlier so int.Parse gets integer text.
                            if (firstPhases > secondPhases)
                            {
                                GetPattern(i + 1).Globals.Offset = 
                                    (int.Parse(GetPattern(i + 1).Globals.Offset) - 
                                    (firstPhases - secondPhases)) + "";
                            }
                        }
                        else
                        {
                            if (forceOffsSet)
                            {
                                // Explicit force-offs and permissives are turned on for this
                                // pattern before its force-off splits are computed from both ring
                                // orders.
                                GetPattern(i + 1).Globals.ExplicitForceOffs = forceOffMode.On;
                                GetPattern(i + 1).Globals.ExplicitPermissives = forceOffMode.On;
                                List<List<List<int>>> seqs = new List<List<List<int>>>();
                                seqs.Add(GetPattern(i + 1).parseSeq(0, str.Sequence.Barriers, 
                                    GetPattern(i + 1).Lead, str.Sequence));
                                seqs.Add(GetPattern(i + 1).parseSeq(1, str.Sequence.Barriers, 
                                    GetPattern(i + 1).Lead, str.Sequence));
                                try
                                {
                                    GetPattern(i + 1).setForceOffSplits(
                                        seqs, str);
                                    List<int> coordPhases = new List<int>();
                                    double offs0 = int.Parse(GetPattern(i + 1).Globals.Offset);
                                    for (int j = 0; j < 16; j++)
                                    {
                                        if (GetPattern(i + 1).Coordinated[j])
                                        {
                                            coordPhases.Add(j);
                                        }
                                    }
                                    bool coordFound = false;
                                    // Columns are scanned left to right until ring 1 reaches a
                                    // coordinated phase, and the offset loses the split of each
                                    // ring 1 phase standing in a column where ring 2 holds a
                                    // coordinated phase. If phases 2 and 6 are coordinated, ring 1
                                    // is [1,2] and ring 2 is [6], column 0 subtracts phase 1's
                                    // split, say 15, from an offset of 50, and column 1 stops the
                                    // scan, leaving 35.
                                    for (int j = 0; j < 16 && !coordPhases.Contains(str.Sequence.Cell[0, j] - 1); j++)
                                    {
                                        if (coordPhases.Contains(str.Sequence.Cell[1, j] - 1))
                                        {
                                            if (str.Sequence.Cell[0, j] > 0)
                                            {
                                                offs0 -= GetPattern(i + 1).Splits[str.Sequence.Cell[0, j]- 1];
                                            }
                                        }
                                        else if (coordFound)
                                        {
                                            if (str.Sequence.Cell[0, j] > 0)
                                            {
                                                offs0 -= GetPattern(i + 1).Splits[str.Sequence.Cell[0, j] - 1];
                                            }
                                        }
                                    }

                                    // The result is rounded half away from zero before it is
                                    // stored as text, so 34.5 becomes 35.
                                    GetPattern(i + 1).Globals.Offset = ((int)Math.Round(offs0, MidpointRounding.AwayFromZero)).ToString();
                                }
                                catch (Exception ex)
                                {
                                    // A failure in the force-off computation or in parsing the
                                    // offset is reported, and the pattern's offset keeps its value
                                    // from before this step.
                                    msg.WriteMessage(ErrorLevel.Error, "Error Setting Force Offs: " + ex.Message, 
                                        "VarsPattern: SetForceOffSplits");
                                }
                            }
                            else
                            {
                                // The warning appears only when a nonzero cycle is being
                                // discarded; the cycle is set to "0" either way.
                                if (GetPattern(i + 1).Globals.CycleLength != "0")
                                {
                                    msg.WriteMessage(ErrorLevel.Warning, "No force offs are defined and auto calc is unchecked.\r\n" + 
                                        "  These conditions apply only when the controller is free-running, but there is a Cycle length of " + 
                                        GetPattern(i + 1).Globals.CycleLength + " so it has been set to 0 in RBC.",
                                        "Converter: SetAutoCalc");
                                }
                                GetPattern(i + 1).Globals.CycleLength = "0";
                            }
                        }
                    }
                    break;
                default:    //Variable not supported
                    // Unknown keys are still parsed so that every positive entry produces its own
                    // warning naming the key; all-zero lists pass silently.
                    double[] unsupportedVals = getValuesFromStringArray(value);
                    for (int i = 0; i < unsupportedVals.Length; i++)
                    {
                        if (unsupportedVals[i] > 0)
                        {
                            msg.WriteMessage(ErrorLevel.Warning, key + " Contains values greater than 0",
                                "NemaFileConverter::ConvertArray()");
                        }
                    }
                    break;
                // These keys are accepted with no effect and no warning, even with positive
                // values; the default case above does not catch them, because a C# switch matches
                // case labels regardless of their order.
                case "ProtPerm":
                case "MaxGreenTwo":
                case "CycleReference":
                case "Orient":
                case "DRRAdvance":
                case "DRRFullDistant":
                case "RRAdvanceDelay":
                case "DRRFull":
                case "RRFullDelay":
                case "DRRCheckout":
                case "RRClearance":
                case "RRLimitedServe1":
                case "RRPedLimitedServe1":
                case "Bus_CheckIn":
                case "Bus_CheckOut":
                case "Bus_Phase":
                case "Bus_TravelTime":
                case "RRReturnPhase":
                case "LMD_GroupMax":
                case "LMD_GroupWalk":
                case "LMD_TP":
                    break;
            }//switch
        }

        /// <summary>
        /// Sets both preempts to their defaults: both disabled, preempt 1 driven by input 1 and
        /// preempt 2 by input 2, the same detector type and locked-call value for both, and walk or
        /// green flags in both preempts for each slot that has a ped phase, a signal group or an
        /// overlap number. rrcParsed makes repeated calls within one file return at once.
        /// </summary>
        void parseRailroadClearance()
        {
            if (rrcParsed)
            {
                return;
            }
            str.Preempt.Enabled[0] = 0;
            str.Preempt.Enabled[1] = 0;
            str.Preempt.PreemptInputs[0][0] = true;
            str.Preempt.PreemptInputs[1][1] = true;
            str.Preempt.ChangePhaseNext[0] = 0;
            str.Preempt.ChangePhaseNext[1] = 0;
            str.PreemptInput.DetectorType[0] = 1;
            str.PreemptInput.DetectorType[1] = 1;
            str.PreemptInput.LockedCall[0] = 0;
            str.PreemptInput.LockedCall[1] = 0;
            for (int i = 0; i < str.Basic.PedPhase.Length; i++)
            {
                if (str.Basic.PedPhase[i] != 0)
                {
                    str.Preempt.ZeroPhaseWalk[0][i] = true;
                    str.Preempt.ZeroPhaseWalk[1][i] = true;
                }
            }
            for (int i = 0; i < str.Basic.SigGrNum.Length; i++)
            {
                if (str.Basic.SigGrNum[i] != 0)
                {
                    str.Preempt.ZeroPhaseGreen[0][i] = true;
                    str.Preempt.ZeroPhaseGreen[1][i] = true;
                }
            }

            for (int i = 0; i < str.Overlap.OverlapNumbers.Length; i++)
            {
                if (str.Overlap.OverlapNumbers[i] != 0)
                {
                    str.Preempt.ZeroPhaseWalk[0][i] = true;
                    str.Preempt.ZeroPhaseWalk[1][i] = true;
                }
            }
            rrcParsed = true;
        }

        /// <summary>
        /// Configures transit priority entry index for the bus phase in slot sgIdx. Every other
        /// signal group present is omitted in coordinated and free-run priority, and their ped
        /// phases as well when slot sgIdx itself has a ped phase. The extend limit is pattern 1's
        /// cycle length minus the time needed to serve the rings at minimum green, computed below.
        /// </summary>
        void BusPhaseSet(int index, int sgIdx)
        {
            List<int> sgs = new List<int>();
            for (int j = 0; j < str.Basic.SigGrNum.Length; j++)
            {
                if (str.Basic.SigGrNum[j] > 0)
                {
                    sgs.Add(j);
                }
            }
            //Transit Priority
            str.TransitPriority.CallMode[index] = 1;
            str.TransitPriority.ReserviceAll[index] = str.Pattern1.Globals.cyLen;

            foreach (int i in sgs)
            {
                if (i != sgIdx)
                {
                    str.CoordinationPriority.VehiclePhaseOmits[index][i] = true;
                    str.FreeRunPriority.VehiclePhaseOmits[index][i] = true;
                    if (str.Basic.PedPhase[sgIdx] > 0)
                    {
                        str.CoordinationPriority.PedPhaseOmits[index][i] = true;
                        str.FreeRunPriority.PedPhaseOmits[index][i] = true;
                    }
                }
            }
            //coordinationPriority
            str.CoordinationPriority.PriorityMode[index] = 1;
            str.FreeRunPriority.PriorityMode[index] = 1;
            List<double> barrierValues = new List<double>();
            //for each ring
            for (int row = 0; row < str.Sequence.MaxNumRings; row++)
            {
                double val = 0;
                //for each col
                for (int col = 0; col < str.Sequence.MaxSequenceWidth; col++)
                {
                    int sigIdx = str.Sequence.Cell[row, col] - 1;
                    if (sigIdx >= 0)
                    {
                        val += str.Basic.MinGreen[sigIdx] +
                            str.Basic.Yellow[sigIdx] +
                            str.Basic.RedClr[sigIdx];
                    }
                    if (str.Sequence.Barriers[col])
                    {
                        if (barrierValues.Count >= row + 1)
                        {
                            barrierValues[row] = Math.Max(barrierValues[row], val);
                        }
                        else
                        {
                            barrierValues.Add(val);
                        }
                    }
                }
            }
            double total = 0;
            foreach (double d in barrierValues)
            {
                total += d;
            }
            str.CoordinationPriority.ExtendLimit[index] = str.Pattern1.Globals.cyLen - (int)Math.Round(total);
            str.FreeRunPriority.ExtendLimit[index] = str.Pattern1.Globals.cyLen - (int)Math.Round(total);

            //Transit Detectors
            str.TransitDetectors.CheckoutMode[index] = 0;
            str.TransitDetectors.DetectorType[index] = 1;
        }

        /// <summary>
        /// Turns text like "[1,2.5,x];" into numbers: ';' and then the brackets are trimmed from
        /// both ends, the rest is split on commas, and an item that does not parse becomes 0,
        /// giving 1, 2.5 and 0. Empty text yields a single 0. If an exception occurs, it is
        /// reported and the numbers parsed so far are returned.
        /// </summary>
        double[] getValuesFromStringArray(String values)
        {
            List<double> dub = new List<double>();
            try
            {
                values = values.Trim(new char[] { ';' });
                values = values.Trim(new char[] { '[', ']', });
                String[] items = values.Split(new char[] { ',' });
                foreach (String value in items)
                {
                    double temp = 0;
                    Double.TryParse(value, out temp);
                    dub.Add(temp);
                }
            }
            catch
            {
                msg.WriteMessage(ErrorLevel.Error, "Could not convert " + currentValue + 
                    " from " + currentFile, "NemaFileConverter::getValuesFromStringArray()");
            }
            return dub.ToArray();
        }

        /// <summary>
        /// Returns the position of the first element equal to key, or 0 when none matches, so an
        /// unknown key cannot be told apart from a match in the first slot.
        /// </summary>
        int getIndex(int key, int[] arr)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == key)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns each bracketed list of unsigned numbers in the text, in order: "[[1,2],[3.5,4]]"
        /// yields "[1,2]" and "[3.5,4]". The pattern admits only digits, dots and commas inside the
        /// brackets, so a list with a minus sign or a space is dropped without notice. Text without
        /// brackets yields an empty array, and "[]" matches and later parses to a single 0.
        /// </summary>
        public static String[] breakArrays(String value)
        {
            
            List<String> toReturn = new List<String>();
            MatchCollection mc;
            Regex arr = new Regex(@"(\[([0-9]+(\.[0-9]+)*,*)*\])");

            mc = arr.Matches(value);

            foreach (Match m in mc)
            {
                toReturn.Add(m.Value);
            }

            return toReturn.ToArray();
        }

        /// <summary>
        /// Eight patterns exist, and any other number maps to pattern 1. Input rows past the
        /// eighth therefore overwrite pattern 1.
        /// </summary>
        VarsPattern GetPattern(int patternNum)
        {
            // The result is the pattern object held by the current structure, so anything set
            // through it is written with the structure.
            switch (patternNum)
            {
                case 1: return str.Pattern1;
                case 2: return str.Pattern2;
                case 3: return str.Pattern3;
                case 4: return str.Pattern4;
                case 5: return str.Pattern5;
                case 6: return str.Pattern6;
                case 7: return str.Pattern7;
                case 8: return str.Pattern8;
                default: return str.Pattern1;
            }
        }
    }
}
