/*
 * Draws one signal phase as a bar of four panels in a ring-barrier timing diagram: a pre-green
 * head, a green body, and amber and red-clearance blocks laid over the green's tail, with every
 * width being seconds times RB.CycleFactor. A press, drag or release on any panel is forwarded to
 * the green panel's handler, which tracks the mouse X in the shared field x while isDrag is set.
 * Each drag step runs DoAMove, which resizes the green, updates scrolling and writes the new time
 * back into the node tables. Release snaps the time to whole seconds and reruns the warning and
 * error checks, and Draw labels the bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenreTor
{
	public class simplePhase
	{
		private const int MIN_SPLIT = 5;

		/// <summary>
		/// Widths hold times scaled by RB.CycleFactor; the green width is the phase's whole time
		/// from GetMaxGreen, so the other three panels overlap it.
		/// </summary>
		private Panel amberPanel, redClearance, greenPanel, preGreenPanel;
		private int phaseId, phaseNum;
		private Ring ring;
		private Barrier barrier;
		private RingBarrier rb;
		/// <summary>
		/// Ped bars sit in the lower strip of height RB.PedHeight; other bars fill the strip above
		/// it.
		/// </summary>
		private bool isPedPhase;
		private bool isDrag;

		/// <summary>
		/// Last mouse X of the current drag, in the frame the forwarding handler used; only
		/// differences are used, and the pressed panel keeps receiving the drag's moves, so one
		/// drag stays in one frame.
		/// </summary>
		private int x;

		public int PhaseNumber
		{
			get { return phaseNum; }
			set { phaseNum = value; }
		}

		public int PhaseID
		{
			get { return phaseId; }
			set { phaseId = value; }
		}

		public Ring Ring
		{
			get { return ring; }
			set { ring = value; }
		}

		public Barrier Barrier
		{
			get { return barrier; }
			set { barrier = value; }
		}

		public RingBarrier RB
		{
			get { return rb; }
			set { rb = value; }
		}

		public bool IsPedPhase
		{
			get { return isPedPhase; }
		}

		public int StartLocation
		{
			get { return greenPanel.Location.X; }
		}

		public int EndLocation
		{
			get { return StartLocation + Splits; }
		}

		/// <summary>
		/// Green width in pixels; this and the three widths below ignore negative values and keep
		/// the old width.
		/// </summary>
		public int Splits
		{
			get { return greenPanel.Width; }
			set { if (value < 0) return; greenPanel.Width = value; }
		}

		public int PreGreenTime
		{
			get { return preGreenPanel.Width; }
			set { if (value < 0) return; preGreenPanel.Width = value; }
		}

		public int AmberTime
		{
			get { return amberPanel.Width; }
			set { if (value < 0) return; amberPanel.Width = value; }
		}
	
		public int RedTime
		{
			get { return redClearance.Width; }
			set { if (value < 0) return; redClearance.Width = value; }
		}
	
		public simplePhase(Ring r, Barrier b, RingBarrier ringbar, int xLoc, int pID, int pNum, bool isPed)
		{
			Ring = r;
			Barrier = b;
			RB = ringbar;
			PhaseID = pID;
			PhaseNumber = pNum;
			isPedPhase = isPed;
			
			double delayWalk, yellow, clearance, splits;
			int y, nHeight;

			if (isPed == true)
			{
				// (pNum + 15) % 16 equals pNum - 1 for phases 1 to 16, so 1 gives 0 and 16 gives
				// 15, while 0 wraps to 15.
				delayWalk = RB.Advanced.DelayWalk[(pNum + 15) % 16] * RB.CycleFactor;
				yellow = RB.BasicNodeTable.PedClr[(pNum + 15) % 16] * RB.CycleFactor;
				clearance = 0.0;
				splits = GetMaxGreen(RB.PatternNodeTable) * RB.CycleFactor;
				// Ped bars take the bottom PedHeight pixels of the ring; vehicle bars take the
				// rest from the top.
				y = RB.RingHeight - RB.PedHeight;
				nHeight = RB.PedHeight;
			}
			else
			{       
				delayWalk = 0.0;
				yellow = RB.BasicNodeTable.Yellow[(pNum + 15) % 16] * RB.CycleFactor;
				clearance = RB.BasicNodeTable.RedClr[(pNum + 15) % 16] * RB.CycleFactor;
				// Example: Max1 20, Yellow 3, RedClr 2 and CycleFactor 4 give a green width of (20
				// + 3 + 2) × 4 = 100 pixels.
				splits = GetMaxGreen(RB.PatternNodeTable) * RB.CycleFactor;
				y = 0;
				nHeight = RB.RingHeight - RB.PedHeight;
			}

			amberPanel = new Panel();
			// These starting locations are replaced by SetLocation below.
			amberPanel.Location = new System.Drawing.Point(50,y);
			amberPanel.Name = "amber";
			amberPanel.Size = new System.Drawing.Size((int)yellow, nHeight);
			amberPanel.BackColor = Color.Yellow;
			amberPanel.BorderStyle = BorderStyle.FixedSingle;
		
			amberPanel.MouseDown += new MouseEventHandler(PanelDown);
			amberPanel.MouseUp += new MouseEventHandler(PanelUp);
			amberPanel.MouseMove += new MouseEventHandler(PanelMove);
		
			redClearance = new Panel();
			redClearance.Location = new System.Drawing.Point(70,y);
			redClearance.Name = "clearance";
			redClearance.Size = new System.Drawing.Size((int)clearance, nHeight);
			redClearance.BackColor = Color.Red;
			redClearance.BorderStyle = BorderStyle.FixedSingle;

			redClearance.MouseDown += new MouseEventHandler(PanelDown);
			redClearance.MouseUp += new MouseEventHandler(PanelUp);
			redClearance.MouseMove += new MouseEventHandler(PanelMove);

			preGreenPanel = new Panel();
			preGreenPanel.Location = new System.Drawing.Point(0,y);
			preGreenPanel.Name = "pre-green";
			preGreenPanel.Size = new System.Drawing.Size((int)delayWalk, nHeight);
			preGreenPanel.BackColor = Color.Red;
			preGreenPanel.BorderStyle = BorderStyle.FixedSingle;

			preGreenPanel.MouseDown += new MouseEventHandler(PanelDown);
			preGreenPanel.MouseUp += new MouseEventHandler(PanelUp);
			preGreenPanel.MouseMove += new MouseEventHandler(PanelMove);

			preGreenPanel.Paint += new PaintEventHandler(Draw);

			greenPanel = new Panel();
			greenPanel.Location = new System.Drawing.Point(10,y);
			greenPanel.Name = "green";
			greenPanel.Size = new System.Drawing.Size((int)splits, nHeight);
			greenPanel.BackColor = Color.Lime;
			greenPanel.BorderStyle = BorderStyle.FixedSingle;
			
			greenPanel.MouseDown += new MouseEventHandler(PanelDown);
			greenPanel.MouseUp += new MouseEventHandler(PanelUp);
			greenPanel.MouseMove += new MouseEventHandler(PanelMove);

			greenPanel.Paint += new PaintEventHandler(Draw);
			
			// The bar is placed from the barrier start and the ring; if it now ends past the
			// barrier, RB.Move gets the barrier and the overflow in pixels.
			SetLocation(b.StartLocationX + xLoc, r.StartLocation + y);

			if (EndLocation > Barrier.EndLocationX)
				RB.Move(Barrier, EndLocation - Barrier.EndLocationX);
		}

		public void add(Panel p)
		{
			// Heights are reapplied before adding; WinForms stacks earlier controls on top, so
			// amber and red clearance cover the green tail and pre-green covers its head.
			int height = (isPedPhase == true ? RB.PedHeight : RB.RingHeight - RB.PedHeight);
			preGreenPanel.Height = height;
			amberPanel.Height = height;
			redClearance.Height = height;
			greenPanel.Height = height;
			p.Controls.Add(amberPanel);
			p.Controls.Add(redClearance);
			p.Controls.Add(preGreenPanel);
			p.Controls.Add(greenPanel);
		}
		
		private void PanelDown(object sender, MouseEventArgs e)
		{
			Panel p = (Panel)sender;
			if (p == greenPanel)
			{
				// Only the green panel starts a drag; the grid state is saved first through the
				// current table when that chain is present.
				if (RB != null && RB.BasicNodeTable != null && RB.BasicNodeTable.Parent != null && RB.BasicNodeTable.GUI.CurrentTable != null)
				{
					//save state of Basic Parameters before adjusting the segment...
					RB.BasicNodeTable.GUI.CurrentTable.updateGrid();   //save state before the drag event. 
					RB.BasicNodeTable.GUI.CurrentTable.grid_cleanup();  //do cleanup operations like selections etc.
				}
				isDrag = true;
				x = e.X;
			}
			else if (p == amberPanel || p == redClearance)
			{
				// Amber and red offset the point by their own location, and pre-green passes it
				// unchanged; a drag's later moves arrive through the same panel, so its dx stays
				// consistent.
				PanelDown(greenPanel, new MouseEventArgs(e.Button, e.Clicks, e.X + p.Location.X, e.Y + p.Location.Y, e.Delta));
			}
			else if (p == preGreenPanel)
			{
				this.PanelDown(greenPanel, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
			}
		}

		private void PanelUp(object sender, MouseEventArgs e)
		{
			Panel p = (Panel)sender;
			if (p == greenPanel)
			{
				isDrag = false;
				// maxs is the time without clearance in seconds: nothing is subtracted when cyLen
				// is above 0, ped phases subtract rounded delay walk plus ped clearance, and
				// vehicle phases subtract yellow plus red rounded to one decimal.
				double maxs = GetMaxGreen(RB.PatternNodeTable) - ((RB.PatternNodeTable != null && RB.PatternNodeTable.Globals != null && RB.PatternNodeTable.Globals.cyLen > 0) ? 0.0 : (IsPedPhase == true) ? Math.Round(RB.Advanced.DelayWalk[PhaseNumber - 1] + RB.BasicNodeTable.PedClr[PhaseNumber - 1]) : Math.Round(RB.BasicNodeTable.Yellow[PhaseNumber - 1] + RB.BasicNodeTable.RedClr[PhaseNumber - 1], 1, MidpointRounding.ToEven));

				// Snaps the stored time to whole seconds: Max1 20.3, Yellow 3, RedClr 2 and
				// CycleFactor 10 give maxs 20.3 and mod (20 − 20.3) × 10 = −3, so the green
				// shrinks from 253 to 250 pixels and 20.0 is written back.
				int mod = (int)((Math.Round(maxs, 0, MidpointRounding.ToEven) - maxs) * RB.CycleFactor);
				if (mod != 0)
					DoAMove(mod);

				// The phase-specific id tags this check in the message lists.
				string phaseUID = "SimplePhase::PanelUp(" + PhaseNumber + ")";
				RB.BasicNodeTable.GUI.MessageContainer.WarningsList.CheckForAnyWarnings(phaseUID);
				RB.BasicNodeTable.GUI.MessageContainer.ErrorsList.CheckForAnyErrors(phaseUID);
			}
			else if (p == amberPanel || p == redClearance)
			{
				PanelUp(greenPanel, new MouseEventArgs(e.Button, e.Clicks, e.X + p.Location.X, e.Y + p.Location.Y, e.Delta));
			}
			else if (p == preGreenPanel)
			{
				this.PanelUp(greenPanel, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
			}
		}

        /// <summary>
        /// Returns the whole phase time in seconds. Ped phases sum delay walk, walk and ped
        /// clearance. Vehicle phases with a pattern take the split when cyLen is above 0, otherwise
        /// the first of AlternativeMax (above 0), Max3, Max2 (flagged) or Max1, plus yellow and red
        /// clearance. Without a pattern the sum is Max1 plus yellow and red. A null argument falls
        /// back to RB.PatternNodeTable.
        /// </summary>
        public double GetMaxGreen(PatternNodeTable curPattern)
        {
			PatternNodeTable pnt = (curPattern == null ? RB.PatternNodeTable : curPattern);
            if (IsPedPhase == true)
                return RB.Advanced.DelayWalk[PhaseNumber - 1] + RB.BasicNodeTable.Walk[PhaseNumber - 1] + RB.BasicNodeTable.PedClr[PhaseNumber - 1];
            else
                if (pnt != null)
                    return (pnt.Globals.cyLen>0?pnt.Splits[PhaseNumber - 1]:
                        (pnt.AlternativeMax[PhaseNumber - 1] <= 0 ? (pnt.Max3[PhaseNumber - 1] == false ?
                        (pnt.Max2[PhaseNumber - 1] == false ? RB.BasicNodeTable.Max1[PhaseNumber - 1] : RB.Advanced.Max2[PhaseNumber - 1]) : RB.Advanced.Max3[PhaseNumber - 1]) :
                        pnt.AlternativeMax[PhaseNumber - 1]) + (RB.BasicNodeTable.Yellow[PhaseNumber - 1] + RB.BasicNodeTable.RedClr[PhaseNumber - 1]));
                else
                    return RB.BasicNodeTable.Max1[PhaseNumber - 1] + RB.BasicNodeTable.Yellow[PhaseNumber - 1] + RB.BasicNodeTable.RedClr[PhaseNumber - 1];
        }

		public double GetMinGreen()
		{
			// The pattern's minimum green is used unless there is no pattern or its value is 0;
			// then the basic table's value is used.
			if (RB.PatternNodeTable == null)
				return RB.BasicNodeTable.MinGreen[PhaseNumber - 1];
			else if (RB.PatternNodeTable.MinGreen[PhaseNumber - 1] == 0)
				return RB.BasicNodeTable.MinGreen[PhaseNumber - 1];
			{
				return RB.PatternNodeTable.MinGreen[PhaseNumber - 1];
			}
		}

		/// <summary>
		/// Applies a width change of dx pixels from a drag step or snap, then writes the result
		/// back as seconds.
		/// </summary>
		private void DoAMove(int dx)
		{
			Splits += dx;
			int yellowClear = (isPedPhase == true) ? (int)Math.Round(RB.CycleFactor * (RB.Advanced.DelayWalk[PhaseNumber - 1] + RB.BasicNodeTable.PedClr[PhaseNumber - 1]), 0, MidpointRounding.ToEven) : 
				(int)Math.Round(RB.CycleFactor * (RB.BasicNodeTable.Yellow[PhaseNumber - 1] + RB.BasicNodeTable.RedClr[PhaseNumber - 1]), 0, MidpointRounding.ToEven);
			// Green may not shrink below the clearance width, and dx is raised by the shortfall to
			// match the change actually made: width 60, clearance 50 and dx −20 give 40, so dx
			// becomes −10 and the width 50.
			if (Splits < yellowClear)
			{
				dx += yellowClear - Splits;
				Splits = yellowClear;
			}
			
			RingBarrier ringbar = RB;
			double splits;
			double max, newmax;

			// Shows and extends the scroll bar when growing by dx would push the last barrier past
			// the visible diagram width; otherwise hides it.
			if (dx + this.RB.LastBarrierEnd + RB.ScrollBarValue > RB.TimeDiagramWidth)
			{
				int highestEnd = (RB.GetHighestPhasesLengthOfBarrier(Barrier) );
				RB.ScrollBarMax = RB.GetPhaseCollectionLength(Barrier, Ring) + dx - highestEnd + RB.LastBarrierEnd + RB.ScrollBarValue;
				RB.ScrollBarVisibility = true;
			}
			else
				RB.ScrollBarVisibility = false;

			// Re-aligns amber and red to the new green end; the y offset picks the ped or vehicle
			// strip.
			SetLocation(StartLocation, Ring.StartLocation + (isPedPhase?RB.RingHeight - RB.PedHeight : 0));
			RB.Move(this, dx);
			// When content now ends short of the diagram while scrolled, the view scrolls back by
			// the gap, capped at the scroll value: width 800, end 760 and value 25 scroll by 25,
			// max becomes 760 and the bar hides. x is lowered by the same amount.
			if (RB.LastBarrierEnd < RB.TimeDiagramWidth)
				if (RB.ScrollBarValue > 0)
				{
					int scroll = (RB.TimeDiagramWidth - RB.LastBarrierEnd);
					if (scroll > RB.ScrollBarValue)
						scroll = RB.ScrollBarValue;
					RB.ScrollBarValue -= scroll;
					RB.ScrollBarMax = RB.LastBarrierEnd + RB.ScrollBarValue;
					if (RB.ScrollBarMax <= RB.TimeDiagramWidth)
							RB.ScrollBarVisibility = false;

					x -= scroll;
				}
			// Converts back to seconds: splits is the whole time, max subtracts yellow and red,
			// and newmax subtracts delay walk and ped clearance, matching GetMaxGreen's ped sum.
			// Grid cells get whole numbers; the arrays keep the unrounded values.
			splits = Splits / ringbar.CycleFactor;
			max = (splits - (ringbar.BasicNodeTable.Yellow[PhaseNumber - 1] + ringbar.BasicNodeTable.RedClr[PhaseNumber - 1]));
			newmax = (splits - (ringbar.Advanced.DelayWalk[PhaseNumber - 1] + ringbar.BasicNodeTable.PedClr[PhaseNumber - 1]));
			int iSplits = (int)Math.Round(splits, 0, MidpointRounding.ToEven);
			int iMax = (int)Math.Round(max, 0, MidpointRounding.ToEven);
			int iNewMax = (int)Math.Round(newmax, 0, MidpointRounding.ToEven);
			// The tables are locked around the writes below and unlocked afterwards.
			ringbar.BasicNodeTable.Lock();
			ringbar.Advanced.Lock();
			ringbar.Sequence.Lock();
			if (ringbar.PatternNodeTable != null)
				ringbar.PatternNodeTable.Lock();
			if (isPedPhase == true)
			{
				ringbar.BasicNodeTable.Control.Rows[8].Cells[PhaseNumber - 1].Value = iNewMax;
				ringbar.BasicNodeTable.Walk[PhaseNumber - 1] = newmax;
			}
			else
			{
				// Picks the field to write with the precedence GetMaxGreen reads: split when the
				// cycle length is above 0, then AlternativeMax, Max3, Max2 and finally Max1.
				if (ringbar.PatternNodeTable != null)
				{
					if (ringbar.CycleLength > 0)
					{
						ringbar.PatternNodeTable.Control.Rows[0].Cells[PhaseNumber - 1].Value = iSplits;
						ringbar.PatternNodeTable.Splits[PhaseNumber - 1] = splits;
					}
					else
					{
						if (ringbar.PatternNodeTable.AlternativeMax[PhaseNumber - 1] > 0)
						{
							ringbar.PatternNodeTable.Control.Rows[5].Cells[PhaseNumber - 1].Value = iMax;
							ringbar.PatternNodeTable.AlternativeMax[PhaseNumber - 1] = max;
						}
						else
						{
							if (ringbar.PatternNodeTable.Max3[PhaseNumber - 1] == true)
							{
								ringbar.Advanced.Control.Rows[1].Cells[PhaseNumber - 1].Value = iMax;
								ringbar.Advanced.Max3[PhaseNumber - 1] = max;
							}
							else
							{
								if (ringbar.PatternNodeTable.Max2[PhaseNumber - 1] == true)
								{
									ringbar.Advanced.Control.Rows[0].Cells[PhaseNumber - 1].Value = iMax;
									ringbar.Advanced.Max2[PhaseNumber - 1] = max;
								}
								else
								{
									ringbar.BasicNodeTable.Control.Rows[4].Cells[PhaseNumber - 1].Value = iMax;
									ringbar.BasicNodeTable.Max1[PhaseNumber - 1] = max;
								}
							}
						}
					}
				}
				else
				{
					ringbar.BasicNodeTable.Control.Rows[4].Cells[PhaseNumber - 1].Value = iMax;
					ringbar.BasicNodeTable.Max1[PhaseNumber - 1] = max;
				}
			}

			ringbar.BasicNodeTable.UnLock();
			ringbar.Advanced.UnLock();
			ringbar.Sequence.UnLock();
			if (ringbar.PatternNodeTable != null)
				ringbar.PatternNodeTable.UnLock();
			this.greenPanel.Invalidate();
			ringbar.RequestRepaint();
		}

		private void PanelMove(object sender, MouseEventArgs e)
		{
			// Moves count only during a drag begun by a press and while RB is not locked.
			if (isDrag == false || RB.IsLocked == true)
				return;
			Panel p = (Panel)sender;

			if (p == greenPanel)
			{
				// dx is the mouse change since the last event; x advances so that each event
				// applies only its own step.
				if (e.X == x)
					return;
				int dx = e.X - x;
				x = e.X;
				DoAMove(dx);
			}
			else if (p == amberPanel || p == redClearance)
			{
				PanelMove(greenPanel, new MouseEventArgs(e.Button, e.Clicks, e.X + p.Location.X, e.Y + p.Location.Y, e.Delta));
			}
			else if (p == preGreenPanel)
			{
				this.PanelMove(greenPanel, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
			}
		}

		public void RequestTextUpdate()
		{
			this.greenPanel.Invalidate();
		}

		public void MoveLocation(int xOff)
		{
			// Shifts all four panels by xOff, keeping their arrangement.
			this.preGreenPanel.Location = new Point(this.preGreenPanel.Location.X + xOff, this.preGreenPanel.Location.Y);
			this.greenPanel.Location = new Point(this.greenPanel.Location.X + xOff, this.greenPanel.Location.Y);
			this.redClearance.Location = new Point(this.redClearance.Location.X + xOff, this.redClearance.Location.Y);
			this.amberPanel.Location = new Point(this.amberPanel.Location.X + xOff, this.amberPanel.Location.Y);
		}

		public void SetLocation(int xLoc, int yLoc)
		{
			Point p = new Point(xLoc, yLoc);
			this.greenPanel.Location = p;
			this.preGreenPanel.Location = p;
			// Red clearance ends at the green's right edge and amber sits just left of it: a
			// 100-pixel green at 200 with 8 pixels of red and 12 of amber puts red at 292 and
			// amber at 280.
			this.redClearance.Location = new Point(this.greenPanel.Location.X + this.greenPanel.Width - this.redClearance.Width, yLoc);
			this.amberPanel.Location = new Point(redClearance.Location.X - amberPanel.Width, yLoc);
		}

		private void Draw(object sender, PaintEventArgs e)
		{
			// Paints the label on both the green and pre-green panels; nothing is drawn until RB
			// and its basic table exist.
			if (RB == null || RB.BasicNodeTable == null)
				return;
			System.Drawing.Graphics g = e.Graphics;
			string phase;
			string seconds;

			if (IsPedPhase == true)
			{
				double max = GetMaxGreen(RB.PatternNodeTable);
				phase = "Ø" + RB.BasicNodeTable.PedPhase[PhaseNumber - 1];
				// Ped bars show the whole ped time rounded to whole seconds.
				seconds = ((int)Math.Round(max, 0, MidpointRounding.ToEven)).ToString() + "sec";
			}
			else if (RB.PatternNodeTable != null && RB.PatternNodeTable.Globals != null && RB.PatternNodeTable.Globals.cyLen > 0)
			{
				double max = Math.Round(GetMaxGreen(RB.PatternNodeTable), 0, MidpointRounding.ToEven);
				phase = "Ø" + RB.BasicNodeTable.GetSignalGroupFromPhaseNumber(PhaseNumber);
				seconds = (Math.Round(max, 1, MidpointRounding.ToEven)).ToString() + "sec";
			}
			else
			{
				// Only the green part is rounded to whole seconds and the clearance is added back
				// unrounded: Max1 20.3, Yellow 3.5 and RedClr 2 give 20 + 5.5, shown as "25.5sec".
				double max = Math.Round(GetMaxGreen(RB.PatternNodeTable) - RB.BasicNodeTable.Yellow[PhaseNumber - 1] - RB.BasicNodeTable.RedClr[PhaseNumber - 1], 0, MidpointRounding.ToEven)
					+ (RB.BasicNodeTable.Yellow[PhaseNumber - 1] + RB.BasicNodeTable.RedClr[PhaseNumber - 1]);

				phase = "Ø" + RB.BasicNodeTable.GetSignalGroupFromPhaseNumber(PhaseNumber);
				seconds = (Math.Round(max, 1, MidpointRounding.ToEven)).ToString() + "sec";
			}

			Font phaseFont = new System.Drawing.Font("Times New Roman", 8, System.Drawing.FontStyle.Bold);
			SolidBrush phaseBrush = new SolidBrush(Color.Black);
			// Text starts just past the pre-green width so it clears that part of the bar.
			PointF phasePoint = new PointF(preGreenPanel.Width + 2, 2);

			Font secFont = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Regular);
			SolidBrush secBrush = new SolidBrush(Color.Black);
			PointF secPoint = new PointF((float)(g.MeasureString(phase, phaseFont).Width + (double)phasePoint.X + 2), 2);

			if (IsPedPhase == false)
			{
				string signalGroupName = RB.BasicNodeTable.SignalGroupName[PhaseNumber - 1];
				Font signalGroupFont = new System.Drawing.Font("Times New Roman", 8, System.Drawing.FontStyle.Regular);
				SolidBrush signalGroupBrush = new SolidBrush(Color.Black);
				// Vehicle phases get the signal group name on a second line, under the seconds
				// text.
				PointF signalGroupPoint = new PointF(secPoint.X, (float)(g.MeasureString(phase, phaseFont).Height + phasePoint.Y + 2));

				g.DrawString(signalGroupName, signalGroupFont, signalGroupBrush, signalGroupPoint);
				signalGroupFont.Dispose(); signalGroupBrush.Dispose();
			}

			g.DrawString(phase, phaseFont, phaseBrush, phasePoint);
			g.DrawString(seconds, secFont, secBrush, secPoint);
			// The Graphics belongs to the paint event; only what was made here is disposed.
			phaseFont.Dispose(); phaseBrush.Dispose(); secFont.Dispose(); secBrush.Dispose();
		}

		public void DrawToBitmap(Bitmap dest)
		{
			try
			{
				// An exception stops the remaining panels and is only written to the console with
				// the phase number.
				DrawPanelToBitmap(dest, this.preGreenPanel);
				DrawPanelToBitmap(dest, this.greenPanel);
				DrawPanelToBitmap(dest, this.amberPanel);
				DrawPanelToBitmap(dest, this.redClearance);
			}
			catch
			{
				System.Console.WriteLine("Error in DrawToBitmap: " + PhaseNumber);
			}
		}

		private void DrawPanelToBitmap(Bitmap dest, Panel src)
		{
			// Panels with no area are skipped; each other panel is drawn into dest at its own
			// location.
			if (src.Width <= 0 || src.Height <= 0)
				return;
			src.DrawToBitmap(dest, new Rectangle(src.Location.X, src.Location.Y, src.Width, src.Height));
		}

		private bool isSplits()
		{
			return (rb.PatternNodeTable != null && rb.PatternNodeTable.Globals.cyLen > 0 && rb.PatternNodeTable.Coordinated[PhaseNumber - 1]);
		}
	}
}
