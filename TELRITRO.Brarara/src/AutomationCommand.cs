/*
 * Abstract generic base for automation commands: holds one typed parameter, set by constructor or
 * property, and leaves execution and stream serialization to subclasses.
 */
using System;
using System.IO;


namespace TELRITRO.Brarara
{
	[Serializable]
	public abstract class AutomationCommand<T> : IAutomationCommand
	{
		private T _Parameter;

		public T Parameter
		{
			get
			{
				return _Parameter;
			}
			set
			{
				_Parameter = value;
			}
		}

		public AutomationCommand()
		{
		}

		public AutomationCommand(T parameter)
		{
			Parameter = parameter;
		}

		public abstract bool Execute();

		public abstract void Serialize(Stream stream);

		public abstract void DeSerialize(Stream stream);
	}
}
