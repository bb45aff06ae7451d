/*
 * Applies an optional PropertySource to a WPF dependency property. applyTo does nothing for None
 * and otherwise hands the source to a PropertyApplier, which switches on the union tag. A plain
 * value is set directly, a reactive value is bound through its Val property, and a binding value
 * is bound to its own source and path. Any other tag clears the property.
 */
namespace MoNo.Wpf {
  using MoNo.Graphics;
  using Microsoft.FSharp.Core;
  using System;
  using System.Windows;
  using System.Windows.Data;
  using System.Windows.Media.Media3D;
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class PropertySource {
    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static void applyTo<a>(DependencyObject dst,
      DependencyProperty property, FSharpOption<PropertySource<a>> src) {
      OptionModule.Iterate<PropertySource<a>>(
        new PropertyApplier<a>(dst, property), src);
    }
    [Serializable]
    internal class PropertyApplier<a> : FSharpFunc<PropertySource<a>, Unit> {
      public DependencyObject dst;
      public DependencyProperty property;
      internal PropertyApplier(DependencyObject dst, DependencyProperty property) {
        this.dst = dst;
        this.property = property;
      }
      /// <summary>
      /// Tag 0 and any tag above 3 reach ClearValue at the end, which removes any local value or
      /// binding. So a None leaves the property as it was, while a tag-0 source resets it.
      /// </summary>
      public override Unit Invoke(PropertySource<a> _arg1) {
        switch (_arg1.Tag) {
          case 0:
            break;
          case 1: {
            PropertySource<a>.JustValue justValue =
              (PropertySource<a>.JustValue)_arg1;
            a obj = justValue.item;
            this.dst.SetValue(this.property, (object)obj);
            return null;
          }
          case 2: {
            PropertySource<a>.ReactiveValue reactiveValue =
              (PropertySource<a>.ReactiveValue)_arg1;
            IReactive<a> ireactive = reactiveValue.item;
            DependencyObject dependencyObject = this.dst;
            DependencyProperty dependencyProperty = this.property;
            // The path is the literal Val, so the reactive object needs a property of that name
            // for the binding to resolve; binding mode and converter stay at their defaults.
            Binding binding = new Binding("Val");
            binding.Source = ireactive;
            BindingOperations.SetBinding(dependencyObject, dependencyProperty,
              binding);
            return null;
          }
          case 3: {
            PropertySource<a>.BindingValue bindingValue =
              (PropertySource<a>.BindingValue)_arg1;
            object src = bindingValue._src;
            string path = bindingValue._path;
            DependencyObject dependencyObject = this.dst;
            DependencyProperty dependencyProperty = this.property;
            // Both path and source come from the union case, so any object and property path can
            // drive the dependency property.
            Binding binding = new Binding(path);
            binding.Source = src;
            BindingOperations.SetBinding(dependencyObject, dependencyProperty,
              binding);
            return null;
          }
        }
        this.dst.ClearValue(this.property);
        return null;
      }
    }
  }
}
