/*
 * Property view of an entity that exposes that entity back.
 */
namespace MoNo.Studio {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IEntityProperty {
        object SourceEntity { get; }
    }
}
