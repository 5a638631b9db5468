/*
 * Marker attribute with no members, allowed only on properties.
 */
namespace Belveren.Util {
  using System;

  [AttributeUsage(AttributeTargets.Property)]
  public class DoNotAutoTestAttribute : Attribute {
  }
}
