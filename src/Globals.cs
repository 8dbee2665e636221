/*
 * Holds two global settings, shown read-only under the "Globals" category in a property grid, and
 * reset() restores both to fixed values.
 */
using System.ComponentModel;

namespace RenreTor
{
	[DefaultPropertyAttribute("Globals")]
	public class Globals
	{
		private TransitionMode trans;
		private Reference offRef = Reference.LeadGreen;
		
		[CategoryAttribute("Globals")]
		[ReadOnlyAttribute(true)]
		public TransitionMode TransitionMode
		{
			get{return trans;}
			set{trans = value;}
		}
		[CategoryAttribute("Globals")]
		[ReadOnlyAttribute(true)]
		public Reference OffsetReference
		{
			get {return offRef;}
			set {offRef = value;}
		}
		public void reset()
		{
			// A new instance starts with the enum's zero value, which need not be Best.
			trans = TransitionMode.Best;
			offRef = Reference.LeadGreen;
		}
	}
}
