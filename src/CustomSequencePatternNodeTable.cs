/*
 * Keeps one timing pattern's per-phase values in a VarsPatternAlt and edits them through the base
 * class's grid. Each property hands out vars' own arrays, so indexing a property reads or writes
 * the live data directly. readFromFile fills vars and redraws the grid. validateCell writes one
 * edited cell back into its array, normalizes the cell text and may refresh the ring-barrier view.
 * writeToFile reads every cell back before saving, and GetStoredValueAsString reports a value from
 * either the live copy or the backup copy.
 */
using System;
using System.Windows.Forms;

namespace RenreTor
{
	/// <summary>
	/// Grid editor for one custom-sequence timing pattern. Rows are the 29 pattern parameters added
	/// in addRows and columns are the 16 phases; vars holds the live values and bVars holds the
	/// last loaded or saved copy used by revert.
	/// </summary>
	public class CustomSequencePatternNodeTable : PatternNodeTable
	{
		/// <summary>
		/// Live values edited through the grid. Every property getter and setter below goes
		/// straight to this object, and PatternVars exposes it to the base class.
		/// </summary>
		private VarsPatternAlt vars = new VarsPatternAlt();
		/// <summary>
		/// Backup of vars taken on each load and save; revert copies it back, and GetStoredValueAsString
		/// reads it when ver is false.
		/// </summary>
		private VarsPatternAlt bVars = new VarsPatternAlt();

		/// <summary>
		/// Each accessor from here on forwards to the member of vars with the same name, with no
		/// checks. A caller that indexes a returned array (e.g. Splits[3] = 40) therefore changes
		/// vars itself, while a setter replaces the array outright.
		/// </summary>
		public override int PatternNumber
		{
			get
			{
				return vars.PatternNumber;
			}
			set
			{
				vars.PatternNumber = value;
			}
		}

		public override PatternGlobal Globals
		{
			get
			{
				return vars.Globals;
			}
			set
			{
				vars.Globals = value;
			}
		}

		public override double[] Splits
		{
			get
			{
				return vars.Splits;
			}
			set
			{
				vars.Splits = value;
			}
		}

		public override int[] SplitsExt
		{
			get
			{
				return vars.SplitsExt;
			}
			set
			{
				vars.SplitsExt = value;
			}
		}

		public override double[] FloatingGreen
		{
			get
			{
				return vars.FloatingGreen;
			}
			set
			{
				vars.FloatingGreen = value;
			}
		}

		public override double[] PermMinGreen
		{
			get
			{
				return vars.PermMinGreen;
			}
			set
			{
				vars.PermMinGreen = value;
			}
		}

		public override bool[] Max2
		{
			get
			{
				return vars.Max2;
			}
			set
			{
				vars.Max2 = value ;
			}
		}

		public override bool[] Max3
		{
			get
			{
				return vars.Max3;
			}
			set
			{
				vars.Max3 = value;
			}
		}

		public override double[] ForceOff
		{
			get
			{
				return vars.ForceOff;
			}
			set
			{
				vars.ForceOff = value;
			}
		}

		public override double[] PermStart
		{
			get
			{
				return vars.PermStart;
			}
			set
			{
				vars.PermStart = value;
			}
		}

		public override double[] PermEnd
		{
			get
			{
				return vars.PermEnd;
			}
			set
			{
				vars.PermEnd = value;
			}
		}

		public override double[] MinGreen
		{
			get
			{
				return vars.MinGreen;
			}
			set
			{
				vars.MinGreen = value;
			}
		}

		public override double[] VehExt
		{
			get
			{
				return vars.VehExt;
			}
			set
			{
				vars.VehExt = value;
			}
		}

		public override bool[] FloatForceOff
		{
			get
			{
				return vars.FloatForceOff;
			}
			set
			{
				vars.FloatForceOff = value;
			}
		}

		public override bool[] Coordinated
		{
			get
			{
				return vars.Coordinated;
			}
			set
			{
				vars.Coordinated = value;
			}
		}

		public override bool[] WalkRest
		{
			get
			{
				return vars.WalkRest;
			}
			set
			{
				vars.WalkRest = value;
			}
		}

