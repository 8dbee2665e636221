/*
 * Models a vertical divider drawn over a stack of rings. It keeps a horizontal span for mouse hit
 * tests and draws a blue line whose height follows how many rings hold data in the shared
 * RingBarrier's sequence.
 */
using System.Windows.Forms;
using System.Drawing;

namespace RenreTor
{
    public class Barrier
    {
        public int Number, StartLocationX, EndLocationX, Max, EndLocationY;
        RingBarrier RB;
        public Barrier(int xLoc, int xLoc2, int yLoc2, int barNum, RingBarrier rb)
        {
            StartLocationX = xLoc;
            EndLocationX = xLoc2;
            EndLocationY = yLoc2;
            Number = barNum;
            RB = rb;
        }

        /// <summary>
        /// Finds the highest ring number that has a positive cell in any of its 16 columns, and
        /// ends the line at the bottom of that ring. For example, if rings 0 to 2 exist and data
        /// reaches only ring 1, max is 1 and the height is 2 × RingHeight. With no sequence or no
        /// positive cell, max stays -1 and the height is 0.
        /// </summary>
        public void SynchYEndLocation()
        {
            int max = -1;
            foreach (Ring r in RB.RingList)
            {
                if (r.Number >= max)
                {
                    for (int i = 0; i < 16; i++)
                    {
                        if (RB.Sequence != null)
                        {
                            int v = 0;
                            RB.Sequence.getCell(r.Number, i, ref v);
                            if (v > 0)
                            {
                                max = r.Number;
                                i = 16; // break
                            }
                        }
                    }
                }
            }
            EndLocationY = (max + 1) * RB.RingHeight;
        }

        public void Draw(Panel p, Graphics g)
        {
            Pen line = new Pen(Color.Blue, 1);
            g.DrawLine(line, new Point(EndLocationX, 0), new Point(EndLocationX, EndLocationY));
            line.Dispose();
        }

        public bool SelectBarrierByMPos(int mPosX)
        {
            // Both ends of the span count as hits.
            if (mPosX >= StartLocationX && mPosX <= EndLocationX)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
