namespace Belveren.Util {
	using System;

	/// <summary>
	/// Util to set the ResourceManager path on an assembly at runtime.
	/// 
	/// The default backing field for the Resource class has this incorrectly set because it is named 'Resources' instead of 'Resource'
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public class ResourceManagerNameAttribute : Attribute {
		/// <summary>
		/// Stays null when the parameterless constructor is used and the Name setter is never
		/// called.
		/// </summary>
		private string name;

		public ResourceManagerNameAttribute() {
		}

		/// <summary>
		/// Sets the ResourceManager name so resources can be found under an assembly-level name
		/// that differs from the default.
		/// </summary>
		public ResourceManagerNameAttribute(string name) {
			this.name = name;
		}

		public string Name {
			get { return name; }
			set { name = value; }
		}
	}
}
