/*
 * Base class whose clear, read and write hooks do nothing until overridden; the pattern-list read
 * overload falls back to the plain read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RenreTor
{
	public class Vars
	{
		public virtual void clear() { }
		public virtual void readFromFile(Reader reader) { }
		public virtual void readFromFile(Reader reader, List<VarsPattern> pList) { readFromFile(reader); }
		public virtual bool writeToFile(Writer writer) { return true; }
		/// <summary>
		/// Pads values with all-false arrays up to ListSize entries and never removes any, so a
		/// longer list stays unchanged.
		/// </summary>
		protected void fillList(ref List<bool[]> values, int ListSize, int arraySize)
		{
			while (values.Count < ListSize)
			{
				values.Add(new bool[arraySize]);
			}
		}
	}
}
