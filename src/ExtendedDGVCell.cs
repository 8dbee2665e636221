using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// A text cell that shows the items chosen in its drop-down list, comma separated: "2,6".
    /// </summary>
    public class ExtendedDGVCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// The items the cell shows.
        /// </summary>
        public List<object> GetSelected()
        {
            List<object> sel = new List<object>();
            if (Value != null)
            {
                foreach (string s in Value.ToString().Split(','))
                {
                    if (s.Trim().Length > 0)
                        sel.Add(s.Trim());
                }
            }
            return sel;
        }

        /// <summary>
        /// Shows the chosen items, in list order.
        /// </summary>
        public void SetSelected(ListBox.SelectedObjectCollection selected, ListBox.ObjectCollection items)
        {
            List<string> vals = new List<string>();
            foreach (object o in items)
            {
                if (selected.Contains(o))
                    vals.Add(o.ToString());
            }
            Value = String.Join(",", vals.ToArray());
        }

        /// <summary>
        /// Shows the one chosen item of a single-choice list.
        /// </summary>
        public void SetTextSelected(ListBox.SelectedObjectCollection selected, ListBox.ObjectCollection items)
        {
            Value = (selected.Count > 0) ? selected[0].ToString() : "";
        }

        /// <summary>
        /// Slot index changed its number from oldSG to newSG: the cell follows, shows "D" plus the
        /// slot for -1 and drops the group for 0.
        /// </summary>
        public void validate(int oldSG, int newSG, int index)
        {
            List<string> vals = new List<string>();
            foreach (object o in GetSelected())
            {
                string s = o.ToString();
                if ((oldSG != 0 && s == "" + oldSG) || s == "D" + (index + 1))
                {
                    if (newSG > 0)
                        s = "" + newSG;
                    else if (newSG == -1)
                        s = "D" + (index + 1);
                    else
                        continue;
                }
                vals.Add(s);
            }
            Value = String.Join(",", vals.ToArray());
        }
    }
}
