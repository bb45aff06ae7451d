/*
 * Connects C# callers to the F# types of MoNo.Studio in three ways. It turns an ICommand, label
 * and optional key gesture into an F# menu item. It keeps the shared, ordered list of resource
 * managers that string lookups search. It also reads and writes a WPF window's normal bounds and
 * maximized state through user32. ResourceRegistry's static constructor installs a fresh list
 * before any Register, RegisterAt or FindString call touches it, and lookups walk that list front
 * to back, so earlier managers win. WindowPlacementModule converts between the F# WindowPlacement
 * value and the WINDOWPLACEMENT, RECT and POINT structs passed by reference to user32.
 */
namespace MoNo.CSharpUtils {
  using System.Windows.Input;
  using MoNo.Studio;

  public static class MoNoStudioExtensions {
    /// <summary>
    /// The key parameter defaults to null, so callers can omit it; a null key produces a menu item
    /// with no key gesture.
    /// </summary>
    public static MoNo.Studio.MenuItem ToMenuItem(
       this ICommand command
     , MenuLabel    label
     , [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(null)]  System.Tuple<Key, ModifierKeys> key
     )
    {
      // F# represents the None option as null, so a missing key is passed as null and a supplied
      // key is wrapped in Some.
      var keyOption = object.ReferenceEquals(key, null) ? null : Microsoft.FSharp.Core.FSharpOption<System.Tuple<Key, ModifierKeys>>.Some(key);
      return MoNo.Studio.MenuItem.NewCommandMenu(label, command, keyOption);
    }
  }
}

namespace ConverterHolders {
  using System;
  using System.Collections.Generic;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using System.Resources;

  internal static class ResourceRegistry {
    /// <summary>
    /// Appends, so a manager registered here is searched after every manager already in the list;
    /// the Unit argument only satisfies the F# calling shape.
    /// </summary>
    internal static void Register(ResourceManager resx, Unit unit) {
      MoNo.Studio.ResourceManagers.resources.Add(resx);
    }
    /// <summary>
    /// The priority is a list index, and lower means searched sooner. With three managers, priority
    /// 1 inserts at index 1 and shifts the former entries 1 and 2 to 2 and 3, while priority 10
    /// appends at index 3. A negative priority reaches List.Insert, which throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    internal static void RegisterAt(ResourceManager resx, int priority, Unit unit) {
      int index = priority;
      if (index >= MoNo.Studio.ResourceManagers.resources.Count)
        MoNo.Studio.ResourceManagers.resources.Add(resx);
      else
        MoNo.Studio.ResourceManagers.resources.Insert(priority, resx);
    }
    /// <summary>
    /// Returns the first non-empty string any manager has for the key, or None (null) when the list
    /// is empty or no manager has it.
    /// </summary>
    internal static FSharpOption<string> FindString(string key, Unit unit) {
      var resources = MoNo.Studio.ResourceManagers.resources;
      // TryPick calls the finder on each manager in list order and stops at the first Some, so
      // later managers are not queried once a match is found.
      return SeqModule.TryPick<ResourceManager, string>((FSharpFunc<ResourceManager, FSharpOption<string>>) new ResourceStringFinder(key), (IEnumerable<ResourceManager>) resources);
    }
    /// <summary>
    /// Runs before the first use of any ResourceRegistry member, so registrations and lookups
    /// always see an initialised list.
    /// </summary>
    static ResourceRegistry() {
      MoNo.Studio.ResourceManagers.resources = new List<ResourceManager>();
      // The volatile write is a release, so a thread that reads the flag as 1 with a volatile read
      // also sees the list assigned above.
      System.Threading.Volatile.Write(ref MoNo.Studio.ResourceManagers.staticInitState, 1);
    }
    [Serializable]
    internal class ResourceStringFinder : FSharpFunc<ResourceManager, FSharpOption<string>> {
      public string key;
      internal ResourceStringFinder(string key) { this.key = key; }
      public override FSharpOption<string> Invoke(ResourceManager rm) {
        // GetString looks the key up for the current UI culture and returns null when the manager
        // has no such resource.
        var str = rm.GetString(key);
        // An empty value counts as missing, so a manager holding an empty string does not hide a
        // real value in a later manager.
        if (string.IsNullOrEmpty(str))
          return null;
        else
          return FSharpOption<string>.Some(str);
      }
    }
  }
}

namespace MoNo.Studio {
  using System;
  using System.Collections.Generic;
  using Microsoft.FSharp.Core;
  using System.Runtime.InteropServices;
  using System.Windows;
  using System.Windows.Interop;
  using MoNo.Studio;

