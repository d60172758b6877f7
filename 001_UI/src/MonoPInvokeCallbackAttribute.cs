/*
 * Attribute for marking native callbacks; its constructor ignores the given type.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
  public MonoPInvokeCallbackAttribute(Type type) {}
}
