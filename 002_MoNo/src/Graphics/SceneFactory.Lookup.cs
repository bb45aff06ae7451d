/*
 * Maps source object types to registered ISceneFactory instances and uses them to turn arbitrary
 * objects into drawable scenes. Factories are registered from plugin exports in the static
 * constructor and through AddSceneFactory, keyed by each factory's TargetType. Lookup walks the
 * source type's inheritance order. When nothing matches, it falls back to a reflective factory for
 * any IBreath<T>, whose scene is rebuilt from the breath's current value on each Build.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using MoNo.Core;

namespace MoNo.Graphics
{
    /// <summary>
    /// Factory class to create scene objects.
    /// </summary>
    public static class SceneFactory
    {
        /// <summary>
        /// Holds one factory per target type; registering a second one for the same type replaces
        /// the first.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<System.Type, ISceneFactory> _factories
            = new System.Collections.Generic.Dictionary<System.Type, ISceneFactory>();

        /// <summary>
        /// Get a instance of IScene from any object.
        /// </summary>
        /// <param name="src">any object.</param>
        /// <param name="type">any non-animated entity type.</param>
        /// <param name="extraArgs">arguments passed by matcher.CreateEntity.</param>
        /// <returns>a instance of IScene.</returns>
        public static IScene NewInstance(object src, Type type, params object[] extraArgs) {
            ISceneFactory factory = FindFactory(type);
            // With no factory, the object is returned as itself if it is an IScene, otherwise
            // null.
            return factory != null ?
                factory.NewInstance(src, extraArgs) : (src as IScene);
        }

        /// <summary>
        /// Get a instance of IScene from any object and specified type.
        /// </summary>
        /// <param name="src">any object.</param>
        /// <param name="extraArgs">arguments passed by matcher.CreateEntity.</param>
        /// <returns>a instance of IScene.</returns>
        public static IScene NewInstance(object src, params object[] extraArgs) {
            // A null source gives null; otherwise lookup uses the object's runtime type.
            return src != null ? NewInstance(src, src.GetType(), extraArgs) : null;
        }

        /// <summary>
        /// 新しいEntity生成機を登録。
        /// </summary>
        public static void AddSceneFactory(ISceneFactory factory) {
            _factories[factory.TargetType] = factory;
        }

        public static bool ContainsEntityType(System.Type entityType) {
            // Matches the exact type only, unlike FindFactory, which also checks inherited types
            // and the IBreath fallback.
            return _factories.ContainsKey(entityType);
        }

        static ISceneFactory FindFactory(Type srcType) {
            ISceneFactory f;
            // The first type yielded by SortInheritanceDAG that has a registered factory wins.
            foreach(var type in srcType.SortInheritanceDAG()) {
                if(_factories.TryGetValue(type, out f)) return f;
            }
            // As a fallback, takes the first IBreath<> interface that GetInterfaces reports; its
            // type argument selects the generic factory.
            var facType = srcType.GetInterfaces().
                                  FirstOrDefault(type => type.IsGenericType &&
                                                         type.GetGenericTypeDefinition() == typeof(MoNo.Core.IBreath<>));
            // A new factory is built by reflection on every call and is not stored in _factories.
            return facType != null ?
                (typeof(BreathSceneFactory<>).MakeGenericType(facType.GetGenericArguments()[0])
                 .GetConstructor(Type.EmptyTypes).Invoke(null) as ISceneFactory) : null;
        }

        class BreathSceneFactory<T> : ISceneFactory {
            public System.Type TargetType { get { return typeof(MoNo.Core.IBreath<T>); } }

            public IScene NewInstance(object target, params object[] args) {
                // The scene stays empty until Build runs.
                return new Scene((MoNo.Core.IBreath<T>)target, args);
            }

            /// <summary>
            /// Adapts a breath to a scene: Sources names the breath, and Build replaces the inner
            /// scene with one made from the breath's current value.
            /// </summary>
            sealed class Scene : BreathObject, IScene, IBuild, IDependent, IBoundary3d, IDisposable
            {

                #region Scene members

                public void Draw(ISceneContext sc) {
                    if(_scene != null) { _scene.Draw(sc); }
                }

                public void Dispose() {
                    if(_scene is IDisposable) {
                        ((IDisposable)_scene).Dispose();
                    }
                }

                #endregion

                #region IBoundary3d Members

                public Box3d BoundingBox {
                    get {
                        // Bounds come from the inner scene first, then from the breath's value,
                        // then from the breath itself, and otherwise the null box.
                        return _scene is IBoundary3d ? ((IBoundary3d)_scene).BoundingBox :
                               _target.Value is IBoundary3d ? ((IBoundary3d)_target.Value).BoundingBox :
                               _target is IBoundary3d ? ((IBoundary3d)_target).BoundingBox : Box3d.Null;
                    }
                }

                public Sphere3d BoundingSphere {
                    get {
                        return _scene is IBoundary3d ? ((IBoundary3d)_scene).BoundingSphere :
                               _target.Value is IBoundary3d ? ((IBoundary3d)_target.Value).BoundingSphere :
                               _target is IBoundary3d ? ((IBoundary3d)_target).BoundingSphere : Sphere3d.Null;
                    }
                }

                #endregion

                public Scene(IBreath<T> target, object[] args) {
                    _target = target;
                    _args = args;
                }

                readonly IBreath<T> _target;
                readonly object[] _args;

                IScene _scene;

                public IEnumerable<IBreath> Sources {
                    get { yield return _target; }
                }

                public void Build() {
                    // Disposes the previous inner scene before it is replaced.
                    _scene.As<IDisposable>(d => d.Dispose());
                    // Lookup uses the value's own runtime type and passes along the stored args; a
                    // null value leaves the scene null.
                    _scene = SceneFactory.NewInstance(_target.Value, _args);
                }
            }
        }


        /// <summary>
        /// static コンストラクタ。
        /// </summary>
        static SceneFactory()
        {
            // ユーザーによるPConEntityファクトリ生成機の登録
            var container = CoreUT.PluginContainer;
            // Registers every factory exported by the plugin container once, before any other
            // member of this class runs; a later export with the same target type replaces an
            // earlier one.
            foreach (var f in container.GetExports<ISceneFactory>()) { SceneFactory.AddSceneFactory(f.Value); }
        }
    }
}
