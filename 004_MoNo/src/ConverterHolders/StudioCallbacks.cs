/*
 * Supplies the callback objects a studio application wires into its viewport settings, view
 * operations, dialogs and document commands. Setting queries wrap a named ViewportSetting property
 * as a typed F# quotation, and selectors map a setting to a render value. The step classes form
 * Cont chains: each Invoke returns a Cont, and Bind hands its result to the next step object, so
 * every command runs as a sequence such as confirm, pick a file, do asynchronous work, report.
 * Most steps reach the live StudioAppContext through its @this reference cell, and the views,
 * scene graph and settings are read at call time rather than captured.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using MoNo;
using MoNo.Graphics;
using MoNo.OpenGL;
using MoNo.Studio;
using MoNo.Wpf;
using Cont = MoNo.Cont;
using SceneGraph = MoNo.Wpf.SceneGraph;

namespace ConverterHolders
{
    internal static partial class StudioCallbacks
    {
        /// <summary>
        /// Applies the current perspective setting to every view that getViews returns at call
        /// time. The Unit argument is ignored, so this can be reused from callbacks whose payloads
        /// don't matter.
        /// </summary>
        internal static void SyncViewPerspective(StudioAppContext context, Unit unit)
        {
            SeqModule.Iterate<IView>(new PerspectiveSyncAction(context), context.getViews());
        }

        /// <summary>
        /// Runs once, before any member of this class is first used. The settings file path is
        /// built under the per-user local application data folder for the entry assembly, then
        /// staticInitStage is set.
        /// </summary>
        static StudioCallbacks()
        {
            VmViewportSetting.defaultPath = System.IO.Path.Combine(Setting.makePath(System.Environment.SpecialFolder.LocalApplicationData, System.Reflection.Assembly.GetEntryAssembly()), "ViewportSetting.mono");
            // Volatile.Write has release semantics, so a thread that reads this stage value also
            // sees the defaultPath assigned just above; swapping these two lines would lose that
            // ordering.
            System.Threading.Volatile.Write(ref VmViewportSetting.staticInitStage, 3);
        }

        /// <summary>
        /// Builds a quotation that reads propertyName from target, where the value shows up in the
        /// quotation under the variable name given in name. The property is found by reflection
        /// from its string name, so renaming the property on TTarget without changing the callers'
        /// strings breaks this at run time rather than at compile time.
        /// </summary>
        private static FSharpExpr PropertyExpr<TTarget>(TTarget target, string name, string propertyName)
        {
            return FSharpExpr.PropertyGet(FSharpExpr.ValueWithName<TTarget>(target, name), typeof(TTarget).GetProperty(propertyName), null);
        }

        /// <summary>
        /// Typed form of PropertyExpr. TResult has to match the property's declared type, or the
        /// cast to the typed quotation fails.
        /// </summary>
        private static FSharpExpr<TResult> QueryProperty<TTarget, TResult>(TTarget target, string name, string propertyName)
        {
            return FSharpExpr.Cast<TResult>(PropertyExpr(target, name, propertyName));
        }

        /// <summary>
        /// This class and the query classes after it each turn a ViewportSetting into a quotation
        /// of one of its properties, bound as "x". They differ only in the property name and the
        /// result type.
        /// </summary>
        internal class BoolSettingQueryFirst : FSharpFunc<ViewportSetting, FSharpExpr<bool>>
        {
            internal BoolSettingQueryFirst()
            {
            }

            public override FSharpExpr<bool> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, bool>(x, "x", "IsIdlingSelectionEnabled");
            }
        }

        internal class BoolSettingQuerySecond : FSharpFunc<ViewportSetting, FSharpExpr<bool>>
        {
            internal BoolSettingQuerySecond()
            {
            }

            public override FSharpExpr<bool> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, bool>(x, "x", "IsMultiSelection");
            }
        }

        internal class BoolSettingQueryThird : FSharpFunc<ViewportSetting, FSharpExpr<bool>>
        {
            internal BoolSettingQueryThird()
            {
            }

            public override FSharpExpr<bool> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, bool>(x, "x", "ShowEdges");
            }
        }

        internal class BoolSettingQueryFourth : FSharpFunc<ViewportSetting, FSharpExpr<bool>>
        {
            internal BoolSettingQueryFourth()
            {
            }

            public override FSharpExpr<bool> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, bool>(x, "x", "ShowAxis");
            }
        }

        internal class BoolSettingQueryFifth : FSharpFunc<ViewportSetting, FSharpExpr<bool>>
        {
            internal BoolSettingQueryFifth()
            {
            }

            public override FSharpExpr<bool> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, bool>(x, "x", "Perspective");
            }
        }

        internal class ColorSettingQueryFirst : FSharpFunc<ViewportSetting, FSharpExpr<Color>>
        {
            internal ColorSettingQueryFirst()
            {
            }

            public override FSharpExpr<Color> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, Color>(x, "x", "BackgroundTopColor");
            }
        }

        internal class ColorSettingQuerySecond : FSharpFunc<ViewportSetting, FSharpExpr<Color>>
        {
            internal ColorSettingQuerySecond()
            {
            }

            public override FSharpExpr<Color> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, Color>(x, "x", "BackgroundBottomColor");
            }
        }

        internal class DoubleSettingQueryFirst : FSharpFunc<ViewportSetting, FSharpExpr<double>>
        {
            internal DoubleSettingQueryFirst()
            {
            }

            public override FSharpExpr<double> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, double>(x, "x", "LightDiffuseStrength");
            }
        }

        internal class DoubleSettingQuerySecond : FSharpFunc<ViewportSetting, FSharpExpr<double>>
        {
            internal DoubleSettingQuerySecond()
            {
            }

            public override FSharpExpr<double> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, double>(x, "x", "LightSpecularStrength");
            }
        }

        internal class DirectionSettingQuery : FSharpFunc<ViewportSetting, FSharpExpr<Direction3d>>
        {
            internal DirectionSettingQuery()
            {
            }

            public override FSharpExpr<Direction3d> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, Direction3d>(x, "x", "LightDirection");
            }
        }

        internal class BoolSettingQuerySixth : FSharpFunc<ViewportSetting, FSharpExpr<bool>>
        {
            internal BoolSettingQuerySixth()
            {
            }

            public override FSharpExpr<bool> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, bool>(x, "x", "IsColorMaterial");
            }
        }

        internal class ColorSettingQueryThird : FSharpFunc<ViewportSetting, FSharpExpr<Color>>
        {
            internal ColorSettingQueryThird()
            {
            }

            public override FSharpExpr<Color> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, Color>(x, "x", "Color");
            }
        }

        internal class DoubleSettingQueryThird : FSharpFunc<ViewportSetting, FSharpExpr<double>>
        {
            internal DoubleSettingQueryThird()
            {
            }

            public override FSharpExpr<double> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, double>(x, "x", "MaterialSpecularStrength");
            }
        }

        internal class DoubleSettingQueryFourth : FSharpFunc<ViewportSetting, FSharpExpr<double>>
        {
            internal DoubleSettingQueryFourth()
            {
            }

            public override FSharpExpr<double> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, double>(x, "x", "MaterialShininess");
            }
        }

        internal class DoubleSettingQueryFifth : FSharpFunc<ViewportSetting, FSharpExpr<double>>
        {
            internal DoubleSettingQueryFifth()
            {
            }

            public override FSharpExpr<double> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, double>(x, "x", "MultiplyingFactor");
            }
        }

        /// <summary>
        /// BackMaterialColor is optional, so its quotation is typed as an option of Color rather
        /// than a Color.
        /// </summary>
        internal class OptionalColorSettingQuery : FSharpFunc<ViewportSetting, FSharpExpr<FSharpOption<Color>>>
        {
            internal OptionalColorSettingQuery()
            {
            }

            public override FSharpExpr<FSharpOption<Color>> Invoke(ViewportSetting x)
            {
                return QueryProperty<ViewportSetting, FSharpOption<Color>>(x, "x", "BackMaterialColor");
            }
        }

        /// <summary>
        /// Chooses the polygon drawing style from the setting's showEdges flag.
        /// </summary>
        internal class PolygonStyleSelector : FSharpFunc<ViewportSetting, PolygonStyles>
        {
            internal PolygonStyleSelector()
            {
            }

            public override PolygonStyles Invoke(ViewportSetting x)
            {
                if (x.showEdges)
                {
                    // With edges on, both style flags are combined, so faces are still drawn and
                    // edges are drawn over them.
                    return PolygonStyles.Face | PolygonStyles.Edge;
                }
                return PolygonStyles.Face;
            }
        }

        /// <summary>
        /// Converts the diffuse light strength into a Color through
        /// VmViewportSetting.strengthToColor. The next two strength selectors do the same for
        /// specular light strength and material specular strength.
        /// </summary>
        internal class StrengthColorSelectorFirst : FSharpFunc<ViewportSetting, Color>
        {
            internal StrengthColorSelectorFirst()
            {
            }

            public override Color Invoke(ViewportSetting x)
            {
                return VmViewportSetting.strengthToColor(x.lightDiffuseStrength);
            }
        }

        internal class StrengthColorSelectorSecond : FSharpFunc<ViewportSetting, Color>
        {
            internal StrengthColorSelectorSecond()
            {
            }

            public override Color Invoke(ViewportSetting x)
            {
                return VmViewportSetting.strengthToColor(x.lightSpecularStrength);
            }
        }

        /// <summary>
        /// Wraps the setting's light direction, converted to a vector, in an HmCod3d.
        /// </summary>
        internal class VectorWrapperSelector : FSharpFunc<ViewportSetting, HmCod3d>
        {
            internal VectorWrapperSelector()
            {
            }

            public override HmCod3d Invoke(ViewportSetting x)
            {
                return new HmCod3d(x.lightDirection.ToVector());
            }
        }

        internal class StrengthColorSelectorThird : FSharpFunc<ViewportSetting, Color>
        {
            internal StrengthColorSelectorThird()
            {
            }

            public override Color Invoke(ViewportSetting x)
            {
                return VmViewportSetting.strengthToColor(x.materialSpecularStrength);
            }
        }

        /// <summary>
        /// Chooses the colour for back faces.
        /// </summary>
        internal class ColorWithFallbackSelector : FSharpFunc<ViewportSetting, Color>
        {
            internal ColorWithFallbackSelector()
            {
            }

            public override Color Invoke(ViewportSetting x)
            {
                // DefaultArg returns the back material colour when one is set and otherwise falls
                // back to the main colour, so back faces without their own colour match the front.
                return Operators.DefaultArg<Color>(x.backMaterialColor, x.color);
            }
        }

        internal partial class ViewOperationRefresher : FSharpFunc<bool, Unit>
        {
            /// <summary>
            /// Reference cell that is filled with the owning view model after construction and read
            /// on each call.
            /// </summary>
            public FSharpRef<VmViewOperation> @this;

            /// <summary>
            /// The enabled value is not used. The handler only tells bindings that
            /// IsIdlingSelectionEnabled changed, so they read the property again.
            /// </summary>
            public override Unit Invoke(bool enabled)
            {
                // CheckThis checks the self reference taken from the cell before it is used.
                VmViewOperation operation = LanguagePrimitives.IntrinsicFunctions.CheckThis<VmViewOperation>(this.@this.contents);
                operation.RaisePropertyChanged(QueryProperty<VmViewOperation, bool>(operation, "this", "IsIdlingSelectionEnabled"));
                return null;
            }
        }

        /// <summary>
        /// Looks up which operation is temporarily bound to the left mouse button with no modifier
        /// key.
        /// </summary>
        internal class TemporaryBindingQuery : FSharpFunc<StandardViewOperationBase, FSharpOption<ViewOperationBinding>>
        {
            internal TemporaryBindingQuery()
            {
            }

            public override FSharpOption<ViewOperationBinding> Invoke(StandardViewOperationBase vo)
            {
                // OptionModule.OfObj turns a null query result into None, so "no binding" comes
                // back as an empty option rather than a null.
                return OptionModule.OfObj<ViewOperationBinding>(vo.TemporaryBindings.QueryOperation(System.Windows.Forms.MouseButtons.Left, System.Windows.Forms.Keys.None));
            }
        }

        internal partial class TemporaryBindingApplier : FSharpFunc<StandardViewOperationBase, Unit>
        {
            /// <summary>
            /// The view model whose mode flags are refreshed after the binding changes.
            /// </summary>
            public VmViewOperation @this;
            /// <summary>
            /// The operation to bind. ViewOperations.None means "bind nothing".
            /// </summary>
            public ViewOperations x;

            public override Unit Invoke(StandardViewOperationBase vo)
            {
                // Old temporary bindings are cleared first, so at most one binding, the left
                // button with no key, remains after this call.
                vo.TemporaryBindings.Clear();
                // For None the bindings stay empty, which leaves the left button with no temporary
                // operation.
                if (x != ViewOperations.None)
                {
                    vo.TemporaryBindings.Add(x, System.Windows.Forms.MouseButtons.Left, System.Windows.Forms.Keys.None);
                }
                // The flags that can change when the mode switches: the five mode flags plus
                // idling selection.
                FSharpExpr[] flags =
                {
                    PropertyExpr(this.@this, "this", "IsNone"),
                    PropertyExpr(this.@this, "this", "IsRotation"),
                    PropertyExpr(this.@this, "this", "IsPan"),
                    PropertyExpr(this.@this, "this", "IsZoom"),
                    PropertyExpr(this.@this, "this", "IsSpin"),
                    PropertyExpr(this.@this, "this", "IsIdlingSelectionEnabled")
                };
                // The six property reads are packed into one tuple quotation so that a single
                // RaisePropertyChanged call reports them all. The tuple's arity and element types
                // have to match the six entries in flags.
                this.@this.RaisePropertyChanged(FSharpExpr.Cast<System.Tuple<bool, bool, bool, bool, bool, bool>>(FSharpExpr.NewTuple(ListModule.OfArray(flags))));
                return null;
            }
        }

        internal partial class PerspectiveSyncAction : FSharpFunc<IView, Unit>
        {
            /// <summary>
            /// The application context whose perspective setting is copied into each view.
            /// </summary>
            public StudioAppContext @this;

            public override Unit Invoke(IView view)
            {
                // Each view's camera takes its perspective flag from the setting's
                // perspectiveSource at the time of the call.
                view.Camera.Perspective = ((IRefW<bool>)this.@this.setting.perspectiveSource).Val;
                return null;
            }
        }

        internal partial class ViewsRefreshTrigger : FSharpFunc<bool, Unit>
        {
            public StudioAppContext @this;

            /// <summary>
            /// The new perspective value is not used here, because SyncViewPerspective reads the
            /// value from the setting itself.
            /// </summary>
            public override Unit Invoke(bool perspective)
            {
                SyncViewPerspective(this.@this, null);
                return null;
            }
        }

        internal partial class ViewsRefreshOnSceneChange : FSharpFunc<FSharpOption<SceneGraph>, Unit>
        {
            public StudioAppContext @this;

            /// <summary>
            /// Resyncs perspective when the scene graph changes, whether the new value is Some or
            /// None.
            /// </summary>
            public override Unit Invoke(FSharpOption<SceneGraph> sceneGraph)
            {
                SyncViewPerspective(this.@this, null);
                return null;
            }
        }

        internal class FitAnimationRunner : FSharpFunc<IView, Unit>
        {
            internal FitAnimationRunner()
            {
            }

            public override Unit Invoke(IView view)
            {
                GraphicsUT.RunFitAnimation(view);
                return null;
            }
        }

        internal class AlignAnimationRunner : FSharpFunc<IView, Unit>
        {
            internal AlignAnimationRunner()
            {
            }

            public override Unit Invoke(IView view)
            {
                // 400 is the same constant that ViewAnimationRotator passes for its animation.
                GraphicsUT.RunAlignAnimation(view, 400);
                return null;
            }
        }

        internal partial class SettingsSaveStep : FSharpFunc<VmViewportSetting, Cont<ISession, Unit>>
        {
            /// <summary>
            /// Context whose viewport settings are written once the dialog step finishes.
            /// </summary>
            public StudioAppContext @this;

            /// <summary>
            /// Runs after the modeless settings dialog yields its view model. The dialog's value is
            /// ignored, and the context's own setting object is saved.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(VmViewportSetting setting)
            {
                this.@this.setting.Save();
                return Computations.cont.Zero();
            }
        }

        internal partial class ViewportDialogStep : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            public StudioAppContext @this;

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                StudioAppContext context = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext>(this.@this.@this.contents);
                // Shows the viewport settings dialog without blocking, then continues into
                // SettingsSaveStep with the result.
                return Computations.cont.Bind<VmViewportSetting, Unit>(context.ShowModelessDialog<VmViewportSetting>(this.@this.setting), new SettingsSaveStep(this.@this));
            }
        }

        /// <summary>
        /// Ends a chain with a unit result. CompletionStepB to CompletionStepG and
        /// DialogCompletionStep do the same for other chains.
        /// </summary>
        internal class CompletionStep : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            internal CompletionStep()
            {
            }

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                return Computations.cont.Return<Unit>(null);
            }
        }

        internal partial class SceneWriteStep : FSharpFunc<string, Cont<ISession, Unit>>
        {
            /// <summary>
            /// Context that supplies the progress runner for the write.
            /// </summary>
            public StudioAppContext @this;
            /// <summary>
            /// The scene graph captured when the export started. Its entries are written even if
            /// the context switches to another scene graph before the path comes back.
            /// </summary>
            public SceneGraph sg;

            public override Cont<ISession, Unit> Invoke(string path)
            {
                Cont.Builder builder = Computations.cont;
                IContRunner runner = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext>(this.@this.@this.contents);
                // The entries are snapshotted when the path arrives and written progressively to
                // that path.
                MoNo.Progress<Unit> writing = MoNo.IO.Serialization.WriteDocumentProgressive(path, Snapshot.ofEntries(sg.Entries));
                // The write runs through the runner's ProgressRunner as a Cont, and the chain then
                // finishes with CompletionStep.
                return builder.Bind<Unit, Unit>(Cont.ofProgress<Unit>(runner.ProgressRunner, writing), new CompletionStep());
            }
        }

        internal partial class SceneExportStep : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            public StudioAppContext @this;

            /// <summary>
            /// Exports the current scene graph to a file the user chooses.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                FSharpOption<SceneGraph> current = ((IRef<FSharpOption<SceneGraph>>)LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext>(this.@this.@this.contents).SceneGraph).Val;
                // An F# option of None is represented as null, so this tests for "a scene graph is
                // loaded".
                if (current != null)
                {
                    SceneGraph sceneGraph = current.Value;
                    Messenger messenger = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext>(this.@this.@this.contents).Messenger;
                    SaveFileMessage message = new SaveFileMessage();
                    // Restricts the save dialog to the .mscn scene format.
                    message.Filter = "MoNo.RAIL Scene Data (*.mscn)|*.mscn";
                    // The save-file message yields the chosen path, which is passed with the
                    // captured scene graph to SceneWriteStep.
                    return Computations.cont.Bind<string, Unit>(messenger.Send<string>(message), new SceneWriteStep(this.@this, sceneGraph));
                }
                // With no scene graph loaded, no dialog is shown and the chain completes at once.
                return Computations.cont.Zero();
            }
        }

        internal class SceneEntriesSelector : FSharpFunc<SceneGraph, IEnumerable<Entry>>
        {
            internal SceneEntriesSelector()
            {
            }

            public override IEnumerable<Entry> Invoke(SceneGraph sg)
            {
                return sg.Entries;
            }
        }

        internal sealed partial class SceneGraphDialogModel : ISceneGraphDialogModel
        {
            public StudioAppContext @this;
            public ICommand exportSceneGraphCommand;

            /// <summary>
            /// Gives the current scene graph's entries, or an empty sequence when no scene graph is
            /// loaded, so the dialog never receives null.
            /// </summary>
            IEnumerable<Entry> ISceneGraphDialogModel.Entries
            {
                get
                {
                    FSharpOption<SceneGraph> current = ((IRef<FSharpOption<SceneGraph>>)LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext>(this.@this.@this.contents).SceneGraph).Val;
                    return Operators.DefaultArg<IEnumerable<Entry>>(OptionModule.Map<SceneGraph, IEnumerable<Entry>>(new SceneEntriesSelector(), current), SeqModule.Empty<Entry>());
                }
            }

            ICommand ISceneGraphDialogModel.ExportCommand
            {
                get
                {
                    return exportSceneGraphCommand;
                }
            }

            /// <summary>
            /// Builds context menu items for the entries selected in the dialog.
            /// </summary>
            FSharpList<MoNo.Studio.MenuItem> ISceneGraphDialogModel.CreateContextMenuItems(IEnumerable<Entry> entries)
            {
                // The selection is turned into an array first, because the menu factory takes an
                // array.
                Entry[] selected = SeqModule.ToArray<Entry>(entries);
                StudioAppContext context = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext>(this.@this.@this.contents);
                return MenuFactory.getPluginContextMenuItems(context, selected);
            }
        }

        internal class DialogCompletionStep : FSharpFunc<ISceneGraphDialogModel, Cont<ISession, Unit>>
        {
            internal DialogCompletionStep()
            {
            }

            public override Cont<ISession, Unit> Invoke(ISceneGraphDialogModel model)
            {
                return Computations.cont.Return<Unit>(null);
            }
        }

        internal partial class SceneGraphDialogStep : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            public StudioAppContext @this;
            public ICommand exportSceneGraphCommand;

            /// <summary>
            /// Builds the dialog model from the context and the export command, then sends it to
            /// the messenger as a dialog. The chain ends when the dialog's result arrives.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                ISceneGraphDialogModel model = new SceneGraphDialogModel(this.@this, exportSceneGraphCommand);
                Messenger messenger = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext>(this.@this.@this.contents).Messenger;
                return Computations.cont.Bind<ISceneGraphDialogModel, Unit>(messenger.Send<ISceneGraphDialogModel>(new DialogMessage<ISceneGraphDialogModel>(model, false)), new DialogCompletionStep());
            }
        }

        /// <summary>
        /// The format step has already produced the string, so this and the three formatters after
        /// it return it unchanged.
        /// </summary>
        internal class GlVersionFormatter : FSharpFunc<string, string>
        {
            internal GlVersionFormatter()
            {
            }

            public override string Invoke(string x)
            {
                return Operators.Identity<string>(x);
            }
        }

        internal class GlVendorFormatter : FSharpFunc<string, string>
        {
            internal GlVendorFormatter()
            {
            }

            public override string Invoke(string x)
            {
                return Operators.Identity<string>(x);
            }
        }

        internal class GlRendererFormatter : FSharpFunc<string, string>
        {
            internal GlRendererFormatter()
            {
            }

            public override string Invoke(string x)
            {
                return Operators.Identity<string>(x);
            }
        }

        internal class GlShadingFormatter : FSharpFunc<string, string>
        {
            internal GlShadingFormatter()
            {
            }

            public override string Invoke(string x)
            {
                return Operators.Identity<string>(x);
            }
        }

        internal sealed partial class ConfirmSuccessorAdapter : ISuccessor<ISession, VmTextDialog>
        {
            public ISuccessor<ISession, Unit> callback;

            FSharpOption<ISession> ISuccessor<ISession, VmTextDialog>.OnContinue(VmTextDialog dialog)
            {
                return callback.OnContinue(null);
            }

            void ISuccessor<ISession, VmTextDialog>.OnCancel()
            {
                callback.OnCancel();
            }

            void ISuccessor<ISession, VmTextDialog>.OnError(System.Exception error)
            {
                callback.OnError(error);
            }
        }

        internal partial class ContinuationCallbackWrapper : FSharpFunc<ISuccessor<ISession, Unit>, FSharpOption<ISession>>
        {
            /// <summary>
            /// The Cont that shows the text dialog, kept for the wrapper to run.
            /// </summary>
            public Cont<ISession, VmTextDialog> x;

            internal ContinuationCallbackWrapper(Cont<ISession, VmTextDialog> x)
            {
                this.x = x;
            }
        }

        internal class OpenGlInfoCompletion : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            internal OpenGlInfoCompletion()
            {
            }

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                return Computations.cont.Return<Unit>(null);
            }
        }

        internal partial class OpenGlInfoDialogStep : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            public StudioAppContext @this;

            /// <summary>
            /// Builds a text report of the OpenGL version, vendor, renderer, shading language and
            /// extensions, and shows it in a modeless text dialog.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                string[] extensions = MGL.ExtensionStrings;
                // The list is four formatted lines, then a "GL_EXTENSIONS:" header, then one line
                // for each extension. For example, two extensions give seven lines.
                string[] lines = ArrayModule.Append<string>(new string[]
                {
                    PrintfModule.PrintFormatToStringThen<string, FSharpFunc<string, string>>(new GlVersionFormatter(), new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("GL_VERSION = %s")).Invoke(MGL.VersionString),
                    PrintfModule.PrintFormatToStringThen<string, FSharpFunc<string, string>>(new GlVendorFormatter(), new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("GL_VENDOR = %s")).Invoke(MGL.VendorString),
                    PrintfModule.PrintFormatToStringThen<string, FSharpFunc<string, string>>(new GlRendererFormatter(), new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("GL_RENDERER = %s")).Invoke(MGL.RendererString),
                    PrintfModule.PrintFormatToStringThen<string, FSharpFunc<string, string>>(new GlShadingFormatter(), new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("GL_SHADING_LANGUAGE_VERSION = %s")).Invoke(MGL.ShadingLangVersionString),
                    "GL_EXTENSIONS:"
                }, extensions);
                // Lines are joined with "\n" only, with no trailing newline.
                string text = string.Join("\n", lines);
                StudioAppContext context = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext>(this.@this.@this.contents);
                Cont<ISession, VmTextDialog> dialog = context.ShowModelessDialog<VmTextDialog>(new VmTextDialog("OpenGL Info", text));
                // The dialog Cont is wrapped so that its text dialog result becomes unit before
                // OpenGlInfoCompletion ends the chain.
                return Computations.cont.Bind<Unit, Unit>(Cont<ISession, Unit>.NewCont(new ContinuationCallbackWrapper(dialog)), new OpenGlInfoCompletion());
            }
        }

        /// <summary>
        /// Keeps only operations that are StandardViewOperationBase, giving None (null) for any
        /// other type or for null, so Choose skips them.
        /// </summary>
        internal class StandardOperationFilter : FSharpFunc<ViewOperation, FSharpOption<StandardViewOperationBase>>
        {
            internal StandardOperationFilter()
            {
            }

            public override FSharpOption<StandardViewOperationBase> Invoke(ViewOperation operation)
            {
                StandardViewOperationBase standard = operation as StandardViewOperationBase;
                if (standard != null)
                {
                    return FSharpOption<StandardViewOperationBase>.Some(standard);
                }
                return null;
            }
        }

        internal class ViewOperationSelector : FSharpFunc<IView, ViewOperation>
        {
            internal ViewOperationSelector()
            {
            }

            public override ViewOperation Invoke(IView v)
            {
                return v.Operation;
            }
        }

        internal partial class StandardOperationsProvider : FSharpFunc<Unit, IEnumerable<StandardViewOperationBase>>
        {
            public StudioAppContext @this;

            /// <summary>
            /// Gives the standard operation of each view. Map and Choose build lazy sequences, so
            /// the views are read again on each enumeration rather than once here.
            /// </summary>
            public override IEnumerable<StandardViewOperationBase> Invoke(Unit unit)
            {
                IEnumerable<ViewOperation> operations = SeqModule.Map<IView, ViewOperation>(new ViewOperationSelector(), this.@this.getViews());
                return SeqModule.Choose<ViewOperation, StandardViewOperationBase>(new StandardOperationFilter(), operations);
            }
        }

        internal class ViewsFromSceneGraph : FSharpFunc<FSharpOption<SceneGraph>, IEnumerable<IView>>
        {
            internal ViewsFromSceneGraph()
            {
            }

            /// <summary>
            /// Gives the views attached to the scene graph, or an empty sequence for None.
            /// </summary>
            public override IEnumerable<IView> Invoke(FSharpOption<SceneGraph> sceneGraph)
            {
                if (sceneGraph != null)
                {
                    return sceneGraph.Value.AssociatedViews;
                }
                return SeqModule.Empty<IView>();
            }
        }

        internal class IdentityStringSelector : FSharpFunc<string, string>
        {
            internal IdentityStringSelector()
            {
            }

            public override string Invoke(string x)
            {
                return x;
            }
        }

        internal partial class InspectionMenuItemProvider : FSharpFunc<object, FSharpList<MoNo.Studio.MenuItem>>
        {
            /// <summary>
            /// Context that provides the inspection menu items.
            /// </summary>
            public StudioAppContext @this;
            /// <summary>
            /// The entry whose object is being inspected, captured when the menu was built.
            /// </summary>
            public Entry entry;

            /// <summary>
            /// Builds inspection items for x on demand, each time the inspect menu asks for them.
            /// </summary>
            public override FSharpList<MoNo.Studio.MenuItem> Invoke(object x)
            {
                return LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext>(this.@this.@this.contents).GetInspectionMenuItems(x, entry);
            }
        }

        internal partial class ContextMenuBuilder : FSharpFunc<Entry[], FSharpList<MoNo.Studio.MenuItem>>
        {
            public StudioAppContext @this;

            /// <summary>
            /// Builds the context menu for the selected entries and, when debug inspection is on,
            /// appends an inspection item.
            /// </summary>
            public override FSharpList<MoNo.Studio.MenuItem> Invoke(Entry[] entries)
            {
                FSharpList<MoNo.Studio.MenuItem> items = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext>(this.@this.@this.contents).GetContextMenuItems(entries);
                FSharpOption<MoNo.Studio.MenuItem> inspectionItem = null;
                // The inspection item is added only when debug inspection is enabled and exactly
                // one entry is selected whose Object is not null. An empty array, several entries
                // or a null object leave the menu as it is.
                if (this.@this.isDebugInspectionEnabled.Val && entries != null && entries.Length == 1
                    && !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<object>(entries[0].Object, null))
                {
                    Entry entry = entries[0];
                    // The tooltip names the runtime type of the entry's object inside the text
                    // "Inspection for %s Type".
                    string tooltip = PrintfModule.PrintFormatToStringThen<string, FSharpFunc<string, string>>(new IdentityStringSelector(), new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Inspection for %s Type")).Invoke(TypeName.GetTypeName(entry.Object.GetType()));
                    MenuLabel label = new MenuLabel("(Debug Inspection)", null, FSharpOption<string>.Some(tooltip));
                    inspectionItem = FSharpOption<MoNo.Studio.MenuItem>.Some(MoNo.Studio.MenuItem.NewInspectMenu(label, entry.Object, new InspectionMenuItemProvider(this.@this, entry)));
                }
                if (inspectionItem != null)
                {
                    MoNo.Studio.MenuItem item = inspectionItem.Value;
                    // With no other items the inspection item stands alone, so the menu does not
                    // begin with a separator.
                    if (items.IsEmpty)
                    {
                        return FSharpList<MoNo.Studio.MenuItem>.Cons(item, FSharpList<MoNo.Studio.MenuItem>.Empty);
                    }
                    // Otherwise a separator and the inspection item go at the end. For example,
                    // items [A; B] become [A; B; Separator; Inspect].
                    return Operators.op_Append<MoNo.Studio.MenuItem>(items, FSharpList<MoNo.Studio.MenuItem>.Cons(MoNo.Studio.MenuItem.Separator, FSharpList<MoNo.Studio.MenuItem>.Cons(item, FSharpList<MoNo.Studio.MenuItem>.Empty)));
                }
                return items;
            }
        }

        internal class DebugTraceClearStep : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            internal DebugTraceClearStep()
            {
            }

            /// <summary>
            /// Clears the DebugTrace log and completes at once.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                DebugTrace.clear();
                return Computations.cont.Zero();
            }
        }

        internal class VertexBufferToggle : FSharpFunc<bool, Unit>
        {
            internal VertexBufferToggle()
            {
            }

            /// <summary>
            /// Sets the vertex buffer switch on MGL, which is a static member, so the change
            /// applies to all rendering from then on.
            /// </summary>
            public override Unit Invoke(bool x)
            {
                MGL.UseVertexBuffer = x;
                return null;
            }
        }

        internal sealed partial class InputDialogSuccessor : ISuccessor<ISession, VmInputDialog>
        {
            public VmTextInput input;
            public ISuccessor<ISession, string> callback;

            FSharpOption<ISession> ISuccessor<ISession, VmInputDialog>.OnContinue(VmInputDialog dialog)
            {
                // The text is read when the dialog continues, so it is the user's final input and
                // not the value present when the dialog opened.
                return callback.OnContinue(input.Text.Val);
            }

            void ISuccessor<ISession, VmInputDialog>.OnCancel()
            {
                callback.OnCancel();
            }

            void ISuccessor<ISession, VmInputDialog>.OnError(System.Exception error)
            {
                callback.OnError(error);
            }
        }

        internal partial class InputDialogContinuation : FSharpFunc<ISuccessor<ISession, string>, FSharpOption<ISession>>
        {
            /// <summary>
            /// The text input whose value becomes the result.
            /// </summary>
            public VmTextInput input;
            /// <summary>
            /// The Cont that shows the input dialog.
            /// </summary>
            public Cont<ISession, VmInputDialog> x;

            internal InputDialogContinuation(VmTextInput input, Cont<ISession, VmInputDialog> x)
            {
                this.input = input;
                this.x = x;
            }
        }

        internal class SceneGraphViewsSelector : FSharpFunc<SceneGraph, IEnumerable<IView>>
        {
            internal SceneGraphViewsSelector()
            {
            }

            public override IEnumerable<IView> Invoke(SceneGraph sg)
            {
                return sg.AssociatedViews;
            }
        }

        internal partial class ViewsExecuteStep : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            /// <summary>
            /// Context whose views are visited.
            /// </summary>
            public StudioAppContext @this;
            /// <summary>
            /// Action run on each view.
            /// </summary>
            public FSharpFunc<IView, Unit> execute;

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                // The views are read when the step runs, so views added after the chain was built
                // are included.
                SeqModule.Iterate<IView>(execute, this.@this.getViews());
                return Computations.cont.Zero();
            }
        }

        internal class ViewAnimationRotator : FSharpFunc<IView, Unit>
        {
            /// <summary>
            /// Rotation applied by the animation.
            /// </summary>
            public Rotation3d rot;

            internal ViewAnimationRotator(Rotation3d rot)
            {
                this.rot = rot;
            }

            public override Unit Invoke(IView view)
            {
                // Animates the view to the given rotation around its camera's current world
                // sphere, passing 400 as the animation constant.
                GraphicsUT.RunViewAnimation(view, view.Camera.WorldSphere, rot, 400);
                return null;
            }
        }

        internal class CompletionStepB : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            internal CompletionStepB()
            {
            }

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                return Computations.cont.Return<Unit>(null);
            }
        }

        internal partial class SaveDocumentStep<app> : FSharpFunc<string, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            /// <summary>
            /// Context holding the application model that performs the save.
            /// </summary>
            public StudioAppContext<app> @this;

            public override Cont<ISession, Unit> Invoke(string path)
            {
                Cont.Builder builder = Computations.cont;
                // The save is set up as an async value and runs once Cont.ofAsync starts it on the
                // context's AsyncRunner.
                FSharpAsync<Unit> saving = this.@this.app.Save(path);
                StudioAppContext<app> context = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext<app>>(this.@this.@this.contents);
                return builder.Bind<Unit, Unit>(Cont.ofAsync<Unit>(((IContRunner)context).AsyncRunner, saving), new CompletionStepB());
            }
        }

        internal partial class SaveAsDialogStep<app> : FSharpFunc<Unit, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;
            public string saveFileFilter;

            /// <summary>
            /// Asks for a target file through the save dialog with the given filter, then saves to
            /// the chosen path.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                StudioAppContext<app> context = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext<app>>(this.@this.@this.contents);
                return Computations.cont.Bind<string, Unit>(context.ShowSaveFileDialog(saveFileFilter), new SaveDocumentStep<app>(this.@this));
            }
        }

        internal class CompletionStepC : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            internal CompletionStepC()
            {
            }

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                return Computations.cont.Return<Unit>(null);
            }
        }

        internal class CompletionStepD : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            internal CompletionStepD()
            {
            }

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                return Computations.cont.Return<Unit>(null);
            }
        }

        internal class CancelContinuation : FSharpFunc<ISuccessor<ISession, Unit>, FSharpOption<ISession>>
        {
            internal CancelContinuation()
            {
            }

            /// <summary>
            /// Ends the chain by reporting cancellation to the successor and giving no session.
            /// </summary>
            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, Unit> callback)
            {
                callback.OnCancel();
                return null;
            }
        }

        internal partial class SaveChoiceHandler<app> : FSharpFunc<FSharpOption<bool>, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;

            /// <summary>
            /// Handles the answer to the save prompt. None means the user cancelled, Some true
            /// means save first, and Some false means go on without saving.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(FSharpOption<bool> choice)
            {
                if (choice != null)
                {
                    bool save = choice.Value;
                    Cont.Builder builder = Computations.cont;
                    Cont<ISession, Unit> saving;
                    if (save)
                    {
                        // Saving runs through the context's saveDialogAction, so the user picks
                        // the path before the document is written.
                        saving = Computations.cont.Bind<Unit, Unit>(this.@this.saveDialogAction, new CompletionStepC());
                    }
                    else
                    {
                        saving = Computations.cont.Zero();
                    }
                    // Both the save and no-save branches continue to CompletionStepD, so the
                    // calling chain goes on after the answer.
                    return builder.Combine<Unit, Unit>(saving, new CompletionStepD());
                }
                // On cancel the chain reports cancellation, so callers bound after this step do
                // not run their next step.
                return Cont<ISession, Unit>.NewCont(new CancelContinuation());
            }
        }

        internal partial class ModifiedConfirmStep<app> : FSharpFunc<Unit, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;

            /// <summary>
            /// Asks whether to save only when the application model reports unsaved changes. An
            /// unmodified document continues at once.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                if (((IRef<bool>)this.@this.app.IsModified).Val)
                {
                    StudioAppContext<app> context = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext<app>>(this.@this.@this.contents);
                    // Shows a yes/no/cancel prompt whose message asks whether the modified
                    // document should be saved.
                    return Computations.cont.Bind<FSharpOption<bool>, Unit>(context.ShowYesNoCancelDialog("このドキュメントは変更されています。保存しますか？"), new SaveChoiceHandler<app>(this.@this));
                }
                return Computations.cont.Return<Unit>(null);
            }
        }

        internal class CompletionStepE : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            internal CompletionStepE()
            {
            }

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                return Computations.cont.Return<Unit>(null);
            }
        }

        internal partial class OpenDocumentStep<app> : FSharpFunc<string, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;

            public override Cont<ISession, Unit> Invoke(string path)
            {
                // Opens the chosen path through the context's openAction.
                return Computations.cont.Bind<Unit, Unit>(this.@this.openAction(path), new CompletionStepE());
            }
        }

        internal partial class OpenFileDialogStep<app> : FSharpFunc<Unit, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;
            public string openFileFilter;

            /// <summary>
            /// Shows the open file dialog with the given filter, then opens the chosen path.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                StudioAppContext<app> context = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext<app>>(this.@this.@this.contents);
                return Computations.cont.Bind<string, Unit>(context.ShowOpenFileDialog(openFileFilter), new OpenDocumentStep<app>(this.@this));
            }
        }

        internal partial class ConfirmOpenStep<app> : FSharpFunc<Unit, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;
            public string openFileFilter;

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                // Runs the modification check first, so a cancelled save prompt stops the chain
                // before the open file dialog appears.
                return Computations.cont.Bind<Unit, Unit>(this.@this.confirmModificationAction, new OpenFileDialogStep<app>(this.@this, openFileFilter));
            }
        }

        internal partial class ClearAndFitStep<app> : FSharpFunc<Unit, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;

            /// <summary>
            /// Clears the application model, then fits the views to the now-empty scene.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                this.@this.app.Clear();
                LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext<app>>(this.@this.@this.contents).RunFitAnimation();
                return Computations.cont.Zero();
            }
        }

        internal partial class ConfirmClearStep<app> : FSharpFunc<Unit, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                // The clear happens only after the modification check has finished without
                // cancelling.
                return Computations.cont.Bind<Unit, Unit>(this.@this.confirmModificationAction, new ClearAndFitStep<app>(this.@this));
            }
        }

        internal class FileNameWithoutExtension : FSharpFunc<string, string>
        {
            internal FileNameWithoutExtension()
            {
            }

            public override string Invoke(string path)
            {
                return System.IO.Path.GetFileNameWithoutExtension(path);
            }
        }

        internal class WindowTitleBuilder : FSharpFunc<bool, IReactive<string>>
        {
            /// <summary>
            /// Text appended after the name and the modified mark.
            /// </summary>
            public string title;
            /// <summary>
            /// Current document path, or None for a document that was never saved.
            /// </summary>
            public FSharpOption<string> filePath;

            internal WindowTitleBuilder(string title, FSharpOption<string> filePath)
            {
                this.title = title;
                this.filePath = filePath;
            }

            /// <summary>
            /// Builds the window title from the file name, a modified mark and the fixed title.
            /// </summary>
            public override IReactive<string> Invoke(bool isModified)
            {
                // The file name is used without its folder or extension, and "(untitled)" is used
                // when there is no path. For example, "models/part.mscn" gives "part".
                string name = Operators.DefaultArg<string>(OptionModule.Map<string, string>(new FileNameWithoutExtension(), filePath), "(untitled)");
                Computations.ReactiveBuilder builder = Computations.reactive;
                string mark;
                if (isModified)
                {
                    mark = "*";
                }
                else
                {
                    mark = "";
                }
                // No separator is added, so the title has to carry its own. For example, "part", a
                // modified document and title " - App" give "part* - App".
                return builder.Return<string>(string.Concat(string.Concat(name, mark), title));
            }
        }

        internal partial class WindowTitleBinding<app> : FSharpFunc<FSharpOption<string>, IReactive<string>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;
            public string title;

            /// <summary>
            /// Rebinds the title to IsModified each time the path changes, so the title follows
            /// both the path and the modified flag.
            /// </summary>
            public override IReactive<string> Invoke(FSharpOption<string> filePath)
            {
                return Reactive.bind<bool, IReactive<string>, string, IReactive<bool>>(new WindowTitleBuilder(title, filePath), this.@this.app.IsModified);
            }
        }

        internal class CancelCloseStep : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            /// <summary>
            /// The closing event's arguments, changed once the confirmation finishes.
            /// </summary>
            public System.ComponentModel.CancelEventArgs e;

            internal CancelCloseStep(System.ComponentModel.CancelEventArgs e)
            {
                this.e = e;
            }

            /// <summary>
            /// Allows the window to close once the confirmation has finished.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                e.Cancel = false;
                return Computations.cont.Zero();
            }
        }

        internal partial class ClosingConfirmStep<app> : FSharpFunc<Unit, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;
            public System.ComponentModel.CancelEventArgs e;

            /// <summary>
            /// Blocks the close first, then allows it only after the modification check finishes.
            /// If the user cancels the save prompt, Cancel stays true.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                e.Cancel = true;
                return Computations.cont.Bind<Unit, Unit>(this.@this.confirmModificationAction, new CancelCloseStep(e));
            }
        }

        internal class CancelContinuationB : FSharpFunc<ISuccessor<ISession, Unit>, FSharpOption<ISession>>
        {
            internal CancelContinuationB()
            {
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, Unit> callback)
            {
                callback.OnCancel();
                return null;
            }
        }

        internal class ErrorNotifyStep : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            internal ErrorNotifyStep()
            {
            }

            /// <summary>
            /// Ends the drop chain by reporting cancellation after the error message.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                return Cont<ISession, Unit>.NewCont(new CancelContinuationB());
            }
        }

        internal class CompletionStepF : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            internal CompletionStepF()
            {
            }

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                return Computations.cont.Return<Unit>(null);
            }
        }

        internal partial class OpenDroppedFileStep<app> : FSharpFunc<Unit, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;
            public string[] files;

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                // Opens the first dropped file. DropFileCountValidator only lets this step run on
                // the path where exactly one file was dropped.
                return Computations.cont.Bind<Unit, Unit>(this.@this.openAction(files[0]), new CompletionStepF());
            }
        }

        internal partial class DroppedFileConfirmStep<app> : FSharpFunc<Unit, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;
            public string[] files;

            /// <summary>
            /// Checks for unsaved changes before the dropped file replaces the document.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                return Computations.cont.Bind<Unit, Unit>(this.@this.confirmModificationAction, new OpenDroppedFileStep<app>(this.@this, files));
            }
        }

        internal partial class DropFileCountValidator<app> : FSharpFunc<Unit, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;
            public string[] files;

            /// <summary>
            /// Accepts a drop only when exactly one file is given.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                Cont.Builder builder = Computations.cont;
                // A null array, an empty array or two or more files count as invalid. For example,
                // three files give Length 3, so the error branch is chosen.
                bool invalid = files == null || files.Length != 1;
                Cont<ISession, Unit> check;
                if (invalid)
                {
                    // Shows an error saying that only one file can be dragged and dropped, then
                    // ErrorNotifyStep reports cancellation.
                    check = Computations.cont.Bind<Unit, Unit>(this.@this.ShowErrorMessage("ファイルは1つだけドラッグ・アンド・ドロップできます。"), new ErrorNotifyStep());
                }
                else
                {
                    check = Computations.cont.Zero();
                }
                // The valid branch completes at once, and Combine then continues to the
                // confirm-and-open step.
                return builder.Combine<Unit, Unit>(check, new DroppedFileConfirmStep<app>(this.@this, files));
            }
        }

        internal class CompletionStepG : FSharpFunc<Unit, Cont<ISession, Unit>>
        {
            internal CompletionStepG()
            {
            }

            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                return Computations.cont.Return<Unit>(null);
            }
        }

        internal partial class OpenResultHandler<app> : FSharpFunc<bool, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;

            /// <summary>
            /// A successful open fits the views to the new content, and a failed open shows an
            /// error saying that the file could not be opened.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(bool opened)
            {
                StudioAppContext<app> context = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext<app>>(this.@this.@this.contents);
                if (opened)
                {
                    context.RunFitAnimation();
                    return Computations.cont.Zero();
                }
                return Computations.cont.Bind<Unit, Unit>(context.ShowErrorMessage("指定されたファイルが開けませんでした"), new CompletionStepG());
            }
        }

        internal partial class OpenFileStep<app> : FSharpFunc<Unit, Cont<ISession, Unit>> where app : StudioAppModelBase
        {
            public StudioAppContext<app> @this;
            public string path;

            /// <summary>
            /// Opens the stored path on the application model asynchronously through the context's
            /// AsyncRunner, then hands the boolean result to OpenResultHandler.
            /// </summary>
            public override Cont<ISession, Unit> Invoke(Unit unit)
            {
                Cont.Builder builder = Computations.cont;
                FSharpAsync<bool> opening = this.@this.app.Open(path);
                StudioAppContext<app> context = LanguagePrimitives.IntrinsicFunctions.CheckThis<StudioAppContext<app>>(this.@this.@this.contents);
                return builder.Bind<bool, Unit>(Cont.ofAsync<bool>(((IContRunner)context).AsyncRunner, opening), new OpenResultHandler<app>(this.@this));
            }
        }
    }
}