		public override bool[] PedRecall
		{
			get
			{
				return vars.PedRecall;
			}
			set
			{
				vars.PedRecall = value;
			}
		}

		public override bool[] MinRecall
		{
			get
			{
				return vars.MinRecall;
			}
			set
			{
				vars.MinRecall = value;
			}
		}

		public override bool[] MaxRecall
		{
			get
			{
				return vars.MaxRecall;
			}
			set
			{
				vars.MaxRecall = value;
			}
		}

		public override bool[] NSEMaxRecall
		{
			get
			{
				return vars.NSEMaxRecall;
			}
			set
			{
				vars.NSEMaxRecall = value;
			}
		}

		public override bool[] MaxInhibit
		{
			get
			{
				return vars.MaxInhibit;
			}
			set
			{
				vars.MaxInhibit = value;
			}
		}

		public override bool[] Lead
		{
			get
			{
				return vars.Lead;
			}
			set
			{
				vars.Lead = value;
			}
		}

		public override double[] TransitionMin
		{
			get
			{
				return vars.TransitionMin;
			}
			set
			{
				vars.TransitionMin = value;
			}
		}

		public override double[] TransitionMax
		{
			get
			{
				return vars.TransitionMax;
			}
			set
			{
				vars.TransitionMax = value;
			}
		}

		public override double[] AlternativeMax
		{
			get 
			{
				return vars.AlternativeMax; 
			}
			set
			{
				vars.AlternativeMax = value; 
			}
		}

		/// <summary>
		/// These three weighting arrays are declared virtual here rather than overriding a base
		/// member. writeToFile, validateCell and GetStoredValueAsString reach them through these
		/// properties.
		/// </summary>
		public virtual double[] BalanceWFDelay
		{
			get
			{
				return vars.BalanceWFDelay;
			}
			set
			{
				vars.BalanceWFDelay = value;
			}
		}

		public virtual double[] BalanceWFNumStops
		{
			get
			{
				return vars.BalanceWFNumStops;
			}
			set
			{
				vars.BalanceWFNumStops = value;
			}
		}

		public virtual double[] BalanceWFQueueLen
		{
			get
			{
				return vars.BalanceWFQueueLen;
			}
			set
			{
				vars.BalanceWFQueueLen = value;
			}
		}

        public override RingBarrier RingBarrier
        {
            get
            {
                return rb;
            }
            set
            {
                // Besides storing the reference, the setter gives vars the ring-barrier's sequence
                // data and the basic table's VarsBasic. When rb or either part is null, that
                // assignment is skipped and vars keeps whatever it held before.
                rb = value;
                if (rb != null)
                {
                    if (rb.Sequence != null)
                        vars.Sequence = rb.Sequence.Vars;
                    if (rb.BasicNodeTable != null)
                        vars.Basic  = rb.BasicNodeTable.VarsBasic;
                }
            }
        }

        /// <summary>
        /// Exposes vars typed as the base VarsPattern; the base class's clear works through it.
        /// </summary>
        public override VarsPattern PatternVars
        {
            get { return this.vars; }
        }

        public override bool[] VehOmit
        {
            get
            {
                return vars.VehOmit;
            }
            set
            {
                vars.VehOmit = value;
            }
        }


        public override bool[] PedOmit
        {
            get
            {
                return vars.PedOmit;
            }
            set
            {
                vars.PedOmit = value;
            }
        }

        public override bool[] CNA
        {
            get
            {
                return vars.CNA;
            }
            set
            {
                vars.CNA = value;
            }
        }
		
        public override bool[] VehPedPermissive
        {
            get
            {
                return vars.VehPedPermissive;
            }
            set
            {
                vars.VehPedPermissive = value;
            }
        }

        /// <summary>
        /// The base constructor runs before this body, so vars, already created by its field
        /// initializer, gets the pattern number only after base setup returns.
        /// </summary>
        public CustomSequencePatternNodeTable(System.Windows.Forms.Panel p, int patternNum, RBCGUI mParent) : base(p, patternNum, mParent)
		{
			vars.PatternNumber = patternNum;
		}