  /// Functions for manipulating WindowPlacement values
  public static class WindowPlacementModule {
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowPlacement")]
    public static extern bool SetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowPlacement")]
    public static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);
    /// <summary>
    /// Returns the Win32 success flag. WindowInteropHelper yields IntPtr.Zero until the window has
    /// an HWND, so call this once the window's handle exists.
    /// </summary>
    public static bool set(Window window, WindowPlacement placement) {
      var handle = new WindowInteropHelper(window).Handle;
      // The constructor also sets the length field that Win32 checks, so no separate size
      // assignment is needed here.
      var wp = new WINDOWPLACEMENT(placement);
      return SetWindowPlacement(handle, ref wp);
    }
    public static WindowPlacement get(Window window) {
      var handle = new WindowInteropHelper(window).Handle;
      // Win32 reads the length first and fails the call when it is not the structure's size.
      var wp = new WINDOWPLACEMENT();
      wp.LengthValue = System.Runtime.InteropServices.Marshal.SizeOf(typeof(WINDOWPLACEMENT));
      var success = GetWindowPlacement(handle, ref wp);
      // Only the restored-state rectangle is used; the minimized and maximized positions Win32
      // returns are dropped.
      var rect = wp.NormalRect;
      // Only SHOWMAXIMIZED maps to maximized, and a minimized window reads as not maximized. A
      // rectangle of 100,50,900,650 becomes the corners (100,50) and (900,650).
      return new WindowPlacement(wp.ShowState == SW.SHOWMAXIMIZED, new Box2i(new Point2i[] {new Point2i(rect.LeftEdge, rect.TopEdge), new Point2i(rect.RightEdge, rect.BottomEdge)}));
    }
    [System.Serializable]
    public enum SW {
      HIDE, 
      SHOWNORMAL, 
      SHOWMINIMIZED, 
      SHOWMAXIMIZED, 
      SHOWNOACTIVATE, 
      SHOW, 
      MINIMIZE, 
      SHOWMINNOACTIVE, 
      SHOWNA, 
      RESTORE, 
      SHOWDEFAULT
    }

