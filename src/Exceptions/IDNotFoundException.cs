/*
 * Bare exception type with only a parameterless constructor and no added data.
 */
using System;

namespace ZENVAFEN.VALRILOR.Model.Exceptions
{
	public class IDNotFoundException : Exception
	{
		public IDNotFoundException() : base()
		{}
	}
}