		/// <summary>
		/// The order matters: the grid is redrawn from the values just read, and only then is the
		/// backup taken, so a later revert returns to exactly what was loaded.
		/// </summary>
		public override void readFromFile(Reader reader)
		{
			vars.readFromFile(reader);
			showValues();
			bVars.Copy(vars);
		}

		/// <summary>
		/// Collects the whole grid into vars and then saves. EndEdit runs first to commit a cell
		/// that is still being typed into, so that entry is not lost.
		/// </summary>
		public override bool writeToFile(Writer writer)
		{
			// The backup is taken before the grid is read and again after the write, so after a
			// save bVars matches what was written.
			bVars.Copy(vars);
			grid.EndEdit();
			// Reads all 16 phase columns for each of the 29 rows. Each property returns vars' own
			// array, so getCell writes each cell value straight into vars through the ref element.
			for (int i = 0; i < 16; i++)
			{
				getCell((int)CustomPatternRowNames.Splits, i, ref Splits[i]);
				getCell((int)CustomPatternRowNames.SplitsExtension, i, ref SplitsExt[i]);
				getCell((int)CustomPatternRowNames.FloatingGreen, i, ref FloatingGreen[i]);
				getCell((int)CustomPatternRowNames.PermMinGreen, i, ref PermMinGreen[i]);
				getCell((int)CustomPatternRowNames.ForceOff, i, ref ForceOff[i]);
				getCell((int)CustomPatternRowNames.PermStart, i, ref PermStart[i]);
				getCell((int)CustomPatternRowNames.PermEnd, i, ref PermEnd[i]);
				getCell((int)CustomPatternRowNames.MinGreen, i, ref MinGreen[i]);
				getCell((int)CustomPatternRowNames.AltMax, i, ref AlternativeMax[i]);
				getCell((int)CustomPatternRowNames.VehExtension, i, ref VehExt[i]);
				getCell((int)CustomPatternRowNames.TransitionMin, i, ref TransitionMin[i]);
				getCell((int)CustomPatternRowNames.TransitionMax, i, ref TransitionMax[i]);
				getCell((int)CustomPatternRowNames.BalWFDelay, i, ref BalanceWFDelay[i]);
				getCell((int)CustomPatternRowNames.BalWFNumStops, i, ref BalanceWFNumStops[i]);
				getCell((int)CustomPatternRowNames.BalWFQueueLen, i, ref BalanceWFQueueLen[i]);
				getCell((int)CustomPatternRowNames.Max2, i, ref Max2[i]);
				getCell((int)CustomPatternRowNames.Max3, i, ref Max3[i]);
				getCell((int)CustomPatternRowNames.FloatingForceOff, i, ref FloatForceOff[i]);
				getCell((int)CustomPatternRowNames.Coordinated, i, ref Coordinated[i]);
				getCell((int)CustomPatternRowNames.WalkRest, i, ref WalkRest[i]);
				getCell((int)CustomPatternRowNames.PedRecall, i, ref PedRecall[i]);
				getCell((int)CustomPatternRowNames.MinRecall, i, ref MinRecall[i]);
				getCell((int)CustomPatternRowNames.MaxRecall, i, ref MaxRecall[i]);
				getCell((int)CustomPatternRowNames.NSEMaxRecall, i, ref NSEMaxRecall[i]);
				getCell((int)CustomPatternRowNames.VehOmit, i, ref VehOmit[i]);
				getCell((int)CustomPatternRowNames.PedOmit, i, ref PedOmit[i]);
				getCell((int)CustomPatternRowNames.MaxInhibit, i, ref MaxInhibit[i]);
				getCell((int)CustomPatternRowNames.CNA, i, ref CNA[i]);
				getCell((int)CustomPatternRowNames.vehPedPermissive, i, ref VehPedPermissive[i]);

			}
			// Returns true unconditionally; nothing here catches a failure inside
			// vars.writeToFile.
			vars.writeToFile(writer);
			bVars.Copy(vars);
			return true;
		}

		/// <summary>
		/// Saves vars as it stands, without reading the grid or updating bVars. A value typed but
		/// never validated into vars is not written, and revert still goes back to the last load or
		/// full save.
		/// </summary>
		public override bool writeDirectToFile(Writer writer)
		{
			vars.writeToFile(writer);
			return true;
		}

