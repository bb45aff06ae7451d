/*
 * Produces a property wrapper for an entity, or None when the provider offers none.
 */
namespace MoNo.Studio {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IEntityPropertyProvider {
        Microsoft.FSharp.Core.FSharpOption<IEntityProperty> CreateEntityProperty(object entity);
    }
}
