using System;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Throws the exceptions of wrong arguments.
	/// </summary>
	static class Exceptions {
		public static void ThrowArgumentException(string parameterName, object value) {
			throw new ArgumentException(string.Format("The value '{0}' is not valid here.", value), parameterName);
		}
	}
}
