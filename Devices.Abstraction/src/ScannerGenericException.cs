/*
 * Exception that carries only a message; it has no constructor taking an inner exception.
 */
using System;
using System.Timers;

using GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events;

namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
	public class ScannerGenericException : Exception
	{
		public ScannerGenericException(string sMsg)
			: base(sMsg)
		{
		}
	}
}
