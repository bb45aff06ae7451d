namespace MoNo.Graphics
{
    /// <summary>
    /// A colour-map scene that also gives back the object whose elements it encodes, so a decoded
    /// index can be looked up in Source.
    /// </summary>
    public interface IColorMapScene<TMesh> : IColorMapScene
    {
        TMesh Source { get; }
    }
}
