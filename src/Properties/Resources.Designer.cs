namespace Resto.Front.Api.GlobalPayPlugin.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCode()]
	[global::System.Runtime.CompilerServices.CompilerGenerated()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new global::System.Resources.ResourceManager("Resto.Front.Api.GlobalPayPlugin.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static string CannotOpenPort
		{
			get
			{
				return ResourceManager.GetString("CannotOpenPort");
			}
		}

		internal static string WrongParameter
		{
			get
			{
				return ResourceManager.GetString("WrongParameter");
			}
		}

		internal static string None
		{
			get
			{
				return ResourceManager.GetString("None");
			}
		}

		internal static string PortNotOpen
		{
			get
			{
				return ResourceManager.GetString("PortNotOpen");
			}
		}

		internal static string CorruptedData
		{
			get
			{
				return ResourceManager.GetString("CorruptedData");
			}
		}

		internal static string SendFailed
		{
			get
			{
				return ResourceManager.GetString("SendFailed");
			}
		}

		internal static string SendAborted
		{
			get
			{
				return ResourceManager.GetString("SendAborted");
			}
		}

		internal static string ReceiveFailed
		{
			get
			{
				return ResourceManager.GetString("ReceiveFailed");
			}
		}

		internal static string TimeoutError
		{
			get
			{
				return ResourceManager.GetString("TimeoutError");
			}
		}
	}
}
