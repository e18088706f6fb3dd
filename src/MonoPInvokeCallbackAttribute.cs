/*
 * Attribute whose constructor takes a Type and keeps no state.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute {

	public MonoPInvokeCallbackAttribute(Type type)
	{
	}

}
