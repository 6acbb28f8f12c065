using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Pelrira.Util {

	/// <summary>
	/// バージョンによらずデシリアライズ出来るようにする。
	/// </summary>
	internal sealed class VersionConfigToNamespaceAssemblyObjectBinder : SerializationBinder {
		/// <summary>
		/// Every type resolves against the executing assembly whatever name was recorded, so other
		/// builds' data deserializes; an absent type gives null.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName) {
			var currentAssembly = Assembly.GetExecutingAssembly().FullName;

			// In this case we are always using the current assembly
			if (currentAssembly != assemblyName) {
				assemblyName = assemblyName.Replace(assemblyName, currentAssembly);
			}
			// Get the type using the typeName and assemblyName
			return Type.GetType(String.Format("{0},{1}", 
				typeName, 
				currentAssembly));
		}
	}


}
