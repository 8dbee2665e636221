using System.ComponentModel;

namespace RenreTor
{
    /// <summary>
    /// One pattern's global values, edited in the property grid. A cycle length of 0 means the
    /// pattern runs free.
    /// </summary>
    [DefaultPropertyAttribute("CycleLength")]
    public class PatternGlobal
    {
        private string cycleLength;
        private string offset;
        private MaxGreenMode maxGreen;
        private PedPermissiveMode pedPerm;
        private forceOffMode forceOffs;
        private forceOffMode permissives;

        /// <summary>
        /// Neither argument is kept; VarsPattern passes 0 and null.
        /// </summary>
        /// <param name="patternNumber">number of the owning pattern</param>
        /// <param name="owner">object that owns the pattern, or null</param>
        public PatternGlobal(int patternNumber, object owner)
        {
            reset();
        }

        [CategoryAttribute("Pattern Globals")]
        public string CycleLength
        {
            get { return cycleLength; }
            set { cycleLength = value; }
        }

        [CategoryAttribute("Pattern Globals")]
        public string Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        [CategoryAttribute("Pattern Globals")]
        public MaxGreenMode MaxGreenMode
        {
            get { return maxGreen; }
            set { maxGreen = value; }
        }

        [CategoryAttribute("Pattern Globals")]
        public PedPermissiveMode PedPermMode
        {
            get { return pedPerm; }
            set { pedPerm = value; }
        }

        [CategoryAttribute("Pattern Globals")]
        public forceOffMode ExplicitForceOffs
        {
            get { return forceOffs; }
            set { forceOffs = value; }
        }

        [CategoryAttribute("Pattern Globals")]
        public forceOffMode ExplicitPermissives
        {
            get { return permissives; }
            set { permissives = value; }
        }

        /// <summary>
        /// CycleLength as a number, 0 when it does not parse.
        /// </summary>
        [BrowsableAttribute(false)]
        public int cyLen
        {
            get
            {
                int len;
                return int.TryParse(cycleLength, out len) ? len : 0;
            }
        }

        /// <summary>
        /// Restores the defaults: cycle length and offset "0", Max1, Yield and both explicit modes
        /// Off.
        /// </summary>
        public void reset()
        {
            cycleLength = "0";
            offset = "0";
            maxGreen = MaxGreenMode.Max1;
            pedPerm = PedPermissiveMode.Yield;
            forceOffs = forceOffMode.Off;
            permissives = forceOffMode.Off;
        }
    }
}