		/// <summary>
		/// Restores only the data from the backup. The grid is not redrawn here, so the cells keep
		/// their old text until the display is refreshed elsewhere.
		/// </summary>
		public override void revert()
		{
			vars.Copy(bVars);
		}

		/// <summary>
		/// The base clears the values through PatternVars; this table's own backup is cleared too.
		/// </summary>
		public override void clear()
		{
			base.clear();
			bVars.clear();
		}

        /// <summary>
        /// The order of these calls fixes the grid row indexes. Splits is row 0, the rows passed
        /// true run from Max 2 (12) to Veh=Ped Permissive (25), and the three WF rows sit at 26 to
        /// 28. validateCell, writeToFile and GetStoredValueAsString compare CustomPatternRowNames
        /// values against these positions, so inserting or moving a row here shifts every case.
        /// </summary>
        protected override void addRows()
        {
            addRow("Splits", false);
            addRow("Splits Extension", false);
            addRow("Floating Green", false);
            addRow("Perm Min Green", false);
            addRow("Min Green", false);
            addRow("Alternate Max", false);
            addRow("Veh Extension", false);
            addRow("Transition Min", false);
            addRow("Transition Max", false);
			addRow("Force Off", false);
			addRow("Permissive Start", false);
			addRow("Permissive End", false);
            addRow("Max 2", true);
            addRow("Max 3", true);
            addRow("Floating Force Off", true);
            addRow("Coordinated", true);
            addRow("Walk Rest", true);
            addRow("Ped Recall", true);
            addRow("Min Recall", true);
            addRow("Max Recall", true);
            addRow("NSE Max Recall", true);

            addRow("Veh Omit", true);
            addRow("Ped Omit", true);

            addRow("Max Inhibit", true);
			addRow("CNA", true);
			addRow("Veh=Ped Permissive", true);

            addRow("WF Delay", false);
            addRow("WF Num Stops", false);
            addRow("WF Queue Length", false);

         }


