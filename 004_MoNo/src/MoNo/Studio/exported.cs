/*
 * Serializes a ViewportSetting to a binary stream and compares settings for hashing and equality.
 * SettingSerializer writes the fields in a fixed order and reads them back in that same order. It
 * reports its Guid and format version through the base class. ViewportSettingComparison folds
 * field hashes into one value and checks equality for the whole setting or for two subsets of it.
 * One subset covers the material colours and the other covers the view and lighting.
 */
using System;
using System.Collections;
using System.Windows.Media;
using Microsoft.FSharp.Core;

using MoNo;
using MoNo.IO;
using MoNo.Studio;

namespace MoNo.Studio
{
  internal static class ViewportSettingSerializer
  {
    /// <summary>
    /// Each colour takes exactly four bytes in the order A, R, G, B.
    /// </summary>
    internal static void WriteColor(System.IO.BinaryWriter This, Color color)
    {
      This.Write(color.A);
      This.Write(color.R);
      This.Write(color.G);
      This.Write(color.B);
    }

    internal static Color ReadColor(System.IO.BinaryReader This)
    {
      byte a = This.ReadByte();
      byte r = This.ReadByte();
      byte g = This.ReadByte();
      // The bytes come back in the order they were written, so the fourth ReadByte, passed last,
      // is the blue channel.
      return Color.FromArgb(a, r, g, This.ReadByte());
    }

    /// <summary>
    /// Writes every field of the setting in declaration order; the light direction as its two angles
    /// and the back material colour as a flag and the colour.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Composition.Export(typeof(ISerializer))]
    internal class SettingSerializer : ViewportSettingSerializerBase
    {
      public SettingSerializer()
      {
        // These values are what TargetGuid and FormatVersion return for this serializer.
        guidValue = new Guid("fba7bee7-21e0-4f16-a625-83d31522d7d8");
        versionNumber = 1;
      }

      public override void WriteTarget(System.IO.BinaryWriter writer, ViewportSetting target, IWritingSession session)
      {
        writer.Write(target.isIdlingSelectionEnabled);
        writer.Write(target.multiSelection);
        writer.Write(target.showEdges);
        writer.Write(target.showAxis);
        writer.Write(target.perspective);
        WriteColor(writer, target.backgroundTopColor);
        WriteColor(writer, target.backgroundBottomColor);
        writer.Write(target.lightDiffuseStrength);
        writer.Write(target.lightSpecularStrength);
        // Each angle is written as its Data value, and ReadTarget reads it back with ReadInt64
        // into the Direction3d constructor.
        writer.Write(target.lightDirection.Theta.Data);
        writer.Write(target.lightDirection.Phi.Data);
        writer.Write(target.isColorMaterial);
        WriteColor(writer, target.color);
        // A presence flag comes first and the four colour bytes follow only when there is a value.
        // ReadTarget reads the flag to decide whether to read a colour or use None.
        writer.Write(target.backMaterialColor != null);
        if (target.backMaterialColor != null)
          WriteColor(writer, target.backMaterialColor.Value);
        writer.Write(target.materialSpecularStrength);
        writer.Write(target.materialShininess);
        writer.Write(target.multiplyingFactor);
      }

      public override ViewportSetting ReadTarget(System.IO.BinaryReader reader, IReadingSession session)
      {
        // Arguments are evaluated left to right, in the order WriteTarget wrote them.
        return new ViewportSetting(reader.ReadBoolean(), reader.ReadBoolean(), reader.ReadBoolean(), reader.ReadBoolean(), reader.ReadBoolean(),
          ReadColor(reader), ReadColor(reader), reader.ReadDouble(), reader.ReadDouble(),
          new Direction3d(reader.ReadInt64(), reader.ReadInt64()), reader.ReadBoolean(), ReadColor(reader),
          reader.ReadBoolean() ? FSharpOption<Color>.Some(ReadColor(reader)) : null,
          reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());
      }
    }

    /// <summary>
    /// Subclasses set guidValue and versionNumber in their constructors, and the overridden
    /// properties simply return them.
    /// </summary>
    [Serializable]
    internal abstract class ViewportSettingSerializerBase : AbstractSerializer<ViewportSetting>
    {
      public ViewportSettingSerializerBase()
      {
      }

      public override Guid TargetGuid { get { return guidValue; } }

      public override byte FormatVersion { get { return versionNumber; } }

      internal Guid guidValue;
      internal byte versionNumber;
    }
  }
}

