using System;
using System.Reflection;
using Microsoft.FSharp.Core;

namespace MoNo.Studio
{
  internal static class Setting
  {
    internal static FSharpOption<T> tryGetAttribute<T>(Assembly asm) where T : Attribute
    {
      // Returns the single attribute of type T on the assembly, or null when there is none.
      Attribute attr = Attribute.GetCustomAttribute(asm, typeof(T));
      T found = attr as T;
      if (found == null)
      {
        // A null reference is how F# represents None for an option.
        return null;
      }
      return FSharpOption<T>.Some(found);
    }

    internal class CompanyNameSelector : FSharpFunc<AssemblyCompanyAttribute, string>
    {
      internal CompanyNameSelector()
      {
      }

      /// <summary>
      /// Used with the option returned by tryGetAttribute, so this only runs when the attribute is
      /// present.
      /// </summary>
      public override string Invoke(AssemblyCompanyAttribute atr)
      {
        return atr.Company;
      }
    }

    internal class ProductNameSelector : FSharpFunc<AssemblyProductAttribute, string>
    {
      internal ProductNameSelector()
      {
      }

      public override string Invoke(AssemblyProductAttribute atr)
      {
        return atr.Product;
      }
    }
  }
}