        /// <summary>
        /// Runs after a single cell is edited. It reads the cell, stores the normalized value in
        /// the matching vars array and calls setMultipleCells. It then rewrites the cell text if it
        /// differs and runs the warning and error checks.
        /// </summary>
        protected override void validateCell(int row, int col, DataGridViewExt gr)
		{
			// Coordinates outside the grid return at once, before any array write, message check
			// or reset of locked.
			if ((row < 0) || (row >= gr.Rows.Count))
				return;
			if ((col < 0) || (col >= gr.Columns.Count))
				return;

			// ret holds the text the cell is set to at the end. It stays empty when a numeric
			// value comes out as zero, and the check-box rows never set it.
			string ret = "";
			string warn;

			switch (row)
			{
				// These eleven rows share one path. The cell is read as a double and turned into
				// an int by getIntValue with 255 passed in. A zero result leaves ret empty, so the
				// cell ends up blank instead of showing 0.
				case (int)CustomPatternRowNames.Splits:
				case (int)CustomPatternRowNames.SplitsExtension:
				case (int)CustomPatternRowNames.FloatingGreen:
				case (int)CustomPatternRowNames.PermMinGreen:
				case (int)CustomPatternRowNames.MinGreen:
				case (int)CustomPatternRowNames.AltMax:
				case (int)CustomPatternRowNames.TransitionMin:
				case (int)CustomPatternRowNames.TransitionMax:
				case (int)CustomPatternRowNames.ForceOff:
				case (int)CustomPatternRowNames.PermStart:
				case (int)CustomPatternRowNames.PermEnd:
				{
					double v = 0.0;

					getCell(row, col, ref v);
					int vEdit = getIntValue(v, 255);
					if (vEdit != 0)
						ret = vEdit.ToString();
					// This refresh runs before the inner switch, that is, before the new value is
					// stored in its array. Splits, MinGreen and AltMax refresh a second time after
					// storing.
					if (rb != null)
					{
						rb.Refresh(true);
					}
					switch (row)
					{
						case (int)CustomPatternRowNames.Splits:
							Splits[col] = vEdit;
							// Editing a split also fills the Transition Max cell of the same phase
							// with the split plus 20%, truncated: 40 gives 40 + 8 = 48, and 33
							// gives 33 + 6 = 39. Only the grid cell is set here. The TransitionMax
							// array gets the value when writeToFile reads the grid, or when that
							// cell goes through validateCell.
							currentGrid.Rows[(int)CustomPatternRowNames.TransitionMax].Cells[col] .Value = vEdit + (int)(0.2 * vEdit);
							setMultipleCells(row, col, ret, gr);
							if (rb != null)
							{
								rb.Refresh(true);
							}
							break;
						case (int)CustomPatternRowNames.SplitsExtension:
							SplitsExt[col] = vEdit; 
							setMultipleCells(row, col, ret, gr);
							break;
						case (int)CustomPatternRowNames.FloatingGreen:
							FloatingGreen[col] = vEdit;
							setMultipleCells(row, col, ret, gr);
							break;
						case (int)CustomPatternRowNames.PermMinGreen:
							PermMinGreen[col] = vEdit;
							setMultipleCells(row, col, ret, gr);
							break;

						case (int)CustomPatternRowNames.MinGreen:
							MinGreen[col] = vEdit;
							
							setMultipleCells(row, col, ret, gr);
							if (rb != null)
							{
								rb.Refresh(true);
							}
							break;
			
						case (int)CustomPatternRowNames.AltMax:
							AlternativeMax[col] = vEdit;
							setMultipleCells(row, col, ret, gr);
							if (rb != null)
							{
								rb.Refresh(true);
							}
							break;
						case (int)CustomPatternRowNames.TransitionMin:
							TransitionMin[col] = vEdit;
							setMultipleCells(row, col, ret, gr);
							break;
						case (int)CustomPatternRowNames.TransitionMax:
							TransitionMax[col] = vEdit;
							setMultipleCells(row, col, ret, gr);
							break;
						case (int)CustomPatternRowNames.ForceOff:
							ForceOff[col] = vEdit;
							setMultipleCells(row, col, ret, gr);
							UnLock();
							setForceOffSplits();
							Lock();

							break;
						case (int)CustomPatternRowNames.PermStart:
							PermStart[col] = vEdit;
							setMultipleCells(row, col, ret, gr);
							break;
						case (int)CustomPatternRowNames.PermEnd:
							PermEnd[col] = vEdit;
							setMultipleCells(row, col, ret, gr);
							break;

					}
				}
					break;

				// Vehicle extension keeps a fractional value: getDoubleValue is given 25.5. As
				// with the integer rows, a result of 0.0 leaves ret empty and the cell blank.
				case (int)CustomPatternRowNames.VehExtension:
				{
					double v = 0.0;

					getCell(row, col, ref v);
					double vEdit = getDoubleValue(v, 25.5);
					if (vEdit != 0.0)
						ret = vEdit.ToString();
					VehExt[col] = vEdit;
					setMultipleCells(row, col, ret, gr);
				}
					break;

				// Check-box rows unbox the cell value straight to bool, so the cell must hold a
				// bool. The raw cell value, not a string, is passed on to setMultipleCells. Max 2
				// and Max 3 also refresh the ring-barrier view.
				case (int)CustomPatternRowNames.Max2:

					Max2[col] = (bool)gr.Rows[row].Cells[col].Value;

					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);

					if (rb != null)
					{
						rb.Refresh(true);
					}
					break;

				case (int)CustomPatternRowNames.Max3:
					Max3[col] =(bool)gr.Rows[row].Cells[col].Value;
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					if (rb != null)
					{
						rb.Refresh(true);
					}
					break;

				// Most of the remaining check-box rows only store the flag and pass it on, without
				// any refresh.
				case (int)CustomPatternRowNames.FloatingForceOff:
					FloatForceOff[col] = (bool)gr.Rows[row].Cells[col].Value;
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					break;

				// A change to Coordinated reruns setForceOffSplits and then refreshes the
				// ring-barrier view.
				case (int)CustomPatternRowNames.Coordinated:

					Coordinated[col] = (bool)gr.Rows[row].Cells[col].Value;

					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					setForceOffSplits();
					if (rb != null)
					{
						rb.Refresh(true);
					}
					break;

				case (int)CustomPatternRowNames.WalkRest:
					WalkRest[col] = (bool)gr.Rows[row].Cells[col].Value;
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					break;

				case (int)CustomPatternRowNames.PedRecall:
					PedRecall[col] = (bool)gr.Rows[row].Cells[col].Value; 
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					break;

				case (int)CustomPatternRowNames.MinRecall:
					MinRecall[col] = (bool)gr.Rows[row].Cells[col].Value; 
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					break;
				
				case (int)CustomPatternRowNames.MaxRecall:
					MaxRecall[col] = (bool)gr.Rows[row].Cells[col].Value; 
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					break;
				
				case (int)CustomPatternRowNames.NSEMaxRecall:
					NSEMaxRecall[col] = (bool)gr.Rows[row].Cells[col].Value; 
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					break;

				case (int)CustomPatternRowNames.VehOmit:
					VehOmit[col] = (bool)gr.Rows[row].Cells[col].Value; 
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					break;

				case (int)CustomPatternRowNames.PedOmit:
					PedOmit[col] = (bool)gr.Rows[row].Cells[col].Value; 
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					break;

				case (int)CustomPatternRowNames.MaxInhibit:
					MaxInhibit[col] = (bool)gr.Rows[row].Cells[col].Value; 
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					break;

				case (int)CustomPatternRowNames.CNA:
					CNA[col] = (bool)gr.Rows[row].Cells[col].Value; 
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					break;

				case (int)CustomPatternRowNames.vehPedPermissive:
					VehPedPermissive[col] = (bool)gr.Rows[row].Cells[col].Value;
					setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
					break;


				// The three weighting rows use getDoubleValue with 12.7. Unlike the rows above,
				// they always set ret, so a zero is shown as "0" rather than as a blank cell.
				case (int)CustomPatternRowNames.BalWFDelay:
				case (int)CustomPatternRowNames.BalWFNumStops:
				case (int)CustomPatternRowNames.BalWFQueueLen:
				{
					double v = 0.0;

					getCell(row, col, ref v);
					double vEdit = getDoubleValue(v, 12.7);

					ret = vEdit.ToString();

					// Subtracting 26 maps the rows that addRows places at 26, 27 and 28 to cases
					// 0, 1 and 2; e.g. WF Num Stops at row 27 gives case 1. This mapping holds
					// only while BalWFDelay is row 26, so it must follow any change to the row
					// order.
					switch (row - 26)
					{
						case 0:
							BalanceWFDelay[col] = vEdit;
							break;

						case 1:
							BalanceWFNumStops[col] = vEdit;
							break;

						case 2:
							BalanceWFQueueLen[col] = vEdit;
							break;
					}
					setMultipleCells(row, col, ret, gr);

					break;
				}
			}
			// Only text-box cells are rewritten, and only when they hold a non-null value whose
			// text differs from ret. Null cells are left alone, and when ret is empty because the
			// value came out as zero, the cell is cleared.
			if (gr.Rows[row].Cells[col].GetType() == typeof(DataGridViewTextBoxCell))
				if ((gr.Rows[row].Cells[col].Value != null) && (ret != gr.Rows[row].Cells[col].Value.ToString()))
					gr.Rows[row].Cells[col].Value = ret;
			
