/*
 * Runs the main editing form: a fixed list of grid tables stacked in one panel, a check-box tree
 * that picks which tables and rows show, a timing diagram below them and a log panel at the
 * bottom. The constructor appends every table to controls in a fixed order and records each one's
 * index in a tblOffset field and, for most types, in dataMapping. The typed accessors, the tree
 * lookups and the signal-group updates all reach tables through those indices. Opening reads
 * globals and then each table in list order from one Reader; saving walks the same list with a
 * Writer. Tables are placed by yLoc in tree order, and the scroll bar moves the first table up so
 * the rest follow it.
 */
namespace RenreTor
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Drawing;
	using System.Reflection;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using System.Drawing.Printing;
    using System.Collections.Generic;


    public class RBCGUI : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Button btnTimingDisplay;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem notesToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
		private System.Windows.Forms.Button btnPattern1;
		private System.Windows.Forms.Button btnLogPanel;
		private System.Windows.Forms.Label lbl_fileName;
        private System.Windows.Forms.ToolStripMenuItem saveAstoolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importTSPParametersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem revertToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem printPreviewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.PropertyGrid propertyGrid2;
		private System.Windows.Forms.Button btnGlobalValues;
		private System.Windows.Forms.VScrollBar vScrollBar;
		public HelpProvider helpProvider1;
        /// <summary>
        /// Section name in the INI file under which processNodes writes, and loadNodes reads back,
        /// each tree node's checked flag and its "(Expanded)" flag.
        /// </summary>
        private static System.String treeNodeSection = "Checked Tables";
        private static System.String windowsection = "Window Size and Position";
        private static System.String GuiSection = "GUI Parameters";
 
		/// <summary>
		/// The constructor attaches RBCGUI_OnPreviewClicked, which does nothing, so the invocation
		/// list always holds at least that handler.
		/// </summary>
		public event CustomVoidCallbackType OnPreviewClicked;

		/// <summary>
		/// Every table the form owns, in construction order. The same order is the order tables are
		/// read from and written to files, the order of the tblOffset indices, and the order in
		/// which updateSGNums passes a signal-group change to each table.
		/// </summary>
		List<NodeTable> controls = new List<NodeTable>(); 
		/// <summary>
		/// Maps a table type to its index in controls. PatternNodeTable maps to Pattern 1's index
		/// only; CustomSequencePatternNodeTable and SubSequenceEditorNodeTable get no entry, so a
		/// lookup by those types throws KeyNotFoundException.
		/// </summary>
		Dictionary<Type, int> dataMapping = new Dictionary<Type,int>(); 

		string[] bl;
        bool allowSaveToAnywhere = false;

        public bool AllowSaveToAnywhere {
            get { return allowSaveToAnywhere; }
            set { allowSaveToAnywhere = value; }
        }
        /// <summary>
        /// True while the timing diagram panel is open; button1_Click flips it and swaps the button
        /// icon.
        /// </summary>
        bool timingExpanded = true;
		
        public bool TimingDiagramExpanded {
            get { return timingExpanded; }
        }

        /// <summary>
        /// Read through Enable64Detectors: true gives the notes box a limit of 93 characters, false
        /// a limit of 128.
        /// </summary>
        bool enable64Detectors = true;

        string fileName = "";
        string pathName = "";
        string defaultPath = "";
        string incomingFilename = "";

        RingBarrier rbDiagram;

        string currDir = Application.StartupPath;

        bool messagingExpanded = false;
        bool propertiesExpanded = false;
        bool globalsExpanded = false;
        /// <summary>
        /// When set, RBCGUI_Load copies the pattern number shown on the pattern button into
        /// initCustomPattern.
        /// </summary>
        bool skipPatternInINI = false;
        bool allowSkipPatternInINI = false;
        bool enableBalance = false;

		/// <summary>
		/// Read only when ValidateSpecialCasesOnSave gets a No. Both save handlers then end without
		/// writing; if this flag is set they clear it first, otherwise they return straight away.
		/// </summary>
		bool handlingOK = false;

        public bool OpeningFile {
            get { return openingFile; }
        }

        /// <summary>
        /// Access level applied by SetLevel: below 2 the preempt and transit tables are disabled,
        /// and at 2 only the transit tables are.
        /// </summary>
        int level = 3;

        public bool FormVisible { get { return this.Visible; } }
        public string FileName	{
			get{ return fileName; }
			set{ fileName = value; }
		}

        public string PathName {
			get{ return pathName; }
			set{ pathName = value; }
		}

        public string DefaultPath {
			get{ return defaultPath; }
			set{ defaultPath = value; }
		}

        public int Level {
			get{ return level; }
			// Only the low byte is tested for bits. 1 gives level 1, 2 or 6 give 2, 3 or 7 give 3,
			// and 256 gives 1, because it is positive but its low byte is 0. Zero leaves level as
			// it was. -1 casts to 255 and so gives 3. SetLevel runs in every case.
			set{ byte newVal = (byte)value;
			if(value > 0) {
				level = 1;
			}
			if((newVal & 2) == 2) {
				level = 2;
			}
			if((newVal & 3) == 3) {
				level = 3;
			}
			SetLevel(); }
		}

		bool locked = false;
        /// <summary>
        /// Locking disables Save File As, and saveFileToolStripMenuItem_Click returns before
        /// writing while locked. Setting false does not enable the menu item again.
        /// </summary>
        public bool Locked {
			get{ return locked;	}
			set {locked = value; 
                if (locked) { saveAstoolStripMenuItem.Enabled = false; 
                } } }
		int SCNum = 0;
        public int SCNumber	{
			get{ return SCNum; }
			set{ SCNum = value; }
		}

        string scName = "";
		public string SCName {
			get{ return scName; }
			// NUL characters at either end are trimmed on every set, so scName.Length counts only
			// what is left. New File and ValidateSpecialCasesOnSave compare that length with 78.
			set { scName = value; scName = scName.Trim(new char[] {'\0'} ); }
		}
		
        public string NoteBox {
			get{ return toolStripTextBox1.Text; }
			set { toolStripTextBox1.Text = value; }
		}
		
        string VersionNo = "01.70.04";
		public string RBCVersion {
			get{ return VersionNo; }
			set { VersionNo = value;}
		}
        
        string VissimVer = "05.30.09";
		public string FileVersion {
			get { return fileversion; }
			set { fileversion = value; }
		}
		string fileversion = "";
		public string VissimVersion{
			get{ return VissimVer;}
			set{ VissimVer = value;}
		}

		/// <summary>
		/// Always reads 0 and ignores writes. The rbc.frq files written on save therefore hold 0,
		/// and the value loadFRQ parses is dropped.
		/// </summary>
		public int Frequency{
            get { return 0; }
			set {}
		}

        public int FrequencyType {
			get{ return 0;}
			set {}
		}

        /// <summary>
        /// Keyed by a signal-group number known to the simulation. Each VData keeps the slot it is
        /// linked to (PhaseIndex) and an exists flag. setupVissimSG adds entries; the update
        /// methods set and clear the link.
        /// </summary>
        public Dictionary<int, VData> vissimData = new Dictionary<int, VData>();
		/// <summary>
		/// Keyed by slot: 0-15 for vehicle groups, 16-31 for pedestrian groups, 32-47 for overlaps,
		/// 48 and up for transit. The value is the number entered for that slot, or -1 after a slot
		/// is cleared while editing.
		/// </summary>
		public Dictionary<int, int> sgData = new Dictionary<int, int>();

        /// <summary>
        /// The last number sent per slot index 0-15 by updateSGNums, updatePedNums and
        /// updateOvlNums. clear zeroes them.
        /// </summary>
        int[] sigGrNum  = new int[16];
        int[] pedSGNum  = new int[16];
        int[] ovlSGNum  = new int[16];

        /// <summary>
        /// Starts as Cancel. While it is not OK, closing gathers each table's FindChanges and
        /// closeDialog reverts every table in memory.
        /// </summary>
        DialogResult Result = DialogResult.Cancel;

        /// <summary>
        /// Keeps pageNum, top and Offset between PrintPage calls, so each page knows where the
        /// previous one stopped.
        /// </summary>
        PrintDocumentExt printDoc = new PrintDocumentExt();
        string settingsFileName = "";
		
        /// <summary>
        /// Its SourceFile is set after every open and save. Both save handlers call Backup before
        /// writing, and Revert reopens SourceFile.
        /// </summary>
        BackupMgr bkMgr = null;

        /// <summary>
        /// Vertical position at which the next table prints. BeginPrint resets it, each page resets
        /// it to the top margin, and it is reset again when the preview dialog closes.
        /// </summary>
        float lastLocation = 0;
		
        public MessageContainer MessageContainer { get { return msgContainer; } }
        MessageContainer msgContainer = null;

        public Messenger Messenger { get { return messenger; } }
        Messenger messenger = null;

        public Globals Globals { get { return globs; } }
        Globals globs = new Globals();

        public BasicNodeTable BasicTable {
			get {
                // Each typed accessor returns null until the constructor has set its offset. Code
                // that runs during construction, such as SelectPattern's check of SequenceTable,
                // sees null for the tables not yet added.
                if (this.tblOffsetBasic < 0) { return null; }
                return (BasicNodeTable)controls[tblOffsetBasic];
			}
		}

		public AdvancedNodeTable AdvancedTable {
			get{ 
                if (this.tblOffsetAdvanced < 0) { return null; }
                return (AdvancedNodeTable)controls[tblOffsetAdvanced];
			}
		}

		public PatternNodeTable Pattern1 {
			get{ 
                // Patterns 1 to 8 sit at consecutive indices from tblOffsetPattern, so Pattern N
                // reads index tblOffsetPattern + N - 1. With Basic at 0 and Advanced at 1, Pattern
                // 1 is at index 2 and Pattern 8 at index 9.
                if (this.tblOffsetPattern < 0) { return null; }
                return (PatternNodeTable)controls[tblOffsetPattern]; 
			}
		}

		public PatternNodeTable Pattern2 {
			get{ 
                if (this.tblOffsetPattern < 0) { return null; }
                return (PatternNodeTable)controls[tblOffsetPattern + 1]; 
			}
		}

		public PatternNodeTable Pattern3 {
			get{ 
                if (this.tblOffsetPattern < 0) { return null; }
                return (PatternNodeTable)controls[tblOffsetPattern + 2]; 
			}
		}

		public PatternNodeTable Pattern4 {
			get{ 
                if (this.tblOffsetPattern < 0) { return null; }
                return (PatternNodeTable)controls[tblOffsetPattern + 3]; 
			}
		}

		public PatternNodeTable Pattern5 {
			get{ 
                if (this.tblOffsetPattern < 0) { return null; }
                return (PatternNodeTable)controls[tblOffsetPattern + 4]; 
			}
		}

		public PatternNodeTable Pattern6 {
			get{ 
                if (this.tblOffsetPattern < 0) { return null; }
                return (PatternNodeTable)controls[tblOffsetPattern + 5]; 
			}
		}

		public PatternNodeTable Pattern7 {
			get{ 
                if (this.tblOffsetPattern < 0) { return null; }
                return (PatternNodeTable)controls[tblOffsetPattern + 6]; 
			}
		}

		public PatternNodeTable Pattern8 {
			get{ 
                if (this.tblOffsetPattern < 0) { return null; }
                return (PatternNodeTable)controls[tblOffsetPattern + 7]; 
			}
		}
		
        public SubSequenceEditorNodeTable SubSequenceTable {
			get{ 
                // The single sub-sequence editor sits right after Pattern 8, at index 10 in the
                // constructor's order.
                if (this.tblOffsetSubSequence < 0) { return null; }
				return (SubSequenceEditorNodeTable)controls[tblOffsetSubSequence]; 
			}
		}
 
		public PatternScheduleNodeTable PatternScheduleTable {
			get{ 
                if (this.tblOffsetPatternSchedule < 0) { return null; }
                return (PatternScheduleNodeTable)controls[tblOffsetPatternSchedule];
			}
		}

		public SequenceNodeTable SequenceTable {
			get{ 
                if (this.tblOffsetSequence < 0) { return null; }
				return (SequenceNodeTable)controls[tblOffsetSequence]; 
			}
		}
 
		public ConflictPhasesNodeTable ConflictPhasesTable {
			get{ 
                if (this.tblOffsetConflictPhases < 0) { return null; }
				return (ConflictPhasesNodeTable)controls[tblOffsetConflictPhases]; 
			}
		}

		public OVLTimingNodeTable OVLTimingTable {
			get{ 
                if (this.tblOffsetOVLTiming < 0) { return null; }
				return (OVLTimingNodeTable)controls[tblOffsetOVLTiming]; 
			}
		}

		public VehDetectorsNodeTable VehDetectorsTable {
			get{ 
                if (this.tblOffsetVehDetector < 0) { return null; }
				return (VehDetectorsNodeTable)controls[tblOffsetVehDetector]; 
			}
		}

		public PedDetectorsNodeTable PedDetectorsTable {
			get{ 
                if (this.tblOffsetPedDetector < 0) { return null; }
				return (PedDetectorsNodeTable)controls[tblOffsetPedDetector]; 
			}
		}

		public QueueDetectionNodeTable QueueDetectionTable {
			get{ 
                if (this.tblOffsetQueueDetection < 0) { return null; }
				return (QueueDetectionNodeTable)controls[tblOffsetQueueDetection]; 
			}
		}

		public SCCommunicationNodeTable SCCommunicationTable {
			get{ 
                if (this.tblOffsetSCCommunication < 0) { return null; }
				return (SCCommunicationNodeTable)controls[tblOffsetSCCommunication]; 
			}
		}

		public PreemptNodeTable PreemptTable {
			get{ 
                if (this.tblOffsetPreempts < 0) { return null; }
				return (PreemptNodeTable)controls[tblOffsetPreempts]; 
			}
		}

		public TrackClearanceNodeTable TrackClearanceTable {
			get{ 
                if (this.tblOffsetTrackClearance < 0) { return null; }
				return (TrackClearanceNodeTable)controls[tblOffsetTrackClearance]; 
			}
		}

		public PreemptExitNodeTable PreemptExitTable {
			get{ 
                if (this.tblOffsetPreemptExit < 0) { return null; }
				return (PreemptExitNodeTable)controls[tblOffsetPreemptExit]; 
			}
		}

		public PreemptInputsNodeTable PreemptInputsTable {
			get{ 
                if (this.tblOffsetPreemptInputs < 0) { return null;}
				return (PreemptInputsNodeTable)controls[tblOffsetPreemptInputs]; 
			}
		}

		public TransitPriorityNodeTable TransitPriorityTable {
			get{
                if (this.tblOffsetTransitPriority < 0) { return null; }
				return(TransitPriorityNodeTable)controls[tblOffsetTransitPriority]; 
			}
		}

		public TransitGlobalsNodeTable TransitGlobalsTable {
			get{ 
                if (this.tblOffsetTransitGlobals < 0) { return null; }
				return (TransitGlobalsNodeTable)controls[tblOffsetTransitGlobals]; 
			}
		}

		public CoordinationNodeTable CoordinationTable {
			get{ 
                if (this.tblOffsetCoordinated < 0) { return null; }
				return (CoordinationNodeTable)controls[tblOffsetCoordinated]; 
			}
		}

		public CoordinatedGreenTimeNodeTable CoordinatedGreenTimeTable {
			get { 
                if (this.tblOffsetCoordGreenTime < 0) { return null; }
				return (CoordinatedGreenTimeNodeTable)controls[tblOffsetCoordGreenTime]; 
			}
		}

		public FreeRunPriorityNodeTable FreeRunPriorityTable {
			get{ 
                if (this.tblOffsetFreeRunning < 0) { return null; }
				return (FreeRunPriorityNodeTable)controls[tblOffsetFreeRunning]; 
			}
		}

		public TransitGreenTimeNodeTable TransitGreenTimeTable {
			get{ 
                if (this.tblOffsetTransGreenTime < 0) { return null; }
				return (TransitGreenTimeNodeTable)controls[tblOffsetTransGreenTime]; 
			}
		}

		public TransitDetectorNodeTable TransitDetectorTable {
			get{ 
                if (this.tblOffsetTransDetector < 0) { return null; }
				return (TransitDetectorNodeTable)controls[tblOffsetTransDetector]; 
			}
		}

		public NodeTable CurrentTable {
			get {return currentTable;}
			set {currentTable = value;}
		}


		NodeTable currentTable;

		Reader reader = null;
		Writer writer = null;
	
		/// <summary>
		/// Index of each table in controls, -1 until the constructor adds it. In construction
		/// order, Basic is 0, Advanced 1, Patterns 2-9, the editor 10, Pattern Schedule 11,
		/// Sequence 12, and so on, ending with Transit Inputs at 29.
		/// </summary>
		int tblOffsetBasic = -1;
		int tblOffsetAdvanced = -1;
		int tblOffsetPattern = -1;
        int tblOffsetSubSequence = -1;
		int tblOffsetPatternSchedule = -1;
		int tblOffsetSequence = -1;
		int tblOffsetConflictPhases = -1;
		int tblOffsetOVLTiming = -1;
		int tblOffsetVehDetector = -1;
		int tblOffsetPedDetector = -1;
		int tblOffsetQueueDetection = -1;
		int tblOffsetSCCommunication = -1;
		int tblOffsetPreempts = -1;
		int tblOffsetTrackClearance = -1;
		int tblOffsetPreemptExit = -1;
		int tblOffsetPreemptInputs = -1;
		int tblOffsetTransitPriority = -1;
		int tblOffsetTransitGlobals = -1;
		int tblOffsetCoordinated = -1;
		int tblOffsetCoordGreenTime = -1;
		int tblOffsetFreeRunning = -1;
		int tblOffsetTransGreenTime = -1;
		int tblOffsetTransDetector = -1;

        public System.Windows.Forms.VScrollBar PanelScrollBar { get { return vScrollBar; } }

		/// <summary>
		/// Set while one node's check is being pushed to its children. Each child's AfterCheck then
		/// skips the scroll-bar recalculation, which runs once the parent's cascade is finished.
		/// </summary>
		bool expanding = false;
		/// <summary>
		/// Set while a child's handler changes its parent's check. The parent's AfterCheck then
		/// leaves its children as they are instead of copying its new state to all of them.
		/// </summary>
		bool checkedFromChild = false;

		public int TablePanelHeight { get { return panel2.Height; } }

		/// <summary>
		/// The 1-based pattern shown in the property grid and the timing diagram. The context menu
		/// sets it, and SelectPattern reads it.
		/// </summary>
		int currPattern = 1;
		int initCustomPattern = 1;

        public int PatternMode
        {
            get
            {
                int curPattern = 0;
                // Reads the number back from the button text, so "Pattern 3" gives 3. IsMatch
                // finds the pattern anywhere in the text and only the last character is parsed.
                // "Free Running" fails the match and gives 0, and "Pattern 3V" matches but its
                // last character does not parse, so TryParse leaves 0.
                string headerText = btnPattern1.Text;
                if (!Regex.IsMatch(headerText, "Pattern [0-8]"))
                    return 0;

                Int32.TryParse(headerText.Substring(headerText.Length - 1), out curPattern);
                return curPattern;
            }
            set
            {
                
            }
        }
 
        public int MaxPattern {
            get { return 8; }
        }

		protected bool fileChanged = false;
		
		/// <summary>
		/// Folder of the executing assembly, read after the constructor has made it the current
		/// directory. closeDialog falls back to it when DefaultPath is empty.
		/// </summary>
		string exeLocation;
        /// <summary>
        /// The caller's current directory, captured before the constructor switches to the assembly
        /// folder. It is restored after opening, after a plain Save and on close.
        /// </summary>
        string parentWorkingDirectory = "";
		/// <summary>
		/// True only while openFile runs. During that time the update*Nums methods take their load
		/// path, which adds slots with Dictionary.Add and never prompts.
		/// </summary>
		bool openingFile = false;
		bool fileLoaded = false;

        public bool SkipPatternInINI
        {
            get { return skipPatternInINI; }
            set { skipPatternInINI = value; }
        }

        public bool EnableBalance
        {
            get { return enableBalance; }
            set { enableBalance = value; }
        }

        public bool Enable64Detectors
        {
            get { return enable64Detectors; }
            set
            {
                enable64Detectors = value;
                // 93 characters in 64-detector mode and 128 otherwise. ValidateSpecialCasesOnSave
                // warns once notes reach 94 characters while a detector above index 31 is set.
                toolStripTextBox1.MaxLength = (enable64Detectors ? 93 : 128);
            }
        }   
		
		/// <summary>
		/// Designer title plus version, built once. After each open and save the file name is added
		/// to it in parentheses.
		/// </summary>
		string baseHeader = ""; 

		
		int treeWidth = 25;
		int minTreeWidth = 25;
		/// <summary>
		/// Height of the log panel when collapsed. button3_Click restores it and gives the
		/// difference back to the split container.
		/// </summary>
		int newHeight = 24;
		
		TreeNode lastSelectedNode;
		
		/// <summary>
		/// Registered application-wide in the constructor and removed in closeDialog, so it
		/// receives messages for every window of the application until the form closes.
		/// </summary>
		MouseWheelFilter mouseWheelFilter;

		bool imageDrawn = false;
		bool LastPage = false;

        public RBCGUI()
        {
            try
            {
                InitializeComponent();
                OnPreviewClicked += new CustomVoidCallbackType(RBCGUI_OnPreviewClicked);
                // The filter is given both the scroll bar and the table panel before being added
                // to the application's message filters.
                mouseWheelFilter = new MouseWheelFilter(vScrollBar, panel2);
                Application.AddMessageFilter(mouseWheelFilter);
                propertyGrid2.SelectedObject = globs;
                msgContainer = new MessageContainer(this);
                messenger = new Messenger("_RBCLog.txt", msgContainer);
                PanelScrollBar.Visible = false;
                panel3.Controls.Add(msgContainer);
                // The designer title is captured before it is changed, because every later title
                // is baseHeader plus a file name.
                baseHeader = this.Text + " " + VersionNo;
                this.Text = baseHeader;
                // The caller's directory is saved before switching to the assembly folder. The
                // help file's relative path then resolves beside the executable, and the caller's
                // directory can be put back later.
                parentWorkingDirectory = Directory.GetCurrentDirectory();
                Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                exeLocation = Environment.CurrentDirectory;
                bkMgr = new BackupMgr();
                this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

                // Basic and Advanced are added first. Basic's index 0 is where stacking starts:
                // the scroll handler sets BasicTable.yLoc and places every later table below it.
                BasicNodeTable basicTable = new BasicNodeTable(panel2, this);
                basicTable.GUI = this;
                basicTable.tableName = "Basic";
                AdvancedNodeTable advancedTable = new AdvancedNodeTable(panel2, this);
                advancedTable.tableName = "Advanced";
                controls.Add(basicTable);
                dataMapping.Add(typeof(BasicNodeTable), controls.Count - 1);
                tblOffsetBasic = controls.Count - 1;
                controls.Add(advancedTable);
                dataMapping.Add(typeof(AdvancedNodeTable), controls.Count - 1);
                tblOffsetAdvanced = controls.Count - 1;

                // The pattern offset is taken before the loop adds anything, so Pattern i lands at
                // tblOffsetPattern + i - 1. Only Pattern 1's index goes into dataMapping.
                tblOffsetPattern = controls.Count;
                for (int i = 1; i <= 7; i++)
                {
                    PatternNodeTable pattern = new PatternNodeTable(panel2, i, this);
                    pattern.tableName = "Pattern " + i;
                    controls.Add(pattern);
                    if (i == 1)
                    {
                        dataMapping.Add(typeof(PatternNodeTable), controls.Count - 1);
                    }
                }
                // The eighth pattern is a different table type, added after the loop at
                // tblOffsetPattern + 7, with no dataMapping entry.
                CustomSequencePatternNodeTable customPattern = new CustomSequencePatternNodeTable(panel2, 8, this);
                customPattern.tableName = "Pattern " + 8;
                controls.Add(customPattern);

                // The editor is given Basic's variables and placed straight after Pattern 8.
                // GetPatternSubSeq returns it for every pattern number.
                tblOffsetSubSequence = controls.Count;
                SubSequenceEditorNodeTable subSeqEditor = new SubSequenceEditorNodeTable(panel2, 8, basicTable.VarsBasic, this);
                subSeqEditor.tableName = "Alternate Sequence Editor";
                controls.Add(subSeqEditor);

                // The diagram needs Basic, Advanced and the current pattern, so it is built once
                // those exist and before the remaining tables. currPattern is 1 here, so Pattern 1
                // is passed in.
                int patternOffset = dataMapping[typeof(PatternNodeTable)];
                PatternNodeTable currentPattern = (PatternNodeTable)controls[patternOffset + currPattern - 1];
                rbDiagram = new RingBarrier(panel1, basicTable, advancedTable, currentPattern);
                // All eight patterns share the one diagram, including Pattern 8 at patternOffset +
                // 7, which is cast to PatternNodeTable.
                for (int i = 0; i < 8; i++)
                {
                    ((PatternNodeTable)controls[patternOffset + i]).RingBarrier = rbDiagram;
                }
                // SelectPattern needs the diagram, Basic and Advanced in place. SequenceTable
                // still returns null at this point, so its diagram update is skipped.
                SelectPattern();
                rbDiagram.Refresh(false);

                controls.Add(new PatternScheduleNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Pattern Schedule";
                dataMapping.Add(typeof(PatternScheduleNodeTable), controls.Count - 1);
                tblOffsetPatternSchedule = controls.Count - 1;

                // Sequence is built after the diagram, given the sub-sequence editor, and attached
                // to the diagram. The loop below then sets the same diagram on the patterns again.
                SequenceNodeTable sequenceTable = new SequenceNodeTable(panel2, rbDiagram, this, subSeqEditor);
                rbDiagram.Sequence = sequenceTable;
                for (int i = 0; i < 8; i++)
                {
                    ((PatternNodeTable)controls[patternOffset + i]).RingBarrier = rbDiagram;
                }
                controls.Add(sequenceTable);
                controls[controls.Count - 1].tableName = "Sequence";
                dataMapping.Add(typeof(SequenceNodeTable), controls.Count - 1);
                tblOffsetSequence = controls.Count - 1;

                // Each remaining table follows the same steps: append it, name it, and record its
                // index in dataMapping and in its offset field. GetNodeFromTable switches on these
                // tableName strings, while the tree uses other labels for some tables, for example
                // "Vehicle" for "Vehicle Detectors".
                controls.Add(new ConflictPhasesNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Conflict SGs";
                dataMapping.Add(typeof(ConflictPhasesNodeTable), controls.Count - 1);
                tblOffsetConflictPhases = controls.Count - 1;

                controls.Add(new OVLTimingNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Overlaps";
                dataMapping.Add(typeof(OVLTimingNodeTable), controls.Count - 1);
                tblOffsetOVLTiming = controls.Count - 1;
                controls[controls.Count - 1].GUI = this;

                controls.Add(new VehDetectorsNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Vehicle Detectors";
                dataMapping.Add(typeof(VehDetectorsNodeTable), controls.Count - 1);
                tblOffsetVehDetector = controls.Count - 1;

                controls.Add(new PedDetectorsNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Pedestrian Detectors";
                dataMapping.Add(typeof(PedDetectorsNodeTable), controls.Count - 1);
                tblOffsetPedDetector = controls.Count - 1;

                controls.Add(new QueueDetectionNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Queue Detection";
                dataMapping.Add(typeof(QueueDetectionNodeTable), controls.Count - 1);
                tblOffsetQueueDetection = controls.Count - 1;

                controls.Add(new SCCommunicationNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "SC Communication";
                dataMapping.Add(typeof(SCCommunicationNodeTable), controls.Count - 1);
                tblOffsetSCCommunication = controls.Count - 1;

                controls.Add(new PreemptNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Preempts";
                dataMapping.Add(typeof(PreemptNodeTable), controls.Count - 1);
                tblOffsetPreempts = controls.Count - 1;
                controls[controls.Count - 1].GUI = this;

                controls.Add(new TrackClearanceNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Track Clearance 1";
                dataMapping.Add(typeof(TrackClearanceNodeTable), controls.Count - 1);
                tblOffsetTrackClearance = controls.Count - 1;

                controls.Add(new PreemptExitNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Dwell";
                dataMapping.Add(typeof(PreemptExitNodeTable), controls.Count - 1);
                tblOffsetPreemptExit = controls.Count - 1;

                controls.Add(new PreemptInputsNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Preempt Inputs";
                dataMapping.Add(typeof(PreemptInputsNodeTable), controls.Count - 1);
                tblOffsetPreemptInputs = controls.Count - 1;

                controls.Add(new TransitPriorityNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Transit Priority";
                dataMapping.Add(typeof(TransitPriorityNodeTable), controls.Count - 1);
                tblOffsetTransitPriority = controls.Count - 1;

                controls.Add(new TransitGlobalsNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Transit Globals";
                dataMapping.Add(typeof(TransitGlobalsNodeTable), controls.Count - 1);
                tblOffsetTransitGlobals = controls.Count - 1;

                controls.Add(new CoordinationNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Coordinated";
                dataMapping.Add(typeof(CoordinationNodeTable), controls.Count - 1);
                tblOffsetCoordinated = controls.Count - 1;

                controls.Add(new CoordinatedGreenTimeNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Coordinated Green Time";
                dataMapping.Add(typeof(CoordinatedGreenTimeNodeTable), controls.Count - 1);
                tblOffsetCoordGreenTime = controls.Count - 1;

                controls.Add(new FreeRunPriorityNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Free Running";
                dataMapping.Add(typeof(FreeRunPriorityNodeTable), controls.Count - 1);
                tblOffsetFreeRunning = controls.Count - 1;

                controls.Add(new TransitGreenTimeNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Free Running Green Time";
                dataMapping.Add(typeof(TransitGreenTimeNodeTable), controls.Count - 1);
                tblOffsetTransGreenTime = controls.Count - 1;

                controls.Add(new TransitDetectorNodeTable(panel2, this));
                controls[controls.Count - 1].tableName = "Transit Inputs";
                dataMapping.Add(typeof(TransitDetectorNodeTable), controls.Count - 1);
                tblOffsetTransDetector = controls.Count - 1;

                basicTable.GUI = this;
                // fillTree must run after every table exists, because it reads each table's grid
                // rows to make one child node per row.
                fillTree();
                // Running the resize handler once gives each table the panel width, sizes panel2
                // and sets up the scroll bar before the form is shown.
                panel2_Resize(this, new EventArgs());
            }
            catch (Exception ex)
            {
                // Any exception is printed and shown, and the form is still returned. Tables not
                // yet added when it was thrown keep an offset of -1, so their accessors give null.
                Console.WriteLine(ex.ToString());
                MessageBox.Show(ex.ToString());
            }
        }

        protected void RBCGUI_OnPreviewClicked(RBCGUI ref_dlg_object)
        {
        }
	
        protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                if (components != null)
                {
                     components.Dispose();
                }  

            }
            base.Dispose(disposing);
		}

        /// <summary>
        /// Builds and wires every control. The Load, FormClosing, Resize, drag and print handlers
        /// are all attached here. The pattern button's context menu gets "Pattern 1" to "Pattern 8"
        /// plus "Free Running", which contextMenuStrip1_ItemClicked matches by text.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenreTor.RBCGUI));
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.lbl_fileName = new System.Windows.Forms.Label();
            this.saveAstoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.notesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.btnGlobalValues = new System.Windows.Forms.Button();
            this.propertyGrid2 = new System.Windows.Forms.PropertyGrid();
            this.btnPattern1 = new System.Windows.Forms.Button();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.vScrollBar = new System.Windows.Forms.VScrollBar();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnLogPanel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnTimingDisplay = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importTSPParametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.revertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuStrip1.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.buttonPanel.Controls.Add(this.lbl_fileName);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(0, 577);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(967, 39);
            this.buttonPanel.TabIndex = 0;
            // 
            // lbl_fileName
            // 
            this.lbl_fileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbl_fileName.AutoSize = true;
            this.lbl_fileName.Location = new System.Drawing.Point(8, 9);
            this.lbl_fileName.Name = "lbl_fileName";
            this.lbl_fileName.Size = new System.Drawing.Size(0, 13);
            this.lbl_fileName.TabIndex = 2;
            // 
            // saveAstoolStripMenuItem
            // 
            this.saveAstoolStripMenuItem.Name = "saveAstoolStripMenuItem";
            this.saveAstoolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.saveAstoolStripMenuItem.Text = "&Save File As";
            this.saveAstoolStripMenuItem.ToolTipText = "Saves the current file as a new file";
            this.saveAstoolStripMenuItem.Click += new System.EventHandler(this.saveAstoolStripMenuItem_Click);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.printToolStripMenuItem.Text = "Print";
            this.printToolStripMenuItem.ToolTipText = "Prints the data from the file";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(193, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.ToolTipText = "Exits RBC and does not save the current file";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolStripTextBox1
            // 
            this.toolStripTextBox1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolStripTextBox1.MaxLength = 128;
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripTextBox1.Size = new System.Drawing.Size(300, 21);
            this.toolStripTextBox1.Leave += new System.EventHandler(this.toolStripTextBox1_Leave);
            this.toolStripTextBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolStripTextBox1_KeyPress);
            // 
            // notesToolStripMenuItem
            // 
            this.notesToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.notesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripTextBox1});
            this.notesToolStripMenuItem.Name = "notesToolStripMenuItem";
            this.notesToolStripMenuItem.Size = new System.Drawing.Size(47, 21);
            this.notesToolStripMenuItem.Text = "&Notes";
            this.notesToolStripMenuItem.Click += new System.EventHandler(this.notesToolStripMenuItem_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.aboutToolStripMenuItem,
            this.notesToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(967, 25);
            this.menuStrip1.TabIndex = 7;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newFileToolStripMenuItem,
            this.openFileToolStripMenuItem,
            this.saveFileToolStripMenuItem,
            this.saveAstoolStripMenuItem,
            this.importTSPParametersToolStripMenuItem,
            this.revertToolStripMenuItem,
            this.toolStripSeparator2,
            this.printToolStripMenuItem,
            this.printPreviewToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 21);
            this.fileToolStripMenuItem.Text = "&File";
            this.fileToolStripMenuItem.Click += new System.EventHandler(this.fileToolStripMenuItem_Click);
            // 
            // newFileToolStripMenuItem
            // 
            this.newFileToolStripMenuItem.Name = "newFileToolStripMenuItem";
            this.newFileToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.newFileToolStripMenuItem.Text = "&New File";
            this.newFileToolStripMenuItem.Click += new System.EventHandler(this.newFileToolStripMenuItem_Click);
            // 
            // openFileToolStripMenuItem
            // 
            this.openFileToolStripMenuItem.Name = "openFileToolStripMenuItem";
            this.openFileToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.openFileToolStripMenuItem.Text = "&Open File";
            this.openFileToolStripMenuItem.Click += new System.EventHandler(this.openFileToolStripMenuItem_Click);
            // 
            // saveFileToolStripMenuItem
            // 
            this.saveFileToolStripMenuItem.Name = "saveFileToolStripMenuItem";
            this.saveFileToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.saveFileToolStripMenuItem.Text = "Save File";
            this.saveFileToolStripMenuItem.Click += new System.EventHandler(this.saveFileToolStripMenuItem_Click);
            // 
            // importTSPParametersToolStripMenuItem
            // 
            this.importTSPParametersToolStripMenuItem.Name = "importTSPParametersToolStripMenuItem";
            this.importTSPParametersToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.importTSPParametersToolStripMenuItem.Text = "Import TSP Parameters";
            this.importTSPParametersToolStripMenuItem.Click += new System.EventHandler(this.importTSPParametersToolStripMenuItem_Click);
            // 
            // revertToolStripMenuItem
            // 
            this.revertToolStripMenuItem.Name = "revertToolStripMenuItem";
            this.revertToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.revertToolStripMenuItem.Text = "Revert";
            this.revertToolStripMenuItem.Click += new System.EventHandler(this.revertToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(193, 6);
            // 
            // printPreviewToolStripMenuItem
            // 
            this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            this.printPreviewToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.printPreviewToolStripMenuItem.Text = "Print Preview";
            this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem1,
            this.aboutToolStripMenuItem1});
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.aboutToolStripMenuItem.Text = "&Help";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            this.helpToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
            this.helpToolStripMenuItem1.Text = "Help";
            this.helpToolStripMenuItem1.Click += new System.EventHandler(this.helpToolStripMenuItem1_Click);
            // 
            // aboutToolStripMenuItem1
            // 
            this.aboutToolStripMenuItem1.Name = "aboutToolStripMenuItem1";
            this.aboutToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
            this.aboutToolStripMenuItem1.Text = "About";
            this.aboutToolStripMenuItem1.Click += new System.EventHandler(this.aboutToolStripMenuItem1_Click);
            // 
            // contextMenuStrip1
            // 
            for (int i = 1; i <= 8; i++) { this.contextMenuStrip1.Items.Add("Pattern " + i); }
            this.contextMenuStrip1.Items.Add("Free Running");
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.propertyGrid1);
            this.splitContainer1.Panel1.Controls.Add(this.btnGlobalValues);
            this.splitContainer1.Panel1.Controls.Add(this.propertyGrid2);
            this.splitContainer1.Panel1.Controls.Add(this.btnPattern1);
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel1.Resize += new System.EventHandler(this.splitContainer1_Panel1_Resize);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel2.Controls.Add(this.vScrollBar);
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Panel2.Resize += new System.EventHandler(this.splitContainer1_Panel2_Resize);
            this.splitContainer1.Size = new System.Drawing.Size(967, 342);
            this.splitContainer1.SplitterDistance = 190;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 6;
            this.splitContainer1.Resize += new System.EventHandler(this.splitContainer1_Resize);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid1.CommandsDisabledLinkColor = System.Drawing.SystemColors.Window;
            this.propertyGrid1.CommandsForeColor = System.Drawing.SystemColors.Control;
            this.propertyGrid1.CommandsVisibleIfAvailable = false;
            this.propertyGrid1.HelpBackColor = System.Drawing.SystemColors.Window;
            this.helpProvider1.SetHelpKeyword(this.propertyGrid1, "Pattern Globals");
            this.helpProvider1.SetHelpNavigator(this.propertyGrid1, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.LineColor = System.Drawing.SystemColors.Control;
            this.propertyGrid1.Location = new System.Drawing.Point(-1, 301);
            this.propertyGrid1.Margin = new System.Windows.Forms.Padding(0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.helpProvider1.SetShowHelp(this.propertyGrid1, true);
            this.propertyGrid1.Size = new System.Drawing.Size(189, 20);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // btnGlobalValues
            // 
            this.btnGlobalValues.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.helpProvider1.SetHelpKeyword(this.btnGlobalValues, "Global Values");
            this.helpProvider1.SetHelpNavigator(this.btnGlobalValues, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.btnGlobalValues.Image = ((System.Drawing.Image)(resources.GetObject("button4.Image")));
            this.btnGlobalValues.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnGlobalValues.Location = new System.Drawing.Point(-1, 321);
            this.btnGlobalValues.Margin = new System.Windows.Forms.Padding(0);
            this.btnGlobalValues.Name = "button4";
            this.helpProvider1.SetShowHelp(this.btnGlobalValues, true);
            this.btnGlobalValues.Size = new System.Drawing.Size(189, 19);
            this.btnGlobalValues.TabIndex = 6;
            this.btnGlobalValues.Text = "Global Values";
            this.btnGlobalValues.UseVisualStyleBackColor = true;
            this.btnGlobalValues.Click += new System.EventHandler(this.button4_Click);
            // 
            // propertyGrid2
            // 
            this.propertyGrid2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.helpProvider1.SetHelpKeyword(this.propertyGrid2, "Global Values");
            this.helpProvider1.SetHelpNavigator(this.propertyGrid2, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.propertyGrid2.HelpVisible = false;
            this.propertyGrid2.LineColor = System.Drawing.SystemColors.Control;
            this.propertyGrid2.Location = new System.Drawing.Point(0, 340);
            this.propertyGrid2.Margin = new System.Windows.Forms.Padding(0);
            this.propertyGrid2.Name = "propertyGrid2";
            this.propertyGrid2.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.helpProvider1.SetShowHelp(this.propertyGrid2, true);
            this.propertyGrid2.Size = new System.Drawing.Size(188, 0);
            this.propertyGrid2.TabIndex = 7;
            this.propertyGrid2.ToolbarVisible = false;
            // 
            // btnPattern1
            // 
            this.btnPattern1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPattern1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpProvider1.SetHelpKeyword(this.btnPattern1, "Pattern Globals");
            this.helpProvider1.SetHelpNavigator(this.btnPattern1, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.btnPattern1.Image = ((System.Drawing.Image)(resources.GetObject("button2.Image")));
            this.btnPattern1.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPattern1.Location = new System.Drawing.Point(-1, 282);
            this.btnPattern1.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.btnPattern1.Name = "button2";
            this.helpProvider1.SetShowHelp(this.btnPattern1, true);
            this.btnPattern1.Size = new System.Drawing.Size(189, 19);
            this.btnPattern1.TabIndex = 5;
            this.btnPattern1.Text = "Pattern 1";
            this.btnPattern1.ContextMenuStrip = this.contextMenuStrip1;
            this.btnPattern1.UseVisualStyleBackColor = true;
            this.btnPattern1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.button2_MouseClick);
            this.btnPattern1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button2_MouseUp);
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeView1.CheckBoxes = true;
            this.helpProvider1.SetHelpKeyword(this.treeView1, "Tree View");
            this.helpProvider1.SetHelpNavigator(this.treeView1, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Margin = new System.Windows.Forms.Padding(0);
            this.treeView1.Name = "treeView1";
            this.helpProvider1.SetShowHelp(this.treeView1, true);
            this.treeView1.ShowLines = false;
            this.treeView1.Size = new System.Drawing.Size(188, 282);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
            // 
            // vScrollBar
            // 
            this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar.Location = new System.Drawing.Point(756, 0);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new System.Drawing.Size(18, 340);
            this.vScrollBar.TabIndex = 1;
            this.vScrollBar.VisibleChanged += new System.EventHandler(this.vScrollBar_VisibleChanged);
            this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.helpProvider1.SetHelpKeyword(this.panel2, "Tables");
            this.helpProvider1.SetHelpNavigator(this.panel2, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.helpProvider1.SetShowHelp(this.panel2, true);
            this.panel2.Size = new System.Drawing.Size(748, 340);
            this.panel2.TabIndex = 0;
            this.panel2.Resize += new System.EventHandler(this.panel2_Resize);
            // 
            // btnLogPanel
            // 
            this.btnLogPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.helpProvider1.SetHelpKeyword(this.btnLogPanel, "Log Panel");
            this.helpProvider1.SetHelpNavigator(this.btnLogPanel, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.btnLogPanel.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
            this.btnLogPanel.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnLogPanel.Location = new System.Drawing.Point(0, 538);
            this.btnLogPanel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.btnLogPanel.Name = "button3";
            this.helpProvider1.SetShowHelp(this.btnLogPanel, true);
            this.btnLogPanel.Size = new System.Drawing.Size(967, 15);
            this.btnLogPanel.TabIndex = 4;
            this.btnLogPanel.UseVisualStyleBackColor = true;
            this.btnLogPanel.Click += new System.EventHandler(this.button3_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.helpProvider1.SetHelpKeyword(this.panel1, "Timing Window");
            this.helpProvider1.SetHelpNavigator(this.panel1, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.panel1.Location = new System.Drawing.Point(0, 382);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.panel1.Name = "panel1";
            this.helpProvider1.SetShowHelp(this.panel1, true);
            this.panel1.Size = new System.Drawing.Size(967, 156);
            this.panel1.TabIndex = 5;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            this.panel1.Resize += new System.EventHandler(this.panel1_Resize);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.Window;
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.helpProvider1.SetHelpKeyword(this.panel3, "Log Panel");
            this.helpProvider1.SetHelpNavigator(this.panel3, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.panel3.Location = new System.Drawing.Point(0, 553);
            this.panel3.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.panel3.Name = "panel3";
            this.helpProvider1.SetShowHelp(this.panel3, true);
            this.panel3.Size = new System.Drawing.Size(967, 24);
            this.panel3.TabIndex = 5;
            this.panel3.Click += new System.EventHandler(this.panel3_Click);
            // 
            // btnTimingDisplay
            // 
            this.btnTimingDisplay.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnTimingDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpProvider1.SetHelpKeyword(this.btnTimingDisplay, "Timing Display");
            this.helpProvider1.SetHelpNavigator(this.btnTimingDisplay, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.helpProvider1.SetHelpString(this.btnTimingDisplay, "");
            this.btnTimingDisplay.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.btnTimingDisplay.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnTimingDisplay.Location = new System.Drawing.Point(0, 367);
            this.btnTimingDisplay.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.btnTimingDisplay.Name = "button1";
            this.helpProvider1.SetShowHelp(this.btnTimingDisplay, true);
            this.btnTimingDisplay.Size = new System.Drawing.Size(967, 15);
            this.btnTimingDisplay.TabIndex = 4;
            this.btnTimingDisplay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTimingDisplay.UseVisualStyleBackColor = true;
            this.btnTimingDisplay.Click += new System.EventHandler(this.button1_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "dat";
            this.openFileDialog1.Filter = "RBC files|*.dat;*.rbc|Backup Files|*.bak|All files|*.*";
            this.openFileDialog1.RestoreDirectory = true;
            this.openFileDialog1.Title = "Import";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "RBC files|*.rbc|All files|*.*";
            this.saveFileDialog1.RestoreDirectory = true;
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = ".\\RBC Manual.chm";
            // 
            // RBCGUI
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(967, 616);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.btnTimingDisplay);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnLogPanel);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.buttonPanel);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.TableOfContents);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "RBCGUI";
            this.helpProvider1.SetShowHelp(this, true);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ring Barrier Controller";
            this.Load += new System.EventHandler(this.RBCGUI_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RBCGUI_FormClosing);
            this.Resize += new System.EventHandler(this.RBCGUI_Resize);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.RBCGUI_DragEnter);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.RBCGUI_DragDrop);
            this.DragLeave += new System.EventHandler(this.RBCGUI_DragLeave);
            this.printDoc.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDoc_BeginPrint);
            this.printDoc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDoc_PrintPage);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}


		void startStatus() {
			new StatusDialog().ShowDialog();
		}

		#region Vissim SG Stuff
		//needs to know the vissimData[i] index, i.e. phase index < 16, and sgNumber to match to.

        public int FindVissimSGIdx(int sgNum)
        {

            // Returns the linked slot plus one, so slot 0 gives 1 and slot 16 gives 17. -1 means
            // the number is not registered or not linked.
            if (!vissimData.ContainsKey(sgNum) || !vissimData[sgNum].exists)
				return -1;

			return vissimData[sgNum].PhaseIndex + 1;
		}

        public int FindVissimSGFromPhaseIdx(int pIdx)
        {
            // Scans every registered number for one whose PhaseIndex equals pIdx; the result is
            // not shifted by one as it is in FindVissimSGIdx. The exists flag is not tested, so an
            // entry unlinked while editing still matches its old slot. -1 means no match.
            foreach (int key in vissimData.Keys) {
                if (vissimData[key].PhaseIndex == pIdx) {
                    return key; }
            }
			return -1;
		}

		public void setupVissimSG(int index, int sgNumber){
            // Registers a number as known but not yet linked. index is kept in VData and later
            // returned as the second value of SGReturn. Dictionary.Add throws ArgumentException
            // when sgNumber is already registered.
            vissimData.Add(sgNumber, new VData(index, false));
		}
	
		public SGReturn[] getSGs() {

            // Builds one SGReturn per signal group. After a load, linked numbers come first and
            // then the unlinked slots; before any load, one SGReturn is produced per sgData slot.
            List<SGReturn> returnList = new List<SGReturn>();

            if (fileLoaded == true)
            {
                foreach (KeyValuePair<int, VData> k in vissimData)
                {
                    if (k.Value.exists == true)
                    {
                        // For a linked number, the number stored at its slot is reported with the
                        // index registered for the simulation number.
                        if (sgData.ContainsKey(k.Value.PhaseIndex))
                        {
                            returnList.Add(new SGReturn(sgData[k.Value.PhaseIndex], k.Value.index, ""));
                            // Removing the slot keeps it out of the leftover loop below. It also
                            // drops linked slots from sgData, so a second call after a load
                            // reports those groups through the k.Key branch instead.
                            sgData.Remove(k.Value.PhaseIndex);
                        }
                        else
                        {
                            returnList.Add(new SGReturn(k.Key, k.Value.index, ""));
                        }
                    }
                } //end for foreach
                // What is left are slots whose numbers are not linked. Their index is -1, and
                // values of 0 or -1 are skipped. Example: vissimData {5: index 2, slot 0, exists}
                // and sgData {0: 5, 16: 9} give (5, 2) and then (9, -1).
                foreach (KeyValuePair<int, int> k in sgData)
                {
                    if (k.Value != 0 && k.Value != -1)
                        returnList.Add(new SGReturn(k.Value, -1, ""));
                }
                
            }
            else
            {
                // Before any load, every slot is reported with the registered index when its
                // number is known and -1 otherwise, and sgData is left intact.
                foreach (KeyValuePair<int, int> k in sgData)
                {
                    if (vissimData.ContainsKey(k.Value)) {
                        returnList.Add( new SGReturn(k.Value, vissimData[k.Value].index, ""));
                    }
                    else {
                        returnList.Add(new SGReturn(k.Value, -1, "")); }
                }
            }
			return returnList.ToArray();
		} 
        #endregion

        public PatternNodeTable GetPattern(int idx)
        {
            // idx is 1-based. Values outside 1 to 8 give null, as does a call made before the
            // pattern offset is set.
            if (idx <= 0 || idx > 8) { return null; }
            if (this.tblOffsetPattern < 0) { return null; }
            // The count test covers construction, when fewer than idx patterns have been added;
            // GetPattern(8) returns null until the eighth pattern is in the list.
            if ((controls.Count <= (idx + this.tblOffsetPattern - 1) || (this.tblOffsetPattern < 0))) { return null; }
            return (PatternNodeTable)controls[idx + this.tblOffsetPattern - 1];
        }

        public SubSequenceEditorNodeTable GetPatternSubSeq(int idx)
        {
            if (idx <= 0 || idx > 8) { return null; }
            
            if (this.tblOffsetSubSequence < 0) { return null; }
            // upgradeIdx is 0 for every idx, so patterns 1 to 8 all get the one editor at
            // tblOffsetSubSequence.
            int upgradeIdx = 0;
            if(idx == 8)
            {
                upgradeIdx = 0; //this is where patt 8's subSeq edit table lives
            }
            if (controls.Count <= (upgradeIdx + this.tblOffsetSubSequence)) { return null; }
            return (SubSequenceEditorNodeTable)controls[upgradeIdx + this.tblOffsetSubSequence];
        }
        
        #region Button / Menu / Misc Clicks
        private void button1_Click(object sender, System.EventArgs e)
		{
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
			// Expanding asks the sequence table to redraw the diagram; collapsing sets the
			// diagram's PanelHeight to 0. In both cases the button icon is reloaded from an
			// embedded resource to match the new state.
			if(!timingExpanded){
				timingExpanded = true;
                if (rbDiagram.Sequence != null)
                {
                    rbDiagram.Sequence.UpdateRingBarrierDiagram(true);
                }
               
				Directory.SetCurrentDirectory(Application.StartupPath);
				btnTimingDisplay.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.ExpandDown.ico"));
				btnTimingDisplay.ImageAlign = ContentAlignment.BottomCenter;
			}
			else if(timingExpanded){
				rbDiagram.PanelHeight = 0;
                Directory.SetCurrentDirectory(Application.StartupPath);
                btnTimingDisplay.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.CollapseUp.ico"));
				btnTimingDisplay.ImageAlign = ContentAlignment.TopCenter;
				timingExpanded = false;
			}
		}

        private void panel3_Click(object sender, System.EventArgs e)
        {
            if (CurrentTable != null)
            {
                CurrentTable.updateGrid();
                CurrentTable.grid_cleanup();
            }
        }

		private void button3_Click(object sender, System.EventArgs e)
		{
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
			// Calls updateGrid then grid_cleanup on CurrentTable before acting, the same opening
			// step nearly every handler in this form takes.
			if(messagingExpanded == false){
				Directory.SetCurrentDirectory(Application.StartupPath);
				btnLogPanel.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.ExpandDown.ico"));
				btnLogPanel.ImageAlign = ContentAlignment.BottomCenter;
				// Expanding grows panel3 to 156 and shrinks the split container by the same
				// amount. From the collapsed 24 that is 132 pixels; collapsing gives the same 132
				// back and returns panel3 to newHeight.
				int oldHeight = panel3.Height;
				panel3.Height = 156;
				splitContainer1.Height = splitContainer1.Height - (panel3.Height - oldHeight);
				messagingExpanded = true;
			}
			else if(messagingExpanded == true){
				Directory.SetCurrentDirectory(Application.StartupPath);
				btnLogPanel.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.CollapseUp.ico"));
				btnLogPanel.ImageAlign = ContentAlignment.TopCenter;
				splitContainer1.Height = splitContainer1.Height + (panel3.Height - newHeight);
				panel3.Height = newHeight;
				messagingExpanded = false;
			}
		}

		private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
		{
			TreeNode vNode = e.Node;
			if (vNode == null) { return; }

			// Worked out before expanding changes, so only the outermost node of a cascade sets
			// and clears the flag, and only a node that has children does so.
			bool expandable = (expanding == false && vNode.Nodes.Count > 0);
		
			if (CurrentTable != null)
            {
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
			
            // A check made by the user or by loadNodes is copied to all children. Each child's own
            // AfterCheck runs inside this loop, which hides or shows the matching grid row.
            if (checkedFromChild == false)    //check all childnodes
            {
				if (expandable) { expanding = true; }
			    foreach (object o in vNode.Nodes) { ((TreeNode)o).Checked = vNode.Checked; }
				if (expandable) { expanding = false; }
			}
       		
			// A node that names a table shows or hides the whole table. When shown, its height is
			// first recalculated with CalculateHeight.
			NodeTable vTab = GetTableFromNode(vNode);
			if (vTab != null)
            {
				if(vNode.Checked){
                    vTab.Height = vTab.CalculateHeight();
					vTab.Show();}
				else{
					vTab.Hide();}
                
                // Pattern 8, Coordination Priority and Free Running Priority each own a companion
                // table that has no tree node. The companion is placed right below its owner and
                // shown or hidden together with it.
                NodeTable vTab2 = null;
                if (GetPattern(8) != null && vTab.tableName.Equals(GetPattern(8).tableName)) {
                    vTab2 = GetPatternSubSeq(8);}
                
                if (this.CoordinationTable != null && vTab.tableName.Equals(this.CoordinationTable.tableName)) {
                    vTab2 = this.CoordinatedGreenTimeTable;}
                
                if (FreeRunPriorityTable != null && vTab.tableName.Equals(FreeRunPriorityTable.tableName)) {
                    vTab2 = TransitGreenTimeTable;}

				if(vTab2 != null){
					vTab2.yLoc = vTab.yLoc + vTab.Height;
					if(vNode.Checked){
                        vTab2.Height = vTab2.CalculateHeight();
						vTab2.Show();
					}else{
						vTab2.Hide();}
				}

				// The tables after this node are moved, because this table's height has just
				// changed.
				UpdateTablePositionsAfterNode(vNode);
		
                // During a cascade the scroll bar is left alone; the node that started the cascade
                // updates it once the cascade is done.
                if (expanding == false) { this.CheckAndUpdateIfVScrollBarNeeded(); }
			}
            else //vTab is null
            {
                // A leaf without a table is a row node. It shows or hides the grid row at its own
                // index in the parent's table; the two line up because fillTree adds one child per
                // grid row, in row order.
                NodeTable vNodeTable;
				if (vNode.Nodes.Count == 0 && (vNodeTable = GetTableFromNode(vNode.Parent)) != null)
                {
					int idx = vNode.Index;
                    if (idx >= 0 && idx < vNodeTable.Control.Rows.Count)
                    {
                        vNodeTable.Control.Rows[idx].Visible = vNode.Checked;
                    }
					// Checking a row while its table is unchecked shows only that row. The other
					// rows are hidden first, and then the parent is checked with checkedFromChild
					// set, so the parent's handler shows the table without re-checking every row.
					if(vNode.Checked && vNode.Parent.Checked == false) {
						for(int i = 0; i < vNodeTable.Control.Rows.Count; i++) {
							if(i != idx) {
								vNodeTable.Control.Rows[i].Visible = false;
							}
						}
						checkedFromChild = true;
						vNode.Parent.Checked = true;//check the parent node
						checkedFromChild = false;
					}
					if(expanding == false) {
						vNodeTable.checkHoriz();
						this.CheckAndUpdateIfVScrollBarNeeded();//update panel horiz and vert scroll bars
					}
				}
				else if(expanding == false) {
					// Group nodes without a table, and rows checked during a cascade, only refresh
					// the parent table's horizontal layout and the scroll bar.
					if ((vNodeTable = GetTableFromNode(vNode.Parent)) != null)
                    {
						vNodeTable.checkHoriz();
					}
					this.CheckAndUpdateIfVScrollBarNeeded();//update panel horiz and vert scroll bars
				}
			} // end vTab is null section

			if (vNode.Checked || vNode.Parent == null){ return; } //can't check your parent if you are checked....

            //The following code 'uncheck's the parent node if all 'other' siblings are unchecked and the parent is checked..
            bool allSiblingChildNodesChecked = true;
            foreach (object o in vNode.Parent.Nodes)
            {
                if (((TreeNode)o).Checked == true)
                {
                    allSiblingChildNodesChecked = false;
                    break;
                }
            }

            if (allSiblingChildNodesChecked == false) { return; }

            // checkedFromChild keeps the parent's handler from copying the change back to the
            // children, which are already unchecked. Example: unchecking the last checked row
            // under Overlaps unchecks Overlaps, and that hides the Overlaps table.
            checkedFromChild = true;
            vNode.Parent.Checked = false;
            checkedFromChild = false;

		}
        #endregion


		#region Tree Node / Node Table Sync Code
        public int GetTablesExtentsHeight() { //returns the diff from the first table y pos to the last table y pos + height...
			NodeTable vTab = BasicTable; //first table
            TreeNode vTreeNode = GetNodeFromTable(vTab);
			// -1 means Basic or its tree node is missing; callers compare the result with the
			// panel height.
			if(vTab == null || vTreeNode == null) { return -1; }
			bool vFirst = false;
			int vStart = -1;
			int vEnd = -1;
			// Walks table nodes in tree order from Basic. The first table with a positive height
			// sets the start, and the largest bottom found so far sets the end.
			while (vTreeNode != null)
            {
				if(vTab != null && vTab.Height > 0){
					// vStart is the yLoc of the first table in tree order with a positive height,
					// which the stacking places highest.
					if(!vFirst){ vFirst = true;
						vStart = vTab.yLoc;
						vEnd = vTab.yLoc + vTab.Height;
					}else{
                        if (vTab.yLoc + vTab.Height > vEnd)
                            vEnd = vTab.yLoc + vTab.Height;
                    } //end else

                    //Do The Sequence Editor Stuff - patt 8
					if(GetPattern(8) != null && vTab.tableName.Equals(GetPattern(8).tableName)){
						// When the owner is Pattern 8, vTab becomes the editor, so the two name
						// checks that follow compare the editor's name rather than Pattern 8's.
						vTab = GetPatternSubSeq(8);
						if((vTab.yLoc) + (vTab.Height) > vEnd){
							vEnd = (vTab.yLoc) + (vTab.Height);
                        }
                    } //end if patt8 sub sequence
					
                    //Do the CoordinatedGreenTimeNodeTable Stuff
					if(CoordinationTable != null && vTab.tableName.Equals(CoordinationTable.tableName)){
						vTab = CoordinatedGreenTimeTable;
						if((vTab.yLoc) + (vTab.Height) > vEnd){
							vEnd = (vTab.yLoc) + (vTab.Height);
                        }
                    } //end if coords table

                    //Do the TransitGreenTimeNodeTable Stuff
					if(FreeRunPriorityTable != null && vTab.tableName.Equals(FreeRunPriorityTable.tableName)){
						// A separate variable is used here, so vTab keeps pointing at the owner
						// table.
						NodeTable vTab2 = TransitGreenTimeTable;
						if(vTab2.yLoc + vTab2.Height > vEnd){
							vEnd = vTab2.yLoc + vTab2.Height;
                        }
                    } //end if freeRun Table
				}

				vTreeNode = GetNextTableNode(vTreeNode);
				vTab = GetTableFromNode(vTreeNode);
			} //end while

			// Example: Basic at -100 with height 200 and the last table bottom at 150 give 250.
			// When no table has a positive height, both values stay -1 and the result is 0.
			return vEnd - vStart; //returns the height based on first visible table
		} 

		public int GetFirstVisibleTableYPos(){
			NodeTable vTab = BasicTable; //first table
            if (vTab == null) { return -1; }
			return vTab.yLoc;
		} 
        /// <summary>
        /// Recalculates the y position of all visible tables after aNode.  IF aNode == null, then it will calculate the y position of all visible tables...
        /// </summary>
        /// <param name="aNode">This is the node's position that you want to start the update at</param>
        public void UpdateTablePositionsAfterNode(TreeNode aNode)
        {
            // Starts from aNode's table and places each following table node at the bottom of the
            // one before it; a companion is treated as the bottom of its owner.
            TreeNode vNode = aNode;
            NodeTable vTab = GetTableFromNode(aNode);
            if (vTab == null)
            {
                // A null start, or a row or group node, restarts from Basic, whose yLoc the scroll
                // handler has just set.
                vTab = this.BasicTable;
                vNode = GetNodeFromTable(BasicTable);
                if (vNode == null || BasicTable == null) { return; }
            }
            
            //Do The Sequence Editor Stuff - patt 8
            if (GetPattern(8) != null &&  vTab.tableName.Equals(GetPattern(8).tableName))
            {
                // If the start table owns a companion, the next table begins below the companion
                // rather than below the owner.
                vTab = GetPatternSubSeq(8);
            } //end if patt 8 sub seq

            if (this.CoordinationTable != null && vTab.tableName.Equals(this.CoordinationTable.tableName))
            {
                vTab = this.CoordinatedGreenTimeTable;
            } //end if in coords table

            //Do the TransitGreenTimeNodeTable Stuff
            if (this.FreeRunPriorityTable != null && vTab.tableName.Equals(FreeRunPriorityTable.tableName))
            {
                vTab = this.TransitGreenTimeTable;
            } //end if free running priority table

            // The loop visits only table nodes, through GetNextTableNode, so row nodes under a
            // table are never placed.
            for (TreeNode vNextNode = GetNextTableNode(vNode); vNextNode != null; vNextNode = GetNextTableNode(vNextNode))
            {
                    NodeTable vTab2 = GetTableFromNode(vNextNode);
                    // Height alone sets the gap. Example: Basic at -50 with height 300 puts
                    // Advanced at 250, and Advanced with height 120 puts Pattern 1 at 370.
                    if (vTab2 != null) { vTab2.yLoc = ((vTab != null) ? vTab.yLoc + vTab.Height : 0); }

                    //Do The Sequence Editor Stuff - patt 8
                    if (GetPattern(8) != null && vTab2.tableName.Equals(GetPattern(8).tableName))
                    {
                        // Example: Pattern 8 at 400 with height 300 puts the editor at 700, and an
                        // editor height of 120 puts Pattern Schedule at 820.
                        NodeTable vPrevTab = vTab2;
                        vTab2 = GetPatternSubSeq(8);
                        vTab2.yLoc = vPrevTab.yLoc + vPrevTab.Height;
                    } //end if patt 8 sub sequence

                    //Do the CoordinatedGreenTimeNodeTable Stuff
                    if (CoordinationTable != null && vTab2.tableName.Equals(CoordinationTable.tableName))
                    {
                        NodeTable vPrevTab = vTab2;
                        vTab2 = CoordinatedGreenTimeTable;
                        vTab2.yLoc = vPrevTab.yLoc + vPrevTab.Height;
                    } //end if coords table

                    //Do the TransitGreenTimeNodeTable Stuff
                    if (FreeRunPriorityTable != null && vTab2.tableName.Equals(FreeRunPriorityTable.tableName))
                    {
                        NodeTable vPrevTab = vTab2;
                        vTab2 = TransitGreenTimeTable;
                        vTab2.yLoc = vPrevTab.yLoc + vPrevTab.Height;
                    } //end if free running priority table
				// Whichever table was placed last, companion or owner, becomes the table the next
				// node is placed below.
				vTab = vTab2;
            } //end for
		} 

        /// <summary>
        /// This method returns the next table node, in either parent nodes (sub tree nodes) or brother nodes 
        /// </summary>
        /// <param name="aNode">the node you want to process</param>
        /// <returns>the next table node</returns>
        public TreeNode GetNextTableNode(TreeNode aNode)
        {
            // A null start means the first top-level node, which is returned if it is itself a
            // table.
            TreeNode vCurrNode = ((aNode != null) ? aNode : ((treeView1.Nodes.Count == 0) ? null : treeView1.Nodes[0]));
            if (vCurrNode == null) { return null; }
            if(aNode == null && GetTableFromNode(vCurrNode) != null){
                return vCurrNode;
            }
            // A node that is not a table but has children is entered at its first child, going
            // down until a table is found. A table node moves on to its siblings, so its row nodes
            // are skipped.
            if (GetTableFromNode(vCurrNode) == null && vCurrNode.Nodes.Count > 0)
            {
            	if(GetTableFromNode(vCurrNode.Nodes[0]) != null){
					return vCurrNode.Nodes[0];
				}
				return GetNextTableNode(vCurrNode.Nodes[0]);}
			// Example: from "Advanced", the last child of Timing by SG, the walk goes to the
			// sibling group Patterns / Coordination and down to "Pattern 1".
			return GetNextTableNodeFromParent(vCurrNode);
		} 

		public TreeNode GetNextTableNodeFromParent(TreeNode aNode)  {
			if (aNode == null) { return null; }

			// Tries the next sibling first. If the node is the last of its parent, it tries the
			// parent's next sibling, returning it when it is a table and descending into it
			// otherwise.
			TreeNode vNode = aNode.NextNode;
			if (GetTableFromNode(vNode) != null) { return vNode; }
			if (vNode == null && aNode.Parent != null && aNode.Parent.NextNode != null){
				if(GetTableFromNode(aNode.Parent.NextNode) != null) {
					return aNode.Parent.NextNode;
				}
				return GetNextTableNode(aNode.Parent.NextNode);
			}
			// A top-level node continues to its next sibling, for example SC Communication to
			// Preempts. A nested node with no next sibling and a parent that is also last gives
			// null, which ends the walk.
			return (vNode != null && aNode.Parent == null) ? GetNextTableNode(vNode) : null;
		} 
		#endregion Tree Node / Node Table Sync Code


		public NodeTable GetTableFromNode(TreeNode aNode)
        {
			if (aNode == null) { return null; }
            // Matches on node text alone, so any node whose text is one of these labels maps to
            // that table. fillTree depends on this when it picks row labels.
            switch (aNode.Text)
            {
			case "Basic":
				return BasicTable;
			case "Advanced":
				return AdvancedTable;
			case "Pattern 1":
				return GetPattern(1);
			case "Pattern 2":
				return GetPattern(2);
			case "Pattern 3":
				return GetPattern(3);
			case "Pattern 4":
				return GetPattern(4);
			case "Pattern 5":
				return GetPattern(5);
			case "Pattern 6":
				return GetPattern(6);
			case "Pattern 7":
				return GetPattern(7);
			case "Pattern 8":
				return GetPattern(8);
			case "Pattern Schedule":
				return PatternScheduleTable;
			case "Sequence":
				return SequenceTable;
			case "Conflict SGs":
				return ConflictPhasesTable;
			case "Overlaps":
				return OVLTimingTable;
			case "Vehicle":
				return VehDetectorsTable;
			case "Pedestrian":
				return PedDetectorsTable;
			case "Queue":
				return QueueDetectionTable;
			case "SC Communication":
				return SCCommunicationTable;
			case "Preempt":
				return PreemptTable;
			case "Track Clearance":
				return TrackClearanceTable;
			case "Dwell / Exit":
				return PreemptExitTable;
			case "Preempt Inputs":
				return PreemptInputsTable;
			case "Transit SGs":
				return TransitPriorityTable;
			case "Transit Globals":
				return TransitGlobalsTable;
			case "Coordination Priority":
				return CoordinationTable;
			case "Free Running Priority":
				return FreeRunPriorityTable;
			case "Transit Inputs":
				return TransitDetectorTable;
  			}

			return null;
		}

        public TreeNode GetChildNodeFromParent(TreeNode pNode, string searchStr) {
            if (pNode == null) { return null; }
            // Exact, case-sensitive match on direct children only; the first match wins, and a
            // null parent gives null.
            for (int i = 0; i < pNode.Nodes.Count; i++)
            {
                if (pNode.Nodes[i].Text.Equals(searchStr))
                {
                    return pNode.Nodes[i];
                }
            }
            return null;
        }

        public TreeNode GetChildNodeFromParent(TreeNodeCollection pNode, string searchStr)
        {
            if (pNode == null) { return null; }
            for (int i = 0; i < pNode.Count; i++)
            {
                if (pNode[i].Text.Equals(searchStr))
                {
                    return pNode[i];
                }
            }
            return null;
        }

        public TreeNode GetChildNodeFromParent(TreeNodeCollection pNode, string searchStr, string delim) //i.e. GetChild("hi\tihere\ta test for you", "\t")
        {
            TreeNodeCollection currNode = pNode;
            if (currNode == null) { return null; }
            string[] sep = new string[] { delim };
            // Empty segments are dropped, so a path made only of delimiters has no segments and
            // returns null.
            string[] splitString = searchStr.Split(sep, StringSplitOptions.RemoveEmptyEntries);

            // Goes down one level per segment, comparing each trimmed segment without regard to
            // case. "Detectors\Vehicle\CallID" finds Detectors at the top, then Vehicle, then
            // CallID; a missing segment gives null.
            for (int i = 0; i < splitString.Length; i++) {
                bool found = false;
                for (int j = 0; j < currNode.Count; j++) {
                    if (currNode[j].Text.Equals(splitString[i].Trim(), StringComparison.CurrentCultureIgnoreCase)) {
                        if (i + 1 == splitString.Length) {
                            return currNode[j];
                        } else {
                            found = true;
                            currNode = currNode[j].Nodes;
                        }
                    }
                }
                if (!found) { return null; }
            }
            return null;
        }

        public TreeNode GetNodeFromTable(NodeTable aTable) {
			if (aTable == null) { return null; }
			if (treeView1.Nodes.Count == 0) { return null; }
			// Looks up the group nodes fresh on each call, so the result follows the current tree,
			// including nodes removed by UpdateBalanceNodeVisibility.
			TreeNode vBaseNode = GetChildNodeFromParent(treeView1.Nodes, "Base Timing");
			TreeNode vBaseNode_TimbySG = GetChildNodeFromParent(vBaseNode, "Timing by SG");
			TreeNode vBaseNode_PatCoord = GetChildNodeFromParent(vBaseNode, "Patterns / Coordination");
			TreeNode vDetectors = GetChildNodeFromParent(treeView1.Nodes, "Detectors");
			TreeNode vSCComm = GetChildNodeFromParent(treeView1.Nodes, "SC Communication");
			TreeNode vPreempts = GetChildNodeFromParent(treeView1.Nodes, "Preempts");
			TreeNode vTransitPriority = GetChildNodeFromParent(treeView1.Nodes, "Transit Priority");

			string tname = "";
			TreeNode tn = null;
			// Translates each tableName into its group and its tree label. A name not listed
			// leaves tn null, and the final lookup then returns null.
			switch (aTable.tableName) {
			case "Basic": tname = "Basic"; tn = vBaseNode_TimbySG; break;
			case "Advanced": tname = "Advanced"; tn = vBaseNode_TimbySG; break;
			case "Pattern 1": tname = "Pattern 1"; tn = vBaseNode_PatCoord; break;
			case "Pattern 2": tname = "Pattern 2"; tn = vBaseNode_PatCoord; break;
			case "Pattern 3": tname = "Pattern 3"; tn = vBaseNode_PatCoord; break;
			case "Pattern 4": tname = "Pattern 4"; tn = vBaseNode_PatCoord; break;
			case "Pattern 5": tname = "Pattern 5"; tn = vBaseNode_PatCoord; break;
			case "Pattern 6": tname = "Pattern 6"; tn = vBaseNode_PatCoord; break;
			case "Pattern 7": tname = "Pattern 7"; tn = vBaseNode_PatCoord; break;
			case "Pattern 8": tname = "Pattern 8"; tn = vBaseNode_PatCoord; break;
			case "Pattern Schedule": tname = "Pattern Schedule"; tn = vBaseNode; break;
			case "Sequence": tname = "Sequence"; tn = vBaseNode; break;
			case "Conflict SGs": tname = "Conflict SGs"; tn = vBaseNode; break;
			case "Overlaps": tname = "Overlaps"; tn = vBaseNode; break;
			case "Vehicle Detectors": tname = "Vehicle"; tn = vDetectors; break;
			case "Pedestrian Detectors": tname = "Pedestrian"; tn = vDetectors; break;
			case "Queue Detection": tname = "Queue"; tn = vDetectors; break;
			// SC Communication is a top-level node rather than a child of a group, so it is
			// returned directly.
			case "SC Communication": return vSCComm; 
			case "Preempts": tname = "Preempt"; tn = vPreempts; break;
			case "Track Clearance 1": tname = "Track Clearance"; tn = vPreempts; break;
			case "Dwell": tname = "Dwell / Exit"; tn = vPreempts; break;
			case "Preempt Inputs": tname = "Preempt Inputs"; tn = vPreempts; break;
			case "Transit Priority": tname = "Transit SGs"; tn = vTransitPriority; break;
			case "Transit Globals": tname = "Transit Globals"; tn = vTransitPriority; break;
			case "Coordinated": tname = "Coordination Priority"; tn = vTransitPriority; break;
			case "Free Running": tname = "Free Running Priority"; tn = vTransitPriority; break;
			case "Transit Inputs": tname = "Transit Inputs"; tn = vTransitPriority; break;
            //pattern 8 subsequence doesn't exist in tree.....
			}
            
            return GetChildNodeFromParent(tn, tname); 
		}

        #region Form Closing Stuff
        private void RBCGUI_FormClosing(object sender, FormClosingEventArgs e)
        {
			string s = "";

            if (Result != DialogResult.OK)
            {
                foreach (NodeTable n in controls) {
                    s += n.FindChanges();
                }
            }

            if (this.MessageContainer != null)
            {
                // Messages marked for clearing on exit are removed from each list and its tab
                // before the form closes.
                msgContainer.MessageList.Clear(ClearLevel.OnExit, this.MessageContainer.LogTab);
                msgContainer.WarningsList.Clear(ClearLevel.OnExit, this.MessageContainer.WarningsTab);
                msgContainer.ErrorsList.Clear(ClearLevel.OnExit, this.MessageContainer.ErrorsTab);
            }
			// closeDialog reverts the tables when Result is not OK and restores the working
			// directory.
			this.closeDialog();
        }

        private void splitContainer1_Resize(object sender, EventArgs e)
        {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
            // panel2 takes the full height of the right pane before the scroll bar is checked,
            // because the check compares the stacked height with panel2.Height.
            panel2.Height = splitContainer1.Panel2.Height;
            CheckAndUpdateIfVScrollBarNeeded();
            // Visibility is decided before the width, since the width leaves room for the bar plus
            // 2 pixels only when the bar shows. Example: a 774-pixel pane with an 18-pixel bar
            // gives panel2 a width of 754.
            panel2.Width = splitContainer1.Panel2.Width - (PanelScrollBar.Visible ? PanelScrollBar.Width + 2 : 0);
            vScrollBar_ValueChanged(this, new EventArgs());

            
        }

        private void frequencyToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
        }

        private void RBCGUI_Resize(object sender, System.EventArgs e)
        {
            // The lower controls are moved up from the form's bottom edge in order, each one 2
            // pixels above the next: log panel, log button, diagram, diagram button.
            splitContainer1.Width = this.Width - 8;
            panel3.SuspendLayout();
            btnLogPanel.SuspendLayout();
            panel1.SuspendLayout();
            btnTimingDisplay.SuspendLayout();
            //MOVE AND RESIZE STUFF.....
            panel3.Location = new Point(panel3.Location.X, (this.Height - (panel3.Height + 4))); //only move because resizing messes stuff up!

            // Example: a form height of 640 and a panel3 height of 24 put panel3 at 612; a
            // 15-pixel log button then sits at 595.
            btnLogPanel.Location = new Point(btnLogPanel.Location.X, panel3.Location.Y - (btnLogPanel.Height + 2));

            panel1.Location = new Point(panel1.Location.X, btnLogPanel.Location.Y - (panel1.Height + 2));

            btnTimingDisplay.Location = new Point(btnTimingDisplay.Location.X, panel1.Location.Y - (btnTimingDisplay.Height + 2));

            //END MOVE AND RESIZE STUFF
            panel3.ResumeLayout();
            btnLogPanel.ResumeLayout();
            panel1.ResumeLayout();
            btnTimingDisplay.ResumeLayout();

            // The diagram is refitted and repainted after the move because its panel may have
            // changed width.
            if(rbDiagram != null)
            {
                rbDiagram.FitDiagramToScreen();
                rbDiagram.RequestRepaint();
            }
        }

        private void newFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
			string strFind = "";
            foreach (NodeTable n in controls) { strFind += n.FindChanges(); }
            // The question is asked only when some table reports changes; an unchanged file is
            // cleared without asking.
            if (strFind.Length != 0 && DialogResult.Yes != MessageBox.Show("All unsaved data will be lost, Continue?", "Warning!", MessageBoxButtons.YesNo)) { return; }
            try
            {
                // Tables are cleared first, then clearAll empties the signal-group slots and sends
                // the cleared values to the tables.
                foreach (NodeTable n in controls) { n.clear(); }

				clearAll();

                //Also reset Pattern Globals and clear ringbarrier diagram..
                if (this.rbDiagram != null)
                {
                    // The current pattern's globals are reset and the diagram cleared; its scroll
                    // bar is hidden only when the sequence table exists.
                    if (this.rbDiagram.PatternNodeTable != null && this.rbDiagram.PatternNodeTable.Globals != null) { this.rbDiagram.PatternNodeTable.Globals.reset(); }
                    this.rbDiagram.Clear();
                    if (this.rbDiagram.Sequence != null)
                    {
                        this.rbDiagram.Sequence.UpdateRingBarrierDiagram(true);
                        this.rbDiagram.FitDiagramToScreen();
                        this.rbDiagram.ScrollBarValue = 0;
                        this.rbDiagram.ScrollBarVisibility = false;
                    }
                } //end if diagram is null
                
                this.fileName = "";
                NoteBox = "";
				
                // A controller name of 78 characters or more turns 64-detector mode off, which
                // raises the notes limit to 128.
                this.Enable64Detectors = (scName.Length < 78);

                propertyGrid1.Refresh();
				if(Messenger != null) {
					Messenger.WriteMessage(ErrorLevel.Success, "New File created", "newFileToolStripMenuItem_Click()");
				}
			}
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " :: " + ex.StackTrace);
                
				if (this.Messenger != null) { Messenger.WriteMessage(ErrorLevel.Success, ex.Message, "newFileToolStripMenuItem_Click()"); }
            }

        }

		private void clear() {
			
			// Empties sgData and zeroes every element of the three slot arrays. vissimData links
			// are left as they are.
			sgData.Clear();

			Array.Clear(sigGrNum, 0, sigGrNum.Length);
			Array.Clear(pedSGNum, 0, pedSGNum.Length);
			Array.Clear(ovlSGNum, 0, ovlSGNum.Length);
		}


		private void clearAll() {
			// The clears stop one element short, so the element at index 15 of each array keeps
			// its value until the loop below resets it.
			Array.Clear(sigGrNum, 0, sigGrNum.Length - 1);
			Array.Clear(pedSGNum, 0, pedSGNum.Length - 1);
			Array.Clear(ovlSGNum, 0, ovlSGNum.Length - 1);
			// openingFile is false here, so each filled slot is unlinked, removed from sgData and
			// stored as -1, an empty slot is stored as 0, and every table is told. Transit slots
			// from 48 up are not touched.
			for(int i = 0; i < 16; ++i) {
				updateSGNums(i, 0);
				updatePedNums(i, 0);
				updateOvlNums(i, 0);
			}
		}

		private void toolStripComboBox_MouseDown(object sender, MouseEventArgs e) {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
		}

		public DialogResult GetResult(){
			return Result;
		}

        #endregion
        #region File Saving Stuff
        private void saveAstoolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(CurrentTable != null) {
					CurrentTable.updateGrid();
					CurrentTable.grid_cleanup();
				}
				// A No to the detector warning ends without writing; if handlingOK is set it is
				// only cleared.
				if(ValidateSpecialCasesOnSave() == false) {
					if(!handlingOK) {
						return;
					}
					handlingOK = false;
				}
				else {
					// The dialog opens in DefaultPath and proposes the current name when there is
					// one.
					saveFileDialog1.InitialDirectory = DefaultPath;
					if (FileName != "") 
						saveFileDialog1.FileName=FileName;
	                if (saveFileDialog1.ShowDialog() != DialogResult.OK || saveFileDialog1.FileName == ""){ return; }

	                // A backup is made only when a name was already set, and only the Backup call
	                // sits under this if; the name below is always taken from the dialog.
	                if (fileName.Length > 0)//null for refresh... so skip backups if refreshing only
						if (!bkMgr.Backup()) {
							Console.WriteLine("Error Backing up file...");
						}
	        		
						// The name then gets ".rbc" appended unless it already ends so. "plan"
						// becomes "plan.rbc", "plan.dat" becomes "plan.dat.rbc", and "plan.RBC"
						// becomes "plan.RBC.rbc", because the test is case-sensitive.
						fileName = Path.GetFileName(saveFileDialog1.FileName);
	                
	                //Check if filename has 4 characters... IF.... override
	                if ( fileName.Length < 5) { fileName += ".rbc"; }
	                else
	                { 
	                    //check if file doesn't have '.rbc' on the end.....
	                    if (!fileName.Substring( fileName.Length - 4).Equals(".rbc")) { fileName += ".rbc"; }
	                } //end if to check for .rbc extension

	                // The chosen folder is kept without a trailing backslash, since every path
	                // built later adds one.
	                PathName = Path.GetDirectoryName(saveFileDialog1.FileName);
	                if(PathName.EndsWith("\\")) { //path should never end in a '\'
						PathName = PathName.Substring(0, PathName.Length - 1);
					}
					// The frequency file is written beside the chosen file before the data file,
					// so it exists even if the data write fails.
					StreamWriter freqOut = new StreamWriter(PathName + "\\rbc.frq", false);
					freqOut.Write(Frequency);
					freqOut.Close();

					// false from WriteFile ends the save, but finally still points the backup
					// source and title at the new name.
					if (!WriteFile(PathName, fileName, false)) { return; }
	                if(this.Messenger != null) {Messenger.WriteMessage(ErrorLevel.Success, "File Saved", "RBCGUI::SaveFile(" + pathName + "\\" + fileName + ")");}
	                // settingsFileName moves to rbc.ini in DefaultPath when either file is
	                // missing.
	                if (!File.Exists(settingsFileName) || !File.Exists(DefaultPath + "\\rbc.ini"))
	                {
	                    settingsFileName = DefaultPath + "\\rbc.ini";
	                }
				}
			} 
			catch(Exception ex) {
                MessageBox.Show(ex.Message + " :: " + ex.StackTrace);
                if (this.Messenger != null)
                {
                    Messenger.WriteMessage(ErrorLevel.Error, ex.Message, "RBCGUI::SaveFileAs(" + pathName + "\\" + fileName + ")");
                }
			} 
			finally {  bkMgr.SourceFile = pathName + "\\" + fileName;  this.Text = baseHeader + " (" + fileName + ")";
                // finally also runs after a cancel or a refusal; it then re-applies the current
                // name to the title and backup source, and the working directory becomes
                // DefaultPath when one is set.
                if (DefaultPath != "")
                {
                    Environment.CurrentDirectory = DefaultPath;
                } //end if default Path isn't empty
			} //end finally statement

		}
        private bool ValidateSpecialCasesOnSave()
        {
            // Only when the name reaches 78 characters or the notes reach 94 are the detector
            // numbers from index 32 on examined.
            if (scName.Length >= 78 || this.NoteBox.Length >= 94)
            {
                // The first positive number triggers the question, and the answer decides.
                // Example: a 100-character note with detector 40 set asks; with only detectors 0
                // to 31 set, the method returns true without asking.
                for (int i = 32; i < VehDetectorsTable.DetectorNumber.Length; i++)
                {
                    if (VehDetectorsTable.DetectorNumber[i] > 0)
                    {
                        DialogResult dr = MessageBox.Show(("RBC cannot retain more than 32 detector numbers if the notes field exceeds 93 characters (currently " + this.NoteBox.Length +
                            "),\nor if the signal controller name exceeds 77 characters (currently " + this.scName.Length + ").\n\nDo you still wish to save?"), "Warning", MessageBoxButtons.YesNo);
                        return (dr == DialogResult.Yes);
                    } //end if detector exists in this position. likely vehdet
                } //end for to compare vehdetectors
            } //end if file will become corrupted.  need to warn the user
            return true; //no problems in saving anyway....
        }

        private void notesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
			if(CurrentTable != null) {
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
			toolStripTextBox1.Focus();
		}
        #endregion


		#region File Opening Stuff 
        private void openFileToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
			string strFind = "";
            foreach (NodeTable n in controls) { strFind += n.FindChanges(); }
            if (strFind.Length != 0 && DialogResult.Yes != MessageBox.Show("All unsaved data will be lost, Continue?", "Warning!", MessageBoxButtons.YesNo)) { return; }

            // The dialog starts in the last opened folder, or else in DefaultPath.
            if (PathName != "")
            {
                openFileDialog1.InitialDirectory = PathName;
            }
            else if (DefaultPath != "")
            {
                openFileDialog1.InitialDirectory = DefaultPath;
            }

            if (openFileDialog1.ShowDialog() == DialogResult.OK && openFileDialog1.FileName != "")
            {
                // fileName and pathName are set before openFile, so after a failed load they still
                // name the chosen file.
                fileName = Path.GetFileName(openFileDialog1.FileName);
                pathName = Path.GetDirectoryName(openFileDialog1.FileName);
                openFile(openFileDialog1.FileName);
                if (PathName.EndsWith("\\")) {
                    PathName = PathName.Substring(0, PathName.Length - 1);
                }
            }

            if (DefaultPath != "")
            {
                Environment.CurrentDirectory = DefaultPath;
            }
        }

		/// <summary>
		/// Returns true for a null or empty name without loading. Exceptions in either phase give
		/// false; one while reading, or a file that can't be read, is logged as an error.
		/// </summary>
		private bool openFile(string fileName)
        {
			if (fileName == null || fileName.Length == 0) { return true; }
			bool ret = true;
			// Raised before anything is read, so the update*Nums calls made by the tables while
			// reading take their load path.
			openingFile = true;


            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Slot state is cleared first, because the load path adds slots with
                // Dictionary.Add, which throws for a slot already present.
                clear();

				// loadFRQ looks for rbc.frq in PathName, which the callers set before opening.
				loadFRQ();
                reader = new Reader();
                if (reader.Load(fileName)) {
                    // Globals are read first, then each table in controls order from the same
                    // reader.
                    reader.ReadGlobals(this);

                    foreach (NodeTable n in controls)
                    {
                        n?.readFromFile(reader);

                    }
                }
                else { throw new IOException("The file could not be read."); }
				// Set only when the file was read. getSGs switches on this.
				fileLoaded = true;
                // Force-off splits are recalculated only after every pattern has been read.
                recalcForceOffs();
                if (this.Messenger != null) { this.Messenger.WriteMessage(ErrorLevel.Success, "File Loaded", "RBCGUI::openFile(" + fileName + ")"); }

            }
            catch(Exception ex) { ret = false; if (this.Messenger != null) { this.Messenger.WriteMessage(ErrorLevel.Error, ex.Message, "RBCGUI::openFile(" + fileName + ")"); } } 
            
            #region finally stuff
            try
            {
                // This second try runs after success and failure alike: the reader is closed and
                // the directory, title and cursor are restored either way.
                if (reader != null) { reader.CloseFile(); reader = null; }
                // The working directory goes back to the one captured at construction, not to
                // DefaultPath.
                if (Directory.Exists(this.parentWorkingDirectory)) { Environment.CurrentDirectory = this.parentWorkingDirectory; }
                openingFile = false;

                if (this.MessageContainer != null)
                {
                    if (this.MessageContainer.WarningsList != null) { this.MessageContainer.WarningsList.CheckForAnyWarnings("RBCGUI::openFile(" + fileName + ")"); }
                    if (this.MessageContainer.ErrorsList != null) { this.MessageContainer.ErrorsList.CheckForAnyErrors("RBCGUI::openFile(" + fileName + ")"); }
                }

                //check and repaint the RingDiagram because the subsequences will be compare at read time.. not here
                if(rbDiagram != null)
                {
                    rbDiagram.Refresh(true);
                    
                }
                // The backup source is the full path passed in, which Revert later reopens.
                if(bkMgr != null) { bkMgr.SourceFile = fileName; }
				this.Text = baseHeader + " (" + Path.GetFileName(fileName) + ")";
				this.Cursor = Cursors.Arrow;
            } 
            catch (Exception) { ret = false; }
            #endregion finally stuff
            
			return ret;
        }

		public bool openFile() 
        {
            // Joins PathName and FileName with exactly one backslash: "dir" and "a.rbc" give
            // "dir\a.rbc", and so do "dir\" and "a.rbc".
            return this.openFile(PathName + (PathName.EndsWith("\\") ? "" : "\\" ) + FileName);
        }
        #endregion

        private void button4_Click(object sender, System.EventArgs e)
		{
			if(CurrentTable != null){
               	CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
			// Collapsing shrinks the globals grid to height 0 at the pane's bottom; expanding
			// gives it 38 pixels.
			if(globalsExpanded == true){
				Directory.SetCurrentDirectory(Application.StartupPath);
				btnGlobalValues.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.expandplus.ico"));
				btnGlobalValues.ImageAlign = ContentAlignment.MiddleRight;
				this.propertyGrid2.Size = new Size(this.propertyGrid2.Parent.Width, 0);
				this.propertyGrid2.Location = new Point(this.propertyGrid2.Location.X, this.propertyGrid2.Parent.Height);
				btnGlobalValues.Location = new Point(btnGlobalValues.Location.X, this.propertyGrid2.Location.Y - btnGlobalValues.Height);
				globalsExpanded = false;
			}else{
				Directory.SetCurrentDirectory(Application.StartupPath);				
				btnGlobalValues.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.collapseminus.ico"));
				btnGlobalValues.ImageAlign = ContentAlignment.MiddleRight;
				this.propertyGrid2.Size = new Size(this.propertyGrid2.Width, 38);
				this.propertyGrid2.Location = new Point(this.propertyGrid2.Location.X, this.propertyGrid2.Parent.Height - this.propertyGrid2.Height);
				btnGlobalValues.Location = new Point(btnGlobalValues.Location.X, this.propertyGrid2.Location.Y - btnGlobalValues.Height);
				globalsExpanded = true;
			}
            // The pattern grid and its button are then stacked above the globals button, and the
            // tree fills the rest. Example: pane height 340 with globals expanded puts the grid at
            // 302, the button at 283, the pattern grid at 263, its button at 244, and makes the
            // tree 244 high.
            this.propertyGrid1.Location = new System.Drawing.Point(this.propertyGrid1.Location.X, btnGlobalValues.Location.Y - this.propertyGrid1.Height);
            this.btnPattern1.Location = new Point(btnPattern1.Location.X, propertyGrid1.Location.Y - btnPattern1.Height);
			this.treeView1.Height = this.btnPattern1.Location.Y;
		}

		void SelectPattern() {
			// currPattern must be 1 to 8, because GetPattern returns null outside that range and
			// reading Globals from it would throw.
			propertyGrid1.SelectedObject = GetPattern(currPattern).Globals;

			rbDiagram.PatternNodeTable = GetPattern(currPattern);
            BasicTable.Pattern = GetPattern(currPattern);
            AdvancedTable.Pattern = this.GetPattern(currPattern);
            
            // The sequence table redraws the diagram with the new pattern; during construction it
            // is still null and this is skipped.
            if(SequenceTable != null) { 
                SequenceTable.UpdateRingBarrierDiagram(false); }
            
            if (rbDiagram != null)
            {
                rbDiagram.FitDiagramToScreen();
                rbDiagram.RequestRepaint();
            }

            string strLogPath = "RBCGUI::SelectPattern()";
            if(this.MessageContainer != null) {
				this.MessageContainer.WarningsList.CheckForAnyWarnings(strLogPath);
				this.MessageContainer.ErrorsList.CheckForAnyErrors(strLogPath);
				}
		}

        void SelectBaseTiming()
        {
            // The same steps as SelectPattern with no pattern, so Basic and Advanced show base
            // timing and the pattern grid is empty.
            propertyGrid1.SelectedObject = null;
            rbDiagram.PatternNodeTable = null;
            BasicTable.Pattern = null;
            AdvancedTable.Pattern = null;
            
            if (SequenceTable != null) {
                SequenceTable.UpdateRingBarrierDiagram(false); }

            if (rbDiagram != null)
            {
                rbDiagram.FitDiagramToScreen();
                rbDiagram.RequestRepaint();
            }

            string strLogPath = "RBCGUI::SelectBaseTiming()";
            if(this.MessageContainer != null) {
				this.MessageContainer.WarningsList.CheckForAnyWarnings(strLogPath);
				this.MessageContainer.ErrorsList.CheckForAnyErrors(strLogPath);
				}
		}

        #region des menu stuff
        private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
			Help.ShowHelp(this, helpProvider1.HelpNamespace, HelpNavigator.Find, "");
		}

		private void aboutToolStripMenuItem1_Click(object sender, EventArgs e)
        {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
			new About(VersionNo, FileVersion).Show();
		}


		private void revertTables(bool updateControls){
			// false asks each table to undo its own changes in memory; true reloads the last
			// source file from disk through openFile.
			if(updateControls == false) {
				foreach (NodeTable n in controls) {
					n.revert(); }
			}else{
				openFile(bkMgr.SourceFile);
			}
		} 

		private void revertTables() { 
			revertTables(true); }

		private void closeDialog(){
			// Unless Result is OK, tables are reverted in memory before the form closes.
			if(Result != DialogResult.OK)
				revertTables(false);
			
            // The directory becomes DefaultPath, or the executable's folder when DefaultPath is
            // empty; a captured parentWorkingDirectory, set below, replaces it.
            Environment.CurrentDirectory = DefaultPath == "" && exeLocation != "" ? exeLocation : DefaultPath;
			
            try {
				// Any failure while merging the log file is ignored, so closing continues.
				if(Messenger != null) { messenger.MergeLogFile(); }
			}
			catch { }
            // The filter added in the constructor is removed here, so it stops seeing the
            // application's messages.
            if (mouseWheelFilter != null)
            {
                Application.RemoveMessageFilter(mouseWheelFilter);
            }
            if (parentWorkingDirectory != "") { Environment.CurrentDirectory = parentWorkingDirectory; }
		
		}

		private void showEditor(){
			ShowDialog();
		}

		private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            this.Close();
		}
		#endregion


		#region updateSGStuff

		/// <summary>
		/// While loading (openingFile), a number known to the simulation is linked to this slot,
		/// and every non-zero number is Added to sgData, so a slot given twice throws. While
		/// editing, the user may link an unlinked known number, another number on a filled slot
		/// unlinks the old one, and zero on a filled slot unlinks and removes it. The result goes
		/// to sigGrNum and to every table.
		/// </summary>
		public void updateSGNums(int index, int sgNum) {
			if(openingFile) {
                // Example while loading: slot 2 given 7, with 7 registered, links 7 to slot 2 and
                // adds sgData[2] = 7; with 7 not registered, only sgData[2] = 7 is added.
                if (sgNum != 0 && vissimData.ContainsKey(sgNum)) { // Should only need to change file value
                    vissimData[sgNum].PhaseIndex = index;
					vissimData[sgNum].exists = true;
					sgData.Add(index, sgNum);
				}

				if(sgNum != 0 && !vissimData.ContainsKey(sgNum)) { // Should only have to add value
					sgData.Add(index, sgNum);
				}

			} else {
                // Only a registered number that is not linked prompts. A No still stores the
                // number in sgData below, without linking it.
                if (vissimData.ContainsKey(sgNum) && vissimData[sgNum].exists == false &&// Check if old value is different than new
                    MessageBox.Show("Signal Group " + sgNum + " currently exists in VISSIM, but not in RBC.\n Would you like to associate " + sgNum + " with the VISSIM Signal Group?", "Signal Group exists in VISSIM",
                    MessageBoxButtons.YesNo) == DialogResult.Yes) {
                    vissimData[sgNum].PhaseIndex = index;
					vissimData[sgNum].exists = true;
				}

				// Putting a different number on a filled slot unlinks the old number before
				// storing the new one; the same number is stored again unchanged.
				if(sgNum != 0 && sgData.ContainsKey(index)) {
					if (sgData[index] != sgNum && vissimData.ContainsKey(sgData[index])) { vissimData[sgData[index]].exists = false; }
					sgData[index] = sgNum;
				}
				else if(sgNum == 0 && sgData.ContainsKey(index)) {
					if(vissimData.ContainsKey(sgData[index])){
						vissimData[sgData[index]].exists = false; }
					sgData.Remove(index);
					// Setting -1 makes the test below add the slot back with value -1, which
					// getSGs skips; sigGrNum and the tables also receive -1. Zero on an empty slot
					// leaves everything as it is.
					sgNum = -1;
				}
				if(sgNum != 0 && !sgData.ContainsKey(index)) { //meaning you are going from nothing to SGNum.
					sgData.Add(index, sgNum);
				}
			}
			// index must be 0 to 15, or the array write throws IndexOutOfRangeException.
			sigGrNum[index] = sgNum;
            // Every table is told, in controls order, including tables that keep no signal-group
            // data.
            foreach (NodeTable n in controls) {
                n.updateSG(index, sgNum); }
		}

        public void updatePedNums(int index, int sgNum)
        {

			// Same rules as updateSGNums with the slot at index + 16: pedestrian group 3 uses slot
			// 19.
			if(openingFile) {
				if(sgNum != 0 && vissimData.ContainsKey(sgNum)){ // Should only need to change file value
					vissimData[sgNum].PhaseIndex = index + 16;
					vissimData[sgNum].exists = true;
					sgData.Add(index + 16, sgNum);
				}
 
				if(sgNum != 0 && !vissimData.ContainsKey(sgNum)) { // Should only have to add value
					sgData.Add(index + 16, sgNum);
				}

			} else {
                if (vissimData.ContainsKey(sgNum) && vissimData[sgNum].exists == false && // Check if old value is different than new
                    MessageBox.Show("Signal Group " + sgNum + " currently exists in VISSIM, but not in RBC.\n Would you like to associate " + sgNum + " with the VISSIM Signal Group?", "Signal Group exists in VISSIM",
                    MessageBoxButtons.YesNo) == DialogResult.Yes) {

                    vissimData[sgNum].PhaseIndex = index + 16;
					vissimData[sgNum].exists = true;
                }

				if(sgNum != 0 && sgData.ContainsKey(index + 16)) {
					if (sgData[index + 16] != sgNum && vissimData.ContainsKey(sgData[index + 16])) { vissimData[sgData[index + 16]].exists = false; }
					sgData[index + 16] = sgNum;					
				}
				else if(sgNum == 0 && sgData.ContainsKey(index + 16)) {
                    if (vissimData.ContainsKey(sgData[index + 16])) {
                        vissimData[sgData[index + 16]].exists = false; }

					sgData.Remove(index + 16);
					sgNum = -1;
				}
				if(sgNum != 0 && !sgData.ContainsKey(index + 16)) { //meaning you are going from nothing to SGNum.
					sgData.Add(index + 16, sgNum);
				}
			}
			// Only the six tables below are told, each found through dataMapping; index must be 0
			// to 15.
			pedSGNum[index] = sgNum;
            ((PedDetectorsNodeTable)controls[dataMapping[typeof(PedDetectorsNodeTable)]]).updatePedSG(index, sgNum);
            ((PreemptNodeTable)controls[dataMapping[typeof(PreemptNodeTable)]]).updatePedSG(index, sgNum);
            ((TrackClearanceNodeTable)controls[dataMapping[typeof(TrackClearanceNodeTable)]]).updatePedSG(index, sgNum);
            ((PreemptExitNodeTable)controls[dataMapping[typeof(PreemptExitNodeTable)]]).updatePedSG(index, sgNum);			
            ((CoordinationNodeTable)controls[dataMapping[typeof(CoordinationNodeTable)]]).updatePedSG(index, sgNum);
            ((FreeRunPriorityNodeTable)controls[dataMapping[typeof(FreeRunPriorityNodeTable)]]).updatePedSG(index, sgNum);
		}


        public void updateOvlNums(int index, int sgNum)
        {
			// Same rules as updateSGNums with the slot at index + 32: overlap 0 uses slot 32.
			if(openingFile) {
				if(sgNum != 0 && vissimData.ContainsKey(sgNum)){ // Should only need to change file value
					vissimData[sgNum].PhaseIndex = index + 32;
					vissimData[sgNum].exists = true;
					sgData.Add(index + 32, sgNum);
				}

				if(sgNum != 0 && !vissimData.ContainsKey(sgNum)) { // Should only have to add value
					sgData.Add(index + 32, sgNum);
				}

			} else {
                if (vissimData.ContainsKey(sgNum) && vissimData[sgNum].exists == false &&// Check if old value is different than new
                    MessageBox.Show("Signal Group " + sgNum + " currently exists in VISSIM, but not in RBC.\n Would you like to associate " + sgNum + " with the VISSIM Signal Group?", "Signal Group exists in VISSIM",
                    MessageBoxButtons.YesNo) == DialogResult.Yes) {

					vissimData[sgNum].PhaseIndex = index + 32;
					vissimData[sgNum].exists = true;
				}

				if(sgNum != 0 && sgData.ContainsKey(index + 32)) {
					if (sgData[index + 32] != sgNum && vissimData.ContainsKey(sgData[index + 32])) { vissimData[sgData[index + 32]].exists = false; }
					sgData[index + 32] = sgNum;					
				}
				else if(sgNum == 0 && sgData.ContainsKey(index + 32)) {
                    if (vissimData.ContainsKey(sgData[index + 32])) {
                        vissimData[sgData[index + 32]].exists = false;
					}

					sgData.Remove(index + 32);
					sgNum = -1;
				}
				if(sgNum != 0 && !sgData.ContainsKey(index + 32)) { //meaning you are going from nothing to SGNum.
					sgData.Add(index + 32, sgNum);
				}
			}
            // Only the three preempt-related tables are told.
            ovlSGNum[index] = sgNum;
            ((PreemptNodeTable)controls[dataMapping[typeof(PreemptNodeTable)]]).updateOvlSG(index, sgNum);
            ((TrackClearanceNodeTable)controls[dataMapping[typeof(TrackClearanceNodeTable)]]).updateOvlSG(index, sgNum);
            ((PreemptExitNodeTable)controls[dataMapping[typeof(PreemptExitNodeTable)]]).updateOvlSG(index, sgNum);
		}

        public void addTransitSGNums(int index, int sgNum)
        {

			// Transit slots start at 48, so transit 0 uses slot 48 and transit 5 uses slot 53.
			index += 48;
			if(openingFile) {
				if(sgNum != 0 && vissimData.ContainsKey(sgNum)){ // Should only need to change file value
					vissimData[sgNum].PhaseIndex = index;
					vissimData[sgNum].exists = true;
					sgData.Add(index, sgNum);
				}

				// While loading, a slot given twice throws from Dictionary.Add, just as in the
				// other update methods.
				if(sgNum != 0 && !vissimData.ContainsKey(sgNum))
					sgData.Add(index, sgNum); // Should only have to add value
			} else {

                if (vissimData.ContainsKey(sgNum) && vissimData[sgNum].exists == false && // Check if old value is different than new
                    MessageBox.Show("Signal Group " + sgNum + " currently exists in VISSIM, but not in RBC.\n Would you like to associate " + sgNum + " with the VISSIM Signal Group?", "Signal Group exists in VISSIM",
                    MessageBoxButtons.YesNo) == DialogResult.Yes) {
                
                    vissimData[sgNum].PhaseIndex = index;
					vissimData[sgNum].exists = true;
                }

				// While editing, a changed or cleared number is not unlinked from the simulation,
				// a cleared slot is removed rather than stored as -1, and no array or table is
				// updated.
				if(sgNum != 0 && sgData.ContainsKey(index))
					sgData[index] = sgNum;
				else if(sgNum == 0 && sgData.ContainsKey(index))
					sgData.Remove(index);
				else if(sgNum != 0 && !sgData.ContainsKey(index))//meaning you are going from nothing to SGNum.
					sgData.Add(index, sgNum);
			}
		}
		#endregion

        private void processNodes(TreeNode node, INIFileIO ini)
        {
            // Flags are written as "T" or "F"; loadNodes treats any value other than "T" as
            // unchecked or collapsed.
            String isChecked = node.Checked ? "T" : "F";
            String isExpanded = node.IsExpanded ? "T" : "F";

            // The key holds only one parent level: Base Timing\Timing by SG\Basic is stored as
            // "Timing by SG.Basic", and its expanded state as "(Expanded)Timing by SG.Basic". Row
            // nodes with the same text under parents of the same name share a key.
            String nodeName = (node.Parent == null) ? node.Text : node.Parent.Text + "." + node.Text;

            ini.IniWriteValue(treeNodeSection, nodeName, isChecked);
            ini.IniWriteValue(treeNodeSection, "(Expanded)" + nodeName, isExpanded);

            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode child in node.Nodes)
                {
                    this.processNodes(child, ini);
                }
            }
        }

        private void loadNodes(TreeNode node, INIFileIO ini) {
			// Computed before any change, so only the outermost call holding children sets
			// expanding; nested calls see it already set.
			bool expandable = (expanding == false && node.Nodes.Count > 0);
			string nodeName = ((node.Parent != null) ? node.Parent.Text + "." + node.Text : node.Text);
            
            // Setting Checked fires AfterCheck, which copies the state to the children; each child
            // is then visited below and set from its own key.
            if (ini.IniReadValue(treeNodeSection, nodeName) == "T") {
				if(node.Checked == false){
					if(node.Parent != null && node.Parent.Checked == true){
						if(expandable){ expanding = true; }
						node.Checked = true;
						if(expandable){ expanding = false; }
                    }
                    else { //location of choosing tables to view
						if(expandable){ expanding = true; }
						node.Checked = true;
						if(expandable){ expanding = false; }
					}
				}
			} else if (node.Checked) {
				if(expandable){ expanding = true; }
				node.Checked = false;
				if(expandable){ expanding = false; }
			}

            // Expanded state is applied after the check, so a collapsed group still gets its
            // children's check states.
            if (ini.IniReadValue(treeNodeSection, "(Expanded)" + nodeName) == "T"){ node.Expand(); }
			else { node.Collapse(); }

			// expanding stays set while the children are visited, so their AfterCheck calls skip
			// scroll-bar updates for the whole subtree.
			if (node.Nodes.Count > 0) {
				if(expandable){ expanding = true; }
				foreach (TreeNode child in node.Nodes)
					this.loadNodes(child, ini);
				if(expandable){ expanding = false; }
			}
		}
        
		private void loadFRQ() {
			try {
				// Frequency is 1 when PathName is empty or no rbc.frq is there; any exception is
				// shown and Frequency set to 1.
				if(PathName.Length > 0 && Directory.Exists(PathName) && File.Exists(PathName + "\\rbc.frq")){
					StreamReader freqIn = new StreamReader(PathName + "\\rbc.frq");
					int tmp = 1;
					// An empty file makes ReadLine return null, so Trim throws and the error box
					// appears; a line that does not parse leaves tmp at 0.
					Int32.TryParse(freqIn.ReadLine().Trim(), out tmp);

					Frequency = tmp;
					freqIn.Close();
				} else { Frequency = 1; }
			} catch(Exception exc) { MessageBox.Show(exc.Message + " :: " + exc.StackTrace); Frequency = 1; }
		}


		private void panel2_Resize(object sender, System.EventArgs e)
        {
            // Each table is given the panel's width before panel2 is resized, so tables lay out to
            // the width the panel had when the event fired.
            foreach (NodeTable n in controls) {
				n.PanelSize = panel2.Width; }

            panel2.Height = splitContainer1.Panel2.Height;
            CheckAndUpdateIfVScrollBarNeeded();
            // Same order as the split-container handlers: height, then scroll bar, then width,
            // then a restack through the scroll handler.
            panel2.Width = splitContainer1.Panel2.Width - (PanelScrollBar.Visible ? PanelScrollBar.Width + 2 : 0);
            vScrollBar_ValueChanged(this, new EventArgs());
		}


		private void panel1_Resize(object sender, System.EventArgs e)
        {
            if (rbDiagram == null) { return; }

            // The diagram's scroll step always follows the panel width, even when no move follows.
            rbDiagram.ScrollBarLargeChange = panel1.Width;
            // Everything below runs only when the diagram has flagged a change of its own size;
            // the flag is cleared so the move runs once per change.
            if (rbDiagram.updateSizeFromWithin == false) return;
            rbDiagram.updateSizeFromWithin = false;

            // The diagram sits directly on buttonPanel, its button above it, and the split
            // container and table panel take the space from the top down to that button.
            panel1.Location = new Point(panel1.Location.X, (buttonPanel.Location.Y - panel1.Height)); 
            btnTimingDisplay.Location = new Point(btnTimingDisplay.Location.X, panel1.Location.Y - btnTimingDisplay.Height);
            splitContainer1.Height = btnTimingDisplay.Location.Y - splitContainer1.Location.Y;
            panel2.Height = splitContainer1.Height;
            PanelScrollBar.Height = splitContainer1.Height;
        }

        private void splitContainer1_Panel1_Resize(object sender, EventArgs e)
        {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
            }
            panel2.Height = splitContainer1.Panel2.Height;
            CheckAndUpdateIfVScrollBarNeeded();
            panel2.Width = splitContainer1.Panel2.Width - (PanelScrollBar.Visible ? PanelScrollBar.Width + 2 : 0);
            vScrollBar_ValueChanged(this, new EventArgs());
        }

        private void splitContainer1_Panel2_Resize(object sender, EventArgs e)
        {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
            }
            panel2.Height = splitContainer1.Panel2.Height;
            CheckAndUpdateIfVScrollBarNeeded();
            panel2.Width = splitContainer1.Panel2.Width - (PanelScrollBar.Visible ? PanelScrollBar.Width + 2 : 0);
            vScrollBar_ValueChanged(this, new EventArgs());
        }


		private void fileToolStripMenuItem_Click(object sender, EventArgs e)
        {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
		}

		private void viewMenuItem_Click(object sender, EventArgs e)
        {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
		}

		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            Graphics p_e = e.Graphics;
            p_e.Clear(SystemColors.Window);
            // The panel is cleared to the window colour first, so an empty diagram still paints a
            // blank area.
            if (rbDiagram != null) { rbDiagram.DrawAll(p_e); }
            p_e.Dispose();
		}

		private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}

            lastSelectedNode = e.Node;
			
			// A row node has no table of its own, so its parent's table takes focus instead.
			NodeTable t = GetTableFromNode(e.Node);
            if (t == null && e.Node != null)
                t = GetTableFromNode(e.Node.Parent);
			if(t != null) {
				t.focus();
			}
		}

        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Help follows the node under the pointer. Clicking empty space makes GetNodeAt
                // return null, reading Text then throws, and the catch falls back to the general
                // keyword.
                helpProvider1.SetHelpKeyword(treeView1, treeView1.GetNodeAt(e.X, e.Y).Text);
            }
            catch
            {
                helpProvider1.SetHelpKeyword(treeView1, "Tree View");
            }
        }

        #region TSP STUFF
        private void importTSPParametersToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Cancelling or choosing no file does nothing. importTSP's result is not shown to the
			// user.
			if (openFileDialog1.ShowDialog() != DialogResult.OK) { return; }
			if (openFileDialog1.FileName == "") { return; }
			importTSP(openFileDialog1.FileName);
		}

        /// <summary>
        /// Reads only the transit-priority tables, in this order, from one Reader. A failed Load,
        /// or any exception, ends with no message and returns false.
        /// </summary>
        public bool importTSP(string fileName)
        {
            try
            {
                Reader tspReader = new Reader();
                if (!tspReader.Load(fileName)) { return false; }
      		
                controls[dataMapping[typeof(TransitPriorityNodeTable)]].readFromFile(tspReader);
                controls[dataMapping[typeof(TransitGreenTimeNodeTable)]].readFromFile(tspReader);
                controls[dataMapping[typeof(FreeRunPriorityNodeTable)]].readFromFile(tspReader);
                controls[dataMapping[typeof(CoordinationNodeTable)]].readFromFile(tspReader);
                controls[dataMapping[typeof(CoordinatedGreenTimeNodeTable)]].readFromFile(tspReader);
                controls[dataMapping[typeof(TransitGlobalsNodeTable)]].readFromFile(tspReader);
                controls[dataMapping[typeof(TransitDetectorNodeTable)]].readFromFile(tspReader);
  			} 
            catch { return false; }
            return true;
  		}
        #endregion

		#region Drag/Drop code
		private void RBCGUI_DragDrop(object sender, DragEventArgs e) {
			// The remembered name must exist and contain a backslash that is neither first nor
			// last, so it splits into a folder and a file name.
			if(incomingFilename.Length > 0 && File.Exists(incomingFilename)) {
				int lastSlash = incomingFilename.LastIndexOf("\\");
				if(lastSlash > 0 && lastSlash < incomingFilename.Length - 1) {
					string tmpPathName = incomingFilename.Substring(0, lastSlash);
					
					string strFind = "";
                    foreach (NodeTable n in controls) {
                        strFind += n.FindChanges(); }
                    if (strFind.Length != 0 && DialogResult.Yes != MessageBox.Show("All unsaved data will be lost, Continue?", "Warning!", MessageBoxButtons.YesNo)) { return; }

					// PathName is set before openFile, so loadFRQ looks for rbc.frq beside the
					// dropped file.
					FileName = incomingFilename.Substring(lastSlash + 1);
					PathName = tmpPathName;
					if(PathName != "")
						Environment.CurrentDirectory = PathName;
					openFile(PathName + "\\" + FileName);
                    if (this.DefaultPath != "")
                    {
                        Environment.CurrentDirectory = this.DefaultPath;
                    }
				}
			}
		}

		private void RBCGUI_DragEnter(object sender, DragEventArgs e) {
			// Each drag starts with no remembered name, so a drop is ignored unless this handler
			// accepted it.
			incomingFilename = "";
			if((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy) {
				// Only the wide-character file-name format is read, and only a single dropped file
				// is considered.
				Array objects = (Array)e.Data.GetData("FileNameW");
				if(objects != null && objects.Length == 1) {
					incomingFilename = (string)objects.GetValue(0);
					// The ".rbc" test ignores case, so "A.RBC" is accepted. Other names are
					// forgotten and get no Copy effect, and the drop then does nothing.
					if(incomingFilename.Length > 4) {
						if(incomingFilename.Substring(incomingFilename.Length - 4).ToLower().Equals(".rbc"))
							e.Effect = DragDropEffects.Copy;
						else
							incomingFilename = "";
					}
				}
			}
		}

		private void RBCGUI_DragLeave(object sender, EventArgs e){
			incomingFilename = "";
		}
		#endregion

        public void recalcForceOffs() {
			// Patterns not yet added are skipped, because GetPattern returns null for them.
			for(int i = 1; i <= 8; ++i) {
                if (this.GetPattern(i) != null) {
				    GetPattern(i).setForceOffSplits(); }
			}
        }
        
		#region File Menu Code
		private void revertToolStripMenuItem_Click(object sender, EventArgs e) {
			string strFind = "";

            foreach (NodeTable n in controls) { strFind += n.FindChanges(); }
			
			// Nothing is reverted when no table reports changes.
			if(strFind.Length == 0) { MessageBox.Show("File is unchanged."); return; }


			if(MessageBox.Show("All unsaved changes will be lost, do you want to continue?", "Save Needed",
				MessageBoxButtons.YesNo) != DialogResult.Yes) { return; }

			// Reverting reloads bkMgr.SourceFile from disk, so changes made since the last open or
			// save are dropped.
			revertTables();
		}

        private void validateNoteBox() {
            this.MessageContainer.WarningsList.CheckForAnyWarnings("RBCGUI::validateNoteBox()");
            this.MessageContainer.ErrorsList.CheckForAnyErrors("RBCGUI::validateNoteBox()");
        }

        private void toolStripTextBox1_KeyPress(object sender, KeyPressEventArgs e) {
            // Only Enter or Return triggers the check; leaving the box triggers it too, through
            // the Leave handler.
            if (e.KeyChar != '\n' && e.KeyChar != '\r') { return; }
            validateNoteBox();
        }

        private void toolStripTextBox1_Leave(object sender, EventArgs e) {
            validateNoteBox();
        }

        #endregion

        #region Print Stuff
        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PrintDialog PD = new PrintDialog();
            PD.PrinterSettings = printDoc.PrinterSettings;
            // The chosen printer is kept on printDoc, so the next print or preview uses it.
            if (PD.ShowDialog() == DialogResult.OK)
            {
                printDoc.PrinterSettings = PD.PrinterSettings;
                // Mono's PrintPreviewDialog leaves its preview controller on the document.
                printDoc.PrintController = new System.Drawing.Printing.StandardPrintController();
                printDoc.Print();
            }
		}

        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
			try {
				PrintPreviewDialog viewer = new PrintPreviewDialog();
				viewer.ShowIcon = false;
				viewer.Document = printDoc;
				viewer.ShowDialog();
			}
            catch (Exception ex) { MessageBox.Show(ex.Message + " :: " + ex.StackTrace); }
			finally {
				// lastLocation is reset whether the preview succeeds or throws.
				lastLocation = 0;
			}
		}


        private void printDoc_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
			// lastLocation starts at 0 for each print run.
			lastLocation = 0;
			bl = "hi <tag> I'm a string </tag><tag> and you are not!</tag>".Split(new string[] { "<tag>", "</tag>" }, StringSplitOptions.RemoveEmptyEntries);
		}


        /// <summary>
        /// The checked tables lie one under another on one long sheet, and each page shows the
        /// next stretch of it from printDoc.top. A line cut by the page's bottom (Offset) starts
        /// the next page.
        /// </summary>
        private void printDoc_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // The first page call sets top to the top margin; later pages keep the top worked out
            // by the page before.
            if (printDoc.pageNum++ == 0) { printDoc.top = e.MarginBounds.Top; }
            Graphics g = e.Graphics;
            // Shifting by the margin top minus top draws the sheet's position top at the page's
            // top margin. Example: margin 100 and top 1050 move everything up 950.
            g.TranslateTransform(0, e.MarginBounds.Top - printDoc.top);
            g.SetClip(new RectangleF(e.MarginBounds.Left, printDoc.top, e.MarginBounds.Width, e.MarginBounds.Height));
            printDoc.Offset = 0;
            lastLocation = e.MarginBounds.Top;
            // Each page prints every checked table from the start of the sheet; the clip keeps
            // only the current stretch.
            foreach (TreeNode node in treeView1.Nodes)
            {
                foreach (NodeTable t in getSelectedTables(node)) { lastLocation = t.Print(printDoc, g, lastLocation, lastLocation); }
            }
            // bottom is the sheet position that falls at this page's bottom margin.
            float bottom = printDoc.top + e.MarginBounds.Height;
            // More pages follow while the end of the last table plus 15 passes bottom. Example:
            // margin top 100 and height 900 give bottom 1000, so a sheet ending at 1400 asks for
            // another page whose top is 1000 minus Offset.
            e.HasMorePages = lastLocation + 15 > bottom;
            printDoc.top = bottom - printDoc.Offset;
        }

		#endregion
        
		private void toolStripComboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
			string strLogPath = "RBCGUI::FrequencyChanged()";
            if(this.MessageContainer != null) {
				this.MessageContainer.WarningsList.CheckForAnyWarnings(strLogPath);
				this.MessageContainer.ErrorsList.CheckForAnyErrors(strLogPath);
				}
		}

		#region TreeViewUtility Stuff

        /// <summary>
        /// The groups and table labels that GetTableFromNode knows, each table with a node per
        /// grid row, labelled with the row header, in row order.
        /// </summary>
        private void fillTree()
        {
            // Paths use backslashes for levels, and each leaf must be a label GetTableFromNode
            // knows, because its table is looked up from that text.
            List<string> paths = new List<string>(new string[] { @"Base Timing\Timing by SG\Basic", @"Base Timing\Timing by SG\Advanced" });
            for (int i = 1; i <= 8; i++) { paths.Add(@"Base Timing\Patterns / Coordination\Pattern " + i); }
            paths.AddRange(new string[] { @"Base Timing\Pattern Schedule", @"Base Timing\Sequence", @"Base Timing\Conflict SGs", @"Base Timing\Overlaps",
                @"Detectors\Vehicle", @"Detectors\Pedestrian", @"Detectors\Queue", "SC Communication",
                @"Preempts\Preempt", @"Preempts\Track Clearance", @"Preempts\Dwell / Exit", @"Preempts\Preempt Inputs",
                @"Transit Priority\Transit SGs", @"Transit Priority\Transit Globals", @"Transit Priority\Coordination Priority", @"Transit Priority\Free Running Priority", @"Transit Priority\Transit Inputs" });
            foreach (string path in paths)
            {
                TreeNodeCollection nodes = treeView1.Nodes;
                TreeNode node = null;
                foreach (string part in path.Split('\\'))
                {
                    // Each segment reuses an existing child with the same text or adds one, so a
                    // shared group such as Base Timing is made only once.
                    node = GetChildNodeFromParent(nodes, part) ?? nodes.Add(part);
                    nodes = node.Nodes;
                }
                foreach (DataGridViewRow r in GetTableFromNode(node).Grid.Rows)
                {
                    // A row header that is a table's label (the schedule's "Pattern 1".."Pattern 8")
                    // would show that table, so such a row is labelled by its number.
                    string label = "" + r.HeaderCell.Value;
                    // Row nodes are added in grid order, which AfterCheck relies on when it maps a
                    // row node's Index to a grid row.
                    node.Nodes.Add(GetTableFromNode(new TreeNode(label)) == null ? label : "Row " + (r.Index + 1));
                }
            }
        }

		public static TreeNode[] createPatternNodes(int patternNo) {

            TreeNode[] tn;
            // Pattern 8's list has no "Lead" entry, so from the row after Max Inhibit its entries
            // are one position lower than those of the other patterns.
            if (patternNo == 8)
                tn = new TreeNode[] { new TreeNode("Splits"),
                new TreeNode("Splits Extension"),
                new TreeNode("Floating Green"),
                new TreeNode("Perm Min Green"),
                new TreeNode("Min Green"),
                new TreeNode("Alternate Max"),
                new TreeNode("Veh Extension"),
                new TreeNode("Transition Min"),
                new TreeNode("Transition Max"),
                new TreeNode("Max 2"),
                new TreeNode("Max 3"),
                new TreeNode("Floating Force Off"),
                new TreeNode("Coordinated"),
                new TreeNode("Walk Rest"),
                new TreeNode("Ped Recall"),
                new TreeNode("Min Recall"),
                new TreeNode("Max Recall"),
                new TreeNode("NSE Max Recall"),
                new TreeNode("Veh Omit"),
                new TreeNode("Ped Omit"),
                new TreeNode("Max Inhibit"),
                new TreeNode("CNA")};
            else
                tn = new TreeNode[] { new TreeNode("Splits"),
                new TreeNode("Splits Extension"),
                new TreeNode("Floating Green"),
                new TreeNode("Perm Min Green"),
                new TreeNode("Min Green"),
                new TreeNode("Alternate Max"),
                new TreeNode("Veh Extension"),
                new TreeNode("Transition Min"),
                new TreeNode("Transition Max"),
                new TreeNode("Max 2"),
                new TreeNode("Max 3"),
                new TreeNode("Floating Force Off"),
                new TreeNode("Coordinated"),
                new TreeNode("Walk Rest"),
                new TreeNode("Ped Recall"),
                new TreeNode("Min Recall"),
                new TreeNode("Max Recall"),
                new TreeNode("NSE Max Recall"),
                new TreeNode("Veh Omit"),
                new TreeNode("Ped Omit"),
                new TreeNode("Max Inhibit"),
                 new TreeNode("Lead"),
                new TreeNode("CNA")};

            return tn;
		}
		#endregion



		#region hide functions
		private void HideTableRow(NodeTable tbl, int rowIdx)
        {
			// A missing table or grid, and any row index outside the grid, are ignored.
			if (tbl == null || tbl.Grid == null) { return; }
			if (rowIdx < 0 || rowIdx >= tbl.Grid.RowCount) { return; }
			tbl.Grid.Rows[rowIdx].Visible = false;
		}
		#endregion

		#region Balance stuff
		private void UpdateBalanceNodeVisibility() {
			//1. collect all tree nodes
			TreeNode[] ns = new TreeNode[3 + MaxPattern * 3];
			// Each lookup uses a full backslash path from the top of the tree; rows not present
			// give null, and those entries are skipped below.
			ns[0] = this.GetChildNodeFromParent(treeView1.Nodes, "Base Timing\\Timing by SG\\Basic\\Max Speed", @"\");
			ns[1] = this.GetChildNodeFromParent(treeView1.Nodes, @"Detectors\Vehicle\CallID", @"\");
			ns[2] = this.GetChildNodeFromParent(treeView1.Nodes, @"Detectors\Vehicle\Subtracted CallID", @"\");
			
            // Three row nodes per pattern fill the entries after the first three, so pattern i
            // uses entries i*3+3 to i*3+5, 27 entries in all.
            for (int i = 0; i < MaxPattern; i++) {
				string sd = @"Base Timing\Patterns / Coordination\Pattern " + (i + 1) + @"\WF Delay";
				string st = @"Base Timing\Patterns / Coordination\Pattern " + (i + 1) + @"\WF Num Stops";
				string lq = @"Base Timing\Patterns / Coordination\Pattern " + (i + 1) + @"\WF Queue Length";
				ns[i*3 + 3] = this.GetChildNodeFromParent(treeView1.Nodes, sd, @"\");
				ns[i*3 + 4] = this.GetChildNodeFromParent(treeView1.Nodes, st, @"\");
				ns[i*3 + 5] = this.GetChildNodeFromParent(treeView1.Nodes, lq, @"\");
			}

			// 2. remove nodes from tree
			foreach (TreeNode tn in ns) {
				// Tree nodes are removed only when balance is off; with balance on the loop
				// changes nothing.
				if (tn != null && !this.EnableBalance) { tn.Remove(); }
			}
			
            // With balance on, rows stay visible. Otherwise Basic row 17, vehicle-detector rows 12
            // and 13, and rows 27 to 29 of each pattern are hidden; with their tree nodes removed,
            // the tree can no longer show them again.
            if (this.EnableBalance) { return; }

			// 3. remove table rows from hybrid workspace
			this.HideTableRow(this.BasicTable, 17);
			this.HideTableRow(this.VehDetectorsTable, 12);
			this.HideTableRow(this.VehDetectorsTable, 13);

			for (int i = 1; i <= MaxPattern; ++i) {
				for (int j = 27; j <= 29; ++j) {
					this.HideTableRow(this.GetPattern(i), (i == 8) ? j - 1 : j); // pattern 8 has no Lead row
				}
			}
		}
		#endregion
        #region Other Utility Stuff
        
        private void RBCGUI_Load(object sender, EventArgs e)
        {
			// allowSkipPatternInINI is true only while Load runs.
			allowSkipPatternInINI = true;
            // With skipPatternInINI set, the pattern currently shown on the button becomes
            // initCustomPattern, or 0 when Free Running is shown.
            if (this.skipPatternInINI) { this.initCustomPattern = this.PatternMode; }
			// Balance rows are removed on load, after the constructor has built the full tree.
			UpdateBalanceNodeVisibility();
            this.loadFRQ();
			
            // Splitters go to 52 percent of each grid's width: a 189-pixel grid gets x = 98.
            MoveSplitter(propertyGrid2, (int)(propertyGrid2.Width * .52));
            MoveSplitter(propertyGrid1, (int)(propertyGrid1.Width * .52));
            this.treeWidth = splitContainer1.SplitterDistance;
            this.minTreeWidth = splitContainer1.Panel1MinSize;
			
            this.allowSkipPatternInINI = false;


            if (this.MessageContainer != null)
            {
                this.MessageContainer.WarningsList.CheckForAnyWarnings("RBCGUI::RBCGUI_Load()");
                this.MessageContainer.ErrorsList.CheckForAnyErrors("RBCGUI::RBCGUI_Load()");
            }
            this.BringToFront(); this.Focus();
        }

		/// <summary>
		/// Moves a splitter on the specified propertygrid to the specified X position
		/// </summary>
		/// <param name="propertyGrid">The PropertyGrid with the splitter to be moved</param>
		/// <param name="x">The X position to move the splitter to</param>
		private void MoveSplitter(System.Windows.Forms.PropertyGrid propertyGrid, int x)
		{
			// Get the internal Property Grid view inside the PropertyGrid
			try {
			// Only MissingMemberException is caught, so any other reflection failure reaches the
			// caller.
			object obj = typeof(PropertyGrid).InvokeMember("gridView", BindingFlags.Instance | BindingFlags.GetField | BindingFlags.NonPublic, null, propertyGrid, null);
			// Find the MoveSplitterTo method and invoke it on the internal Property Grid View
			obj.GetType().InvokeMember("MoveSplitterTo", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.NonPublic, null, obj, new object[] { x });
			}
			catch (MissingMemberException) { } // Mono's PropertyGrid has no such view: the splitter stays.
		}

        void SetLevel()
        {
            // Nothing here enables anything, so a table disabled at one level stays disabled when
            // the level is raised later.
            if (level < 1)
            {
                saveAstoolStripMenuItem.Enabled = false;
                propertyGrid1.Enabled = false;
                propertyGrid2.Enabled = false;
                notesToolStripMenuItem.Enabled = false;
                toolStripTextBox1.Enabled = false;
                foreach (NodeTable n in controls)
                {
                    n.Disable();
                }
            }
            else
            {
                // Below level 2 the preempt and transit tables are disabled; at level 2 only the
                // transit tables are; at 3 nothing is.
                if (level < 2)
                {
                    ((PreemptNodeTable)controls[dataMapping[typeof(PreemptNodeTable)]]).Disable();
                    ((TrackClearanceNodeTable)controls[dataMapping[typeof(TrackClearanceNodeTable)]]).Disable();
                    ((PreemptExitNodeTable)controls[dataMapping[typeof(PreemptExitNodeTable)]]).Disable();
                    ((PreemptInputsNodeTable)controls[dataMapping[typeof(PreemptInputsNodeTable)]]).Disable();
                    ((TransitPriorityNodeTable)controls[dataMapping[typeof(TransitPriorityNodeTable)]]).Disable();
                    ((CoordinationNodeTable)controls[dataMapping[typeof(CoordinationNodeTable)]]).Disable();
                    ((CoordinatedGreenTimeNodeTable)controls[dataMapping[typeof(CoordinatedGreenTimeNodeTable)]]).Disable();
                    ((FreeRunPriorityNodeTable)controls[dataMapping[typeof(FreeRunPriorityNodeTable)]]).Disable();
                    ((TransitGreenTimeNodeTable)controls[dataMapping[typeof(TransitGreenTimeNodeTable)]]).Disable();
                    ((TransitDetectorNodeTable)controls[dataMapping[typeof(TransitDetectorNodeTable)]]).Disable();
                }
                else if (level < 3)
                {
                    ((TransitPriorityNodeTable)controls[dataMapping[typeof(TransitPriorityNodeTable)]]).Disable();
                    ((CoordinationNodeTable)controls[dataMapping[typeof(CoordinationNodeTable)]]).Disable();
                    ((CoordinatedGreenTimeNodeTable)controls[dataMapping[typeof(CoordinatedGreenTimeNodeTable)]]).Disable();
                    ((FreeRunPriorityNodeTable)controls[dataMapping[typeof(FreeRunPriorityNodeTable)]]).Disable();
                    ((TransitGreenTimeNodeTable)controls[dataMapping[typeof(TransitGreenTimeNodeTable)]]).Disable();
                    ((TransitDetectorNodeTable)controls[dataMapping[typeof(TransitDetectorNodeTable)]]).Disable();
                }
            }
        }
        #endregion

        private List<NodeTable> getSelectedTables(TreeNode node)
        {
            List<NodeTable> rtnTables = new List<NodeTable>();
            // Depth-first in tree order, so printing follows the order of the tree; companion
            // tables have no node and are not printed here.
            if (node.Checked && GetTableFromNode(node) != null)
            {
                rtnTables.Add(GetTableFromNode(node));
            }
            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode n2 in node.Nodes)
                {
                    rtnTables.AddRange(getSelectedTables(n2));
                }
            }
            return rtnTables;
        }

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            
        }

        private void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Each step has its own try, so a failure in one is logged and the restack still
                // runs.
                if (CurrentTable != null)
                {
                    CurrentTable.updateGrid();
                    CurrentTable.grid_cleanup();
                }
            }
            catch (Exception ex)
            {
                if(MessageContainer != null) { MessageContainer.MessageList.Add("RBCGUI::vScrollBar_ValueChanged(line=3264)", ex.Message, ClearLevel.OnExit); }
            }

            try
            {
                // Basic moves up by the scroll value: a value of 120 puts Basic at -120, and the
                // restack below places every other table under it.
                if (this.BasicTable != null) { this.BasicTable.yLoc = ((PanelScrollBar.Value) * (-1)); }
            } 
            catch(Exception ex)
            {
                if (MessageContainer != null) { MessageContainer.MessageList.Add("RBCGUI::vScrollBar_ValueChanged(line=3273)", ex.Message, ClearLevel.OnExit); }
            }

            try
            {
                UpdateTablePositionsAfterNode(null);
            }
            catch (Exception ex1)
            {
                if (MessageContainer != null) { MessageContainer.MessageList.Add("RBCGUI::vScrollBar_ValueChanged(line=3280)", ex1.Message, ClearLevel.OnExit); }
            }
        }

        private void vScrollBar_VisibleChanged(object sender, EventArgs e)
        {
            // Either way panel2 leaves a 2-pixel gap at the right; the scroll bar's width is also
            // taken when it shows.
            if (PanelScrollBar.Visible)
            {
                panel2.Width = splitContainer1.Panel2.Width - (PanelScrollBar.Width + 2);
            }
            else
            {
                panel2.Width = splitContainer1.Panel2.Width - 2;
            }
        }

        public void CheckAndUpdateIfVScrollBarNeeded()
        {
            // The stacked height from the first visible table to the lowest bottom, or -1 when
            // Basic is missing.
            int iTablesExtentHeight = this.GetTablesExtentsHeight();
            // The bar shows only when the tables are taller than the panel.
            PanelScrollBar.Visible = iTablesExtentHeight > panel2.Height;
            PanelScrollBar.SuspendLayout();
            PanelScrollBar.Minimum = 0;
            // Maximum is the stacked height and LargeChange the visible height, so Value can reach
            // the stacked height minus the panel height.
            PanelScrollBar.Maximum = iTablesExtentHeight;
            PanelScrollBar.LargeChange = panel2.Height;
            PanelScrollBar.SmallChange = 22;
            // A value past that limit is pulled back. Example: height 1000, panel 340 and value
            // 800 give 660; when the tables fit, the value goes to 0.
            if ((PanelScrollBar.Value + PanelScrollBar.LargeChange) > iTablesExtentHeight)
            {
                if (PanelScrollBar.Minimum > iTablesExtentHeight - PanelScrollBar.LargeChange)
                {
                    PanelScrollBar.Value = PanelScrollBar.Minimum;
                }
                else
                {
                    PanelScrollBar.Value = iTablesExtentHeight - PanelScrollBar.LargeChange;
                }
            }
            PanelScrollBar.ResumeLayout();
        }

        #region fileMenu
        private void saveFileToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// With no file name yet, Save As runs instead, including its dialog.
				if(fileName == ""){
					saveAstoolStripMenuItem_Click(sender, e);
				} else {
					if(CurrentTable != null) {
						CurrentTable.updateGrid();
						CurrentTable.grid_cleanup();
					}
					// A No to the detector warning ends without writing; if handlingOK is set it
					// is only cleared.
					if(ValidateSpecialCasesOnSave() == false) {
						if(!handlingOK) {
							return;
						}
						handlingOK = false;
					}
					else {
						// A locked form returns before anything is written, but finally still
						// updates the title, backup source and directory.
						if(locked) return;

						if(DefaultPath != "") {
							Environment.CurrentDirectory = DefaultPath;
						}

						// The frequency file is written before the backup and the data file.
						StreamWriter freqOut = new StreamWriter(PathName + "\\rbc.frq", false);
						freqOut.Write(Frequency);
						freqOut.Close();

						// A failed backup is logged as an error and the save goes on.
						if(!bkMgr.Backup()) {
							if(this.Messenger != null){Messenger.WriteMessage(ErrorLevel.Error, "Error backing up file", "RBCGUI::SaveFile(" + pathName + "\\" + fileName + ")");}
						}
						writer = new Writer();
						// Globals are written first, then each table in controls order, matching
						// the order openFile reads them in.
						if(writer.Load(pathName + "\\" + fileName)) {
							writer.writeGlobals(this);

							// The save ends at the first table whose write fails; later tables
							// are not written and it is not reported as saved.
							foreach (NodeTable n in controls) {
								if (n != null && !n.writeToFile(writer)) { return; }
							}
						}

						// The writer is closed and nulled here, so finally closes it only when an
						// exception or an early return left it open.
						writer.CloseFile();
						writer = null;

						if(this.Messenger != null) {Messenger.WriteMessage(ErrorLevel.Success, "File Saved", "RBCGUI::SaveFile(" + pathName + "\\" + fileName + ")");}
					}
				}
			} 
			catch(Exception ex) {
                MessageBox.Show(ex.Message + " :: " + ex.StackTrace);
                if (this.Messenger != null)
                {
                    Messenger.WriteMessage(ErrorLevel.Error, ex.Message, "RBCGUI::SaveFile(" + pathName + "\\" + fileName + ")");
                }
			} 
			finally {
				if(writer != null) { writer.CloseFile(); }
				bkMgr.SourceFile = pathName + "\\" + fileName;
				this.Text = baseHeader + " (" + fileName + ")";
				// The directory returns to the caller's, not to DefaultPath as after Save As.
				Environment.CurrentDirectory = parentWorkingDirectory;
			}
		}

		

        public bool WriteFile(string fPath, string fName, bool directToFile) {
			bool rtn = true;
			try
            {
				// The writer is kept in the field, so it is the same one that is closed after the
				// loop.
				writer = new Writer();
				// One backslash is placed between folder and name, whether or not fPath already
				// ends with one.
				if (writer.Load(fPath + (fPath.EndsWith("\\") ? "" : "\\") + fName))
                {
					writer.writeGlobals(this);

					foreach (NodeTable n in controls) {
						if (n != null) {

							// directToFile picks writeDirectToFile for every table, otherwise
							// writeToFile; the first table that fails stops the loop and makes the
							// result false.
							if (directToFile) {
								if (!n.writeDirectToFile(writer)) {
									rtn = false;
                                    break; }
							} else { //commit to memory  - write to writer mem and not directly to file

								if (!n.writeToFile(writer)) {
									rtn = false;
                                    break; }
							}
						}
					}
				}
			} catch(Exception ex) {
                MessageBox.Show(ex.Message + " :: " + ex.StackTrace);
                if (this.Messenger != null)
                {
                    Messenger.WriteMessage(ErrorLevel.Error, ex.Message, "RBCGUI::writeFile(" + pathName + "\\" + fileName + ")");
                }
                rtn = false;
			}
            // Closing gets its own try, so a failure there also gives false.
            try
            {
				if (writer != null) { writer.CloseFile(); }
			}
            catch { rtn = false; }

			return rtn;
		}
        #endregion
        #region debug code..
        private void button2_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button toggles the pattern grid; the right button opens the context
            // menu.
            if (e.Button != MouseButtons.Left) { return; }
			if(CurrentTable != null){
                CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
			
			// The pattern grid switches between 20 and 100 pixels, bottom-aligned to the globals
			// button, with its own button above it.
			if(propertiesExpanded == true){
				Directory.SetCurrentDirectory(Application.StartupPath);
				btnPattern1.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.expandplus.ico"));
				btnPattern1.ImageAlign = ContentAlignment.MiddleRight;
				this.propertyGrid1.Size = new Size(this.propertyGrid1.Parent.Width, 20);
				this.propertyGrid1.Location = new Point(this.propertyGrid1.Location.X, btnGlobalValues.Location.Y - this.propertyGrid1.Height);
				btnPattern1.Location = new Point(btnPattern1.Location.X, propertyGrid1.Location.Y - btnPattern1.Height);
				propertiesExpanded = false;
			}else{
				Directory.SetCurrentDirectory(Application.StartupPath);
				btnPattern1.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.collapseminus.ico"));
				btnPattern1.ImageAlign = ContentAlignment.MiddleRight;
				this.propertyGrid1.Size = new Size(this.propertyGrid1.Width, 100);
				this.propertyGrid1.Location = new Point(this.propertyGrid1.Location.X, btnGlobalValues.Location.Y - this.propertyGrid1.Height);
				btnPattern1.Location = new Point(btnPattern1.Location.X, propertyGrid1.Location.Y - btnPattern1.Height);
				propertiesExpanded = true;
			}
			// The tree takes whatever height is left above the pattern button.
			this.treeView1.Height = this.btnPattern1.Location.Y;
		}

        private void button2_MouseUp(object sender, MouseEventArgs e)
        {
            // A right click only runs the usual updateGrid and grid_cleanup; the context menu
            // itself is shown by the button's ContextMenuStrip.
            if (e.Button != MouseButtons.Right) { return; }

			if(CurrentTable != null){
				CurrentTable.updateGrid();
				CurrentTable.grid_cleanup();
			}
		}
		#endregion
		#region context  menu code.
		private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			string strItemClicked = e.ClickedItem.Text;
			// IsMatch finds the text anywhere, so any item containing "Pattern " and a digit from
			// 0 to 8 takes this branch.
			if(Regex.IsMatch(strItemClicked, "Pattern [0-8]")) {
				// TryParse writes straight into currPattern; a last character that is not a digit
				// sets it to 0.
				Int32.TryParse(strItemClicked.Substring(strItemClicked.Length - 1), out currPattern);
				SelectPattern();
				btnPattern1.Text = strItemClicked; //ie. "Pattern 1" or "Pattern 3V" etc (bypass the switch hard codes)
				return;
			}
			// Free Running switches the editors to base timing, with no pattern selected.
			if(strItemClicked.Equals("Free Running")) {
                SelectBaseTiming();
				btnPattern1.Text = strItemClicked;
			}
		}
		#endregion
    }
}
