/*
 * Finds a display name for the application: the product attribute of the assembly that defines the
 * main window's type, else the entry assembly's simple name, else an empty string. Exceptions in
 * either lookup are swallowed.
 */
using System.Reflection;
using System.Windows;

namespace DevExpress.Xpf.Scheduling.Internal {
	static class XpfSchedulerUtils {
		public static string GetApplicationName() {
			string result = "";
			try {
				if (Application.Current != null && Application.Current.MainWindow != null) {
					object[] attributes = Application.Current.MainWindow.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), true);
					if (attributes.Length > 0)
						result = ((AssemblyProductAttribute)attributes[0]).Product;
				}
			}
			catch {
			}
			// An empty product name also moves on to the entry assembly.
			if (result.Length == 0) {
				try {
					Assembly assembly = Assembly.GetEntryAssembly();
					if (assembly != null)
						result = assembly.GetName().Name;
				}
				catch {
				}
			}
			return result;
		}
	}
}
