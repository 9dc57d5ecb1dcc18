/*
 * Abstract base that gives model objects an integer ID only subclasses can set.
 */
using System;

namespace ZENVAFEN.VALRILOR.Model.Objects
{
    public abstract class Object
	{
		public int ID { get; protected set; }

		protected Object() {}
	}
}
