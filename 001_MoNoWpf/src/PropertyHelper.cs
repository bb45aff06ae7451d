/*
 * Wraps WPF dependency-property registration so the owner type comes from the class parameter and
 * the value type from each method's type argument. Each Register, RegisterReadOnly and
 * RegisterAttached overload builds a Metadata<TProperty> from the defaults, flags and handler it
 * is given. It then calls the matching DependencyProperty method with typeof(TProperty) and
 * typeof(TOwner). Expression overloads first turn the lambda into a name through
 * NotifyPropertyChanged.GetPropertyNameFromExpression and then forward to the string overloads.
 * Typed change handlers reach WPF inside a PropertyChangedCallback that casts the sender to TOwner
 * and repackages the arguments as ChangedEventArgs.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using MoNo.Core;

namespace MoNo.Wpf
{
  public static class PropertyHelper<TOwner> where TOwner : DependencyObject
  {
    /// <summary>
    /// Typed view of DependencyPropertyChangedEventArgs that is handed to ChangedEventHandler.
    /// Being a struct, it is passed to each handler by value.
    /// </summary>
    public struct ChangedEventArgs<TProperty>
    {
      public DependencyProperty Property { get; private set; }
      public TProperty OldValue { get; private set; }
      public TProperty NewValue { get; private set; }

      public bool HasOldValue { get; private set; }
      public bool HasNewValue { get; private set; }

      public ChangedEventArgs(DependencyPropertyChangedEventArgs e)
        : this()
      {
        Property = e.Property;

        // A null value leaves its flag false and the typed property at default(TProperty), so a
        // handler must check HasOldValue or HasNewValue to tell null apart from a real zero or
        // false. A non-null value of another type makes the cast throw InvalidCastException.
        HasOldValue = e.OldValue != null;
        HasNewValue = e.NewValue != null;

        if (HasOldValue) OldValue = (TProperty)e.OldValue;
        if (HasNewValue) NewValue = (TProperty)e.NewValue;
      }
    }

    /// <summary>
    /// Metadata whose default value, when one is given, is typed as TProperty, so the boxed default
    /// matches the registered property type that DependencyProperty.Register checks it against.
    /// </summary>
    public class Metadata<TProperty> : FrameworkPropertyMetadata
    {
      public Metadata() { }
      public Metadata(TProperty defaultValue)
        : base(defaultValue) { }
      /// <summary>
      /// Each handler overload wraps onChanged in a new callback that casts the sender to TOwner
      /// before calling it. A sender of an unrelated type makes that cast throw.
      /// </summary>
      public Metadata(ChangedEventHandler<TProperty> onChanged)
        : base(new PropertyChangedCallback(
            (sender, e) 
              => onChanged((TOwner)sender, new ChangedEventArgs<TProperty>(e))
          )) { }
      public Metadata(TProperty defaultValue, ChangedEventHandler<TProperty> onChanged)
        : base(defaultValue, new PropertyChangedCallback(
            (sender, e) 
              => onChanged((TOwner)sender, new ChangedEventArgs<TProperty>(e))
          )) { }
      /// <summary>
      /// Flags such as AffectsRender or BindsTwoWayByDefault are passed straight to
      /// FrameworkPropertyMetadata.
      /// </summary>
      public Metadata(TProperty defaultValue, FrameworkPropertyMetadataOptions flags) 
        : base(defaultValue, flags) { }
      public Metadata(TProperty defaultValue, FrameworkPropertyMetadataOptions flags, ChangedEventHandler<TProperty> onChanged)
        : base(defaultValue, flags, new PropertyChangedCallback(
            (sender, e) 
              => onChanged((TOwner)sender, new ChangedEventArgs<TProperty>(e))
          )) { }
    }
    /// <summary>
    /// Handler signature: the owning object, already cast to TOwner, plus the typed old and new
    /// values.
    /// </summary>
    public delegate void ChangedEventHandler<TProperty>(TOwner sender, ChangedEventArgs<TProperty> e);

    /// <summary>
    /// The returned string becomes the registered property name for every expression overload.
    /// </summary>
    private static String ToPropertyName(LambdaExpression lambda)
    {
      return NotifyPropertyChanged.GetPropertyNameFromExpression(lambda);
    }

    public static DependencyProperty Register<TProperty>(String propertyName)
    {
      return Register(propertyName, new Metadata<TProperty>());
    }
    public static DependencyProperty Register<TProperty>(String propertyName, TProperty defvalue)
    {
      return Register(propertyName, new Metadata<TProperty>(defvalue));
    }
    public static DependencyProperty Register<TProperty>(String propertyName, ChangedEventHandler<TProperty> onChanged)
    {
      return Register(propertyName, new Metadata<TProperty>(onChanged));
    }
    public static DependencyProperty Register<TProperty>(String propertyName, TProperty defvalue, ChangedEventHandler<TProperty> onChanged)
    {
      return Register(propertyName, new Metadata<TProperty>(defvalue, onChanged));
    }
    public static DependencyProperty Register<TProperty>(String propertyName, TProperty defvalue, FrameworkPropertyMetadataOptions flags)
    {
      return Register(propertyName, new Metadata<TProperty>(defvalue, flags));
    }
    public static DependencyProperty Register<TProperty>(String propertyName, TProperty defvalue, FrameworkPropertyMetadataOptions flags, ChangedEventHandler<TProperty> onChanged)
    {
      return Register(propertyName, new Metadata<TProperty>(defvalue, flags, onChanged));
    }
    /// <summary>
    /// Every string-named Register overload ends here. Registering the same name twice on the same
    /// owner makes DependencyProperty.Register throw ArgumentException.
    /// </summary>
    public static DependencyProperty Register<TProperty>(String propertyName, Metadata<TProperty> metadata)
    {
      return DependencyProperty.Register(propertyName, typeof(TProperty), typeof(TOwner), metadata);
    }
    /// <summary>
    /// Expression overloads replace only the name argument; defaults, flags and handlers pass
    /// unchanged to the string overload with the same parameters.
    /// </summary>
    public static DependencyProperty Register<TProperty>(Expression<Func<TOwner, TProperty>> propertyExpr, Metadata<TProperty> metadata)
    {
      return Register<TProperty>(ToPropertyName(propertyExpr), metadata);
    }
    public static DependencyProperty Register<TProperty>(Expression<Func<TOwner, TProperty>> propertyExpr)
    {
      return Register<TProperty>(ToPropertyName(propertyExpr));
    }
    public static DependencyProperty Register<TProperty>(Expression<Func<TOwner, TProperty>> propertyExpr, TProperty defvalue)
    {
      return Register<TProperty>(ToPropertyName(propertyExpr), defvalue);
    }
    public static DependencyProperty Register<TProperty>(Expression<Func<TOwner, TProperty>> propertyExpr, ChangedEventHandler<TProperty> onChanged)
    {
      return Register<TProperty>(ToPropertyName(propertyExpr), onChanged);
    }
    public static DependencyProperty Register<TProperty>(Expression<Func<TOwner, TProperty>> propertyExpr, TProperty defvalue, ChangedEventHandler<TProperty> onChanged)
    {
      return Register<TProperty>(ToPropertyName(propertyExpr), defvalue, onChanged);
    }
    public static DependencyProperty Register<TProperty>(Expression<Func<TOwner, TProperty>> propertyExpr, TProperty defvalue, FrameworkPropertyMetadataOptions flags)
    {
      return Register<TProperty>(ToPropertyName(propertyExpr), defvalue, flags);
    }
    public static DependencyProperty Register<TProperty>(Expression<Func<TOwner, TProperty>> propertyExpr, TProperty defvalue, FrameworkPropertyMetadataOptions flags, ChangedEventHandler<TProperty> onChanged)
    {
      return Register<TProperty>(ToPropertyName(propertyExpr), defvalue, flags, onChanged);
    }


    /// <summary>
    /// Returns the key rather than the property. The owner keeps the key in order to call SetValue
    /// and exposes key.DependencyProperty for reading.
    /// </summary>
    public static DependencyPropertyKey RegisterReadOnly<TProperty>(String propertyName, Metadata<TProperty> metadata)
    {
      return DependencyProperty.RegisterReadOnly(propertyName, typeof(TProperty), typeof(TOwner), metadata);
    }
    public static DependencyPropertyKey RegisterReadOnly<TProperty>(String propertyName, TProperty defaultValue)
    {
      return RegisterReadOnly<TProperty>(propertyName, new Metadata<TProperty>(defaultValue));
    }
    public static DependencyPropertyKey RegisterReadOnly<TProperty>(String propertyName)
    {
      return RegisterReadOnly<TProperty>(propertyName, new Metadata<TProperty>());
    }
    public static DependencyPropertyKey RegisterReadOnly<TProperty>(Expression<Func<TOwner, TProperty>> propertyExpr, Metadata<TProperty> metadata)
    {
      return RegisterReadOnly<TProperty>(ToPropertyName(propertyExpr), metadata);
    }
    public static DependencyPropertyKey RegisterReadOnly<TProperty>(Expression<Func<TOwner, TProperty>> propertyExpr, TProperty defaultValue)
    {
      return RegisterReadOnly<TProperty>(ToPropertyName(propertyExpr), new Metadata<TProperty>(defaultValue));
    }
    public static DependencyPropertyKey RegisterReadOnly<TProperty>(Expression<Func<TOwner, TProperty>> propertyExpr)
    {
      return RegisterReadOnly<TProperty>(ToPropertyName(propertyExpr), new Metadata<TProperty>());
    }


    /// <summary>
    /// Registered with TOwner as owner, but an attached property can be set on any
    /// DependencyObject.
    /// </summary>
    public static DependencyProperty RegisterAttached<TProperty>(String propertyName, Metadata<TProperty> metadata)
    {
      return DependencyProperty.RegisterAttached(propertyName, typeof(TProperty), typeof(TOwner), metadata);
    }
    public static DependencyProperty RegisterAttached<TProperty>(String propertyName, TProperty defvalue, ChangedEventHandler<TProperty> onChanged)
    {
      return RegisterAttached(propertyName, new Metadata<TProperty>(defvalue, onChanged));
    }
    public static DependencyProperty RegisterAttached<TProperty>(String propertyName, ChangedEventHandler<TProperty> onChanged)
    {
      return RegisterAttached(propertyName, new Metadata<TProperty>(onChanged));
    }
  }
}
