/*
 * Builds a readable C#-style name for a reflected type, recursively prefixing declaring types and
 * rendering generic arguments inside angle brackets.
 */
using System;

namespace MoNo.Studio {
  internal static class TypeName {
    internal static string GetTypeName(Type t) {
      string prefix = t.IsNested && !t.IsGenericParameter ? GetTypeName(t.DeclaringType) + "." : "";
      if (t.IsGenericType) {
        // Strips the arity suffix, so "Dictionary`2" becomes "Dictionary".
        string baseName = t.Name.IndexOf('`') < 0 ? t.Name : t.Name.Substring(0, t.Name.IndexOf('`'));
        Type[] genericArguments = t.GetGenericArguments();
        string[] argumentNames = new string[genericArguments.Length];
        for (int i = 0; i < genericArguments.Length; i++) {
          argumentNames[i] = GetTypeName(genericArguments[i]);
        }
        string genericArgsString = string.Join(", ", argumentNames);
        // For example, Dictionary<string, int> yields "Dictionary<String, Int32>".
        return string.Format("{0}{1}<{2}>", prefix, baseName, genericArgsString);
      }
      return prefix + t.Name;
    }
  }
}
