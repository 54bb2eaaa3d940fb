// Stand-in for the maker's base library ZwBase: the exception types that ZwSybleConfiger throws.
using System;

namespace ZwBase
{
	public enum FaultLevel
	{
		DefaultLevel
	}

	/// <summary>
	/// An exception that names the class and method where the fault was found.
	/// </summary>
	public class ZwException : Exception
	{
		public ZwException(string className, string method, string description, FaultLevel level)
			: base(string.Format("{0}.{1}: {2}", className, method, description))
		{
			Description = description;
		}

		public string Description { get; private set; }
	}

	public class InputStreamException : ZwException
	{
		public InputStreamException(string className, string method, string description)
			: base(className, method, description, FaultLevel.DefaultLevel) { }
	}

	public class FileNotExistsException : ZwException
	{
		public FileNotExistsException(string className, string method, string description)
			: base(className, method, description, FaultLevel.DefaultLevel) { }
	}

	public class LogicalException : ZwException
	{
		public LogicalException(string className, string method, string description)
			: base(className, method, description, FaultLevel.DefaultLevel) { }
	}

	public class IllogicalOperationException : ZwException
	{
		public IllogicalOperationException(string className, string method, string description)
			: base(className, method, description, FaultLevel.DefaultLevel) { }
	}

	public class InvalidArgException : ZwException
	{
		public InvalidArgException(string className, string method, string description)
			: base(className, method, description, FaultLevel.DefaultLevel) { }
	}
}
