/*
 * Exception types for reading parameters; each keeps the IParametersSource it came from and builds
 * its message from the parameter or node name.
 */
using System;

namespace GALRINOR.Common
	{
	public class ParametersException : Exception
		{
		/// <summary>
		/// The source is kept in a private field with no accessor, while the text and any cause go
		/// to the base Exception.
		/// </summary>
		IParametersSource m_settingsImpl;
		public ParametersException(IParametersSource settingsImpl, string s) : base(s)
			{
			m_settingsImpl = settingsImpl;
			}
		public ParametersException(IParametersSource settingsImpl, string s, Exception cause) : base(s, cause)
			{
			m_settingsImpl = settingsImpl;
			}
		}
	
	public class ParametersParameterExpectedException : ParametersException
		{
		string m_paramName;
		public ParametersParameterExpectedException(IParametersSource impl, string paramName)
			: base(impl, "Parameter expected : [" + paramName + "]")
			{
			m_paramName = paramName;
			}
		}
	
	public class ParametersNodeNotFoundException : ParametersException
		{
		string m_nodeName;
		/// <summary>
		/// The message uses the same "Parameter expected" wording as
		/// ParametersParameterExpectedException, so only the type tells the two apart.
		/// </summary>
		public ParametersNodeNotFoundException(IParametersSource impl, string paramName)
			: base(impl, "Parameter expected : [" + paramName + "]")
			{
			m_nodeName = paramName;
			}
		}
	
	public class ParametersChildNodesNotFoundException : ParametersException
		{
		string m_childNodeName;
		public ParametersChildNodesNotFoundException(IParametersSource impl, string paramName)
			: base(impl, "Parameter nodes expected : [" + paramName + "]")
			{
			m_childNodeName = paramName;
			}
		}
	
	public class ParametersInvalidParameterException : ParametersException
		{
		string m_paramName;
		string m_paramValue;
		/// <summary>
		/// For name Port and value abc the message reads "The value of parameter [Port] is invalid
		/// : [abc]", and cause becomes the InnerException.
		/// </summary>
		public ParametersInvalidParameterException(IParametersSource impl, string paramName, string paramValue, Exception cause)
			: base(impl, "The value of parameter [" + paramName + "] is invalid : [" + paramValue  + "]", cause)
			{
			m_paramName = paramName;
			m_paramValue = paramValue;
			}
		}
	}
