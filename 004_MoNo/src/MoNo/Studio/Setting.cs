using System;
using System.Reflection;
using Microsoft.FSharp.Core;

namespace MoNo.Studio
{
  internal static class Setting
  {
    /// <summary>
    /// The folder for the assembly's settings: the special folder, then the company and the
    /// product named by the assembly's attributes. A missing company is left out; a missing
    /// product gives the assembly's name.
    /// </summary>
    internal static string makePath(Environment.SpecialFolder folder, Assembly asm)
    {
      string company = Operators.DefaultArg<string>(OptionModule.Map<AssemblyCompanyAttribute, string>(new CompanyNameSelector(), tryGetAttribute<AssemblyCompanyAttribute>(asm)), "");
      string product = Operators.DefaultArg<string>(OptionModule.Map<AssemblyProductAttribute, string>(new ProductNameSelector(), tryGetAttribute<AssemblyProductAttribute>(asm)), asm.GetName().Name);
      return System.IO.Path.Combine(Environment.GetFolderPath(folder), company, product);
    }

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
