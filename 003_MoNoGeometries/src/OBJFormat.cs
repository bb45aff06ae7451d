/*
 * Reads Wavefront OBJ meshes, with their MTL material libraries and texture bitmaps, into
 * CG.MeshObj values, and writes CG.MeshObj values back out as OBJ text. Reading splits each line
 * into space-separated tokens and hands them to a line handler that fills a MeshObjBuilder. That
 * builder keeps the file-wide positions, normals and texture coordinates, plus a stack of group
 * builders, each of which holds one part builder per material. After the last line, every group is
 * built into parts that carry per-vertex normals and texture coordinates looked up from the
 * file-wide lists. Writing emits all positions first, then one "g" block per part, with face
 * indices offset by running counts of the normals and texture coordinates already written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;



namespace MoNo.Geometries {


[CompilationMapping(SourceConstructFlags.Module)]
public static partial class OBJFormat {

    /// <summary>
    /// Gives 0 for any token that does not parse as an Int32, such as the empty middle field of
    /// "3//2"; elsewhere in the file 0 means "no index".
    /// </summary>
    internal static int parseIndex(string x) { int r = 0;
bool b = Int32.TryParse(x, out r);
int parsed = r;
if (b) { return parsed; } else { return 0; } }

    /// <summary>
    /// The sequence is lazy and reads from the reader only while it is enumerated, so it must be
    /// consumed before the reader is disposed.
    /// </summary>
    internal static IEnumerable<string> toLines(TextReader reader) { return new LineSequence(reader, null, 0, null); }

    /// <summary>
    /// Reads a material library into a map from material name to material; a name declared twice
    /// keeps its last declaration.
    /// </summary>
    internal static FSharpMap<string,Material> readMTL(string filename) { var mats = new FSharpRef<FSharpList<Tuple<string,Material>>>(FSharpList<Tuple<string,Material>>.Empty);
// The whole pipeline is iterated inside the using block, because the lazy line sequence still
// needs the open reader.
using (var reader = new StreamReader(filename)) {
// Lines become token arrays, blank lines are dropped, and MtlLineHandler applies each remaining
// line to the shared list in mats, whose head is always the material being defined.
Microsoft.FSharp.Collections.SeqModule.Iterate<string[]>(new MtlLineHandler(filename, mats), Microsoft.FSharp.Collections.SeqModule.Filter<string[]>(new MtlHasTokens(), Microsoft.FSharp.Collections.SeqModule.Map<string,string[]>(new MtlSplitLine(), toLines(reader)))); }
// The list is newest-first, so it is reversed into file order before building the map.
// MapModule.OfList lets a later entry replace an earlier one with the same key.
return Microsoft.FSharp.Collections.MapModule.OfList<string,Material>(Microsoft.FSharp.Collections.ListModule.Reverse<Tuple<string,Material>>(mats.contents)); }

    /// <summary>
    /// Reads tokens 1 to 3 as red, green and blue; callers check that there are at least four
    /// tokens. float.Parse throws on text that is not a number.
    /// </summary>
    internal static Color3f parseColor(string[] tokens) { return new Color3f(float.Parse(tokens[1]), float.Parse(tokens[2]), float.Parse(tokens[3])); }

    /// <summary>
    /// Returns the material at the head of the list. When the list is still empty, meaning a
    /// property line came before any "newmtl", it first inserts a default material named after the
    /// MTL file, so for "wood.mtl" that material is named "wood".
    /// </summary>
    internal static Material currentMaterial(string filename, FSharpRef<FSharpList<Tuple<string,Material>>> mats, Unit unitVar0) { if ((mats.contents.TailOrNull == null)) {FSharpRef<FSharpList<Tuple<string,Material>>> target = mats;
string matname = System.IO.Path.GetFileNameWithoutExtension(filename);
Color3f ka;
ka = new Color3f();
Color3f kd;
kd = new Color3f();
Color3f ks;
ks = new Color3f();
target.contents = FSharpList<Tuple<string,Material>>.Cons(new Tuple<string,Material>(matname, new OBJFormat.Material(ka, kd, ks, 0.0F, 0.0F, null, CG.TexImage.TexNoImage)), FSharpList<Tuple<string,Material>>.Empty);
 } else {  }
// The returned Material is a mutable reference held in the list, so callers that set its
// properties change the stored entry.
return mats.contents.Head.Item2; }

    /// <summary>
    /// Handles the scalar and texture keywords that MtlLineHandler does not. Any other keyword, or
    /// one without a value token, is ignored.
    /// </summary>
    internal static void parseMaterialProperty(string filename, FSharpRef<FSharpList<Tuple<string,Material>>> mats, string[] tokens, string matchValue, Unit unitVar) { if (String.Equals(matchValue, "Ns") && tokens.Length >= 2) { var material = currentMaterial(filename, mats, null);
material.Ns = float.Parse(tokens[1]);
 } else {
// The value is stored as read; ToCGMaterial later turns it into 1 - Tr.
if (String.Equals(matchValue, "Tr") && tokens.Length >= 2) { var material = currentMaterial(filename, mats, null);
material.Tr = float.Parse(tokens[1]);
 } else {
// A texture that fails to load is only traced, and the material keeps whatever MapKd it had, which
// for a new material is TexNoImage.
if (String.Equals(matchValue, "map_Kd") && tokens.Length >= 2) { try {
// A relative texture path is resolved against the MTL file's directory. For "dir/a.mtl" with
// "map_Kd tex/b.png", the result is "dir/tex/b.png".
var texFilename = System.IO.Path.IsPathRooted(tokens[1]) ? (tokens[1]) : (System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filename), tokens[1]));
CG.TexImage tex = OBJFormat.TexImage.ofFile(texFilename);
// The material is fetched only after the image has loaded, so a failed load never creates the
// default material.
var material = currentMaterial(filename, mats, null);
material.MapKd = tex; 
} catch (Exception ex) { var wrapped = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)ex).WrappedException : ex;
var e = (Exception)wrapped;
// Builds a curried formatter for the trace message; TraceFormatArg1 and TraceFormatArg2 feed it
// the message and then the file name.
FSharpFunc<string,FSharpFunc<string,string>> format = PrintfModule.PrintFormatToStringThen<string,FSharpFunc<string,FSharpFunc<string,string>>>(new TraceFormatDone(), new PrintfFormat<FSharpFunc<string,FSharpFunc<string,string>>,Unit,string,string,Tuple<string,string>>("OBJFormat: exception \'%s\' @ %s"));
System.Diagnostics.Trace.WriteLine(FSharpFunc<string,string>.InvokeFast<string>(new TraceFormatArg1(format), e.Message, filename)); } } else {  } } } }

    /// <summary>
    /// The reading work lives in ReadObj.Invoke, which gets the progress token that Progress
    /// supplies.
    /// </summary>
    public static Progress<CG.MeshObj> read(string filename) { return new Progress<CG.MeshObj>(new ReadObj(filename)); }

    /// <summary>
    /// Emits one "v x y z" line and one progress notification per point.
    /// </summary>
    internal static void writePoint(IProgressToken token, StreamWriter writer, Point3f p) { token.Notify();
((TextWriter)writer).WriteLine("v {0} {1} {2}", (object)p.X, (object)p.Y, (object)p.Z); }
    /// <summary>
    /// Returns a mapper from a part-local vertex index to the Vertex written on an "f" line. See
    /// FaceVertex for the offsets.
    /// </summary>
    internal static FSharpFunc<int,OBJFormat.Vertex> faceVertex(CG.MeshPart part, int normalN, int texcodN) { return new FaceVertex(part, normalN, texcodN);}
    /// <summary>
    /// Builds the per-facet writer that WriteObj applies to every triangle, quad and polygon of one
    /// part.
    /// </summary>
    internal static FSharpFunc<CG.Facet,Unit> facetWriter(IProgressToken token, StreamWriter writer, CG.MeshPart part, int normalN, int texcodN) { return new FacetWriter(token, writer, part, normalN, texcodN); }
    /// <summary>
    /// Normals are written exactly as stored; when reading, only normals are normalized.
    /// </summary>
    internal static void writeNormal(StreamWriter writer, Vector3f vn) { ((TextWriter)writer).WriteLine("vn {0} {1} {2}", (object)vn.X, (object)vn.Y, (object)vn.Z); }
    /// <summary>
    /// Texture coordinates are written as "vt u v" with two components.
    /// </summary>
    internal static void writeTexCoord(StreamWriter writer, Point2f vt) { ((TextWriter)writer).WriteLine("vt {0} {1}", (object)vt.X, (object)vt.Y); }

    /// <summary>
    /// Like read, this only wraps the work: WriteObj.Invoke opens the file and writes.
    /// </summary>
    [CompilationArgumentCounts(new int[] {1, 1})]
    public static Progress<Unit> write(string filename, CG.MeshObj target) { return new Progress<Unit>(new WriteObj(filename, target)); }

    #region - Type Material -

    /// <summary>
    /// A mutable MTL material record. ReferenceEquality makes two instances equal only when they
    /// are the same object, so materials with equal values stay distinct.
    /// </summary>
    [Serializable]
    [ReferenceEquality]
    [CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
    internal sealed class Material {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Color3f ka;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Color3f kd;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Color3f ks;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float ns;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float tr;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<int> illum;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CG.TexImage mapKd;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        internal Color3f Ka { get { return this.ka;} set { this.ka = value;} }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        internal Color3f Kd { get { return this.kd;} set { this.kd = value;} }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        internal Color3f Ks { get { return this.ks;} set { this.ks = value;} }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        internal float Ns { get { return this.ns;} set { this.ns = value;} }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        internal float Tr { get { return this.tr;} set { this.tr = value;} }
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        internal FSharpOption<int> Illum { get { return this.illum;} set { this.illum = value;} }
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        internal CG.TexImage MapKd { get { return this.mapKd;} set { this.mapKd = value;} }
        /// <summary>
        /// Stores every field as given; a new material from the MTL code starts with zero colours,
        /// Ns 0, Tr 0, no illum value and TexNoImage.
        /// </summary>
        internal Material(Color3f ka, Color3f kd, Color3f ks, float ns, float tr, FSharpOption<int> illum, CG.TexImage mapKd) {
            this.ka = ka;
            this.kd = kd;
            this.ks = ks;
            this.ns = ns;
            this.tr = tr;
            this.illum = illum;
            this.mapKd = mapKd;
        }

        /// <summary>
        /// Builds a new instance on each access, so setting properties on one result does not
        /// change later ones.
        /// </summary>
        internal static Material Default { get { Color3f ka;
ka = new Color3f();
Color3f kd;
kd = new Color3f();
Color3f ks;
ks = new Color3f();
return new Material(ka, kd, ks, 0.0F, 0.0F, null, CG.TexImage.TexNoImage);} }

        /// <summary>
        /// Passes Tr through as 1 - Tr. For example, Tr 0.25 becomes 0.75, and the default Tr 0
        /// becomes 1. Illum and MapKd are not carried over here; the texture reaches CG through
        /// MapTexCoords.
        /// </summary>
        internal CG.Material ToCGMaterial() { return new CG.Material(this.ka, this.kd, this.ks, this.ns, 1.0F - this.tr); }
    }

    #endregion

    #region - Type Vertex -

    /// <summary>
    /// One face-vertex reference as written on an "f" line: item1 is the position index, item2 the
    /// texture-coordinate index and item3 the normal index, all 1-based as in the file, with 0
    /// meaning absent. Value equality and ordering let it serve as a dictionary key in
    /// MeshPartBuilder.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
    internal sealed class Vertex : IEquatable<Vertex>, IStructuralEquatable, IComparable<Vertex>, IComparable, IStructuralComparable {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int item2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int item3;
        /// <summary>
        /// Builds the vertex from position, texture-coordinate and normal indices, in that order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        internal static Vertex NewVertex(int item1, int item2, int item3) { return new Vertex(item1, item2, item3); }
        [DebuggerNonUserCode()]
        internal Vertex(int item1, int item2, int item3) {
    this.item1 = item1;
    this.item2 = item2;
    this.item3 = item3;
  }
        [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode()]
        internal int Item1 { [DebuggerNonUserCode()] get { return this.item1;} }
        [CompilationMapping(SourceConstructFlags.Field, 0, 1), DebuggerNonUserCode()]
        internal int Item2 { [DebuggerNonUserCode()] get { return this.item2;} }
        [CompilationMapping(SourceConstructFlags.Field, 0, 2), DebuggerNonUserCode()]
        internal int Item3 { [DebuggerNonUserCode()] get { return this.item3;} }
        /// <summary>
        /// The type has a single case, so its tag is 0.
        /// </summary>
        [DebuggerNonUserCode()]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int Tag { [DebuggerNonUserCode()] get {
            return 0;
        } }
        [System.Runtime.CompilerServices.SpecialName()]
        [DebuggerNonUserCode()]
        internal object __DebugDisplay() {
// Renders the vertex in structured "%A" form for the debugger display.
return PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<Vertex,string>,Unit,string,string,string>("%+0.8A")).Invoke(this);
}
        /// <summary>
        /// Orders vertices lexicographically by item1, then item2, then item3. For example, (1,2,3)
        /// against (1,3,0) ties on item1 and is negative on item2.
        /// </summary>
        public int CompareTo(Vertex obj) {
if (this == null) { return ((obj) == null) ? 0 : -1 ; } else {
if ((obj) == null) { return 1; } else {
var self = this;
var other = obj;
var result = 0;
result = LanguagePrimitives.GenericComparer.Compare(self.item1, other.item1);
if (result < 0) { return result; } else {
if (result > 0) { return result; } else {
result = LanguagePrimitives.GenericComparer.Compare(self.item2, other.item2);
if (result < 0) { return result; } else {
if (result > 0) { return result; } else {
result = LanguagePrimitives.GenericComparer.Compare(self.item3, other.item3);
if (result < 0) { return result; } else {
if (result > 0) { return result; } else { return 0; } } } } } } } } }
        /// <summary>
        /// The cast throws InvalidCastException when obj is some other non-null type.
        /// </summary>
        public int CompareTo(object obj) { return this.CompareTo((OBJFormat.Vertex)obj); }
        /// <summary>
        /// Uses the same lexicographic order as CompareTo(Vertex), comparing the ints directly and
        /// ignoring comp.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
var that = (OBJFormat.Vertex)obj;
if (this == null) { return (((OBJFormat.Vertex)obj) == null) ? 0 : -1 ; } else {
if (((OBJFormat.Vertex)obj) == null) { return 1; } else {
var self = this;
var other = that;
var result = 0;
result = self.item1.CompareTo(other.item1);
if (result < 0) { return result; } else {
if (result > 0) { return result; } else {
result = self.item2.CompareTo(other.item2);
if (result < 0) { return result; } else {
if (result > 0) { return result; } else {
result = self.item3.CompareTo(other.item3);
if (result < 0) { return result; } else {
if (result > 0) { return result; } else { return 0; } } } } } } } } }
        /// <summary>
        /// Mixes item3, then item2, then item1 into a running hash. Each step adds the constant and
        /// the field to a shifted copy of the previous value, so vertices with equal fields always
        /// hash equally.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
if (this == null) { return 0; } else {
var hash = 0;
var self = this;
hash = 0;
hash = -1640531527 + self.item3 + (((hash << 6) + (hash >> 2)));
hash = -1640531527 + self.item2 + (((hash << 6) + (hash >> 2)));
hash = -1640531527 + self.item1 + (((hash << 6) + (hash >> 2)));
return hash; } }
        /// <summary>
        /// Consistent with Equals: both depend only on the three indices.
        /// </summary>
        public override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
        /// <summary>
        /// Fields are compared in order, and the comparison stops at the first one that differs;
        /// comp is not used.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
if (this == null) { return (obj == null); } else {
var other = obj as OBJFormat.Vertex;
if (other == null) { return false; } else {
if ((this.item1 == other.item1)) { if ((this.item2 == other.item2)) { return (this.item3 == other.item3); } else { return false; } } else { return false; } } } }
        /// <summary>
        /// Splits a face token on '/' and turns each field into an index with parseIndex. "7" gives
        /// (7,0,0), "7/2" gives (7,2,0), "7//3" gives (7,0,3) and "7/2/3" gives (7,2,3).
        /// </summary>
        internal static OBJFormat.Vertex Parse(string vtxstr) { var parts = vtxstr.Split(new char[] {'/'});
int[] indices;
// Split never returns null, so this branch is not reached in practice.
if (object.ReferenceEquals(parts, null)) { throw new ArgumentNullException("array"); } else {
var count = parts.Length;
var result = new int[count];
for (var i = 0; i <= count - 1; i = i + 1) {
result[i] = parseIndex(parts[i]);
}
indices = result;
}
// Tokens with more than three fields, such as "1/2/3/4", throw "invalid format", and the exception
// leaves the whole read.
if ((indices != null) && indices.Length == 1) { return NewVertex(indices[0], 0, 0); } else {
if ((indices != null) && (indices.Length == 2)) { var texcod = indices[1];
return NewVertex(indices[0], texcod, 0); } else {
if ((indices != null) && (indices.Length == 3)) { var texcod = indices[1];
var normal = indices[2];
return NewVertex(indices[0], texcod, normal); } else { throw new Exception("invalid format"); } } }
}
        /// <summary>
        /// Inverts Parse by choosing the shortest form the zero fields allow: (5,0,0) gives "5",
        /// (5,0,3) gives "5//3", (5,2,0) gives "5/2" and (5,2,3) gives "5/2/3".
        /// </summary>
        public override string ToString() { if ((this.item2 == 0)) { if ((this.item3 == 0)) {
FSharpFunc<int,string> format = PrintfModule.PrintFormatToStringThen<string,FSharpFunc<int,string>>(new PositionFormatDone(), new PrintfFormat<FSharpFunc<int,string>,Unit,string,string,int>("%d"));
return format.Invoke(this.item1); } else {
FSharpFunc<int,FSharpFunc<int,string>> format = PrintfModule.PrintFormatToStringThen<string,FSharpFunc<int,FSharpFunc<int,string>>>(new NormalFormatDone(), new PrintfFormat<FSharpFunc<int,FSharpFunc<int,string>>,Unit,string,string,Tuple<int,int>>("%d//%d"));
return FSharpFunc<int,int>.InvokeFast<string>(new NormalFormatArg1(format), this.item1, this.item3); } } else { if ((this.item3 == 0)) {
FSharpFunc<int,FSharpFunc<int,string>> format = PrintfModule.PrintFormatToStringThen<string,FSharpFunc<int,FSharpFunc<int,string>>>(new TexFormatDone(), new PrintfFormat<FSharpFunc<int,FSharpFunc<int,string>>,Unit,string,string,Tuple<int,int>>("%d/%d"));
return FSharpFunc<int,int>.InvokeFast<string>(new TexFormatArg1(format), this.item1, this.item2); } else {
FSharpFunc<int,FSharpFunc<int,FSharpFunc<int,string>>> format = PrintfModule.PrintFormatToStringThen<string,FSharpFunc<int,FSharpFunc<int,FSharpFunc<int,string>>>>(new FullFormatDone(), new PrintfFormat<FSharpFunc<int,FSharpFunc<int,FSharpFunc<int,string>>>,Unit,string,string,Tuple<int,int,int>>("%d/%d/%d"));
return FSharpFunc<int,int>.InvokeFast<int,string>(new FullFormatArg1(format), this.item1, this.item2, this.item3); } } }
        /// <summary>
        /// The same field-by-field test as Equals(object, comp), so dictionary lookups and
        /// IEquatable agree.
        /// </summary>
        public bool Equals(Vertex obj) { if (this == null) { return (obj == null); } else {
if (obj == null) { return false; } else { var self = this;
var other = obj;
if ((self.item1 == other.item1)) { if ((self.item2 == other.item2)) { return (self.item3 == other.item3); } else { return false; } } else { return false; } } } }
        public override bool Equals(object obj) { var other = obj as OBJFormat.Vertex;
if (other != null) { return this.Equals(other); } else { return false; } }
    }

    #endregion

    /// <summary>
    /// The final step of the "%d/%d/%d" formatter, which returns the finished text unchanged.
    /// </summary>
    [Serializable]
    internal class FullFormatDone : FSharpFunc<string,string> {
        
        internal FullFormatDone () {
        }
        public override string Invoke(string x) { return x; }
    }
/// <summary>
/// The last argument stage of the three-integer formatter, which applies the third index.
/// </summary>
[Serializable]
    internal class FullFormatArg3 : FSharpFunc<int,string> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int,string> clo3;
        internal FullFormatArg3 (FSharpFunc<int,string> clo3) {
            this.clo3 = clo3;
        }
        public override string Invoke(int arg30) { return this.clo3.Invoke(arg30); }
    }
/// <summary>
/// The second argument stage, which applies the middle index and wraps the remaining function in
/// FullFormatArg3.
/// </summary>
[Serializable]
    internal class FullFormatArg2 : FSharpFunc<int,FSharpFunc<int,string>> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int,FSharpFunc<int,string>> clo2;
        internal FullFormatArg2 (FSharpFunc<int,FSharpFunc<int,string>> clo2) {
            this.clo2 = clo2;
        }
        public override FSharpFunc<int,string> Invoke(int arg20) { var rest = clo2.Invoke(arg20);
return new OBJFormat.FullFormatArg3(rest); }
    }
/// <summary>
/// Applies the position index and returns the next curried stage, so InvokeFast can feed the three
/// indices in turn.
/// </summary>
[Serializable]
    internal class FullFormatArg1 : FSharpFunc<int,FSharpFunc<int,FSharpFunc<int,string>>> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int,FSharpFunc<int,FSharpFunc<int,string>>> clo1;
        internal FullFormatArg1 (FSharpFunc<int,FSharpFunc<int,FSharpFunc<int,string>>> clo1) {
            this.clo1 = clo1;
        }
        public override FSharpFunc<int,FSharpFunc<int,string>> Invoke(int arg10) { var rest = clo1.Invoke(arg10);
return new OBJFormat.FullFormatArg2(rest); }
    }
/// <summary>
/// The final step of the "%d/%d" formatter for position and texture coordinate.
/// </summary>
[Serializable]
    internal class TexFormatDone : FSharpFunc<string,string> {
        
        internal TexFormatDone () {
        }
        public override string Invoke(string x) { return x; }
    }
/// <summary>
/// Applies the second integer, the texture-coordinate index.
/// </summary>
[Serializable]
    internal class TexFormatArg2 : FSharpFunc<int,string> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int,string> clo2;
        internal TexFormatArg2 (FSharpFunc<int,string> clo2) {
            this.clo2 = clo2;
        }
        public override string Invoke(int arg20) { return this.clo2.Invoke(arg20); }
    }
/// <summary>
/// Applies the position index and returns TexFormatArg2 for the next argument.
/// </summary>
[Serializable]
    internal class TexFormatArg1 : FSharpFunc<int,FSharpFunc<int,string>> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int,FSharpFunc<int,string>> clo1;
        internal TexFormatArg1 (FSharpFunc<int,FSharpFunc<int,string>> clo1) {
            this.clo1 = clo1;
        }
        public override FSharpFunc<int,string> Invoke(int arg10) { var rest = clo1.Invoke(arg10);
return new OBJFormat.TexFormatArg2(rest); }
    }
/// <summary>
/// The final step of the "%d//%d" formatter for position and normal.
/// </summary>
[Serializable]
    internal class NormalFormatDone : FSharpFunc<string,string> {
        
        internal NormalFormatDone () {
        }
        public override string Invoke(string x) { return x; }
    }
/// <summary>
/// Applies the normal index, the second integer of "%d//%d".
/// </summary>
[Serializable]
    internal class NormalFormatArg2 : FSharpFunc<int,string> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int,string> clo2;
        internal NormalFormatArg2 (FSharpFunc<int,string> clo2) {
            this.clo2 = clo2;
        }
        public override string Invoke(int arg20) { return this.clo2.Invoke(arg20); }
    }
/// <summary>
/// Applies the position index and returns NormalFormatArg2 for the normal.
/// </summary>
[Serializable]
    internal class NormalFormatArg1 : FSharpFunc<int,FSharpFunc<int,string>> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int,FSharpFunc<int,string>> clo1;
        internal NormalFormatArg1 (FSharpFunc<int,FSharpFunc<int,string>> clo1) {
            this.clo1 = clo1;
        }
        public override FSharpFunc<int,string> Invoke(int arg10) { var rest = clo1.Invoke(arg10);
return new OBJFormat.NormalFormatArg2(rest); }
    }
/// <summary>
/// The final step of the single "%d" formatter for a position-only vertex.
/// </summary>
[Serializable]
    internal class PositionFormatDone : FSharpFunc<string,string> {
        
        internal PositionFormatDone () {
        }
        public override string Invoke(string x) { return x; }
    }

    #region - Type MeshPartBuilder -

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal partial class MeshPartBuilder {
        /// <summary>
        /// The part name: the group name for a group's first part, otherwise the material name
        /// given to "usemtl".
        /// </summary>
        internal string name;
        internal FSharpOption<Material> material;
        /// <summary>
        /// The distinct face vertices of this part, in first-use order. A face's indices point into
        /// this list, and normals and texture coordinates are built per entry.
        /// </summary>
        internal List<Vertex> vertices;
        internal List<CG.Triangle> tris;
        internal List<CG.Quad> quads;
        internal List<CG.Polygon> polygons;
        /// <summary>
        /// Maps a face token to a 0-based index into vertices, adding the vertex the first time it
        /// is seen.
        /// </summary>
        internal FSharpFunc<string,int> getVertexIndex;
        /// <summary>
        /// The material may be None, which happens when no "usemtl" applied or the name was not in
        /// the loaded libraries.
        /// </summary>
        internal MeshPartBuilder(string name, FSharpOption<Material> material) {
            this.name = name;
            this.material = material;
            this.vertices = new List<Vertex>();
            this.tris = new List<CG.Triangle>();
            this.quads = new List<CG.Quad>();
            this.polygons = new List<CG.Polygon>();
            // Shared by the lookup closure below and never exposed, so vertices and this
            // dictionary only grow together.
            var indices = new Dictionary<Vertex,int>();
            var partVertices = this.vertices;
            // A face token such as "3/1/2" names one part vertex; the same token again gives the
            // same index, so the part holds each distinct combination once.
            this.getVertexIndex = FSharpFunc<string,int>.FromConverter(token => { var vertex = Vertex.Parse(token);
int index;
// The new vertex's index is the list count before the add. With "1/1 2/1 1/1", the three tokens
// map to 0, 1 and 0.
if (!indices.TryGetValue(vertex, out index)) { index = partVertices.Count;
partVertices.Add(vertex);
indices.Add(vertex, index); }
return index; });
        }
        internal string Name { get { return this.name;} }
        internal FSharpOption<Material> Material { get { return this.material;} }
        /// <summary>
        /// A part with no face vertices has had no faces added.
        /// </summary>
        internal bool IsEmpty { get { return (this.vertices.Count == 0);} }
        /// <summary>
        /// Drops the "f" keyword with Skip(1) and maps every remaining token to a part-local index.
        /// This adds any new vertices even before the shape is chosen.
        /// </summary>
        internal void AddFacet(string[] tokens) { var indices = Microsoft.FSharp.Collections.SeqModule.ToArray<int>(Microsoft.FSharp.Collections.SeqModule.Map<string,int>(this.getVertexIndex, Microsoft.FSharp.Collections.SeqModule.Skip<string>(1, (IEnumerable<string>)tokens)));
// Three indices make a triangle and four make a quad. Any other count, including fewer than three
// when called directly, becomes a polygon.
if ((indices) != null && (indices.Length == 3)) { var v3 = indices[2];
var v2 = indices[1];
var v1 = indices[0];
this.tris.Add(new CG.Triangle(v1, v2, v3)); } else {
if ((indices) != null && (indices.Length == 4)) { var v4 = indices[3];
var v3 = indices[2];
var v2 = indices[1];
var v1 = indices[0];
// Triangles, quads and polygons are kept in separate lists, so the file order across the three
// kinds is not kept.
this.quads.Add(new CG.Quad(v1, v2, v3, v4)); } else { this.polygons.Add(new CG.Polygon(new Immutarray<int>(indices))); } }
}
        /// <summary>
        /// Turns the collected vertices and faces into an immutable CG.MeshPart whose per-vertex
        /// arrays all follow the order of vertices.
        /// </summary>
        internal CG.MeshPart Build(FSharpOption<FSharpFunc<int,Vector3f>> getNormal, FSharpOption<FSharpFunc<int,Point2f>> getTexCoord) { string partName = this.name;
// File positions are 1-based, so each vertex's item1 - 1 indexes the MeshObj's point array. For
// example, "4/1" gives 3.
IEnumerable<int> positionIndices = Microsoft.FSharp.Collections.SeqModule.Map<Vertex,int>(new VertexPositionIndex(), this.vertices);
// Copies the positions into an immutable array, one entry per part vertex.
Immutarray<int> positions = Collection.SeqModule.toImmutarray<int>().Invoke(positionIndices);
// Normals exist only when the file had normals and every vertex of this part names one. For an
// empty part the check is vacuously true and gives an empty array.
FSharpOption<Immutarray<Vector3f>> normals = OptionModule.Map<FSharpFunc<int,Vector3f>,Immutarray<Vector3f>>(new MapNormals(this), OptionModule.Filter<FSharpFunc<int,Vector3f>>(new AllHaveNormals(this), getNormal));
// Texture coordinates follow the same rule, with item2 checked for non-zero.
FSharpOption<CG.TexMap> texMap = OptionModule.Map<FSharpFunc<int,Point2f>,CG.TexMap>(new MapTexCoords(this), OptionModule.Filter<FSharpFunc<int,Point2f>>(new AllHaveTexCoords(this), getTexCoord));
// None when the part has no material.
FSharpOption<CG.Material> cgMaterial = OptionModule.Map<OBJFormat.Material,CG.Material>(new MaterialToCG(), this.material);
IEnumerable<CG.Triangle> triangles = this.tris;
Immutarray<CG.Triangle> triangleArray = new Immutarray<CG.Triangle>(Microsoft.FSharp.Collections.SeqModule.ToArray<CG.Triangle>(triangles));
IEnumerable<CG.Quad> quadSeq = this.quads;
Immutarray<CG.Quad> quadArray = new Immutarray<CG.Quad>(Microsoft.FSharp.Collections.SeqModule.ToArray<CG.Quad>(quadSeq));
IEnumerable<CG.Polygon> polygonSeq = this.polygons;
// Faces keep their part-local indices, which line up with positions, normals and texture
// coordinates entry by entry.
return new CG.MeshPart(partName, positions, normals, texMap, cgMaterial, triangleArray, quadArray, new Immutarray<CG.Polygon>(Microsoft.FSharp.Collections.SeqModule.ToArray<CG.Polygon>(polygonSeq)));
}
    }

    #endregion

    /// <summary>
    /// Converts a vertex's 1-based position index to a 0-based index into the object's points.
    /// </summary>
    [Serializable]
    internal class VertexPositionIndex : FSharpFunc<Vertex,int> {
        internal VertexPositionIndex () {
        }
        /// <summary>
        /// A position field of 0, which comes from an unparsable token, gives -1.
        /// </summary>
        public override int Invoke(Vertex vertex) { return vertex.item1 - 1; }
    }
/// <summary>
/// Looks up a vertex's normal with its item3 index through the supplied accessor.
/// </summary>
[Serializable]
    internal class VertexNormal : FSharpFunc<Vertex,Vector3f> {
        public FSharpFunc<int,Vector3f> getNormal;
        internal VertexNormal (FSharpFunc<int,Vector3f> getNormal) {
            this.getNormal = getNormal;
        }
        public override Vector3f Invoke(Vertex vertex) { return this.getNormal.Invoke(vertex.item3); }
    }
[Serializable]
    internal partial class MapNormals : FSharpFunc<FSharpFunc<int,Vector3f>,Immutarray<Vector3f>> {
        /// <summary>
        /// The builder whose vertex list the normals are built from.
        /// </summary>
        public MeshPartBuilder owner;
        internal MapNormals (MeshPartBuilder owner) {
            this.owner = owner;
        }
        /// <summary>
        /// Produces one normal per part vertex, in vertex order, so normal i belongs to vertex i.
        /// </summary>
        public override Immutarray<Vector3f> Invoke(FSharpFunc<int,Vector3f> getNormal) { IEnumerable<Vector3f> normals = Microsoft.FSharp.Collections.SeqModule.Map<Vertex,Vector3f>(new VertexNormal(getNormal), this.owner.vertices);
return Collection.SeqModule.toImmutarray<Vector3f>().Invoke(normals); }
    }
/// <summary>
/// True when the vertex names a normal; Parse leaves 0 when it does not.
/// </summary>
[Serializable]
    internal class HasNormalIndex : FSharpFunc<Vertex,bool> {
        internal HasNormalIndex () {
        }
        public override bool Invoke(Vertex vertex) { return vertex.item3 != 0; }
    }
[Serializable]
    internal partial class AllHaveNormals : FSharpFunc<FSharpFunc<int,Vector3f>,bool> {
        /// <summary>
        /// The builder whose vertices are tested.
        /// </summary>
        public MeshPartBuilder owner;
        internal AllHaveNormals (MeshPartBuilder owner) {
            this.owner = owner;
        }
        /// <summary>
        /// The accessor argument is not consulted; only the part's own vertices decide whether the
        /// option is kept.
        /// </summary>
        public override bool Invoke(FSharpFunc<int,Vector3f> getNormal) { return Microsoft.FSharp.Collections.SeqModule.ForAll<Vertex>(new HasNormalIndex(), this.owner.vertices); }
    }
/// <summary>
/// Looks up a vertex's texture coordinate with its item2 index.
/// </summary>
[Serializable]
    internal class VertexTexCoord : FSharpFunc<Vertex,Point2f> {
        public FSharpFunc<int,Point2f> getTexCoord;
        internal VertexTexCoord (FSharpFunc<int,Point2f> getTexCoord) {
            this.getTexCoord = getTexCoord;
        }
        public override Point2f Invoke(Vertex vertex) { return this.getTexCoord.Invoke(vertex.item2); }
    }
/// <summary>
/// Takes the diffuse texture that the MTL "map_Kd" set.
/// </summary>
[Serializable]
    internal class MaterialTexImage : FSharpFunc<Material,CG.TexImage> {
        internal MaterialTexImage () {
        }
        public override CG.TexImage Invoke(Material m) { return m.mapKd; }
    }
[Serializable]
    internal partial class MapTexCoords : FSharpFunc<FSharpFunc<int,Point2f>,CG.TexMap> {
        /// <summary>
        /// The builder whose vertices and material feed the texture map.
        /// </summary>
        public MeshPartBuilder owner;
        internal MapTexCoords (MeshPartBuilder owner) {
            this.owner = owner;
        }
        /// <summary>
        /// One coordinate per part vertex, in vertex order.
        /// </summary>
        public override CG.TexMap Invoke(FSharpFunc<int,Point2f> getTexCoord) { IEnumerable<Point2f> texcoords = Microsoft.FSharp.Collections.SeqModule.Map<Vertex,Point2f>(new VertexTexCoord(getTexCoord), this.owner.vertices);
Immutarray<Point2f> texcoordArray = Collection.SeqModule.toImmutarray<Point2f>().Invoke(texcoords);
CG.TexImage noImage = CG.TexImage.TexNoImage;
// Uses the part material's MapKd when there is a material, otherwise TexNoImage.
return new CG.TexMap(Operators.DefaultArg<CG.TexImage>(OptionModule.Map<Material,CG.TexImage>(new MaterialTexImage(), this.owner.material), noImage), texcoordArray); }
    }
/// <summary>
/// True when the vertex names a texture coordinate.
/// </summary>
[Serializable]
    internal class HasTexCoordIndex : FSharpFunc<Vertex,bool> {
        internal HasTexCoordIndex () {
        }
        public override bool Invoke(Vertex vertex) { return vertex.item2 != 0; }
    }
[Serializable]
    internal partial class AllHaveTexCoords : FSharpFunc<FSharpFunc<int,Point2f>,bool> {
        /// <summary>
        /// The builder whose vertices are tested.
        /// </summary>
        public MeshPartBuilder owner;
        internal AllHaveTexCoords (MeshPartBuilder owner) {
            this.owner = owner;
        }
        /// <summary>
        /// As with normals, the accessor argument is unused and the vertices decide.
        /// </summary>
        public override bool Invoke(FSharpFunc<int,Point2f> getTexCoord) { return Microsoft.FSharp.Collections.SeqModule.ForAll<Vertex>(new HasTexCoordIndex(), this.owner.vertices); }
    }
/// <summary>
/// Converts the parsed MTL material to the CG form through ToCGMaterial.
/// </summary>
[Serializable]
    internal class MaterialToCG : FSharpFunc<Material,CG.Material> {
        internal MaterialToCG () {
        }
        public override CG.Material Invoke(Material m) { return m.ToCGMaterial(); }
    }

    #region - Type MeshGroupBuilder -

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal partial class MeshGroupBuilder {
        /// <summary>
        /// The name from the "g" line, or the object name for the implicit first group.
        /// </summary>
        internal string groupName;
        /// <summary>
        /// Parts keyed by name. Entries are added only by OnMaterial.
        /// </summary>
        internal Dictionary<string,MeshPartBuilder> partMap;
        /// <summary>
        /// The part that receives the next faces.
        /// </summary>
        internal MeshPartBuilder current;
        /// <summary>
        /// The first part takes the group's name and the material handed over from the previous
        /// group.
        /// </summary>
        internal MeshGroupBuilder(string groupName, FSharpOption<Material> material) {
            this.groupName = groupName;
            this.partMap = new Dictionary<string,MeshPartBuilder>();
            this.current = new MeshPartBuilder(groupName, material);
        }
        /// <summary>
        /// Faces after "usemtl name" go to the part of that material name, made on first use; faces
        /// the group had before its first "usemtl" stay in a part of their own.
        /// </summary>
        internal void OnMaterial(string name, FSharpOption<Material> material) { MeshPartBuilder part;
// Keeps the faces read before the first "usemtl" by filing that part under its own name;
// ContainsValue stops a part already in the map from being stored again.
if (!this.current.IsEmpty && !this.partMap.ContainsValue(this.current)) { this.partMap[this.current.Name] = this.current; }
// A repeated "usemtl" name reuses the existing part, and that part keeps the material it was
// created with.
if (!this.partMap.TryGetValue(name, out part)) { part = new MeshPartBuilder(name, material);
this.partMap.Add(name, part); }
this.current = part; }
        /// <summary>
        /// Prints the group name and the number of parts in the map to standard output each time a
        /// group is built.
        /// </summary>
        internal FSharpList<CG.MeshPart> Build(FSharpOption<FSharpFunc<int,Vector3f>> getNormal, FSharpOption<FSharpFunc<int,Point2f>> getTexCoord) { FSharpFunc<string,FSharpFunc<int,Unit>> log = PrintfModule.PrintFormatLineToTextWriter<FSharpFunc<string,FSharpFunc<int,Unit>>>(Console.Out, (new PrintfFormat<FSharpFunc<string,FSharpFunc<int,Unit>>,TextWriter,Unit,Unit,Tuple<string,int>>("group \'%s\': total part count = %d")));
// Feeds the group name and then the part count through the curried printer.
FSharpFunc<string,int>.InvokeFast<Unit>(new GroupLogArg1(log), this.groupName, this.partMap.Count);
// The map count decides the naming: 0 means no "usemtl" was seen, so the single current part is
// built under its own name.
switch (this.partMap.Count) { case 0:
return FSharpList<CG.MeshPart>.Cons(this.current.Build(getNormal, getTexCoord), FSharpList<CG.MeshPart>.Empty);
 // A single part in the map is renamed to the group name. For example, "g body" followed by
 // "usemtl red" yields one part named "body", not "red".
 case 1:
 {CG.MeshPart x = Microsoft.FSharp.Collections.SeqModule.Head<MeshPartBuilder>(this.partMap.Values).Build(getNormal, getTexCoord);
// Copies every built array, changing only the name.
return FSharpList<CG.MeshPart>.Cons(new CG.MeshPart(this.groupName, x.Vertices, x.Normals, x.TexMap, x.Material, x.Triangles, x.Quads, x.Polygons), FSharpList<CG.MeshPart>.Empty);
}
 // With two or more parts, each keeps its own name, which is the material name or the group name
 // for the part made before the first "usemtl".
 default:
return Microsoft.FSharp.Collections.SeqModule.ToList<CG.MeshPart>(Microsoft.FSharp.Collections.SeqModule.Map<MeshPartBuilder,CG.MeshPart>(new BuildPart(getNormal, getTexCoord), this.partMap.Values));
}
}
    }

    #endregion

    /// <summary>
    /// The final step of the group log formatter.
    /// </summary>
    [Serializable]
    internal class GroupLogDone : FSharpFunc<string,string> {
        internal GroupLogDone () {
        }
        public override string Invoke(string x) { return x; }
    }
/// <summary>
/// Applies the part count, the second argument of the log line.
/// </summary>
[Serializable]
    internal class GroupLogArg2 : FSharpFunc<int,Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int,Unit> clo2;
        internal GroupLogArg2 (FSharpFunc<int,Unit> clo2) {
            this.clo2 = clo2;
        }
        public override Unit Invoke(int arg20) { return this.clo2.Invoke(arg20); }
    }
/// <summary>
/// Applies the group name and returns GroupLogArg2 for the count.
/// </summary>
[Serializable]
    internal class GroupLogArg1 : FSharpFunc<string,FSharpFunc<int,Unit>> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string,FSharpFunc<int,Unit>> clo1;
        internal GroupLogArg1 (FSharpFunc<string,FSharpFunc<int,Unit>> clo1) {
            this.clo1 = clo1;
        }
        public override FSharpFunc<int,Unit> Invoke(string arg10) { var rest = clo1.Invoke(arg10);
return new OBJFormat.GroupLogArg2(rest); }
    }
/// <summary>
/// Builds one part builder with the shared normal and texture-coordinate accessors.
/// </summary>
[Serializable]
    internal class BuildPart : FSharpFunc<MeshPartBuilder,CG.MeshPart> {
        public FSharpOption<FSharpFunc<int,Vector3f>> getNormal;
        public FSharpOption<FSharpFunc<int,Point2f>> getTexCoord;
        internal BuildPart (FSharpOption<FSharpFunc<int,Vector3f>> getNormal, FSharpOption<FSharpFunc<int,Point2f>> getTexCoord) {
            this.getNormal = getNormal;
            this.getTexCoord = getTexCoord;
        }
        public override CG.MeshPart Invoke(MeshPartBuilder x) { return x.Build(this.getNormal, this.getTexCoord); }
    }

    #region - Type MeshObjBuilder -

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal partial class MeshObjBuilder {
        /// <summary>
        /// The object name, which is the OBJ file name without its extension.
        /// </summary>
        internal string name;
        /// <summary>
        /// All "v" positions in file order; part positions index into this list, 0-based.
        /// </summary>
        internal List<Point3f> points;
        internal List<Vector3f> normals;
        internal List<Point2f> texcods;
        /// <summary>
        /// Groups in the order they were opened, with the newest on top; faces always go to the top
        /// group.
        /// </summary>
        internal Stack<MeshGroupBuilder> groups;
        /// <summary>
        /// All collections start empty and are filled by ObjLineHandler.
        /// </summary>
        internal MeshObjBuilder(string name) {
            this.name = name;
            this.points = new List<Point3f>();
            this.normals = new List<Vector3f>();
            this.texcods = new List<Point2f>();
            this.groups = new Stack<MeshGroupBuilder>();
        }
        /// <summary>
        /// Faces before any "g" line go to a group named after the object.
        /// </summary>
        internal MeshGroupBuilder currentGroup() { if (this.groups.Count == 0) { this.OnGroup(this.name); }
return this.groups.Peek(); }
        /// <summary>
        /// Adds a face to the current part of the current group, creating the implicit group first
        /// if none exists.
        /// </summary>
        internal void OnFacet(string[] tokens) { var self = this;
self.currentGroup().current.AddFacet(tokens); }
        /// <summary>
        /// Each "g" line pushes a new group, even when the name repeats, so two "g a" lines produce
        /// two separate groups named "a".
        /// </summary>
        internal void OnGroup(string name) { var stack = this.groups;
var groupName = name;
FSharpOption<Material> material;
// A new group starts with the material of the previous group's current part, so a "usemtl" stays
// in effect across "g" lines.
if ((this.groups.Count == 0)) { material = null; } else { material = ((this.groups.Peek()).current).material; }
stack.Push(new MeshGroupBuilder(groupName, material)); }
    }

    #endregion
[Serializable]
    internal partial class BuilderGetNormal : FSharpFunc<int,Vector3f> {
        /// <summary>
        /// The builder whose normals list is read once the whole file has been parsed.
        /// </summary>
        public MeshObjBuilder builder;
        internal BuilderGetNormal (MeshObjBuilder builder) {
            this.builder = builder;
        }
        /// <summary>
        /// File indices are 1-based.
        /// </summary>
        public override Vector3f Invoke(int i) { return this.builder.normals[i - 1]; }
    }
[Serializable]
    internal partial class BuilderGetTexCoord : FSharpFunc<int,Point2f> {
        /// <summary>
        /// The builder whose texture-coordinate list is read.
        /// </summary>
        public MeshObjBuilder builder;
        internal BuilderGetTexCoord (MeshObjBuilder builder) {
            this.builder = builder;
        }
        /// <summary>
        /// Like the normal lookup, the index is 1-based; an index past the list end throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override Point2f Invoke(int i) { return this.builder.texcods[i - 1]; }
    }
[Serializable]
    internal partial class PartPredicate : FSharpFunc<CG.MeshPart,bool> {
        
        /// <summary>
        /// Stateless predicate used after each group is built.
        /// </summary>
        internal PartPredicate () {
        }
        /// <summary>
        /// A part that no face used is left out.
        /// </summary>
        public override bool Invoke(CG.MeshPart part) { return part.Vertices.Length != 0; }
    }
[Serializable]
    internal partial class BuildGroup : FSharpFunc<MeshGroupBuilder,FSharpList<CG.MeshPart>> {
        /// <summary>
        /// The accessors are None when the file had no normals or texture coordinates.
        /// </summary>
        public FSharpOption<FSharpFunc<int,Vector3f>> getNormal;
        public FSharpOption<FSharpFunc<int,Point2f>> getTexCod;
        internal BuildGroup (FSharpOption<FSharpFunc<int,Vector3f>> getNormal, FSharpOption<FSharpFunc<int,Point2f>> getTexCod) {
            this.getNormal = getNormal;
            this.getTexCod = getTexCod;
        }
        /// <summary>
        /// Builds every part of one group.
        /// </summary>
        public override FSharpList<CG.MeshPart> Invoke(MeshGroupBuilder group) { return group.Build(this.getNormal, this.getTexCod); }
    }
[Serializable]
    internal partial class CollectGroup : FSharpFunc<MeshGroupBuilder,FSharpList<CG.MeshPart>> {
        /// <summary>
        /// Passed on unchanged to BuildGroup.
        /// </summary>
        public FSharpOption<FSharpFunc<int,Vector3f>> getNormal;
        public FSharpOption<FSharpFunc<int,Point2f>> getTexCod;
        internal CollectGroup (FSharpOption<FSharpFunc<int,Vector3f>> getNormal, FSharpOption<FSharpFunc<int,Point2f>> getTexCod) {
            this.getNormal = getNormal;
            this.getTexCod = getTexCod;
        }
        /// <summary>
        /// Builds a group, then removes the parts that received no faces, such as a group's first
        /// part when "usemtl" came before any face.
        /// </summary>
        public override FSharpList<CG.MeshPart> Invoke(MeshGroupBuilder group) { return Microsoft.FSharp.Collections.ListModule.Filter<CG.MeshPart>(new PartPredicate(), new BuildGroup(this.getNormal, this.getTexCod).Invoke(group)); }
    }
/// <summary>
/// A hand-driven enumerator over reader.ReadLine. pc is 0 before the first line, 1 while lines
/// remain and 2 once ReadLine has returned null or Close was called.
/// </summary>
[Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class LineSequence : GeneratedSequenceBase<string> {
        /// <summary>
        /// Not owned here: Close does not dispose it, and the caller's using block does.
        /// </summary>
        public TextReader reader;
        /// <summary>
        /// Holds the most recent ReadLine result between calls.
        /// </summary>
        public FSharpRef<string> line;
        /// <summary>
        /// pc holds the state: 0 start, 1 reading, 2 finished.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int pc;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string current;
        public LineSequence (TextReader reader, FSharpRef<string> line, int pc, string current) {
            this.reader = reader;
            this.line = line;
            this.pc = pc;
            this.current = current;
        }
        /// <summary>
        /// Returns 1 with current set to the next line, or 0 when the input is exhausted.
        /// </summary>
        public override int GenerateNext(ref IEnumerable<string> next) { switch (this.pc) {
    // Later calls read into the existing holder.
    case 1:
    this.line.contents = this.reader.ReadLine();
            break;
    // Once finished, every further call returns 0.
    case 2:
    this.current = null;
    return 0;
    // The first call creates the holder with the first line.
    default:
    this.line = new FSharpRef<string>(this.reader.ReadLine());
            break;
}
// A null line ends the sequence, so an empty reader yields no lines and finishes on the first
// call.
if (!String.Equals(this.line.contents, null)) { this.pc = 1; this.current = this.line.contents; return 1;} else { this.line = null;
this.pc = 2; }
this.current = null;
return 0;
}
        /// <summary>
        /// Only stops the enumeration; the reader stays open.
        /// </summary>
        public override void Close() { this.pc = 2; }
        /// <summary>
        /// False, so no further cleanup is needed when enumeration stops early.
        /// </summary>
        public override bool CheckClose { get { return false; } }
        [DebuggerNonUserCode()]
        public override string LastGenerated { get { return this.current;} }
        /// <summary>
        /// A fresh enumerator shares the same reader, so enumerating the sequence again continues
        /// from the reader's current position rather than from the start.
        /// </summary>
        [DebuggerNonUserCode()]
        public override IEnumerator<string> GetFreshEnumerator() { return (new OBJFormat.LineSequence(this.reader, null, 0, null));}
    }
/// <summary>
/// The final step of the trace formatter.
/// </summary>
[Serializable]
    internal class TraceFormatDone : FSharpFunc<string,string> {
        
        internal TraceFormatDone () {
        }
        public override string Invoke(string x) { return x; }
    }
[Serializable]
    internal class TraceFormatArg2 : FSharpFunc<string,string> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string,string> clo2;
        internal TraceFormatArg2 (FSharpFunc<string,string> clo2) {
            this.clo2 = clo2;
        }
        public override string Invoke(string arg20) { return this.clo2.Invoke(arg20); }
    }
/// <summary>
/// Applies the exception message and returns TraceFormatArg2 for the file name.
/// </summary>
[Serializable]
    internal class TraceFormatArg1 : FSharpFunc<string,FSharpFunc<string,string>> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string,FSharpFunc<string,string>> clo1;
        internal TraceFormatArg1 (FSharpFunc<string,FSharpFunc<string,string>> clo1) {
            this.clo1 = clo1;
        }
        public override FSharpFunc<string,string> Invoke(string arg10) { var rest = clo1.Invoke(arg10);
return new OBJFormat.TraceFormatArg2(rest); }
    }
/// <summary>
/// Applies one tokenized MTL line to the material list held in mats.
/// </summary>
[Serializable]
    internal class MtlLineHandler : FSharpFunc<string[],Unit> {
        public string filename;
        public FSharpRef<FSharpList<Tuple<string,Material>>> mats;
        internal MtlLineHandler (string filename, FSharpRef<FSharpList<Tuple<string,Material>>> mats) {
            this.filename = filename;
            this.mats = mats;
        }
        /// <summary>
        /// Token 0 is always present because MtlHasTokens drops empty lines first.
        /// </summary>
        public override Unit Invoke(string[] tokens) { var keyword = tokens[0];
// "newmtl" pushes a new default material onto the head of the list, which makes it the target of
// the lines that follow. A bare "newmtl" with no name falls through to parseMaterialProperty,
// which ignores it.
if (String.Equals(keyword, "newmtl") && (tokens.Length >= 2)) {FSharpRef<FSharpList<Tuple<string,Material>>> target = this.mats;
string matname = tokens[1];
Color3f ka;
ka = new Color3f();
Color3f kd;
kd = new Color3f();
Color3f ks;
ks = new Color3f();
target.contents = FSharpList<Tuple<string,Material>>.Cons(new Tuple<string,Material>(matname, new OBJFormat.Material(ka, kd, ks, 0.0F, 0.0F, null, CG.TexImage.TexNoImage)), this.mats.contents);
 } else {
// Colour lines need at least four tokens. A shorter "Ka" reaches parseMaterialProperty and is
// ignored there.
if (String.Equals(keyword, "Ka") && (tokens.Length >= 4)) { var material = currentMaterial(this.filename, this.mats, null);
material.Ka = parseColor(tokens);
 } else {
if (String.Equals(keyword, "Kd") && (tokens.Length >= 4)) { var material = currentMaterial(this.filename, this.mats, null);
material.Kd = parseColor(tokens);
 } else {
if (String.Equals(keyword, "Ks") && (tokens.Length >= 4)) { var material = currentMaterial(this.filename, this.mats, null);
material.Ks = parseColor(tokens);
 } else { parseMaterialProperty(this.filename, this.mats, tokens, keyword, null); } } } }
// Returns unit; the effect lies entirely in mats.
return null;
}
    }
/// <summary>
/// Filters out lines that had only spaces or nothing, which leave no tokens.
/// </summary>
[Serializable]
    internal class MtlHasTokens : FSharpFunc<string[],bool> {
        internal MtlHasTokens () {
        }
        public override bool Invoke(string[] tokens) { return tokens.Length > 0; }
    }
/// <summary>
/// Splits an MTL line into tokens.
/// </summary>
[Serializable]
    internal class MtlSplitLine : FSharpFunc<string,string[]> {
        internal MtlSplitLine () {
        }
        /// <summary>
        /// Only the space character separates tokens, and runs of spaces give no empty tokens: "Kd
        /// 1 0 0" gives four tokens.
        /// </summary>
        public override string[] Invoke(string line) { return line.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries); }
    }
/// <summary>
/// Reports read progress as the share of the file's bytes consumed since the previous call.
/// </summary>
[Serializable]
    internal class ReadProgressNotifier : FSharpFunc<Unit,Unit> {
        public IProgressToken token;
        public StreamReader reader;
        public double len;
        /// <summary>
        /// The stream position at the previous report; it starts at 0.
        /// </summary>
        public FSharpRef<double> pos;
        internal ReadProgressNotifier (IProgressToken token, StreamReader reader, double len, FSharpRef<double> pos) {
            this.token = token;
            this.reader = reader;
            this.len = len;
            this.pos = pos;
        }
        /// <summary>
        /// StreamReader reads ahead in blocks, so Position moves in jumps and many calls report 0.
        /// </summary>
        public override Unit Invoke(Unit unitVar0) { double position = this.reader.BaseStream.Position;
// For a 10000-byte file, a move from 2000 to 3000 reports 0.1; the reports add up to the fraction
// of bytes read. For an empty file len is 0, but no line is read, so this is never called.
this.token.Notify((position - this.pos.contents) / this.len);
this.pos.contents = position;
return null; }
    }
/// <summary>
/// Merges one loaded material into the object's material map.
/// </summary>
[Serializable]
    internal class AddMaterial : FSharpFunc<Tuple<string,Material>,Unit> {
        public FSharpRef<FSharpMap<string,Material>> materials;
        internal AddMaterial (FSharpRef<FSharpMap<string,Material>> materials) {
            this.materials = materials;
        }
        public override Unit Invoke(Tuple<string,Material> tupledArg) { var name = tupledArg.Item1;
var material = tupledArg.Item2;
// FSharpMap.Add replaces an existing key, so a later "mtllib" overrides a same-named material from
// an earlier one.
this.materials.contents = this.materials.contents.Add(name, material);
return 
        null; }

    }
/// <summary>
/// Dispatches one tokenized OBJ line by its first token to the builder or the material map.
/// </summary>
[Serializable]
    internal class ObjLineHandler : FSharpFunc<string[],Unit> {
        public string filename;
        public MeshObjBuilder builder;
        public FSharpRef<FSharpMap<string,Material>> materials;
        public FSharpFunc<Unit,Unit> notify;
        internal ObjLineHandler (string filename, MeshObjBuilder builder, FSharpRef<FSharpMap<string,Material>> materials, FSharpFunc<Unit,Unit> notify) {
            this.filename = filename;
            this.builder = builder;
            this.materials = materials;
            this.notify = notify;
        }
        /// <summary>
        /// Progress is reported before every non-empty line, including ignored ones.
        /// </summary>
        public override Unit Invoke(string[] tokens) { this.notify.Invoke(null);
var keyword = tokens[0];
// Positions need at least three coordinates; any extra tokens, such as a fourth component, are
// ignored.
if (String.Equals(keyword, "v") && (tokens.Length >= 4)) { this.builder.points.Add(Point3f.Parse(tokens[1], tokens[2], tokens[3]));
 } else {
// Normals are normalized as they are read, so the parts always get unit-length normals.
if (String.Equals(keyword, "vn") && (tokens.Length >= 4)) { var x = Vector3f.Parse(tokens[1], tokens[2], tokens[3]);
this.builder.normals.Add(x.Normalize());
 } else {
// Only the first two texture components are used.
if (String.Equals(keyword, "vt") && (tokens.Length >= 3)) { this.builder.texcods.Add(Point2f.Parse(tokens[1], tokens[2]));
 } else {
// A face needs at least three vertex tokens; shorter "f" lines are ignored.
if (String.Equals(keyword, "f") && (tokens.Length >= 4)) { this.builder.currentGroup().current.AddFacet(tokens);
 } else {
// Matched without a length check, so a bare "g" opens a group with an empty name. Only the first
// name after "g" is used.
if (String.Equals(keyword, "g")) { var target = this.builder;
string groupName;
// With "g a b", the group is named "a".
if ((tokens.Length >= 2)) { groupName = tokens[1]; } else { groupName = ""; }
target.OnGroup(groupName);
 } else {
string name;
// The part is selected even when the material is unknown; its material is then None.
if (String.Equals(keyword, "usemtl") && (tokens.Length >= 2)) { name = tokens[1];
FSharpOption<OBJFormat.Material> material;
FSharpMap<string,Material> known = this.materials.contents;
// Looked up only among libraries loaded so far, so a "usemtl" before its "mtllib" line finds
// nothing.
material = Microsoft.FSharp.Collections.MapModule.TryFind<string,Material>(tokens[1], known);
this.builder.currentGroup().OnMaterial(name, material);
 } else {
// The library path is resolved against the OBJ file's directory. Path.Combine returns the second
// path unchanged when it is rooted.
if (String.Equals(keyword, "mtllib") && (tokens.Length >= 2)) { name = System.IO.Path.GetDirectoryName(this.filename);
// readMTL runs to completion here, and its failures, such as a missing file, propagate out of the
// read.
Microsoft.FSharp.Collections.SeqModule.Iterate<Tuple<string,Material>>(new AddMaterial(this.materials), Microsoft.FSharp.Collections.MapModule.ToSeq<string,Material>(OBJFormat.readMTL(System.IO.Path.Combine(name, tokens[1]))));
 } else {  } } } } } } }
return null;
}
    }
/// <summary>
/// Drops lines that produce no tokens.
/// </summary>
[Serializable]
    internal class ObjHasTokens : FSharpFunc<string[],bool> {
        internal ObjHasTokens () {
        }
        public override bool Invoke(string[] tokens) { return tokens.Length > 0; }
    }
/// <summary>
/// Splits an OBJ line into tokens.
/// </summary>
[Serializable]
    internal class ObjSplitLine : FSharpFunc<string,string[]> {
        internal ObjSplitLine () {
        }
        /// <summary>
        /// Only spaces separate tokens, with the same rule as in MTL files.
        /// </summary>
        public override string[] Invoke(string line) { return line.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries); }
    }
[Serializable]
    internal partial class ReadObj : FSharpFunc<IProgressToken,CG.MeshObj> {
        /// <summary>
        /// The OBJ file to read; its directory anchors relative "mtllib" paths.
        /// </summary>
        public string filename;
        internal ReadObj (string filename) {
            this.filename = filename;
        }
        /// <summary>
        /// The reader stays open for the whole parse and is disposed when the mesh is returned.
        /// </summary>
        public override CG.MeshObj Invoke(IProgressToken token) { using (var reader = new StreamReader(this.filename)) {
// The object name is the file name without directory or extension, so "models/cube.obj" gives
// "cube".
var builder = new MeshObjBuilder(System.IO.Path.GetFileNameWithoutExtension(this.filename));
// The material map starts empty and is replaced by AddMaterial each time an "mtllib" line is read.
var materials = new FSharpRef<FSharpMap<string,Material>>(Microsoft.FSharp.Collections.MapModule.Empty<string,Material>());
// The file length is taken once, before parsing starts.
var notify = new ReadProgressNotifier(token, reader, (double)reader.BaseStream.Length, new FSharpRef<double>(0.0));
// Every line is consumed here, before any part is built, because parts need the full normal and
// texture-coordinate lists.
Microsoft.FSharp.Collections.SeqModule.Iterate<string[]>(new ObjLineHandler(this.filename, builder, materials, notify), Microsoft.FSharp.Collections.SeqModule.Filter<string[]>(new ObjHasTokens(), Microsoft.FSharp.Collections.SeqModule.Map<string,string[]>(new ObjSplitLine(), toLines(reader))));
// Normals and texture coordinates are looked up only when the file has any.
FSharpOption<FSharpFunc<int,Vector3f>> getNormal = builder.normals.Count == 0 ? null : FSharpOption<FSharpFunc<int,Vector3f>>.Some(new BuilderGetNormal(builder));
// None when the file has no "vt" lines; parts then get no texture map even if their faces name
// coordinates.
FSharpOption<FSharpFunc<int,Point2f>> getTexCod = builder.texcods.Count == 0 ? null : FSharpOption<FSharpFunc<int,Point2f>>.Some(new BuilderGetTexCoord(builder));
// The stack holds the newest group on top; the parts are given in file order.
IEnumerable<CG.MeshPart> parts = Microsoft.FSharp.Collections.SeqModule.Collect<MeshGroupBuilder,FSharpList<CG.MeshPart>,CG.MeshPart>(new CollectGroup(getNormal, getTexCod), System.Linq.Enumerable.Reverse(builder.groups));
// The object keeps every position from the file, including those no face uses.
return new CG.MeshObj(builder.name, new Immutarray<Point3f>(builder.points.ToArray()), new Immutarray<CG.MeshPart>(Microsoft.FSharp.Collections.SeqModule.ToArray<CG.MeshPart>(parts))); } }
    }
/// <summary>
/// Maps a part-local vertex index back to 1-based OBJ indices for writing.
/// </summary>
[Serializable]
    internal class FaceVertex : FSharpFunc<int,Vertex> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public CG.MeshPart part;
        public int normalN;
        public int texcodN;
        internal FaceVertex (CG.MeshPart part, int normalN, int texcodN) {
            this.part = part;
            this.normalN = normalN;
            this.texcodN = texcodN;
        }
        /// <summary>
        /// Part positions are 0-based, so one is added. A stored position of 10 is written as 11.
        /// </summary>
        public override Vertex Invoke(int i) { int position = this.part.Vertices[i] + 1;
int normal;
// The part's normals were written in vertex order after normalN earlier ones, so vertex i uses
// normalN + i + 1. With normalN 4, vertex 2 uses 7.
if (this.part.Normals != null) { normal = this.normalN + i + 1; } else { normal = 0; }
int texcod;
// Texture coordinates use the same scheme with texcodN.
if (this.part.TexMap != null) { texcod = this.texcodN + i + 1; } else { texcod = 0; }
// Argument order is position, texture coordinate, normal, which matches Parse.
return Vertex.NewVertex(position, texcod, normal); }
    }
/// <summary>
/// Renders one face vertex with Vertex.ToString, such as "11/7/7".
/// </summary>
[Serializable]
    internal class FaceVertexText : FSharpFunc<int,string> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int,Vertex> f;
        internal FaceVertexText (FSharpFunc<int,Vertex> f) {
            this.f = f;
        }
        public override string Invoke(int x) { return this.f.Invoke(x).ToString(); }
    }
/// <summary>
/// Writes one "f" line per facet, using the offsets of the part being written.
/// </summary>
[Serializable]
    internal class FacetWriter : FSharpFunc<CG.Facet,Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IProgressToken token;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public StreamWriter writer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public CG.MeshPart part;
        public int normalN;
        public int texcodN;
        internal FacetWriter (IProgressToken token, StreamWriter writer, CG.MeshPart part, int normalN, int texcodN) {
            this.token = token;
            this.writer = writer;
            this.part = part;
            this.normalN = normalN;
            this.texcodN = texcodN;
        }
        /// <summary>
        /// The facet's indices are part-local, as MeshPartBuilder.AddFacet produced them.
        /// </summary>
        public override Unit Invoke(CG.Facet facet) { Immutarray<int> vertices = facet.Vertices;
// The mapper is rebuilt for every facet with the same part and offsets.
FSharpFunc<int,string> toText = new FaceVertexText(faceVertex(this.part, this.normalN, this.texcodN));
// Works on the underlying array directly; a null array throws.
int[] indices = vertices.__RAW_ARRAY__;
if (indices == null) { throw new ArgumentNullException("array"); }
string[] texts = new string[indices.Length];
for (int n = 0; n <= indices.Length - 1; n = n + 1) {
texts[n] = toText.Invoke(indices[n]);
}
// Joins the vertex texts with single spaces, so a triangle gives "f 1/1/1 2/2/2 3/3/3".
string line = String.Join(" ", Microsoft.FSharp.Collections.SeqModule.ToArray<string>(new Immutarray<string>(texts)));
this.writer.WriteLine("f {0}", line);
// One progress notification per facet, after its line is written.
this.token.Notify();
return null; }
    }
/// <summary>
/// Writes a part's normals in array order, which is the order that FaceVertex offsets assume.
/// </summary>
[Serializable]
    internal class NormalsWriter : FSharpFunc<Immutarray<Vector3f>,Unit> {
        public StreamWriter writer;
        internal NormalsWriter (StreamWriter writer) {
            this.writer = writer;
        }
        public override Unit Invoke(Immutarray<Vector3f> array) { Vector3f[] normals = array.__RAW_ARRAY__;
if (normals == null) { throw new ArgumentNullException("array"); }
for (int n = 0; n <= normals.Length - 1; n = n + 1) {
writeNormal(this.writer, normals[n]);
}
return null; }
    }
/// <summary>
/// Writes a part's texture coordinates in array order.
/// </summary>
[Serializable]
    internal class TexCoordsWriter : FSharpFunc<CG.TexMap,Unit> {
        public StreamWriter writer;
        internal TexCoordsWriter (StreamWriter writer) {
            this.writer = writer;
        }
        public override Unit Invoke(CG.TexMap tex) { Immutarray<Point2f> texcoords = tex.TexCoords;
Point2f[] points = texcoords.__RAW_ARRAY__;
if (points == null) { throw new ArgumentNullException("array"); }
for (int n = 0; n <= points.Length - 1; n = n + 1) {
writeTexCoord(this.writer, points[n]);
}
return null; }
    }
/// <summary>
/// Wraps a triangle as a Facet so that one writer handles every face kind.
/// </summary>
[Serializable]
    internal class TriangleFacet : FSharpFunc<CG.Triangle,Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<CG.Facet,Unit> g;
        internal TriangleFacet (FSharpFunc<CG.Facet,Unit> g) {
            this.g = g;
        }
        public override Unit Invoke(CG.Triangle x) { return this.g.Invoke(CG.Facet.NewTriangle(x)); }
    }
/// <summary>
/// Wraps a quad as a Facet.
/// </summary>
[Serializable]
    internal class QuadFacet : FSharpFunc<CG.Quad,Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<CG.Facet,Unit> g;
        internal QuadFacet (FSharpFunc<CG.Facet,Unit> g) {
            this.g = g;
        }
        public override Unit Invoke(CG.Quad x) { return this.g.Invoke(CG.Facet.NewQuad(x)); }
    }
/// <summary>
/// Wraps a polygon as a Facet.
/// </summary>
[Serializable]
    internal class PolygonFacet : FSharpFunc<CG.Polygon,Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<CG.Facet,Unit> g;
        internal PolygonFacet (FSharpFunc<CG.Facet,Unit> g) {
            this.g = g;
        }
        public override Unit Invoke(CG.Polygon x) { return this.g.Invoke(CG.Facet.NewPolygon(x)); }
    }
[Serializable]
    internal partial class WriteObj : FSharpFunc<IProgressToken,Unit> {
        /// <summary>
        /// The path of the OBJ file to create; StreamWriter overwrites an existing file.
        /// </summary>
        public string filename;
        public CG.MeshObj target;
        internal WriteObj (string filename, CG.MeshObj target) {
            this.filename = filename;
            this.target = target;
        }
        /// <summary>
        /// All positions come first; then each part as a group with its own normals and texture
        /// coordinates, which its faces index from the running counts normalN and texcodN.
        /// </summary>
        public override Unit Invoke(IProgressToken token) { using (var writer = new StreamWriter(this.filename)) {
// Positions are written once for the whole object, so part positions, shifted to 1-based, index
// them directly.
foreach (Point3f p in this.target.Points) { writePoint(token, writer, p); }
// Running totals of the normals and texture coordinates already written by earlier parts; each
// part's faces are offset by them.
int normalN = 0;
int texcodN = 0;
// Each part becomes its own "g" block, so the part name is written as the group name.
foreach (CG.MeshPart part in this.target.Parts) { writer.WriteLine("g {0}", part.Name);
// Writes nothing when the part has no normals.
OptionModule.Iterate<Immutarray<Vector3f>>(new NormalsWriter(writer), part.Normals);
OptionModule.Iterate<CG.TexMap>(new TexCoordsWriter(writer), part.TexMap);
// The writer captures the offsets as they stand before this part's counts are added.
FSharpFunc<CG.Facet,Unit> g = facetWriter(token, writer, part, normalN, texcodN);
// Faces are written as all triangles, then all quads, then all polygons.
Microsoft.FSharp.Collections.SeqModule.Iterate<CG.Triangle>(new TriangleFacet(g), part.Triangles);
Microsoft.FSharp.Collections.SeqModule.Iterate<CG.Quad>(new QuadFacet(g), part.Quads);
Microsoft.FSharp.Collections.SeqModule.Iterate<CG.Polygon>(new PolygonFacet(g), part.Polygons);
// Offsets grow only for parts that have data. A part of 3 normals after one of 4 gets normalN 4
// and uses indices 5 to 7.
if (part.Normals != null) { normalN = normalN + part.Normals.Value.Length; }
if (part.TexMap != null) { texcodN = texcodN + part.TexMap.Value.TexCoords.Length; } } }
return null; }
    }

    #region - Type TexImage -

        [CompilationMapping(SourceConstructFlags.Module)]
        public static partial class TexImage {

            /// <summary>
            /// The bitmap is disposed once its pixels have been copied into the managed TexImage.
            /// </summary>
            public static CG.TexImage ofFile(string filename) { using (var bmp = new Bitmap(filename)) { return ofBitmap(bmp); } }
           
            /// <summary>
            /// Pins the target so its address stays fixed while action writes through the pointer,
            /// and frees the pin even when action throws.
            /// </summary>
            [CompilationArgumentCounts(new int[] {1, 1})]
            internal static TResult fix<TTarget,TElement,TResult>(TTarget target, FSharpFunc<IntPtr,TResult> action) { var handle = System.Runtime.InteropServices.GCHandle.Alloc(target, System.Runtime.InteropServices.GCHandleType.Pinned);
    // The result is returned only after the handle has been freed.
    TResult result;
    try { result = action.Invoke(handle.AddrOfPinnedObject());
    } finally { handle.Free(); }
    return result; }

            /// <summary>
            /// Locks the whole bitmap read-only in the requested format and always unlocks it, even
            /// when action throws.
            /// </summary>
            [CompilationArgumentCounts(new int[] {1, 1, 1})]
            internal static TResult lockBits<TResult>(Bitmap bmp, System.Drawing.Imaging.PixelFormat format, FSharpFunc<System.Drawing.Imaging.BitmapData,TResult> action) { var data = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), (System.Drawing.Imaging.ImageLockMode.ReadOnly), format);
    // The result is returned after the bits are unlocked.
    TResult result;
    try { result = action.Invoke(data);
    } finally { bmp.UnlockBits(data); }
    return result; }
            /// <summary>
            /// Calls action once per row with the row index and a pointer to that row's source
            /// bytes, while the bitmap is locked.
            /// </summary>
            [CompilationArgumentCounts(new int[] {1, 1, 1})]
            internal static void iterBmpStrides(Bitmap bmp, System.Drawing.Imaging.PixelFormat format, FSharpFunc<int,FSharpFunc<IntPtr,Unit>> action) { lockBits<Unit>(bmp, format, new StrideIterator(action)); }

            /// <summary>
            /// Allocates one Color3b per pixel, Width × Height in all, for the pinned row copy to
            /// fill.
            /// </summary>
            public static CG.TexImage ofBitmap24bppRgb(Bitmap bmp) { var matrix = Microsoft.FSharp.Collections.ArrayModule.ZeroCreate<Color3b>(bmp.Width * bmp.Height);
            // The byte offsets in CopyRgbLine treat this array as packed 3-byte pixels with no row
            // padding.
            fix<Color3b[],byte,Unit>(matrix, new CopyRgbImage(bmp));
            return CG.TexImage.NewTexImage3b(new Size2i(bmp.Width, bmp.Height), new Immutarray<Color3b>(matrix)); }
        
            /// <summary>
            /// One Color4b per pixel, filled as packed 4-byte pixels.
            /// </summary>
            public static CG.TexImage ofBitmap32bppArgb(Bitmap bmp) { var matrix = Microsoft.FSharp.Collections.ArrayModule.ZeroCreate<Color4b>(bmp.Width * bmp.Height);
            fix<Color4b[],byte,Unit>(matrix, new CopyArgbImage(bmp));
            return CG.TexImage.NewTexImage4b(new Size2i(bmp.Width, bmp.Height), new Immutarray<Color4b>(matrix)); }
        
            /// <summary>
            /// Picks the copy by pixel format.
            /// </summary>
            public static CG.TexImage ofBitmap(Bitmap bmp) { var format = bmp.PixelFormat;
            switch (format) { case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
            return ofBitmap24bppRgb(bmp);
             case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
            return ofBitmap32bppArgb(bmp);
             // Any other format is locked as Format24bppRgb, which LockBits converts to, so such
             // images lose any alpha.
             default:
            return ofBitmap24bppRgb(bmp); } }

            /// <summary>
            /// Walks the locked rows and hands each one to the row action.
            /// </summary>
            [Serializable]
            internal class StrideIterator : FSharpFunc<System.Drawing.Imaging.BitmapData,Unit> {
                public FSharpFunc<int,FSharpFunc<IntPtr,Unit>> action;
                internal StrideIterator (FSharpFunc<int,FSharpFunc<IntPtr,Unit>> action) {
                    this.action = action;
                }
                /// <summary>
                /// Runs once per row while the bitmap is locked.
                /// </summary>
                public override Unit Invoke(System.Drawing.Imaging.BitmapData bmp) { IntPtr scan0 = bmp.Scan0;
                for (int y = 0; y <= bmp.Height - 1; y = y + 1) {
                // Rows are taken from the bottom up: with Height 4, output row 0 comes from bitmap
                // row 3, so the image is flipped vertically. Stride can exceed the packed row size
                // because of padding, so each row starts at its own Stride multiple.
                IntPtr srcline = scan0 + (bmp.Height - 1 - y) * bmp.Stride * sizeof(byte);
                this.action.Invoke(y).Invoke(srcline);
                }
                return null; }
            }
            /// <summary>
            /// Copies one 24-bit row into the packed destination row.
            /// </summary>
            [Serializable]
            internal class CopyRgbLine : OptimizedClosures.FSharpFunc<int,IntPtr,Unit> {
                public Bitmap bmp;
                public IntPtr dst;
                internal CopyRgbLine (Bitmap bmp, IntPtr dst) {
                    this.bmp = bmp;
                    this.dst = dst;
                }
                /// <summary>
                /// Destination rows are packed at 3 × Width bytes. With Width 5, row 2 starts 30
                /// bytes into the array.
                /// </summary>
                public override unsafe Unit Invoke(int i, IntPtr srcline) { IntPtr dstline = this.dst + i * 3 * this.bmp.Width * sizeof(byte);
                byte* src = (byte*)srcline.ToPointer();
                byte* target = (byte*)dstline.ToPointer();
                for (int x = 0; x <= this.bmp.Width - 1; x = x + 1) {
                // Format24bppRgb stores each pixel as blue, green, red bytes; the copy reverses
                // them, so the destination holds red, green, blue.
                target[3 * x + 0] = src[3 * x + 2];
                target[3 * x + 1] = src[3 * x + 1];
                target[3 * x + 2] = src[3 * x + 0];
                }
                return null; }
            }
            /// <summary>
            /// Drives the row copy for a 24-bit image into the pinned array at dst.
            /// </summary>
            [Serializable]
            internal class CopyRgbImage : FSharpFunc<IntPtr,Unit> {
                public Bitmap bmp;
                internal CopyRgbImage (Bitmap bmp) {
                    this.bmp = bmp;
                }
                public override Unit Invoke(IntPtr dst) { TexImage.iterBmpStrides(this.bmp, System.Drawing.Imaging.PixelFormat.Format24bppRgb, new CopyRgbLine(this.bmp, dst));
                return null; }
            }
            /// <summary>
            /// Copies one 32-bit row into the packed destination row.
            /// </summary>
            [Serializable]
            internal class CopyArgbLine : OptimizedClosures.FSharpFunc<int,IntPtr,Unit> {
                public Bitmap bmp;
                public IntPtr dst;
                internal CopyArgbLine (Bitmap bmp, IntPtr dst) {
                    this.bmp = bmp;
                    this.dst = dst;
                }
                public override unsafe Unit Invoke(int i, IntPtr srcline) { IntPtr dstline = this.dst + i * 4 * this.bmp.Width * sizeof(byte);
                byte* src = (byte*)srcline.ToPointer();
                byte* target = (byte*)dstline.ToPointer();
                for (int x = 0; x <= this.bmp.Width - 1; x = x + 1) {
                // Format32bppArgb stores blue, green, red, alpha; the first three are reversed and
                // alpha stays last, giving red, green, blue, alpha.
                target[4 * x + 0] = src[4 * x + 2];
                target[4 * x + 1] = src[4 * x + 1];
                target[4 * x + 2] = src[4 * x + 0];
                target[4 * x + 3] = src[4 * x + 3];
                }
                return null; }
            }
            /// <summary>
            /// Drives the row copy for a 32-bit image into the pinned array at dst.
            /// </summary>
            [Serializable]
            internal class CopyArgbImage : FSharpFunc<IntPtr,Unit> {
                public Bitmap bmp;
                internal CopyArgbImage (Bitmap bmp) {
                    this.bmp = bmp;
                }
                public override Unit Invoke(IntPtr dst) { TexImage.iterBmpStrides(this.bmp, System.Drawing.Imaging.PixelFormat.Format32bppArgb, new CopyArgbLine(this.bmp, dst));
                return null; }
            }
        }
    
        #endregion

}

}
