using System.ComponentModel.Composition.Hosting;
using System.Linq;
using MoNo.Studio;
using Xunit;

namespace MoNo.Tests
{
    public class Part004ImportTests
    {
        // MoNo.Studio.dll's WPF types do not load under Mono, so its importers are composed from
        // their own types rather than by scanning the assembly.
        [Fact]
        public void ImportersOfferTheirFormats()
        {
            var assembly = typeof(IFileImporter).Assembly;
            var types = new[] { "MonoImporter", "STLImporter", "OBJImporter", "OffImporter" }.Select(name => assembly.GetType("MoNo.Studio.QuickAppPlugins+" + name));
            var importers = new CompositionContainer(new TypeCatalog(types)).GetExportedValues<IFileImporter>().ToList();
            Assert.Equal(new[] { "*.mono", "*.obj", "*.off", "*.stl" }, importers.SelectMany(i => i.FileFilters).OrderBy(f => f));
            Assert.Equal("Wavefront OBJ", importers.Single(i => i.FileFilters.Contains("*.obj")).Caption);
        }
    }
}
