/*
 * Sets up the studio application around one document of scene entries. QuickAppDocument keeps the
 * entries in an observable collection and converts them to and from a Snapshot.SceneGraph.
 * QuickAppModel uses those conversions to save, load and clear. QuickAppContext builds the menus
 * and toolbar over that model from the studio's own commands plus plug-in importers, exporters and
 * menu items. For the property panel, VmEntry exposes each drawing property of an entry as a
 * two-way option, and EntryPropertyPanelModel adds an effective value with a default and a
 * "specified" flag on top of each. WPF value converters, the soup property provider, a window
 * placement value and a static string lookup complete the file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MoNo;
using MoNo.Core;
using MoNo.Geometries;
using MoNo.Graphics;
using MoNo.Wpf;
using System.ComponentModel;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Quotations;
using ConverterHolders;
using Color = System.Windows.Media.Color;

namespace MoNo.Studio
{
    [Serializable]
    public partial class QuickAppDocument : IMemorable
    {
        /// <summary>
        /// The one collection behind Entries, ToSnapshot and reference counting; Entries hands out
        /// this same instance, so edits made through it change the document itself.
        /// </summary>
        internal ObservableCollection<Entry> entryList;

        /// <summary>
        /// An empty document; ClearSerializableData installs one of these.
        /// </summary>
        public QuickAppDocument()
        {
            entryList = new ObservableCollection<Entry>();
        }

        public QuickAppDocument(IEnumerable<Entry> entries)
        {
            // The ObservableCollection constructor copies the sequence, so later changes to the
            // caller's sequence do not reach the document.
            entryList = new ObservableCollection<Entry>(entries);
        }

        public ObservableCollection<Entry> Entries
        {
            get { return entryList; }
        }

        public Snapshot.SceneGraph ToSnapshot()
        {
            // The inverse of OfSnapshot: together they let QuickAppModel store the document as a
            // Snapshot.SceneGraph and rebuild it later.
            return Snapshot.ofEntries(entryList);
        }

        public static QuickAppDocument OfSnapshot(Snapshot.SceneGraph sg)
        {
            // Each snapshot entry is turned into an Entry by the converter; ListModule.Map keeps
            // the list order, so entries come back in the order they were saved.
            return new QuickAppDocument(
                ListModule.Map<Snapshot.Entry, Entry>(new ConverterHolders.QuickAppWorkflow.SnapshotToEntryConverter(), sg.entries));
        }

        void IMemorable.AddRef()
        {
            // Forwards to the entry collection; the document keeps no count of its own, so AddRef
            // and Release act on the same object as Entries.
            entryList.AddRef();
        }

        void IMemorable.Release()
        {
            entryList.Release();
        }
    }

    /// <summary>
    /// The base model receives a document factory and also exposes the Document that
    /// QuickAppContext forwards.
    /// </summary>
    [Serializable]
    public class QuickAppModel : StudioAppModel<QuickAppDocument>
    {
        /// <summary>
        /// Passes the factory's Invoke method as a delegate, so the base calls it whenever it needs
        /// a new document.
        /// </summary>
        public QuickAppModel()
            : base(new QuickAppWorkflow.QuickAppDocumentFactory().Invoke)
        {
        }

        public override object GetSerializableData()
        {
            // Delay wraps the step but does not start it; nothing runs until the computation is
            // executed on the next line.
            FSharpAsync<object> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<object>(
                new ConverterHolders.QuickAppWorkflow.SwitchToUIThreadAsync(this));
            // Blocks the calling thread until the computation finishes and returns its value; the
            // two nulls leave RunSynchronously with no timeout and the default cancellation token.
            return FSharpAsync.RunSynchronously<object>(computation, null, null);
        }

        public override bool SetSerializableData(object data)
        {
            // The as-cast turns any other type, and null, into null, so one check covers both
            // cases.
            Snapshot.SceneGraph newSg = data as Snapshot.SceneGraph;
            if (newSg != null)
            {
                // Replaces the whole document rather than editing the current collection, so
                // anything following Document.Val sees one change.
                Document.Val = QuickAppDocument.OfSnapshot(newSg);
                return true;
            }
            // Unrecognised data is rejected and the current document is kept.
            return false;
        }

        public override void ClearSerializableData()
        {
            // A fresh empty document is installed; the old document's collection is left as it
            // was.
            Document.Val = new QuickAppDocument();
        }
    }

    [Serializable]
    public class QuickAppContext : StudioAppContext<QuickAppModel>
    {
        /// <summary>
        /// Built once in the constructor: the studio folders followed by the plug-in main menu
        /// items, normalized together.
        /// </summary>
        internal IEnumerable<MenuItem> mainMenuSource;
        internal FSharpList<MenuItem> mainToolBarSource;
        /// <summary>
        /// A reference cell pointing at this context, created before any menu is built.
        /// </summary>
        internal FSharpRef<QuickAppContext> selfRef;

        /// <summary>
        /// Opens and saves scene data files. The File menu also imports a file through the
        /// importer whose filters match its extension, and exports the document through an
        /// exporter; the plug-ins' main menus are merged with the studio's own.
        /// </summary>
        public QuickAppContext(QuickAppModel app)
            : base(app, " - Studio", "MoNo.RAIL Scene Data (*.mscn)|*.mscn")
        {
            // Set first, before any plug-in code is queried.
            selfRef = new FSharpRef<QuickAppContext>(this);
            // The plug-in container yields lazy exports; the unwrapper turns each into its
            // instance, and ToList fixes the list once, so the filter text and the import request
            // below use the same importer objects.
            FSharpList<IFileImporter> importers = SeqModule.ToList(SeqModule.Map(new QuickAppWorkflow.LazyImporterUnwrapper(), CoreUT.PluginContainer.GetExports<IFileImporter>()));
            FSharpList<IFileExporter> exporters = SeqModule.ToList(SeqModule.Map(new QuickAppWorkflow.LazyExporterUnwrapper(), CoreUT.PluginContainer.GetExports<IFileExporter>()));
            // The first filter offers every importer's patterns at once.
            Tuple<string, FSharpList<string>> supported = Tuple.Create("Supported Files", ListModule.Collect(new QuickAppWorkflow.ImporterFileFiltersSelector(), importers));
            // Each (caption, patterns) pair is formatted and the results are joined with "|": the
            // combined "Supported Files" entry comes first, then one entry per importer in plug-in
            // order. With two importers, the filter has three caption/pattern entries.
            string importFilter = QuickAppWorkflow.JoinWithDelimiter("|").Invoke(ListModule.Map(new QuickAppWorkflow.CaptionedFilterFormatter(),
                FSharpList<Tuple<string, FSharpList<string>>>.Cons(supported, ListModule.Map(new QuickAppWorkflow.ImporterCaptionAndFilters(), importers))));
            // One formatted entry per exporter, joined with "|"; with no exporters this joins an
            // empty list.
            string exportFilter = QuickAppWorkflow.JoinWithDelimiter("|").Invoke(ListModule.Map(new QuickAppWorkflow.ExporterDescriptionFormatter(), exporters));
            // The request receives the importer list and the filter built from that same list.
            MenuItem importMenuItem = MenuItemFactory.Command("Import", runCommand(new QuickAppWorkflow.OpenFileDialogRequest { @this = this, importers = importers, filter = importFilter }));
            MenuItem exportMenuItem = MenuItemFactory.Command("Export", runCommand(new QuickAppWorkflow.SaveFileDialogRequest { @this = this, exporters = exporters, filter = exportFilter }));
            // The studio's own folders come first; plug-in main menu items are appended after them
            // on the next step.
            FSharpList<MenuItem> studioMenus = ListModule.OfArray(new[]
            {
                MenuItemFactory.Folder("File", ListModule.OfArray(new[] { ClearMenu, OpenMenu, SaveMenu, MenuItem.Separator, importMenuItem, exportMenuItem })),
                MenuItemFactory.Folder("Edit", ListModule.OfArray(new[] { UndoMenu, RedoMenu, AbortMenu })),
                MenuItemFactory.Folder("View", ListModule.OfArray(new[] { ViewFitMenu, ViewFitXYMenu, ViewFitYZMenu, ViewFitZXMenu, ViewAlignMenu, MenuItem.Separator, MultiSelectionMenu, ShowEdgeMenu, FocusClipMenu, MenuItem.Separator, ViewSettingMenu })),
                MenuItemFactory.Folder("Debug", DebugMenuList)
            });
            // ToList evaluates the normalized sequence once, so MainMenuItems returns the same
            // list on every read.
            mainMenuSource = SeqModule.ToList(MenuItem.Normalize(ListModule.Append(studioMenus, MenuFactory.getPluginMainMenuItems(this))));
            // The toolbar repeats the main menu commands without the Debug folder and View
            // settings, and it gets no plug-in items.
            mainToolBarSource = ListModule.OfArray(new[]
            {
                ClearMenu, OpenMenu, SaveMenu, MenuItem.Separator, UndoMenu, RedoMenu, AbortMenu, MenuItem.Separator,
                ViewFitMenu, ViewFitXYMenu, ViewFitYZMenu, ViewFitZXMenu, ViewAlignMenu, MenuItem.Separator,
                MultiSelectionMenu, ShowEdgeMenu, FocusClipMenu
            });
        }

        public ReactiveMemorable<QuickAppDocument> Document
        {
            // Forwards to the model, so the context and the model share one ReactiveMemorable
            // document.
            get { return App.Document; }
        }

        public IEnumerable<MenuItem> MainMenuItems
        {
            get { return mainMenuSource; }
        }

        public FSharpList<MenuItem> MainToolBarItems
        {
            get { return mainToolBarSource; }
        }

        public override FSharpList<MenuItem> GetContextMenuItems(Entry[] entries)
        {
            FSharpList<MenuItem> itms;
            // With nothing selected there is no Delete item, but plug-in context items are still
            // added below.
            if (entries.Length == 0)
            {
                itms = FSharpList<MenuItem>.Empty;
            }
            else
            {
                // The command captures this entries array, so Delete acts on the selection as it
                // was when the menu was built; the Delete key with no modifiers is the shortcut.
                itms = FSharpList<MenuItem>.Cons(
                    MenuItem.New(
                        "Delete",
                        MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(this, null,
                            Computations.cont.Run<Unit>(new ConverterHolders.QuickAppWorkflow.DeleteEntriesTask(this, entries))),
                        null,
                        null,
                        FSharpOption<Tuple<Key, ModifierKeys>>.Some(Tuple.Create(Key.Delete, ModifierKeys.None))),
                    FSharpList<MenuItem>.Empty);
            }
            // Plug-in items follow Delete, and Normalize runs over the combined list.
            itms = ListModule.Append(itms, MenuFactory.getPluginContextMenuItems(this, entries));
            return SeqModule.ToList(MenuItem.Normalize(itms));
        }

        public override FSharpList<MenuItem> GetInspectionMenuItems(object target, Entry entry)
        {
            // target must not be null, since GetType is called on it.
            string typeName = TypeName.GetTypeName(target.GetType());
            // A single item captioned with the type name in parentheses; choosing it runs
            // AddNewEntryTask with the inspected target.
            return FSharpList<MenuItem>.Cons(
                MenuItem.New(
                    string.Format("({0})", typeName),
                    MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(this, null,
                        Computations.cont.Run<Unit>(new ConverterHolders.QuickAppWorkflow.AddNewEntryTask(this, target))),
                    null,
                    null,
                    null),
                FSharpList<MenuItem>.Empty);
        }

        public void PutEntry(Entry entry)
        {
            // Adds to whichever document Document.Val holds at the moment of the call.
            Document.Val.Entries.Add(entry);
        }

        public Entry PutObject(object obj)
        {
            // Wraps the object in a new Entry and returns it, so the caller can set drawing
            // properties on it after it is already in the document.
            Entry e = new Entry(obj);
            PutEntry(e);
            return e;
        }
    }

    /// <summary>
    /// Exposes nine drawing properties of one Entry, each as a writable reactive option.
    /// </summary>
    [Serializable]
    public class VmEntry
    {
        internal Entry src;
        internal IReactiveW<FSharpOption<Color>> colorValue;
        internal IReactiveW<FSharpOption<float>> pointSizeValue;
        internal IReactiveW<FSharpOption<float>> lineWidthValue;
        internal IReactiveW<FSharpOption<MoNo.Graphics.LineStipple>> lineStippleValue;
        internal IReactiveW<FSharpOption<MoNo.Graphics.PolygonStyles>> polygonStyleValue;
        internal IReactiveW<FSharpOption<bool>> colorMaterialValue;
        internal IReactiveW<FSharpOption<MoNo.Wpf.Material>> materialValue;
        internal IReactiveW<FSharpOption<MoNo.Wpf.Material>> frontMaterialValue;
        internal IReactiveW<FSharpOption<MoNo.Wpf.Material>> backMaterialValue;

        public VmEntry(Entry src)
        {
            // src must be assigned before the entryValue calls below, because entryValue builds
            // its property reads from src.
            this.src = src;
            // Each property name must match a public property of Entry, since
            // typeof(Entry).GetProperty looks it up by that exact string.
            colorValue = entryValue("Color", new EntryPropertyBindings.ColorSetter { @this = this }, new EntryPropertyBindings.ColorFromNullable());
            pointSizeValue = entryValue("PointSize", new EntryPropertyBindings.PointSizeSetter { @this = this }, new EntryPropertyBindings.PointSizeFromNullable());
            lineWidthValue = entryValue("LineWidth", new EntryPropertyBindings.LineWidthSetter { @this = this }, new EntryPropertyBindings.LineWidthFromNullable());
            lineStippleValue = entryValue("LineStipple", new EntryPropertyBindings.LineStippleSetter { @this = this }, new EntryPropertyBindings.LineStippleFromNullable());
            polygonStyleValue = entryValue("PolygonStyle", new EntryPropertyBindings.PolygonStyleSetter { @this = this }, new EntryPropertyBindings.PolygonStyleFromNullable());
            colorMaterialValue = entryValue("ColorMaterial", new EntryPropertyBindings.ColorMaterialSetter { @this = this }, new EntryPropertyBindings.ColorMaterialFromNullable());
            materialValue = entryValue("Material", new EntryPropertyBindings.MaterialSetter { @this = this }, new EntryPropertyBindings.MaterialToOption());
            frontMaterialValue = entryValue("FrontMaterial", new EntryPropertyBindings.FrontMaterialSetter { @this = this }, new EntryPropertyBindings.FrontMaterialToOption());
            backMaterialValue = entryValue("BackMaterial", new EntryPropertyBindings.BackMaterialSetter { @this = this }, new EntryPropertyBindings.BackMaterialToOption());
        }

        public Entry Source
        {
            get { return src; }
        }

        /// <summary>
        /// Follows one property of the entry as an option, None while the entry leaves it unset;
        /// writes go back to the entry through the setter.
        /// </summary>
        internal IReactiveW<FSharpOption<T>> entryValue<TProp, T>(string propertyName, FSharpFunc<FSharpOption<T>, Unit> setter, FSharpFunc<TProp, FSharpOption<T>> toOption)
        {
            // Builds a quotation that reads the named property from src as a constant, then casts
            // it to TProp so the reactive source is typed.
            FSharpExpr<TProp> property = FSharpExpr.Cast<TProp>(FSharpExpr.PropertyGet(FSharpExpr.Value<Entry>(src), typeof(Entry).GetProperty(propertyName), null));
            // Each property value is mapped through toOption for reading, while toTwoWay sends
            // writes to the setter instead of to the property directly.
            return Reactive.toTwoWay<FSharpOption<T>>(setter, Reactive.map<TProp, FSharpOption<T>, IReactive<TProp>>(toOption, Reactive.ofProperty<TProp>(property, src)));
        }

        public IReactiveW<FSharpOption<Color>> Color
        {
            get { return colorValue; }
        }

        public IReactiveW<FSharpOption<float>> PointSize
        {
            get { return pointSizeValue; }
        }

        public IReactiveW<FSharpOption<float>> LineWidth
        {
            get { return lineWidthValue; }
        }

        public IReactiveW<FSharpOption<MoNo.Graphics.LineStipple>> LineStipple
        {
            get { return lineStippleValue; }
        }

        public IReactiveW<FSharpOption<MoNo.Graphics.PolygonStyles>> PolytonStyle
        {
            get { return polygonStyleValue; }
        }

        public IReactiveW<FSharpOption<bool>> ColorMaterial
        {
            get { return colorMaterialValue; }
        }

        public IReactiveW<FSharpOption<MoNo.Wpf.Material>> Material
        {
            get { return materialValue; }
        }

        public IReactiveW<FSharpOption<MoNo.Wpf.Material>> FrontMaterial
        {
            get { return frontMaterialValue; }
        }

        public IReactiveW<FSharpOption<MoNo.Wpf.Material>> BackMaterial
        {
            get { return backMaterialValue; }
        }
    }

    [Serializable]
    public class EntryPropertyPanelModel : VmEntry, IDisposable
    {
        /// <summary>
        /// The history subscription on the entry's PropertyChanged event; Dispose ends it.
        /// </summary>
        internal IDisposable subscr;
        internal IReactiveW<Color> actualColor;
        internal IReactiveW<float> actualPointSize;
        internal IReactiveW<float> actualLineWidth;
        internal IReactiveW<MoNo.Graphics.LineStipple> actualLineStipple;
        internal IReactiveW<MoNo.Graphics.PolygonStyles> actualPolygonStyle;
        internal IReactiveW<MoNo.Wpf.Material> actualMaterial;
        internal IReactiveW<MoNo.Wpf.Material> actualFrontMaterial;
        internal IReactiveW<MoNo.Wpf.Material> actualBackMaterial;
        internal IReactiveW<bool> colorSpecified;
        internal IReactiveW<bool> pointSizeSpecified;
        internal IReactiveW<bool> lineWidthSpecified;
        internal IReactiveW<bool> lineStippleSpecified;
        internal IReactiveW<bool> polygonStyleSpecified;
        internal IReactiveW<bool> materialSpecified;
        internal IReactiveW<bool> frontMaterialSpecified;
        internal IReactiveW<bool> backMaterialSpecified;

        public EntryPropertyPanelModel(Entry src)
            : base(src)
        {
            // These run after the base constructor, so the option properties they read (Color,
            // PointSize and so on) already exist. The defaults used are white, size 1, width 1,
            // solid stipple, face style and WhiteMaterial.
            actualColor = getActual(new EntryPropertyBindings.ColorOf(), System.Windows.Media.Colors.White, Color);
            actualPointSize = getActual(new EntryPropertyBindings.PointSizeOf(), 1.0f, PointSize);
            actualLineWidth = getActual(new EntryPropertyBindings.LineWidthOf(), 1.0f, LineWidth);
            actualLineStipple = getActual(new EntryPropertyBindings.LineStippleOf(), MoNo.Graphics.LineStipple.Solid, LineStipple);
            actualPolygonStyle = getActual(new EntryPropertyBindings.PolygonStyleOf(), MoNo.Graphics.PolygonStyles.Face, PolytonStyle);
            actualMaterial = getActual(new EntryPropertyBindings.MaterialOf(), WhiteMaterial, Material);
            actualFrontMaterial = getActual(new EntryPropertyBindings.FrontMaterialOf(), WhiteMaterial, FrontMaterial);
            actualBackMaterial = getActual(new EntryPropertyBindings.BackMaterialOf(), WhiteMaterial, BackMaterial);

            // Built after the actual values, because each flag is handed its actual value as well
            // as its option.
            colorSpecified = getIsSpecified(Color, actualColor);
            pointSizeSpecified = getIsSpecified(PointSize, actualPointSize);
            lineWidthSpecified = getIsSpecified(LineWidth, actualLineWidth);
            lineStippleSpecified = getIsSpecified(LineStipple, actualLineStipple);
            polygonStyleSpecified = getIsSpecified(PolytonStyle, actualPolygonStyle);
            materialSpecified = getIsSpecified(Material, actualMaterial);
            frontMaterialSpecified = getIsSpecified(FrontMaterial, actualFrontMaterial);
            backMaterialSpecified = getIsSpecified(BackMaterial, actualBackMaterial);

            // Every change of the entry's properties made through the panel is one undo step.
            subscr = ObservableModule.Subscribe<PropertyChangedEventArgs>(new EntryPropertyBindings.CommitHistoryOnChange(),
                RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                    new EntryPropertyBindings.PropertyChangedSubscriber(src), new EntryPropertyBindings.PropertyChangedUnsubscriber(src), new EntryPropertyBindings.HandlerFactory()));
        }

        /// <summary>
        /// The shown material of an entry that has none anywhere above it: white in every colour.
        /// </summary>
        internal static MoNo.Wpf.Material WhiteMaterial
        {
            get
            {
                // A new material is built on every read.
                return new MoNo.Wpf.Material { Ambient = System.Windows.Media.Colors.White, Diffuse = System.Windows.Media.Colors.White, Specular = System.Windows.Media.Colors.White };
            }
        }

        public IReactiveW<Color> ActualColor
        {
            get { return actualColor; }
        }

        public IReactiveW<float> ActualPointSize
        {
            get { return actualPointSize; }
        }

        public IReactiveW<float> ActualLineWidth
        {
            get { return actualLineWidth; }
        }

        public IReactiveW<MoNo.Graphics.LineStipple> ActualLineStipple
        {
            get { return actualLineStipple; }
        }

        public IReactiveW<MoNo.Graphics.PolygonStyles> ActualPolygonStyle
        {
            get { return actualPolygonStyle; }
        }

        public IReactiveW<MoNo.Wpf.Material> ActualMaterial
        {
            get { return actualMaterial; }
        }

        public IReactiveW<MoNo.Wpf.Material> ActualFrontMaterial
        {
            get { return actualFrontMaterial; }
        }

        public IReactiveW<MoNo.Wpf.Material> ActualBackMaterial
        {
            get { return actualBackMaterial; }
        }

        public IReactiveW<bool> HasColor
        {
            get { return colorSpecified; }
        }

        public IReactiveW<bool> HasPointSize
        {
            get { return pointSizeSpecified; }
        }

        public IReactiveW<bool> HasLineWidth
        {
            get { return lineWidthSpecified; }
        }

        public IReactiveW<bool> HasLineStipple
        {
            get { return lineStippleSpecified; }
        }

        public IReactiveW<bool> HasPolygonStyle
        {
            get { return polygonStyleSpecified; }
        }

        public IReactiveW<bool> HasMaterial
        {
            get { return materialSpecified; }
        }

        public IReactiveW<bool> HasFrontMaterial
        {
            get { return frontMaterialSpecified; }
        }

        public IReactiveW<bool> HasBackMaterial
        {
            get { return backMaterialSpecified; }
        }

        public string SceneDescription
        {
            get
            {
                // A missing scene shows as "(null)"; otherwise Type.Name gives the short name
                // without the namespace.
                if (Source.Scene == null)
                {
                    return "(null)";
                }
                return Source.Scene.GetType().Name;
            }
        }

        public static MoNo.Graphics.PolygonStyles[] PolygonStyles
        {
            // Enum.GetValues returns a new array on each read, ordered by the underlying values.
            get { return (MoNo.Graphics.PolygonStyles[])Enum.GetValues(typeof(MoNo.Graphics.PolygonStyles)); }
        }

        public static MoNo.Graphics.LineStipple[] LineStipples
        {
            get { return (MoNo.Graphics.LineStipple[])Enum.GetValues(typeof(MoNo.Graphics.LineStipple)); }
        }

        public static MoNo.Graphics.SceneLocation[] SceneLocations
        {
            get { return (MoNo.Graphics.SceneLocation[])Enum.GetValues(typeof(MoNo.Graphics.SceneLocation)); }
        }

        void IDisposable.Dispose()
        {
            // Ends the PropertyChanged subscription, so later changes to the entry no longer
            // commit history through this panel.
            subscr.Dispose();
        }

        internal IReactiveW<T> getActual<T>(FSharpFunc<Node, FSharpOption<T>> getter, T defval, IReactiveW<FSharpOption<T>> srcval)
        {
            // Reads follow srcval through OptionOrDefaultGetter, which receives this panel, a
            // getter over Node and the default; writes go back into srcval through
            // OptionRefSetter, so the entry's option stays the one stored value.
            return Reactive.toTwoWay<T>(
                new ConverterHolders.EntryPropertyBindings.OptionRefSetter<T>(srcval),
                Reactive.map<FSharpOption<T>, T, IReactiveW<FSharpOption<T>>>(
                    new ConverterHolders.EntryPropertyBindings.OptionOrDefaultGetter<T>(this, getter, defval), srcval));
        }

        internal IReactiveW<bool> getIsSpecified<T>(IReactiveW<FSharpOption<T>> srcval, IReactive<T> actual)
        {
            // The flag reads whether srcval holds a value; writes go through SpecifiedToggle,
            // which receives both the option and the current actual value.
            return Reactive.toTwoWay<bool>(
                new ConverterHolders.EntryPropertyBindings.SpecifiedToggle<T>(srcval, actual),
                Reactive.map<FSharpOption<T>, bool, IReactiveW<FSharpOption<T>>>(
                    new ConverterHolders.EntryPropertyBindings.HasValue<T>(), srcval));
        }
    }

    [Serializable]
    [ValueConversion(typeof(object), typeof(bool))]
    public class IsNotNullConverter : MoNo.Wpf.Converters.ValueConverter<object, bool>
    {
        internal object defaultObject;

        public object DefaultValue
        {
            get { return defaultObject; }
            set { defaultObject = value; }
        }

        public override bool Convert(object src, object parameter, CultureInfo culture)
        {
            // Any non-null value, including an empty string or zero, counts as true.
            return src != null;
        }

        public override object ConvertBack(bool dst, object parameter, CultureInfo culture)
        {
            // true converts back to DefaultValue, false to null; if DefaultValue was never set,
            // true also gives null.
            if (dst)
            {
                return DefaultValue;
            }
            return null;
        }
    }

    [Serializable]
    public class NullableHasValueConverter<T> : MoNo.Wpf.Converters.ValueConverter<T?, bool> where T : struct
    {
        internal T defaultStructValue;

        public T DefaultValue
        {
            get { return defaultStructValue; }
            set { defaultStructValue = value; }
        }

        public override bool Convert(T? src, object parameter, CultureInfo culture)
        {
            // The converter reports only presence; the value itself is ignored.
            return src.HasValue;
        }

        public override T? ConvertBack(bool dst, object parameter, CultureInfo culture)
        {
            if (dst)
            {
                // With DefaultValue never set this is default(T), for example 0 for int.
                return new T?(DefaultValue);
            }
            return null;
        }
    }

    [Serializable]
    public class CollapsedWhenNullConverter : MoNo.Wpf.Converters.ValueConverter<object, Visibility>
    {
        internal object defaultObjectValue;

        public object DefaultValue
        {
            get { return defaultObjectValue; }
            set { defaultObjectValue = value; }
        }

        public override Visibility Convert(object src, object parameter, CultureInfo culture)
        {
            // Only Collapsed and Visible are produced here; Hidden never is.
            return src == null ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Shown again gives DefaultValue, collapsed gives null, as IsNotNullConverter does.
        /// </summary>
        public override object ConvertBack(Visibility dst, object parameter, CultureInfo culture)
        {
            // Hidden, which Convert never produces, also converts back to null.
            return dst == Visibility.Visible ? DefaultValue : null;
        }
    }

    [Serializable]
    [ValueConversion(typeof(Entry), typeof(EntryPropertyPanelModel))]
    public class EntryPropertyPanelModelConverter : MoNo.Wpf.Converters.ValueConverter<Entry, EntryPropertyPanelModel>
    {
        /// <summary>
        /// The panel model of the last converted entry; it is reused while the same entry keeps
        /// coming in.
        /// </summary>
        internal FSharpOption<EntryPropertyPanelModel> current;

        public override EntryPropertyPanelModel Convert(Entry src, object parameter, CultureInfo culture)
        {
            if (src == null)
            {
                // Clearing the cache means that, after a null, even the same entry gets a new
                // panel model.
                current = null;
                return null;
            }
            // The static object.Equals uses Entry's equality; a different entry replaces the
            // cached model with a new one.
            if (current == null || !Equals(current.Value.Source, src))
            {
                current = FSharpOption<EntryPropertyPanelModel>.Some(new EntryPropertyPanelModel(src));
            }
            return current.Value;
        }

        public override Entry ConvertBack(EntryPropertyPanelModel dst, object parameter, CultureInfo culture)
        {
            if (dst == null)
            {
                // Null maps back to null; otherwise the model's own entry.
                return null;
            }
            return dst.Source;
        }
    }

    [Serializable]
    [ValueConversion(typeof(object), typeof(string))]
    public class ObjectTypeNameConverter : MoNo.Wpf.Converters.ValueConverter<object, string>
    {
        public override string Convert(object src, object parameter, CultureInfo culture)
        {
            return getName(src);
        }

        public override object ConvertBack(string dst, object parameter, CultureInfo culture)
        {
            // Conversion is one-way: every value converts back to null.
            return null;
        }

        internal static string getName(object src)
        {
            // A string is shown quoted, so "abc" becomes "\"abc\""; other objects show a type
            // name; null shows "(null)".
            if (src != null)
            {
                string str = src as string;
                if (str != null)
                {
                    return string.Format("\"{0}\"", str);
                }
                return TypeName.GetTypeName(src.GetType());
            }
            return "(null)";
        }
    }

    /// <summary>
    /// Supplies the soup's position and size figures, all read from soup.BoundingBox at each
    /// access.
    /// </summary>
    [Serializable]
    public class SoupProperty<T> : IEntityProperty where T : IBoundary3d
    {
        internal Soup<T> soup;

        public SoupProperty(Soup<T> soup)
        {
            this.soup = soup;
        }

        public object SourceEntity
        {
            get { return soup; }
        }

        public Point3d CenterPosition
        {
            get { return soup.BoundingBox.Center; }
        }

        public double SizeX
        {
            get { return soup.BoundingBox.Size.X; }
        }

        public double SizeY
        {
            get { return soup.BoundingBox.Size.Y; }
        }

        public double SizeZ
        {
            get { return soup.BoundingBox.Size.Z; }
        }

        public Sphere3d BoundingSphere
        {
            get { return soup.BoundingBox.BoundingSphere; }
        }

        public string ItemType
        {
            // Type.Name of a generic type carries its arity, so for Triangle<Point3d> this gives
            // "Triangle`1".
            get { return typeof(T).Name; }
        }
    }

    [Serializable]
    [Export(typeof(IEntityPropertyProvider))]
    public class SoupPropertyPanelModelProvider : IEntityPropertyProvider
    {
        FSharpOption<IEntityProperty> IEntityPropertyProvider.CreateEntityProperty(object entity)
        {
            // Only triangle soups over Point3d or Point3f are recognised; each gets a SoupProperty
            // of its own element type.
            Soup<Triangle<Point3d>> soup3d = entity as Soup<Triangle<Point3d>>;
            if (soup3d != null)
            {
                return FSharpOption<IEntityProperty>.Some(new SoupProperty<Triangle<Point3d>>(soup3d));
            }
            Soup<Triangle<Point3f>> soup3f = entity as Soup<Triangle<Point3f>>;
            if (soup3f != null)
            {
                return FSharpOption<IEntityProperty>.Some(new SoupProperty<Triangle<Point3f>>(soup3f));
            }
            // In F# option terms null is None: any other entity has no property object.
            return null;
        }
    }

    /// <summary>
    /// Two placements are equal when both the maximized flag and the rectangle are equal.
    /// </summary>
    [Serializable]
    public struct WindowPlacement : IEquatable<WindowPlacement>, System.Collections.IStructuralEquatable
    {
        internal bool maximizedFlag;
        internal Box2i boundsRect;

        public WindowPlacement(bool maximized, Box2i rect)
        {
            maximizedFlag = maximized;
            boundsRect = rect;
        }

        public bool IsMaximized
        {
            get { return maximizedFlag; }
        }

        public Box2i Rect
        {
            get { return boundsRect; }
        }

        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            int hash = 0;
            // Starting from 0, both shifts add nothing, so this first step gives the constant plus
            // the rectangle's hash; the second step mixes the flag, as 1 or 0, with shifts of that
            // result, so swapping the order would change the hash.
            hash = -1640531527 + (comp.GetHashCode(boundsRect) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((maximizedFlag ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode()
        {
            // Uses the F# generic comparer so this hash agrees with the comparer-based Equals
            // overload.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (!(obj is WindowPlacement))
            {
                return false;
            }
            WindowPlacement other = (WindowPlacement)obj;
            // The rectangle is compared with the given comparer, matching GetHashCode(comp).
            return maximizedFlag == other.maximizedFlag && comp.Equals(boundsRect, other.boundsRect);
        }

        public bool Equals(WindowPlacement obj)
        {
            return maximizedFlag == obj.maximizedFlag && boundsRect.Equals(obj.boundsRect);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is WindowPlacement))
            {
                return false;
            }
            // After the type check the unboxed value goes to the typed Equals, so both paths
            // compare the same two fields.
            return Equals((WindowPlacement)obj);
        }
    }

    [Serializable]
    public class ResourceManagers
    {
        /// <summary>
        /// Not read anywhere in this class; Add and GetString go to ResourceRegistry instead.
        /// </summary>
        internal static List<ResourceManager> resources = new List<ResourceManager>();
        internal static int staticInitState;

        /// <summary>
        /// Adds a source of strings, searched after the ones added before it.
        /// </summary>
        public static void Add(ResourceManager resx)
        {
            ResourceRegistry.Register(resx, null);
        }

        /// <summary>
        /// The string of the first source that has the key; a key no source has stands for itself.
        /// </summary>
        public static string GetString(string key)
        {
            // FindString returns an option; DefaultArg unwraps Some and turns None into the key,
            // so an unknown key "Import" comes back as "Import".
            return Operators.DefaultArg<string>(ResourceRegistry.FindString(key, null), key);
        }

        /// <summary>
        /// The private constructor prevents instances; every member is used through the class name.
        /// </summary>
        private ResourceManagers()
        {
        }
    }
}
