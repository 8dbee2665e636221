/*
 * Draws text, lines and boxes for a printout that spans several pages. Each method drops anything
 * that starts above the caller-set top and checks the item's bottom edge against the page's clip
 * bottom. The bool results are true only when an item starts above the clip bottom but would end
 * below it. pageNum goes back to 0 each time printing begins.
 */
using System.Drawing.Printing;

using System.Drawing;

//class for printing an rbc over several pages 
namespace RenreTor
{
    public class PrintDocumentExt: PrintDocument
    {
        public float Offset =0;
        public float top = 0;
        public int pageNum = 0;
        protected override void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            pageNum =0;
        }
        /// <summary>
        /// Example: with a clip bottom of 1000, row 990 and a font height of 15, the text would end
        /// at 1005. That is more than 1000, so the method returns true without drawing. Row 1000
        /// fails the first test and returns false.
        /// </summary>
        public bool DrawText(string str, float row, float column,Graphics g,Font f)
        {
            if (row < g.ClipBounds.Bottom)
            {
                if ((row + f.Height) > g.ClipBounds.Bottom)
                {
                    return true;
                }
            }
            // Items that start above top or end past the bottom are skipped, and the method
            // reports false.
            if (row < top || (row + f.Height) > g.ClipBounds.Bottom)
                return false;
            g.DrawString(str, f, Brushes.Black, column, row);
            return false;
        }
        /// <summary>
        /// Never reports overflow and has no bottom check. It skips lines wholly above top and
        /// moves any endpoint above top down to top.
        /// </summary>
        public bool DrawLine(Point p1, Point p2, Graphics g)
        {
            if (p1.Y < top && p2.Y < top)
                return false;
            if (p1.Y < top)
                p1.Y = (int)top;
            if (p2.Y < top)
                p2.Y = (int)top;
            g.DrawLine(Pens.Black, p1, p2);
            return false;
        }
        public bool FillRectangle(float row, int column, int width, int height, Graphics g)
        {
            if (row < g.ClipBounds.Bottom)
            {
                if ((row + height) > g.ClipBounds.Bottom)
                {
                    return true;
                }
            }
            if (row < top || (row + height) > g.ClipBounds.Bottom)
                return false;
            g.FillRectangle(Brushes.Black, new Rectangle(column, (int)row, 10,10));
            return false;
        }
        /// <summary>
        /// Uses the same tests as DrawRectangle but returns nothing, so an item straddling the
        /// bottom is skipped without telling the caller.
        /// </summary>
        public void ShadeRectangle(float row, int column, int width, int height, Graphics g)
        {
            if (row < g.ClipBounds.Bottom )
            {
                if ((row + height) > g.ClipBounds.Bottom)
                {
                    return;
                }
            }
            if (row < top || (row + height) > g.ClipBounds.Bottom)
                return;
            g.FillRectangle(Brushes.LightGray, new Rectangle(column, (int)row, width, height));

        }
        public bool DrawRectangle(float row, int column, int width, int height, Graphics g)
        {

            if (row < g.ClipBounds.Bottom)
            {
                if ((row + height) > g.ClipBounds.Bottom)
                {
                    return true;
                }
            }
            if (row < top || (row + height) > g.ClipBounds.Bottom)
                return false;
            g.DrawRectangle(Pens.Black, new Rectangle(column, (int)row, width, height));
            return false;
        }
    }
}