    [System.Serializable]
    public struct POINT : System.IEquatable<POINT>, System.Collections.IStructuralEquatable, System.IComparable<POINT>, System.IComparable, System.Collections.IStructuralComparable {
      internal int XCoord;
      internal int YCoord;
      public int X { get { return this.XCoord; } }
      public int Y { get { return this.YCoord; } }
      public POINT(int x, int y) { this.XCoord = x; this.YCoord = y; }
      public int CompareTo(POINT obj) {
        int result = this.XCoord.CompareTo(obj.XCoord);
        return result != 0 ? result : this.YCoord.CompareTo(obj.YCoord);
      }
      public int CompareTo(object obj) { return this.CompareTo((POINT)obj); }
      /// <summary>
      /// The supplied comparer is ignored; ordering is always the plain field comparison.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp) { return this.CompareTo((POINT)obj); }
      public int GetHashCode(System.Collections.IEqualityComparer comp) {
        int hash = 0;
        // Folds Y and then X into the hash, each step mixing in shifted copies of the previous
        // value. Because only the two fields are used, equal points always hash alike.
        hash = -1640531527 + (this.YCoord + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.XCoord + ((hash << 6) + (hash >> 2)));
        return hash;
      }
      public override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) { return obj is POINT && this.Equals((POINT)obj); }
      public bool Equals(POINT obj) { return this.XCoord == obj.XCoord && this.YCoord == obj.YCoord; }
      public override bool Equals(object obj) { return obj is POINT && this.Equals((POINT)obj); }
    }

    [System.Serializable]
    public struct RECT : System.IEquatable<RECT>, System.Collections.IStructuralEquatable, System.IComparable<RECT>, System.IComparable, System.Collections.IStructuralComparable {
      internal int LeftEdge;
      internal int TopEdge;
      internal int RightEdge;
      internal int BottomEdge;
      public int Left { get { return this.LeftEdge; } }
      public int Top { get { return this.TopEdge; } }
      public int Right { get { return this.RightEdge; } }
      public int Bottom { get { return this.BottomEdge; } }
      public RECT(int left, int top, int right, int bottom) { this.LeftEdge = left; this.TopEdge = top; this.RightEdge = right; this.BottomEdge = bottom; }
      public int CompareTo(RECT obj) {
        int result = this.LeftEdge.CompareTo(obj.LeftEdge);
        if (result != 0) return result;
        result = this.TopEdge.CompareTo(obj.TopEdge);
        if (result != 0) return result;
        result = this.RightEdge.CompareTo(obj.RightEdge);
        if (result != 0) return result;
        return this.BottomEdge.CompareTo(obj.BottomEdge);
      }
      public int CompareTo(object obj) { return this.CompareTo((RECT)obj); }
      public int CompareTo(object obj, System.Collections.IComparer comp) { return this.CompareTo((RECT)obj); }
      public int GetHashCode(System.Collections.IEqualityComparer comp) {
        int hash = 0;
        hash = -1640531527 + (this.BottomEdge + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.RightEdge + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.TopEdge + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.LeftEdge + ((hash << 6) + (hash >> 2)));
        return hash;
      }
      public override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) { return obj is RECT && this.Equals((RECT)obj); }
      public bool Equals(RECT obj) {
        return this.LeftEdge == obj.LeftEdge && this.TopEdge == obj.TopEdge && this.RightEdge == obj.RightEdge && this.BottomEdge == obj.BottomEdge;
      }
      public override bool Equals(object obj) { return obj is RECT && this.Equals((RECT)obj); }
    }

    [System.Serializable]
    public struct WINDOWPLACEMENT : System.IEquatable<WINDOWPLACEMENT>, System.Collections.IStructuralEquatable, System.IComparable<WINDOWPLACEMENT>, System.IComparable, System.Collections.IStructuralComparable {
      internal int LengthValue;
      internal int FlagsValue;
      internal SW ShowState;
      internal POINT MinPos;
      internal POINT MaxPos;
      internal RECT NormalRect;
      public int length { get { return this.LengthValue; } }
      public int flags { get { return this.FlagsValue; } }
      public SW showCmd { get { return this.ShowState; } }
      public POINT minPosition { get { return this.MinPos; } }
      public POINT maxPosition { get { return this.MaxPos; } }
      public RECT normalPosition { get { return this.NormalRect; } }
      public WINDOWPLACEMENT(WindowPlacement wp) {
        // Win32 rejects the structure unless this holds its marshalled size.
        this.LengthValue = System.Runtime.InteropServices.Marshal.SizeOf(typeof(WINDOWPLACEMENT));
        this.FlagsValue = 0;
        this.ShowState = wp.maximizedFlag ? SW.SHOWMAXIMIZED : SW.SHOWNORMAL;
        // The minimized and maximized positions are left at (0,0) because only the normal
        // rectangle and the show state carry the placement.
        this.MinPos = new POINT();
        this.MaxPos = new POINT();
        // The box's lower corner becomes left and top and its upper corner becomes right and
        // bottom, the reverse of the conversion in get.
        this.NormalRect = new RECT(wp.boundsRect.Lower.X, wp.boundsRect.Lower.Y, wp.boundsRect.Upper.X, wp.boundsRect.Upper.Y);
      }
      public int CompareTo(WINDOWPLACEMENT obj) {
        return this.CompareTo(obj, LanguagePrimitives.GenericComparer);
      }
      public int CompareTo(object obj) { return this.CompareTo((WINDOWPLACEMENT)obj); }
      public int CompareTo(object obj, System.Collections.IComparer comp) {
        return this.CompareTo((WINDOWPLACEMENT)obj, comp);
      }
      /// <summary>
      /// Compares fields in declaration order and stops at the first difference; the nested POINT
      /// and RECT comparisons ignore comp.
      /// </summary>
      private int CompareTo(WINDOWPLACEMENT obj, System.Collections.IComparer comp) {
        int result = this.LengthValue.CompareTo(obj.LengthValue);
        if (result != 0) return result;
        result = this.FlagsValue.CompareTo(obj.FlagsValue);
        if (result != 0) return result;
        result = ((int)this.ShowState).CompareTo((int)obj.ShowState);
        if (result != 0) return result;
        result = this.MinPos.CompareTo((object)obj.MinPos, comp);
        if (result != 0) return result;
        result = this.MaxPos.CompareTo((object)obj.MaxPos, comp);
        if (result != 0) return result;
        return this.NormalRect.CompareTo((object)obj.NormalRect, comp);
      }
      /// <summary>
      /// Mixes the fields from the last declared to the first, with the same step POINT and RECT
      /// use.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) {
        int hash = 0;
        hash = -1640531527 + (this.NormalRect.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.MaxPos.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.MinPos.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((int)this.ShowState + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.FlagsValue + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.LengthValue + ((hash << 6) + (hash >> 2)));
        return hash;
      }
      public override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
      /// <summary>
      /// The nested Equals overloads ignore comp, so this gives the same answer as the typed
      /// Equals.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
        if (!(obj is WINDOWPLACEMENT)) return false;
        var other = (WINDOWPLACEMENT)obj;
        return this.LengthValue == other.LengthValue && this.FlagsValue == other.FlagsValue && this.ShowState == other.ShowState
            && this.MinPos.Equals((object)other.MinPos, comp) && this.MaxPos.Equals((object)other.MaxPos, comp) && this.NormalRect.Equals((object)other.NormalRect, comp);
      }
      public bool Equals(WINDOWPLACEMENT obj) {
        return this.LengthValue == obj.LengthValue && this.FlagsValue == obj.FlagsValue && this.ShowState == obj.ShowState
            && this.MinPos.Equals(obj.MinPos) && this.MaxPos.Equals(obj.MaxPos) && this.NormalRect.Equals(obj.NormalRect);
      }
      public override bool Equals(object obj) { return obj is WINDOWPLACEMENT && this.Equals((WINDOWPLACEMENT)obj); }
    }
  }
}