			// Builds a tag from the last two characters of tableName, or "?" when the name is two
			// characters or shorter. For example, a tableName ending in "07" with row 3 and col 5
			// gives "Pattern(07)::validateCell(3, 5)". The same text goes to both the warnings
			// list and the errors list.
			warn = "Pattern(" + ((tableName.Length > 2) ? tableName.Substring(tableName.Length - 2) : "?") + ")::validateCell(" + row + ", " + col + ")";
			GUI.MessageContainer.WarningsList.CheckForAnyWarnings(warn);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(warn);

			// Every call with in-range coordinates ends by clearing the base's locked flag.
			locked = false;
		}



		/// <summary>
		/// Returns the display text for one cell, and ver true selects the live values. Rows not
		/// listed give an empty string, and col must be within the arrays' length or the indexing
		/// throws.
		/// </summary>
		public override string GetStoredValueAsString(int row, int col, bool ver)
		{
			string str = "";
			VarsPatternAlt curVars = (ver)? vars:bVars;
			switch (row)
			{
				case (int)CustomPatternRowNames.Splits:
					str = ConvertValToString(curVars.Splits[col]);
					break;
				case (int)CustomPatternRowNames.SplitsExtension:
					str = ConvertValToString(curVars.SplitsExt[col]);
					break;
				case (int)CustomPatternRowNames.FloatingGreen:
					str = ConvertValToString(curVars.FloatingGreen[col]);
					break;
				case (int)CustomPatternRowNames.PermMinGreen:
					str = ConvertValToString(curVars.PermMinGreen[col]);
					break;
				case (int)CustomPatternRowNames.MinGreen:
					str = ConvertValToString(curVars.MinGreen[col]);
					break;
				case (int)CustomPatternRowNames.AltMax:
					str = ConvertValToString(curVars.AlternativeMax[col]);
					break;
				case (int)CustomPatternRowNames.VehExtension:
					str = ConvertValToString(curVars.VehExt[col]);
					break;
				case (int)CustomPatternRowNames.TransitionMin:
					str = ConvertValToString(curVars.TransitionMin[col]);
					break;
				case (int)CustomPatternRowNames.TransitionMax:
					str = ConvertValToString(curVars.TransitionMax[col]);
					break;
				case (int)CustomPatternRowNames.ForceOff:
					str = ConvertValToString(curVars.ForceOff[col]);
					break;
				case (int)CustomPatternRowNames.PermStart:
					str = ConvertValToString(curVars.PermStart[col]);
					break;
				case (int)CustomPatternRowNames.PermEnd:
					str = ConvertValToString(curVars.PermEnd[col]);
					break;
				case (int)CustomPatternRowNames.Max2:
					str = ConvertValToString(curVars.Max2[col]);
					break;
				case (int)CustomPatternRowNames.Max3:
					str = ConvertValToString(curVars.Max3[col]);
					break;
				case (int)CustomPatternRowNames.FloatingForceOff:
					str = ConvertValToString(curVars.FloatForceOff[col]);
					break;
				case (int)CustomPatternRowNames.Coordinated:
					str= ConvertValToString(curVars.Coordinated[col]);
					break;
				case (int)CustomPatternRowNames.WalkRest:
					str = ConvertValToString(curVars.WalkRest[col]);
					break;
				case (int)CustomPatternRowNames.PedRecall:
					str = ConvertValToString(curVars.PedRecall[col]);
					break;
				case (int)CustomPatternRowNames.MinRecall:
					str = ConvertValToString(curVars.MinRecall[col]);
					break;
				case (int)CustomPatternRowNames.MaxRecall:
					str = ConvertValToString(curVars.MaxRecall[col]);
					break;	
				case (int)CustomPatternRowNames.NSEMaxRecall:
					str = ConvertValToString(curVars.NSEMaxRecall[col]);
					break;
				case (int)CustomPatternRowNames.VehOmit:
					str = ConvertValToString(curVars.VehOmit[col]);
					break;
				case (int)CustomPatternRowNames.PedOmit:
					str = ConvertValToString(curVars.PedOmit[col]);
					break;
				case (int)CustomPatternRowNames.MaxInhibit:
					str = ConvertValToString(curVars.MaxInhibit[col]);
					break;
				case (int)CustomPatternRowNames.CNA:
					str = ConvertValToString(curVars.CNA[col]);
					break;
				case (int)CustomPatternRowNames.vehPedPermissive:
					str = ConvertValToString(curVars.VehPedPermissive[col]);
					break;
				case (int)CustomPatternRowNames.BalWFDelay:
					str = ConvertValToString(curVars.BalanceWFDelay[col]);
					break;
				case (int)CustomPatternRowNames.BalWFNumStops:
					str = ConvertValToString(curVars.BalanceWFNumStops[col]);
					break;
				case (int)CustomPatternRowNames.BalWFQueueLen:
					str = ConvertValToString(curVars.BalanceWFQueueLen[col]);
					break;

			}
			return str;
		}
    }
}