namespace ConverterHolders
{
  internal static class ViewportSettingComparison
  {
    internal static int HashViewportSetting(IEqualityComparer comp, ViewportSetting setting, Unit unitVar)
    {
      // Fields are listed in reverse declaration order, and booleans contribute 1 or 0 directly.
      int[] parts =
      {
        HashOf(comp, setting.multiplyingFactor),
        HashOf(comp, setting.materialShininess),
        HashOf(comp, setting.materialSpecularStrength),
        HashOf(comp, setting.backMaterialColor),
        HashOf(comp, setting.color),
        setting.isColorMaterial ? 1 : 0,
        HashOf(comp, setting.lightDirection),
        HashOf(comp, setting.lightSpecularStrength),
        HashOf(comp, setting.lightDiffuseStrength),
        HashOf(comp, setting.backgroundBottomColor),
        HashOf(comp, setting.backgroundTopColor),
        setting.perspective ? 1 : 0,
        setting.showAxis ? 1 : 0,
        setting.showEdges ? 1 : 0,
        setting.multiSelection ? 1 : 0,
        setting.isIdlingSelectionEnabled ? 1 : 0,
      };

      int hash = 0;
      foreach (int part in parts)
      {
        // Each step adds a fixed constant, the part, and the previous hash shifted left by 6 and
        // right by 2, with overflow wrapping. From hash 0 and a first part of 5, the result is
        // -1640531527 + 5 = -1640531522.
        hash = unchecked(-1640531527 + (part + ((hash << 6) + (hash >> 2))));
      }
      return hash;
    }

    internal static bool AreEqualViewportSettings(ViewportSetting setting, ViewportSetting other, IEqualityComparer comp, Unit unitVar)
    {
      // Compares every field that the hash above covers, so equal settings hash alike.
      return setting.lightDiffuseStrength == other.lightDiffuseStrength
        && setting.lightSpecularStrength == other.lightSpecularStrength
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, setting.lightDirection, other.lightDirection)
        && setting.isColorMaterial == other.isColorMaterial
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, setting.color, other.color)
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, setting.backMaterialColor, other.backMaterialColor)
        && setting.materialSpecularStrength == other.materialSpecularStrength
        && setting.materialShininess == other.materialShininess
        && setting.multiplyingFactor == other.multiplyingFactor
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, setting.backgroundBottomColor, other.backgroundBottomColor)
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, setting.backgroundTopColor, other.backgroundTopColor)
        && setting.perspective == other.perspective
        && setting.showAxis == other.showAxis
        && setting.showEdges == other.showEdges
        && setting.multiSelection == other.multiSelection
        && setting.isIdlingSelectionEnabled == other.isIdlingSelectionEnabled;
    }

    /// <summary>
    /// Covers only the material fields. Unlike AreEqualViewportSettings, it uses SameValue, so NaN
    /// strengths on both sides count as equal.
    /// </summary>
    internal static bool AreEqualColorSettings(ViewportSetting setting, ViewportSetting other, Unit unitVar)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(setting.color, other.color)
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(setting.backMaterialColor, other.backMaterialColor)
        && SameValue(setting.materialSpecularStrength, other.materialSpecularStrength)
        && SameValue(setting.materialShininess, other.materialShininess)
        && SameValue(setting.multiplyingFactor, other.multiplyingFactor);
    }

    /// <summary>
    /// Compares background, lighting and colour-material settings plus the colour subset. It
    /// ignores perspective, showAxis, showEdges, multiSelection and isIdlingSelectionEnabled.
    /// </summary>
    internal static bool AreEqualViewSettings(ViewportSetting setting, ViewportSetting other, Unit unitVar)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(setting.backgroundTopColor, other.backgroundTopColor)
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(setting.backgroundBottomColor, other.backgroundBottomColor)
        && SameValue(setting.lightDiffuseStrength, other.lightDiffuseStrength)
        && SameValue(setting.lightSpecularStrength, other.lightSpecularStrength)
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(setting.lightDirection, other.lightDirection)
        && setting.isColorMaterial == other.isColorMaterial
        && AreEqualColorSettings(setting, other, null);
    }

    private static int HashOf<T>(IEqualityComparer comp, T value)
    {
      // Hashes through the given comparer, so the comparer passed to HashViewportSetting decides
      // how nested values hash.
      return LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, value);
    }

    // Two NaN values count as equal here.
    private static bool SameValue(double left, double right)
    {
      // For example, NaN with NaN gives true, and 0.0 with -0.0 also gives true because == treats
      // them as equal.
      return (double.IsNaN(left) && double.IsNaN(right)) || left == right;
    }
  }
}
