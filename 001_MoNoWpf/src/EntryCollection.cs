/*
 * Backs a node's child list. The CollectionChanged handler set in the constructor keeps each
 * member's Parent in step with membership. Build reapplies the owner and recomputes the bounding
 * sphere that BoundingSphere and BoundingBox report. That sphere is refreshed only by Build, so
 * after changes it reflects the last Build until Build runs again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using MoNo.Core;
using MoNo.CSharpUtils;
using MoNo.Graphics;

namespace MoNo.Wpf
{
    /// <summary>
    /// Child list of a node. Keeps each entry's Parent pointing at the owner and, after Build,
    /// caches the bounding sphere of its enabled entries in the World location.
    /// </summary>
    public class EntryCollection : FreezableCollectionEx<Entry>, IBuild, IBoundary3d
    {
        private readonly Node _owner;

        internal EntryCollection(Node owner)
        {
            _owner = owner;
            // Starts as Sphere3d.Null, so bounds read empty before the first Build.
            BoundingSphere = Sphere3d.Null;
            ((INotifyCollectionChanged)this).CollectionChanged += (sender, e) =>
                                     {
                                         // Reset events carry no item lists, so every current
                                         // member is pointed at the owner again.
                                         if(e.Action == NotifyCollectionChangedAction.Reset)
                                         {
                                             foreach(Entry entry in this)
                                             {
                                                 entry.Parent = _owner;
                                             }
                                         }
                                         else
                                         {
                                             // Removed items lose their Parent before added items
                                             // gain the owner. An item listed in both, as in a
                                             // Move, therefore ends with the owner.
                                             if(e.OldItems != null)
                                             {
                                                 e.OldItems.OfType<Entry>().ForEach(entry =>
                                                 {
                                                     entry.Parent = null;
                                                 });
                                             }
                                             if(e.NewItems != null)
                                             {
                                                 e.NewItems.OfType<Entry>().ForEach(entry =>
                                                 {
                                                     entry.Parent = _owner;
                                                 });
                                             }
                                         }
                                     };
        }

        /// <summary>
        /// Direct children come first, then each child's descendants depth-first. For example,
        /// children A and B, where A has child C, give A, B, C.
        /// </summary>
        public IEnumerable<Entry> GetAllEntriesRecursively()
        {
            return this.Concat(this.SelectMany(e => e.Entries.GetAllEntriesRecursively()));
        }

        public void Build()
        {
            // Reasserts Parent for every entry before bounds are gathered.
            foreach(var item in this)
            {
                item.Parent = _owner;
            }

            var sphere = Sphere3d.Null;
            // Only enabled entries in the World location with valid spheres count. With none, the
            // result stays Sphere3d.Null.
            this.Where(entry => entry.IsEnabled && 
                entry.SceneLocation == SceneLocation.World)
                .Select(entry => entry.BoundingSphere)
                .Where(sph => !sph.IsInvalid)
                .ForEach(sph => sphere.Add(sph));

            BoundingSphere = sphere;
        }

        /// <summary>
        /// Derived from the cached sphere, so it changes only when Build runs.
        /// </summary>
        public Box3d BoundingBox { get { return BoundingSphere.BoundingBox; } }

        public Sphere3d BoundingSphere { get; private set; }
    }
}
