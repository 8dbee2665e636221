using System;
using System.Windows.Forms;
using System.Drawing;

namespace RenreTor
{
	/// <summary>
	/// Horizontal band of the ring and barrier diagram, between StartLocation and EndLocation.
	/// </summary>
	public class Ring
	{
		public int Number;
		public int StartLocation;
		public int EndLocation;

		private RingBarrier RB;

		public Ring(int yLoc, int yLoc2, int ringNum, RingBarrier rb)
		{
			StartLocation=yLoc;
			EndLocation=yLoc2;
			Number = ringNum;
			RB = rb;
		}

		public void Draw(Panel p, Graphics g)
		{
			Pen line = new Pen(Color.Blue, 1);
			// Only the bottom edge is drawn, across the full panel width.
			g.DrawLine(line, new Point(0, EndLocation), new Point(p.Width, EndLocation));
			line.Dispose();
		}

		/// <summary>
		/// Returns whether the specified vertical position lies within this ring's range.
		/// </summary>
		public Boolean SelectRingByMPos(int mPosY)
		{
            // Both ends are inclusive, so a y position on a shared edge belongs to both adjacent
            // rings.
            return (mPosY >= StartLocation && mPosY <= EndLocation);
		}

	}
}
