using System;

namespace RenreTor
{
    /// <summary>
    /// SC communication channels stored as parallel arrays of sixteen entries. The same index
    /// refers to the same channel across all four arrays.
    /// </summary>
    public class VarsSCCommunication : Vars
    {
        private int[] channelNum;
        private int[] connectTo;
        private int[] inOut;
        private int[] index;

        public VarsSCCommunication()
        {
            channelNum = new int[16];
            connectTo = new int[16];
            inOut = new int[16];
            index = new int[16];
        }

        /// <summary>
        /// Arrays are cloned, so later edits to src do not reach this copy.
        /// </summary>
        public void Copy(VarsSCCommunication src)
        {
            channelNum = (int[])src.ChannelNumber.Clone();
            connectTo = (int[])src.ConnectTo.Clone();
            inOut = (int[])src.InOut.Clone();
            index = (int[])src.Index.Clone();
        }

        public int[] ChannelNumber
        {
            set { channelNum = value; }
            get { return channelNum; }
        }

        public int[] ConnectTo
        {
            set { connectTo = value; }
            get { return connectTo; }
        }

        /// <summary>
        /// 0 for In, 1 for Out.
        /// </summary>
        public int[] InOut
        {
            set { inOut = value; }
            get { return inOut; }
        }

        public int[] Index
        {
            set { index = value; }
            get { return index; }
        }

        public override void readFromFile(Reader reader)
        {
            clear();
            reader.read(this);
        }

        public override bool writeToFile(Writer writer)
        {
            writer.write(this);
            return true;
        }

        public override void clear()
        {
            Array.Clear(channelNum, 0, channelNum.Length);
            Array.Clear(connectTo, 0, connectTo.Length);
            Array.Clear(inOut, 0, inOut.Length);
            Array.Clear(index, 0, index.Length);
        }
    }
}
