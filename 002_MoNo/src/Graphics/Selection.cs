/*
 * Holds the results of a pick, plus a map from objects to the integer names used to identify them
 * during selection.
 */
using MoNo.Graphics.Sub;
using gl = MoNo.OpenGL.MGL;

namespace MoNo.Graphics {
    public class Selection {
		readonly ObjectAllocator _objectmap = new ObjectAllocator();
		
		internal Selection() {
			Items = new SelectionItem[]{};
		}
		
		internal void SetItems(SelectionItem[] items) {
			Items = items;
		}
		
		internal uint GetPickName(object obj) {
			return (uint)_objectmap.Put(obj);
		}
		
		public object GetObject(int name) {
			object obj;
			// Unknown names give null.
			return _objectmap.Find(name, out obj) ? obj : null;
		}
        
        /// <summary>
        /// Items starts empty, so Top throws until SetItems supplies at least one item.
        /// </summary>
        public SelectionItem Top { get { return Items[0]; } }

        public SelectionItem[] Items { get; private set; }
	}
}
