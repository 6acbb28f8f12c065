/*
 * Holds serializable snapshots of designer objects. ObjIndex records an object's name, index and
 * selection, ClipObjs bundles an array of each object kind with a programName tag, and UndoObjs
 * adds the owning DesignForm and the selected entries.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Pelrira.Reports.Designer {
	[Serializable()]
	class ObjIndexBase {
		internal string Name;
		internal string ObjName;
		internal int Index;
		internal bool Selected;
		/// <summary>
		/// Returning Name makes any list that calls ToString show it.
		/// </summary>
		public override string ToString() {
			return this.Name;
		}
	}
	[Serializable()]
	class ObjIndex : ObjIndexBase {
		internal ObjIndex Clone() { return (ObjIndex)this.MemberwiseClone(); }
	}

	[Serializable()]
	public class ClipObjs {
		internal ObjIndex[] ois;
		internal Field[] fis;
		internal Line[] lis;
		internal Square[] sqs;
		internal Circle[] cis;
		internal Gazo[] gas;
		internal Barcode[] bas;
		internal ArtText[] ats;
		public string programName = "Reports.net";
	}

	class BaseUndoObjs {
		internal DesignForm df;
		internal ObjIndex[] ois;
		internal ObjIndex[] selOis;
		internal Field[] fis;
		internal Line[] lis;
		internal Square[] sqs;
		internal Circle[] cis;
		internal Gazo[] gas;
		internal Barcode[] bas;
		internal ArtText[] ats;
	}
	class UndoObjs : BaseUndoObjs {
		/// <summary>
		/// Shallow copy: the arrays are shared with the original, not duplicated.
		/// </summary>
		internal UndoObjs Clone() { return (UndoObjs)this.MemberwiseClone(); }
	}
}
