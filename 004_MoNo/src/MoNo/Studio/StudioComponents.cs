/*
 * Holds an immutable viewport setting record, a base class that manages document state for a
 * studio application, and a small view model for a text dialog. ViewportSetting stores sixteen
 * rendering options, set once through the constructor, and compares and hashes them field by
 * field. StudioAppModelBase keeps a save path, a modified flag and an async runner. Subclasses
 * supply the data to clear, serialize and restore, while Clear, Open and Save drive those hooks
 * together with the active History and the document reader and writer. Open and Save return
 * deferred F# async workflows whose bodies are the StudioEventBindings objects they are given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;
using ConverterHolders;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using MoNo.Core;
using MoNo.IO;

namespace MoNo.Studio
{
    /// ビューポート設定
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ViewportSetting : IEquatable<ViewportSetting>, IStructuralEquatable
    {
        /// <summary>
        /// These fields are assigned by the constructor and read through the get-only properties
        /// below. Their order matches the constructor parameters and the field indexes 0 to 15 on
        /// the properties.
        /// </summary>
        internal bool isIdlingSelectionEnabled;
        internal bool multiSelection;
        internal bool showEdges;
        internal bool showAxis;
        internal bool perspective;
        internal Color backgroundTopColor;
        internal Color backgroundBottomColor;
        internal double lightDiffuseStrength;
        internal double lightSpecularStrength;
        internal Direction3d lightDirection;
        internal bool isColorMaterial;
        internal Color color;
        /// <summary>
        /// An absent back colour is stored as null (None). VmViewportSetting maps that case to
        /// white for display.
        /// </summary>
        internal FSharpOption<Color> backMaterialColor;
        internal double materialSpecularStrength;
        internal double materialShininess;
        internal double multiplyingFactor;

        /// <summary>
        /// Parameter order defines the record layout. Note that isMultiSelection is stored in the
        /// field named multiSelection.
        /// </summary>
        public ViewportSetting(
            bool isIdlingSelectionEnabled,
            bool isMultiSelection,
            bool showEdges,
            bool showAxis,
            bool perspective,
            Color backgroundTopColor,
            Color backgroundBottomColor,
            double lightDiffuseStrength,
            double lightSpecularStrength,
            Direction3d lightDirection,
            bool isColorMaterial,
            Color color,
            FSharpOption<Color> backMaterialColor,
            double materialSpecularStrength,
            double materialShininess,
            double multiplyingFactor)
        {
            this.isIdlingSelectionEnabled = isIdlingSelectionEnabled;
            this.multiSelection = isMultiSelection;
            this.showEdges = showEdges;
            this.showAxis = showAxis;
            this.perspective = perspective;
            this.backgroundTopColor = backgroundTopColor;
            this.backgroundBottomColor = backgroundBottomColor;
            this.lightDiffuseStrength = lightDiffuseStrength;
            this.lightSpecularStrength = lightSpecularStrength;
            this.lightDirection = lightDirection;
            this.isColorMaterial = isColorMaterial;
            this.color = color;
            this.backMaterialColor = backMaterialColor;
            this.materialSpecularStrength = materialSpecularStrength;
            this.materialShininess = materialShininess;
            this.multiplyingFactor = multiplyingFactor;
        }

        /// <summary>
        /// The index in each CompilationMapping attribute follows constructor parameter order,
        /// which F# tooling reads to treat this class as a record with ordered fields.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public bool IsIdlingSelectionEnabled { get { return isIdlingSelectionEnabled; } }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public bool IsMultiSelection { get { return multiSelection; } }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public bool ShowEdges { get { return showEdges; } }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public bool ShowAxis { get { return showAxis; } }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public bool Perspective { get { return perspective; } }
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public Color BackgroundTopColor { get { return backgroundTopColor; } }
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public Color BackgroundBottomColor { get { return backgroundBottomColor; } }
        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public double LightDiffuseStrength { get { return lightDiffuseStrength; } }
        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public double LightSpecularStrength { get { return lightSpecularStrength; } }
        [CompilationMapping(SourceConstructFlags.Field, 9)]
        public Direction3d LightDirection { get { return lightDirection; } }
        [CompilationMapping(SourceConstructFlags.Field, 10)]
        public bool IsColorMaterial { get { return isColorMaterial; } }
        [CompilationMapping(SourceConstructFlags.Field, 11)]
        public Color Color { get { return color; } }
        [CompilationMapping(SourceConstructFlags.Field, 12)]
        public FSharpOption<Color> BackMaterialColor { get { return backMaterialColor; } }
        [CompilationMapping(SourceConstructFlags.Field, 13)]
        public double MaterialSpecularStrength { get { return materialSpecularStrength; } }
        [CompilationMapping(SourceConstructFlags.Field, 14)]
        public double MaterialShininess { get { return materialShininess; } }
        [CompilationMapping(SourceConstructFlags.Field, 15)]
        public double MultiplyingFactor { get { return multiplyingFactor; } }

        /// <summary>
        /// Builds a new instance on every read, so callers never share one default object. The
        /// light direction comes from the vector (1, 1, 2) converted to a Direction3d. Both light
        /// strengths are 0.5, material shininess is 10, and the back material colour is present as
        /// dark red.
        /// </summary>
        public static ViewportSetting Default
        {
            get
            {
                return new ViewportSetting(
                    true,
                    true,
                    false,
                    true,
                    false,
                    Colors.Gray,
                    Colors.Black,
                    0.5,
                    0.5,
                    new Vector3d(1.0, 1.0, 2.0).Direction,
                    true,
                    Colors.CornflowerBlue,
                    FSharpOption<Color>.Some(Colors.DarkRed),
                    1.0,
                    10.0,
                    1.0);
            }
        }

        /// <summary>
        /// Combines per-field hashes in field order with the multiply-by-31 scheme, letting
        /// overflow wrap because of unchecked. A null value, such as an absent back colour, adds 0.
        /// For two fields hashing to 3 and 5, the result is (0*31+3)*31+5 = 98. Every field is
        /// boxed into one array so the comparer sees each value the same way.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            var values = new object[]
            {
                isIdlingSelectionEnabled, multiSelection, showEdges, showAxis, perspective,
                backgroundTopColor, backgroundBottomColor, lightDiffuseStrength, lightSpecularStrength,
                lightDirection, isColorMaterial, color, backMaterialColor,
                materialSpecularStrength, materialShininess, multiplyingFactor
            };
            var hash = 0;
            foreach (var value in values)
            {
                hash = unchecked(hash * 31 + (value == null ? 0 : comp.GetHashCode(value)));
            }
            return hash;
        }

        public override int GetHashCode()
        {
            // The plain hash is the structural hash under F#'s generic equality comparer.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Booleans are compared directly, while colours, numbers, the direction and the optional
        /// back colour go through the supplied comparer. Any object that is not a ViewportSetting,
        /// including null, is unequal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as ViewportSetting;
            if (other == null)
            {
                return false;
            }
            return isIdlingSelectionEnabled == other.isIdlingSelectionEnabled
                && multiSelection == other.multiSelection
                && showEdges == other.showEdges
                && showAxis == other.showAxis
                && perspective == other.perspective
                && comp.Equals(backgroundTopColor, other.backgroundTopColor)
                && comp.Equals(backgroundBottomColor, other.backgroundBottomColor)
                && comp.Equals(lightDiffuseStrength, other.lightDiffuseStrength)
                && comp.Equals(lightSpecularStrength, other.lightSpecularStrength)
                && comp.Equals(lightDirection, other.lightDirection)
                && isColorMaterial == other.isColorMaterial
                && comp.Equals(color, other.color)
                && comp.Equals(backMaterialColor, other.backMaterialColor)
                && comp.Equals(materialSpecularStrength, other.materialSpecularStrength)
                && comp.Equals(materialShininess, other.materialShininess)
                && comp.Equals(multiplyingFactor, other.multiplyingFactor);
        }

        /// <summary>
        /// Colours and doubles use the language == operators, the direction uses its default
        /// EqualityComparer, and the option uses object.Equals, which treats two absent (null) back
        /// colours as equal.
        /// </summary>
        public bool Equals(ViewportSetting obj)
        {
            if (obj == null)
            {
                return false;
            }
            return isIdlingSelectionEnabled == obj.isIdlingSelectionEnabled
                && multiSelection == obj.multiSelection
                && showEdges == obj.showEdges
                && showAxis == obj.showAxis
                && perspective == obj.perspective
                && backgroundTopColor == obj.backgroundTopColor
                && backgroundBottomColor == obj.backgroundBottomColor
                && lightDiffuseStrength == obj.lightDiffuseStrength
                && lightSpecularStrength == obj.lightSpecularStrength
                && EqualityComparer<Direction3d>.Default.Equals(lightDirection, obj.lightDirection)
                && isColorMaterial == obj.isColorMaterial
                && color == obj.color
                && object.Equals(backMaterialColor, obj.backMaterialColor)
                && materialSpecularStrength == obj.materialSpecularStrength
                && materialShininess == obj.materialShininess
                && multiplyingFactor == obj.multiplyingFactor;
        }

        /// <summary>
        /// Does a type test and then delegates to the typed Equals, so null or another type returns
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ViewportSetting;
            return other != null && Equals(other);
        }
    }


    /// 手札管理
    [Serializable]
    public abstract class StudioAppModelBase
    {
        /// <summary>
        /// Holds the current document path. Clear resets it to null, meaning no path.
        /// </summary>
        internal ReactiveOption<string> savePath = new ReactiveOption<string>();
        /// <summary>
        /// Starts false and is reset to false by Clear.
        /// </summary>
        internal Reactive<bool> modified = new Reactive<bool>(false);
        internal AsyncRunner runner = new AsyncRunner();

        /// 継承部分が実装する必要があるもの ---------------------------------------------------
        /// 継承先固有の手札全消去処理
        public abstract void ClearSerializableData();

        /// シリアライズされたデータを読み取る
        public abstract bool SetSerializableData(object serializedData);

        /// シリアライズ可能なデータを得る
        public abstract object GetSerializableData();
        /// ------------------------------------------------------------------------------------

        public virtual object ReadDocument(string path)
        {
            // By default, reading goes through the shared Serialization reader. Subclasses can
            // override this and WriteDocument to change how files are read and written.
            return Serialization.ReadDocument(path);
        }

        public virtual void WriteDocument(string path, object data)
        {
            Serialization.WriteDocument(path, data);
        }


        /// モデル更新イベント
        public virtual IEvent<EventHandler, EventArgs> Modified
        {
            get
            {
                // Every read creates a new event bound to the History that is active at that
                // moment. Handlers added through that event subscribe to that History's age
                // changes, even if another History becomes active later.
                var history = History.ActiveHistory;
                return RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
                    new StudioEventBindings.AgeChangedSubscriber(history),
                    new StudioEventBindings.AgeChangedUnsubscriber(history),
                    new StudioEventBindings.EventHandlerFactory());
            }
        }

        /// 保存先パス
        public IReactive<FSharpOption<string>> SavePath
        {
            get { return savePath; }
        }

        /// アプリケーションモデルから変更が加えられているか？
        public IReactive<bool> IsModified
        {
            get { return modified; }
        }


        /// 全データを消し、初期化する
        public void Clear()
        {
            // Clears subclass data first, then the active History, and only then the path and
            // modified flag. Observers of the path and flag therefore see them change after the
            // data and history are already empty.
            ClearSerializableData();
            History.ActiveHistory.Clear();
            savePath.Val = null;
            modified.Val = false;
        }


        /// 手札を読み込む
        public FSharpAsync<bool> Open(string path)
        {
            // Because of Delay, nothing runs until the returned async is started. The bool result
            // comes from the OpenDocumentAsync body, which receives this model and the path.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(
                new StudioEventBindings.OpenDocumentAsync(this, path));
        }


        /// 手札を保存する
        public FSharpAsync<Unit> Save(string path)
        {
            // Also deferred. The work happens in SaveDocumentAsync when the async is run, not when
            // Save is called.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                new StudioEventBindings.SaveDocumentAsync(this, path));
        }
    }


    /// テキストダイアログ用 View Model
    [Serializable]
    public class VmTextDialog
    {
        /// <summary>
        /// The title is fixed at construction, while the text is reactive so a bound view can edit
        /// it.
        /// </summary>
        internal string title = "";
        internal bool isReadOnly = false;
        internal Reactive<string> text = new Reactive<string>("");

        public VmTextDialog(string title, string text)
        {
            this.title = title;
            // Sets the value of the existing reactive rather than replacing it, so Text always
            // returns the same object that bindings hold.
            this.text.Val = text;
        }

        public string Title
        {
            get { return title; }
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        public Reactive<string> Text
        {
            get { return text; }
        }
    }
}
