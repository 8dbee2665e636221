/*
 * Scrolls a panel's vertical scroll bar with the mouse wheel while the focus is inside that panel,
 * working as a message filter that sees messages before they are dispatched. PreFilterMessage
 * returns true for a wheel message it handles, so the message goes no further, and false
 * otherwise, so the message is handled as usual.
 */
using System;
using System.Windows.Forms;


namespace RenreTor
{
    public class MouseWheelFilter : IMessageFilter
    {
        protected VScrollBar obj;
        protected Panel pObj;
        protected int WM_MOUSEWHEEL = 0x020A;

        public MouseWheelFilter(VScrollBar baseObj, Panel basePnl)
        {
            obj = baseObj;
            pObj = basePnl;
        }


        public virtual bool PreFilterMessage(ref Message m)
        {
            // With no scroll bar, a hidden bar or no panel, no message is filtered.
            if (obj == null || !obj.Visible || pObj == null)
                return false;

            // Kept so the catch can put the bar back where it was if a step fails.
            int value = obj.Value;
            try
            {
                // Focus counts when it is on the panel, on one of its children or on one of their
                // children; deeper controls are not checked.
                if (!pObj.Focused)
                {
                    bool focused = false;
                    for (int i = 0; i < pObj.Controls.Count; ++i)
                    {
                        if (pObj.Controls[i] != null)
                        {
                            if (pObj.Controls[i].Focused)
                            {
                                focused = true;
                                break;
                            }
                            else
                            {
                                for (int j = 0; j < pObj.Controls[i].Controls.Count; ++j)
                                {
                                    if (pObj.Controls[i].Controls[j] != null && pObj.Controls[i].Controls[j].Focused)
                                    {
                                        focused = true;
                                        // Setting both counters to their limits ends both loops.
                                        j = pObj.Controls[i].Controls.Count;
                                        i = pObj.Controls.Count;

                                    }
                                }
                            }
                        }
                    }
                    if (!focused)
                        return false;
                }

                if (m.Msg == WM_MOUSEWHEEL)
                {
                    // In a 64-bit process a wheel-down WParam arrives zero-extended, which ToInt32
                    // refuses; its low 32 bits keep the sign.
                    int lines = (int)m.WParam.ToInt64();
                    // A zero value is swallowed, so the division below never sees zero.
                    if (lines == 0)
                        return true;
                    int linesNum = SystemInformation.MouseWheelScrollLines;

                    // lines / Math.Abs(lines) is only the sign, so one message moves one step
                    // whatever its size: with SmallChange 5 and 3 lines per notch, wheel-up takes
                    // Value from 40 to 25.
                    int val = obj.Value - lines / Math.Abs(lines) * obj.SmallChange * linesNum;
                    // Maximum - LargeChange is the highest Value a user reaches on the bar, so the
                    // wheel stops there as well.
                    int maxVal = obj.Maximum - obj.LargeChange;
                    if (val > maxVal)
                        val = maxVal;
                    if (val < obj.Minimum)
                        val = obj.Minimum;
                    obj.Value = val;
                    return true;
                }
            }
            catch
            {
                try { obj.Value = value; }
                catch { }
                return false;
            }
            return false;
        }
    }
}
